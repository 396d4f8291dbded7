// Stand-in for the Welririx framework's browser side: the signed-in user's windows, the actions
// a user takes in them (open, tab, click, set, save) and the text of the top window.
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Label = Welririx.UI.Web.Controls.Label;

	public class Browser
	{
		public Browser(User user)
		{
			User = user;
			Windows = new Stack<ChildVisualApplet>();
			Messages = new List<string>();
		}

		public User User { get; private set; }

		/// <summary>
		/// The open windows' applets, the top window first.
		/// </summary>
		public Stack<ChildVisualApplet> Windows { get; private set; }

		/// <summary>
		/// Message boxes and failures of the last action.
		/// </summary>
		public List<string> Messages { get; private set; }

		/// <summary>
		/// Opens the applet of that moniker, closing all windows, with the key it shows.
		/// </summary>
		public Result Open(string moniker, string key)
		{
			return Run(() =>
			{
				Windows.Clear();
				return Start((ChildVisualApplet)ServerApplication.Create(moniker), null, key);
			});
		}

		/// <summary>
		/// Selects a tab pane of the top window: shows it and runs the applet's Rule_PANE.
		/// </summary>
		public Result Tab(string paneID)
		{
			return Run(() =>
			{
				Control pane = Views.Find(Windows.Peek().Page, paneID);
				foreach (Control sibling in pane.Parent.Controls)
				{
					sibling.Visible = sibling == pane;
				}
				Windows.Peek().VContext.SourceID = pane.Parent.ID;
				Result result = Invoke("Rule_" + paneID, new object[] { new object[] { paneID } });
				Windows.Peek().ShowBoundValues();
				return result;
			});
		}

		/// <summary>
		/// Clicks a link (runs the method it names) or a button (runs its CommandName, or closes the window).
		/// </summary>
		public Result Click(string id)
		{
			return Run(() =>
			{
				WebControl control = Views.Find(Windows.Peek().Page, id) as WebControl;
				if (control is Label && control.Visible && ((Label)control).InfoViewer != null)
				{
					return Invoke(((Label)control).InfoViewer);
				}
				if (control is Controls.Button && control.Visible && control.Enabled)
				{
					string command = ((Controls.Button)control).CommandName;
					return command.Length > 0 ? Invoke(command) : Windows.Peek().CloseModalView(false);
				}
				return new Result(this, 0, ResultSeverity.Error, "Nothing to click: " + id);
			});
		}

		/// <summary>
		/// Types text into an edit box, and into the component property it is bound to.
		/// </summary>
		public Result Set(string id, string text)
		{
			return Run(() =>
			{
				EditBox box = Views.Find(Windows.Peek().Page, id) as EditBox;
				if (box == null || !box.Visible || !(box.Enabled || box.DisabledCanEdit))
				{
					return new Result(this, 0, ResultSeverity.Error, "No edit box to type into: " + id);
				}
				box.Text = box.FormatType == EditBox.TextFormats.Uppercase ? text.ToUpper() : text;
				if (box.Moniker != null)
				{
					Windows.Peek().WriteBoundValue(box);
				}
				return Result.Success;
			});
		}

		/// <summary>
		/// The InfoViewer's own Save, refused while its Edit button is disabled.
		/// </summary>
		public Result Save()
		{
			return Run(() =>
			{
				InfoViewerApplet viewer = (InfoViewerApplet)Windows.Peek();
				WebControl edit = Views.Find(viewer.Page, "Edit" + viewer.InfoViewerComponent) as WebControl;
				if (edit != null && !edit.Enabled)
				{
					return new Result(this, 0, ResultSeverity.Error, "Editing is disabled");
				}
				return viewer.DefaultUpdateRule();
			});
		}

		/// <summary>
		/// The top window's title, each visible control's ID and text (grid rows included), and the messages.
		/// </summary>
		public string Render()
		{
			StringBuilder text = new StringBuilder();
			if (Windows.Count > 0)
			{
				text.AppendLine("== " + Windows.Peek().Title);
				Render(Windows.Peek().Page, text);
			}
			foreach (string message in Messages)
			{
				text.AppendLine("! " + message);
			}
			return text.ToString();
		}

		private void Render(Control parent, StringBuilder text)
		{
			foreach (Control control in parent.Controls.Cast<Control>().Where(c => c.Visible))
			{
				string line = (control is GroupArea ? ((GroupArea)control).Title : control is ITextControl ? ((ITextControl)control).Text : control is IButtonControl ? ((IButtonControl)control).Text : null) ?? "";
				Grid grid = control as Grid;
				if (grid != null)
				{
					line = grid.Columns.Replace(",", " | ");
					foreach (System.Data.DataRow row in grid.Data == null ? new System.Data.DataRow[0] : grid.Data.Select())
					{
						line += Environment.NewLine + "  " + string.Join(" | ", grid.Columns.Split(',').Select(c => Views.Format(row[c])));
					}
				}
				if (line.Length > 0 || control is EditBox || control is HTMLComments)
				{
					WebControl web = (WebControl)control;
					bool disabled = !web.Enabled && !(control is EditBox && ((EditBox)control).DisabledCanEdit);
					text.AppendLine(control.ID + (line.Length > 0 ? ": " + line : "") + (disabled ? " (disabled)" : "") + (control is Label && ((Label)control).InfoViewer != null ? " [link]" : ""));
				}
				Render(control, text);
			}
		}

		/// <summary>
		/// Runs a child applet as the framework does: SetDefaultValues, then the InitView that fits the arguments.
		/// </summary>
		internal Result Start(ChildVisualApplet applet, EventDelegate onClose, params object[] args)
		{
			applet.Browser = this;
			applet.OnClose = onClose;
			Result result = applet.SetDefaultValues();
			if (result.IsSuccess)
			{
				result += (Result)applet.GetType().GetMethod("InitView", args.Select(a => a.GetType()).ToArray()).Invoke(applet, args);
			}
			return result;
		}

		private Result Invoke(string method, params object[] args)
		{
			ChildVisualApplet applet = Windows.Peek();
			return (Result)applet.GetType().GetMethod(method).Invoke(applet, args);
		}

		private Result Run(Func<Result> action)
		{
			Messages.Clear();
			Result result;
			try
			{
				result = action();
			}
			catch (Exception e)
			{
				result = new Result(this, 0, ResultSeverity.Error, (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			Messages.AddRange(result.Messages);
			return result;
		}
	}
}
