namespace Welririx.Billing.Tests
{
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web;
	using Xunit;

	public class SmokeTests
	{
		[Fact]
		public void Opens()
		{
			Browser browser = new Browser(new User(new Employee { EmployeeID = "E1", Name = "X" }, new[] { 34941 }));
			browser.Open("Welririx.Billing.BankruptcyInfoViewerApplet", "99");
			Assert.Contains("No bankruptcy 99", browser.Render());
		}
	}
}
