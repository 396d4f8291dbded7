// Stand-in for the Welririx framework's web controls (Welririx.UI.Web.Controls), built on the real
// System.Web controls, with the members that the applets, pages and views use.
namespace Welririx.UI.Web.Controls
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Welririx.Core;

	/// <summary>
	/// A control whose value is bound to a component property: Moniker names the component's class,
	/// Bind the path from the component ("Bankruptcy.Resolution.Code").
	/// </summary>
	internal interface IBoundControl
	{
		string Moniker { get; }
		string Bind { get; }
		void Show(object value);
	}

	public class Page : System.Web.UI.Page
	{
		/// <summary>
		/// Applies a command to the view.
		/// </summary>
		public Result AddCommand(CmdSetControlAttribute command)
		{
			Control control = Views.Find(this, command.ControlID);
			if (control != null)
			{
				Views.SetProperty(control, command.Attribute, command.Value);
			}
			return Result.Success;
		}
	}

	public class InfoViewerPage : Page
	{
	}

	public class EditBox : TextBox, IBoundControl
	{
		public enum TextFormats
		{
			None,
			Uppercase,
			DateTimeShort
		}

		public string LabelText { get; set; }
		public Unit LabelOffset { get; set; }
		public string Moniker { get; set; }
		public string Bind { get; set; }
		public bool HasPopupButton { get; set; }
		public TextFormats FormatType { get; set; }
		public bool DisabledCanEdit { get; set; }
		public string Top { get; set; }
		public string Left { get; set; }
		public string RangeMaxValid { get; set; } = "";

		public void Show(object value)
		{
			Text = NullDefault.DateTimeDefault.Equals(value) ? "" : Views.Format(value);
			if (FormatType == TextFormats.Uppercase)
			{
				Text = Text.ToUpper();
			}
		}

		/// <summary>
		/// What is wrong with the text by the box's rules, or null.
		/// </summary>
		internal string Validate()
		{
			DateTime date;
			decimal amount;
			string name = LabelText ?? ID;
			if (MaxLength > 0 && Text.Length > MaxLength)
			{
				return name + ": at most " + MaxLength + " characters";
			}
			if (FormatType == TextFormats.DateTimeShort && Text.Length > 0 && !DateTime.TryParse(Text, out date))
			{
				return name + ": not a date";
			}
			if (RangeMaxValid.Length > 0 && !(decimal.TryParse(Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out amount) && amount <= Converter.ConvertToDecimal(RangeMaxValid)))
			{
				return name + ": an amount of at most " + RangeMaxValid;
			}
			return null;
		}
	}

	public class GroupArea : Panel
	{
		public string Title { get; set; }
	}

	public class Label : System.Web.UI.WebControls.Label
	{
		/// <summary>
		/// The applet method that runs when the label is clicked as a link.
		/// </summary>
		public string InfoViewer { get; set; }
	}

	/// <summary>
	/// A button; its CommandName names the applet method it runs, and one without closes its window.
	/// </summary>
	public class Button : System.Web.UI.WebControls.Button
	{
	}

	public class NavigationBar : WebControl
	{
	}

	public class HTMLComments : WebControl
	{
	}

	/// <summary>
	/// A grid of rows; Columns lists the columns shown, or the bound items' property paths.
	/// </summary>
	public class Grid : WebControl, IBoundControl
	{
		public string Moniker { get; set; }
		public string Bind { get; set; }
		public string Columns { get; set; }
		internal DataTable Data { get; private set; }

		public Result AddData(DataTable table)
		{
			Data = table;
			return Result.Success;
		}

		public void Show(object items)
		{
			DataTable table = new DataTable();
			foreach (string column in Columns.Split(','))
			{
				table.Columns.Add(column);
			}
			foreach (object item in (IEnumerable)items)
			{
				table.Rows.Add(Columns.Split(',').Select(path => (object)Views.Format(path.Split('.').Aggregate(item, (o, p) => o.GetType().GetProperty(p).GetValue(o)))).ToArray());
			}
			Data = table;
		}
	}

	/// <summary>
	/// Builds controls at run time under a parent named by SetParent.
	/// </summary>
	public class DynamicGUI
	{
		public enum ControlAlignment
		{
			Left,
			Center,
			Right
		}

		private readonly Control m_Root;
		private Control m_Parent;

		public DynamicGUI(Control root)
		{
			m_Root = m_Parent = root;
		}

		public void SetParent(string id)
		{
			m_Parent = m_Root.ID == id ? m_Root : Views.Find(m_Root, id);
		}

		public Result AddTextTemplate(string id, string format, int width, bool noColon)
		{
			return Add(new PlaceHolder { ID = id });
		}

		public Result AddLabel(string id, string text, string cssClass, bool noColon)
		{
			return Add(new Label { ID = id, Text = text });
		}

		public Result AddLabel(string id, string text, string cssClass, bool noColon, ControlAlignment alignment, bool newLine)
		{
			return AddLabel(id, text, cssClass, noColon);
		}

		public Result AddGroupArea(GroupArea area)
		{
			return Add(area);
		}

		private Result Add(Control control)
		{
			m_Parent.Controls.Add(control);
			return Result.Success;
		}
	}
}
