// Stand-in for the Welririx framework's view loading: builds a page or user control from its markup
// file (.aspx/.ascx), the controls with runat="server" and their attributes, as ASP.NET would.
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	internal static class Views
	{
		private static readonly Regex m_Directive = new Regex(@"<%@\s*(\w+)((?:\s+\w+=""[^""]*"")*)\s*%>");
		private static readonly Regex m_Tag = new Regex(@"<(/?)(\w+):(\w+)((?:\s+\w+=""[^""]*"")*)\s*(/?)>");
		private static readonly Regex m_Attribute = new Regex(@"(\w+)=""([^""]*)""");

		/// <summary>
		/// Creates the view that the markup file at path declares, with its controls.
		/// </summary>
		internal static Control Load(string path)
		{
			string markup = File.ReadAllText(path);
			Dictionary<string, Func<string, Type>> prefixes = new Dictionary<string, Func<string, Type>>
			{
				{ "asp", name => typeof(Panel).Assembly.GetType(typeof(Panel).Namespace + "." + name, true) }
			};
			Control view = null;
			foreach (Match directive in m_Directive.Matches(markup))
			{
				Dictionary<string, string> attributes = Attributes(directive.Groups[2].Value);
				if (directive.Groups[1].Value == "Register")
				{
					prefixes[attributes["TagPrefix"]] = name => Assembly.Load(attributes["Assembly"]).GetType(attributes["Namespace"] + "." + name, true);
				}
				else
				{
					view = (Control)ServerApplication.Create(attributes["Inherits"]);
				}
			}

			Stack<Control> parents = new Stack<Control>(new[] { view });
			foreach (Match tag in m_Tag.Matches(markup))
			{
				if (tag.Groups[1].Value == "/")
				{
					parents.Pop();
					continue;
				}
				Control control = (Control)Activator.CreateInstance(prefixes[tag.Groups[2].Value](tag.Groups[3].Value));
				foreach (KeyValuePair<string, string> attribute in Attributes(tag.Groups[4].Value).Where(a => a.Key != "runat"))
				{
					SetProperty(control, attribute.Key, attribute.Value);
				}
				parents.Peek().Controls.Add(control);
				FieldInfo field = view.GetType().GetField(control.ID ?? "", BindingFlags.Instance | BindingFlags.NonPublic);
				if (field != null && field.FieldType.IsInstanceOfType(control))
				{
					field.SetValue(view, control);
				}
				if (tag.Groups[5].Value != "/")
				{
					parents.Push(control);
				}
			}
			return view;
		}

		private static Dictionary<string, string> Attributes(string text)
		{
			return m_Attribute.Matches(text).Cast<Match>().ToDictionary(a => a.Groups[1].Value, a => a.Groups[2].Value);
		}

		/// <summary>
		/// Sets a property named in any case, converting a string to the property's type.
		/// </summary>
		internal static void SetProperty(object target, string name, object value)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (value is string && property.PropertyType != typeof(string))
			{
				value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)value);
			}
			property.SetValue(target, value);
		}

		internal static IEnumerable<Control> All(Control root)
		{
			foreach (Control control in root.Controls)
			{
				yield return control;
				foreach (Control inner in All(control))
				{
					yield return inner;
				}
			}
		}

		/// <summary>
		/// Finds a control by its ID anywhere below root, inside naming containers too, as the browser does.
		/// </summary>
		internal static Control Find(Control root, string id)
		{
			return All(root).FirstOrDefault(c => c.ID == id);
		}

		internal static string Format(object value)
		{
			return value is DateTime ? ((DateTime)value).ToShortDateString() : value is decimal ? ((decimal)value).ToString("C") : Convert.ToString(value);
		}
	}
}
