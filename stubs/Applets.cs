// Stand-in for the Welririx framework's applets (Welririx.UI.Web): the comp list, state values,
// windows and views, bindings, commands, message boxes, local strings and component creation.
namespace Welririx.UI.Web.Events
{
	using Welririx.Core;

	/// <summary>
	/// Called with the keys that a closing child window hands back.
	/// </summary>
	public delegate Result EventDelegate(params object[] keys);
}

namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Resources;
	using System.Web.UI;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public class ComponentList : Dictionary<string, IComponent>
	{
		public void Add(IComponent component, string id)
		{
			this[id] = component;
		}

		public IComponent GetByID(string id)
		{
			IComponent component;
			TryGetValue(id, out component);
			return component;
		}
	}

	public class ViewContext
	{
		/// <summary>
		/// ID of the control that raised the event (a tab pane's container).
		/// </summary>
		public string SourceID { get; internal set; }
	}

	public class CmdSetControlAttribute
	{
		public CmdSetControlAttribute(string controlID, string attribute, object value)
		{
			ControlID = controlID;
			Attribute = attribute;
			Value = value;
		}

		internal string ControlID { get; private set; }
		internal string Attribute { get; private set; }
		internal object Value { get; private set; }
	}

	public class CmdSetInternalButtonDisabled : CmdSetControlAttribute
	{
		public CmdSetInternalButtonDisabled(string buttonID, bool disabled)
			: base(buttonID, "Enabled", !disabled)
		{
		}
	}

	public class CmdShowMessageBox
	{
		public enum MessageBoxType
		{
			Ok
		}
	}

	public class LocalStrings
	{
		/// <summary>
		/// Loads a string from the resources named after the owner's class.
		/// </summary>
		public Result LoadLocalString(out string text, object owner, string name)
		{
			text = new ResourceManager(owner.GetType()).GetString(name);
			return text != null ? Result.Success : new Result(this, 0, ResultSeverity.Error, "No local string " + name);
		}
	}

	public static class ServerApplication
	{
		public static readonly LocalStrings Strings = new LocalStrings();

		public static IComponent NewComponent(string moniker, UserInfo userInfo)
		{
			return (IComponent)Create(moniker);
		}

		/// <summary>
		/// Creates an object by its moniker, the class's full name, from the assembly its namespace names.
		/// </summary>
		internal static object Create(string moniker)
		{
			for (string assembly = moniker; assembly.Contains('.'); )
			{
				assembly = assembly.Substring(0, assembly.LastIndexOf('.'));
				Type type = Type.GetType(moniker + ", " + assembly);
				if (type != null)
				{
					return Activator.CreateInstance(type);
				}
			}
			throw new TypeLoadException("No class for moniker " + moniker);
		}
	}

	/// <summary>
	/// An applet that shows its view in a window of the browser.
	/// </summary>
	public abstract class ChildVisualApplet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		protected ChildVisualApplet()
		{
			CompList = new ComponentList();
			VContext = new ViewContext();
		}

		internal Browser Browser { get; set; }
		internal EventDelegate OnClose { get; set; }
		internal string Title { get; private set; }
		public ComponentList CompList { get; private set; }
		public ViewContext VContext { get; private set; }
		public Controls.Page Page { get; private set; }

		public User CurrentUser
		{
			get { return Browser.User; }
		}

		protected internal abstract string PageUrl { get; }

		protected string PagePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Views"); }
		}

		protected internal virtual void CleanUpStateSettings()
		{
			m_State.Clear();
		}

		protected internal virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		protected internal virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected IComponent NewComponent(string moniker, User user)
		{
			return ServerApplication.NewComponent(moniker, user.UserInfo);
		}

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			Title = title;
			Browser.Windows.Push(this);
			return SetViewPage(url);
		}

		/// <summary>
		/// Loads the view into this applet's window, runs InitialLoad and shows the bound values.
		/// </summary>
		protected Result SetViewPage(string url)
		{
			Page = (Controls.Page)Views.Load(url);
			Result result = InitialLoad();
			ShowBoundValues();
			return result;
		}

		/// <summary>
		/// Closes this applet's window; when bChanged, hands the keys to the parent's delegate.
		/// </summary>
		protected internal Result CloseModalView(bool bChanged, params object[] keys)
		{
			Browser.Windows.Pop();
			CleanUpStateSettings();
			return bChanged && OnClose != null ? OnClose(keys) : Result.Success;
		}

		protected Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
		{
			return Browser.Start((ChildVisualApplet)ServerApplication.Create(moniker), onClose, args);
		}

		protected Control FindControl(string id)
		{
			return Page.FindControl(id);
		}

		protected object GetControlValue(string id)
		{
			return ((ITextControl)FindControl(id)).Text;
		}

		/// <summary>
		/// Checks the view's edit boxes by their rules; shows what is wrong in a message box.
		/// </summary>
		protected bool ValidatePageControls()
		{
			string error = Views.All(Page).OfType<EditBox>().Select(box => box.Validate()).FirstOrDefault(e => e != null);
			if (error != null)
			{
				OpenMessageBox(error, CmdShowMessageBox.MessageBoxType.Ok);
			}
			return error == null;
		}

		protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
		{
			Browser.Messages.Add(text);
			return Result.Success;
		}

		protected void SaveStateValue(string name, object value)
		{
			m_State[name] = value;
		}

		protected object GetStateValue(string name)
		{
			return m_State[name];
		}

		protected void ClearStateValue(string name)
		{
			m_State.Remove(name);
		}

		internal void ShowBoundValues()
		{
			foreach (IBoundControl control in Views.All(Page).OfType<IBoundControl>().Where(c => c.Moniker != null))
			{
				object target;
				PropertyInfo property = BoundProperty(control, out target);
				control.Show(property == null ? target : property.GetValue(target));
			}
		}

		/// <summary>
		/// Writes what the user typed into the component property that the box is bound to.
		/// </summary>
		internal void WriteBoundValue(EditBox box)
		{
			object target;
			PropertyInfo property = BoundProperty(box, out target);
			object value = box.Text;
			if (property.PropertyType == typeof(DateTime))
			{
				value = box.Text.Length == 0 ? NullDefault.DateTimeDefault : DateTime.Parse(box.Text);
			}
			else if (property.PropertyType == typeof(decimal))
			{
				value = Converter.ConvertToDecimal(box.Text);
			}
			property.SetValue(target, value);
		}

		/// <summary>
		/// The component created under the control's moniker, and the property that the Bind path names after it.
		/// </summary>
		private PropertyInfo BoundProperty(IBoundControl control, out object target)
		{
			target = CompList.Values.First(c => c.GetType().FullName == control.Moniker);
			PropertyInfo property = null;
			foreach (string name in control.Bind.Split('.').Skip(1))
			{
				target = property == null ? target : property.GetValue(target);
				property = target.GetType().GetProperty(name);
			}
			return property;
		}
	}

	/// <summary>
	/// An applet that shows one component, with tabs, links and its own Edit and Save.
	/// </summary>
	public abstract class InfoViewerApplet : ChildVisualApplet
	{
		private string m_TabContent;

		internal string InfoViewerComponent { get; private set; }

		public abstract Result InitView(object key);

		/// <summary>
		/// Names the comp list component that the InfoViewer shows and updates.
		/// </summary>
		protected void InitInfoViewer(int key, string componentID)
		{
			InfoViewerComponent = componentID;
		}

		/// <summary>
		/// Loads the user control at url into the tab pane paneID of the container sourceID.
		/// </summary>
		protected Result FillTab(string sourceID, string paneID, string url)
		{
			Control pane = Views.Find(Views.Find(Page, sourceID), paneID);
			Control content = Views.Load(url);
			content.ID = "uc" + paneID;
			pane.Controls.Clear();
			pane.Controls.Add(content);
			m_TabContent = content.ID;
			return Result.Success;
		}

		/// <summary>
		/// The name under which FindControl finds a control inside the last filled tab.
		/// </summary>
		protected string GetDecoratedName(string id)
		{
			return m_TabContent + "$" + id;
		}

		public virtual Result DefaultUpdateRule()
		{
			IComponent component = CompList.GetByID(InfoViewerComponent);
			Result result = (Result)component.GetType().GetMethod("Update", Type.EmptyTypes).Invoke(component, null);
			if (result.IsSuccess)
			{
				result += SetViewPage(PageUrl);
			}
			return result;
		}
	}
}
