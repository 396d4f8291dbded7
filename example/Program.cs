/*
 * Runs a console session against the bankruptcy info viewer. It signs in the employee and rights
 * named in App.config, then reads one command per line from standard input and sends it to the
 * Browser. After each recognised command it prints the rendered top window.
 */
namespace Welririx.Billing.Example
{
	using System;
	using System.Collections.Specialized;
	using System.Configuration;
	using System.Linq;
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web;

	/// <summary>
	/// Console host: signs in the user of App.config, reads commands one a line and after each
	/// prints the top window.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Every open command passes this moniker, so the only applet this host opens is the one it
		/// names.
		/// </summary>
		private const string m_InfoViewerMoniker = "Welririx.Billing.BankruptcyInfoViewerApplet";

		private static void Main()
		{
			NameValueCollection settings = ConfigurationManager.AppSettings;
			Employee employee = new Employee { EmployeeID = settings["EmployeeID"], Name = settings["EmployeeName"] };
			// Each comma-separated entry in Rights must parse as an integer; for example "3,7"
			// gives rights 3 and 7.
			Browser browser = new Browser(new User(employee, settings["Rights"].Split(',').Select(int.Parse)));
			Console.WriteLine("Commands: open KEY, tab PANE, click ID, set ID TEXT, save");
			// ReadLine returns null at end of input, which ends the session.
			for (string line; (line = Console.ReadLine()) != null; )
			{
				// Splitting into at most three parts keeps the spaces in the text of set; for
				// example "set Notes paid in full" gives Notes and "paid in full".
				string[] words = line.Trim().Split(new[] { ' ' }, 3);
				string argument = words.Length > 1 ? words[1] : "";
				switch (words[0])
				{
					case "open": browser.Open(m_InfoViewerMoniker, argument); break;
					case "tab": browser.Tab(argument); break;
					case "click": browser.Click(argument); break;
					case "set": browser.Set(argument, words.Length > 2 ? words[2] : ""); break;
					case "save": browser.Save(); break;
					// An unknown or blank command skips the render below.
					default: continue;
				}
				Console.Write(browser.Render());
			}
		}
	}
}
