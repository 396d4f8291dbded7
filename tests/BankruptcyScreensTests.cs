/*
 * Drives the bankruptcy screens end to end through a Browser, then asserts on the text that Render
 * returns and, in places, on rows read straight from the database. The Browser opens the
 * InfoViewer applet by moniker, clicks links and buttons, types into edit boxes, selects tabs and
 * saves. Rows are seeded with plain SQL before each screen is opened. The static constructor adds
 * the shared employee and bankruptcy setup rows. Each test makes its own bankruptcies with
 * NewBankruptcy or Resolved, so no test reads another test's bankruptcy.
 */
namespace Welririx.Billing.Tests
{
	using System;
	using System.Configuration;
	using Npgsql;
	using Welririx.Core.AccessControl;
	using Welririx.UI.Web;
	using Xunit;

	/// <summary>
	/// The bankruptcy screens, run as the example host runs them, against the test database.
	/// </summary>
	public class BankruptcyScreensTests
	{
		private const string m_InfoViewerMoniker = "Welririx.Billing.BankruptcyInfoViewerApplet";
		/// <summary>
		/// Taken once, in the current culture's short date format, to match dates that the screens
		/// stamp as the current day and that Views.Format writes with ToShortDateString.
		/// </summary>
		private static readonly string m_Today = DateTime.Now.ToShortDateString();
		/// <summary>
		/// This is the same "Billing" connection string that BillingDatabase reads, so the rows
		/// seeded here are the ones the screens query.
		/// </summary>
		private static readonly string m_ConnectionString = ConfigurationManager.ConnectionStrings["Billing"].ConnectionString;
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts with no open windows.
		/// This browser holds all four rights, while LinksNeedTheUsersRights uses one with none.
		/// </summary>
		private readonly Browser m_Browser = Browse(34941, 34942, 34943, 34944);

		static BankruptcyScreensTests()
		{
			// "on conflict do nothing" lets these seeds run again on a database that already has
			// them. T1 is the employee the browsers sign in as and the one the seeded rows name,
			// which is why "Terry Tester" appears in the expected text.
			Sql("insert into employee values ('T1', 'Terry Tester') on conflict do nothing");
			// Discharges need this setup row. DischargeIsRefusedOverTheBalanceAndWithoutASetup
			// deletes it and inserts it again in its finally block.
			Sql("insert into bankruptcy_setup values (2, 7, 'BKDISCH') on conflict do nothing");
		}

		#region Helpers
		private static Browser Browse(params int[] rights)
		{
			return new Browser(new User(new Employee { EmployeeID = "T1", Name = "Terry Tester" }, rights));
		}

		/// <summary>
		/// Opens a fresh connection for each call and binds the values in order to $1, $2 and so
		/// on. Unlike BillingDatabase.Command, it passes them unchanged, so an empty string stays
		/// an empty string. It returns the first column of the first row, and count(*) comes back
		/// as a long, hence the 0L comparisons.
		/// </summary>
		private static object Sql(string sql, params object[] values)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(m_ConnectionString))
			{
				connection.Open();
				NpgsqlCommand command = new NpgsqlCommand(sql, connection);
				foreach (object value in values)
				{
					command.Parameters.Add(new NpgsqlParameter { Value = value });
				}
				return command.ExecuteScalar();
			}
		}

		/// <summary>
		/// A bankruptcy of a new account, with a bill for each amount held pending Bankruptcy under it.
		/// </summary>
		private static string NewBankruptcy(string status, decimal initialAmount, params decimal[] pending)
		{
			// max(account_key) + 1 gives each bankruptcy a new account; with 41 as the highest,
			// this one gets 42. The bills and line items of different bankruptcies therefore never
			// share an account. The fixed petition date 2026-11-02 and finalized date 2026-11-20
			// are the dates the Open tests expect.
			int key = (int)Sql(@"insert into bankruptcy (account_key, status, bankruptcy_date, bankruptcy_number, initial_amount, finalized_date, finalized_by)
				values ((select coalesce(max(account_key), 0) + 1 from bankruptcy), $1, '2026-11-02', 'BK-1', $2, '2026-11-20', 'T1') returning bankruptcy_key",
				status, initialAmount);
			foreach (decimal amount in pending)
			{
				// For each amount, inserts a WATER bill numbered "B-" plus the amount, with that
				// amount as principal. A line item of the same amount is then held pending
				// Bankruptcy under this bankruptcy. For example, pending 300 gives bill B-300 and
				// a 300 line item. These line items are what Account's bankruptcy balance sums.
				Sql(@"with b as (insert into bill (account_key, bill_type, bill_number, bill_date, due_date, principal)
					select account_key, 'WATER', 'B-' || $2, '2026-10-01', '2026-10-21', $2 from bankruptcy where bankruptcy_key = $1 returning bill_key, account_key)
					insert into line_item (account_key, bill_key, amount, pending_type, bankruptcy_key) select account_key, bill_key, $2, 'Bankruptcy', $1 from b",
					key, amount);
			}
			return key.ToString();
		}

		private static string Resolved(string status, string code)
		{
			// Has no pending line items. The status and the resolution code are set separately, so
			// any pairing of the two can be built.
			string key = NewBankruptcy(status, 150);
			Sql("update bankruptcy set resolved_date = '2026-11-30', resolution_by = 'T1', resolution_code = $2 where bankruptcy_key = $1", int.Parse(key), code);
			return key;
		}

		private string Open(string key)
		{
			// The Result is ignored. Run copies any failure into Messages, and Render prints it as
			// a "! " line for the assertions to find.
			m_Browser.Open(m_InfoViewerMoniker, key);
			return m_Browser.Render();
		}

		private string Do(Func<Browser, object> action)
		{
			action(m_Browser);
			return m_Browser.Render();
		}

		private static string Money(decimal amount)
		{
			return amount.ToString("C");
		}
		#endregion

		#region Open
		[Fact]
		public void OpenShowsStatusAmountsAndTheLinksTheStatusAllows()
		{
			string petitioned = Open(NewBankruptcy("Petitioned", 420));
			// Expectations use ToShortDateString and ToString("C") in the current culture, the
			// same formats Views.Format uses, so the tests pass in any culture.
			Assert.Contains("lblStatusDate: Bankruptcy petitioned for " + new DateTime(2026, 11, 2).ToShortDateString(), petitioned);
			Assert.Contains("lblInitialAmount: Initial bankruptcy amount " + Money(420), petitioned);
			Assert.Contains("ebBankruptcyNumber: BK-1", petitioned);
			Assert.Contains("lblBankruptcyLink1: Cancel Bankruptcy [link]", petitioned);
			Assert.Contains("lblBankruptcyLink2: Bankruptcy Denied [link]", petitioned);
			Assert.Contains("lblBankruptcyLink3: Bankruptcy Granted [link]", petitioned);

			string key = NewBankruptcy("Granted", 500, 300, 200);
			// Two discharges of 40 and 25 give a total of 65, and the last one is 25 on
			// 2026-11-25. They post no line items, so the expected remaining balance of 500 is
			// both the initial amount and 300 + 200 pending.
			Sql("insert into bankruptcy_discharge (bankruptcy_key, discharged_amount, discharged_by, discharged_date) values ($1, 40, 'T1', '2026-11-21'), ($1, 25, 'T1', '2026-11-25')", int.Parse(key));
			string granted = Open(key);
			Assert.Contains("was granted on " + new DateTime(2026, 11, 20).ToShortDateString(), granted);
			Assert.Contains("lblRemainingBalance: Remaining balance " + Money(500), granted);
			Assert.Contains("Last discharged on " + new DateTime(2026, 11, 25).ToShortDateString() + " for " + Money(25) + " with a total discharged amount of " + Money(65), granted);
			Assert.Contains("lblBankruptcyLink1: Discharge Debt [link]", granted);
			Assert.Contains("lblBankruptcyLink2: Resolve Bankruptcy [link]", granted);
			Assert.DoesNotContain("lblBankruptcyLink3", granted);
		}

		[Fact]
		public void OpenDeniedShowsTheResolutionAndNoLinks()
		{
			string denied = Open(Resolved("Denied", "DENIED"));
			Assert.Contains("was denied on " + new DateTime(2026, 11, 30).ToShortDateString(), denied);
			Assert.Contains("lblResolved: Resolved on " + new DateTime(2026, 11, 30).ToShortDateString() + " by Terry Tester with resolution of Denied by the court", denied);
			Assert.DoesNotContain("[link]", denied);
			Assert.Contains("EditBankruptcy: Edit (disabled)", denied);
		}

		[Fact]
		public void LinksNeedTheUsersRights()
		{
			// With no rights there should be no links on a petition. On a granted bankruptcy the
			// Discharge Debt link is expected to be missing, while Resolve Bankruptcy still shows.
			Browser browser = Browse();
			browser.Open(m_InfoViewerMoniker, NewBankruptcy("Petitioned", 100));
			Assert.DoesNotContain("[link]", browser.Render());
			browser.Open(m_InfoViewerMoniker, NewBankruptcy("Granted", 100));
			Assert.DoesNotContain("Discharge Debt", browser.Render());
			Assert.Contains("Resolve Bankruptcy [link]", browser.Render());
		}

		[Fact]
		public void OpenAnUnknownKeyFails()
		{
			// The test relies on key 999999 having no bankruptcy row, so the load failure is
			// rendered as a message.
			Assert.Contains("Object failed to load in InitView", Open("999999"));
		}
		#endregion

		#region Tabs
		[Fact]
		public void BillsTabListsTheUnpaidBillsPendingBankruptcy()
		{
			string key = NewBankruptcy("Granted", 500, 300);
			// SEWER bill figures: principal 250 − 20 − 30 = 200, and penalty 12.5 − 2.5 − 0 = 10,
			// with other charges of 4.25. The total of 214.25 is also the line item amount and the
			// expected row's last column.
			Sql(@"with b as (insert into bill (account_key, bill_type, bill_number, bill_date, due_date, principal, pr_adjustment, pr_payment, penalty, pe_adjustment, pe_payment, other_charges)
				select account_key, 'SEWER', 'B-X', '2026-10-01', '2026-10-21', 250, -20, -30, 12.5, -2.5, 0, 4.25 from bankruptcy where bankruptcy_key = $1 returning bill_key, account_key)
				insert into line_item (account_key, bill_key, amount, pending_type, bankruptcy_key) select account_key, bill_key, 214.25, 'Bankruptcy', $1 from b", int.Parse(key));
			// B-FREE gets a bill but no line item, so it is not pending and must stay off the tab.
			Sql(@"insert into bill (account_key, bill_type, bill_number, bill_date, due_date, principal)
				select account_key, 'WATER', 'B-FREE', '2026-10-01', '2026-10-21', 80 from bankruptcy where bankruptcy_key = $1", int.Parse(key));
			Open(key);
			string bills = Do(b => b.Tab("swpBillDetail"));
			Assert.Contains("B-300 | WATER | " + new DateTime(2026, 10, 1).ToShortDateString() + " | " + new DateTime(2026, 10, 21).ToShortDateString() + " | " + Money(300) + " | " + Money(0) + " | " + Money(0) + " | " + Money(300), bills);
			Assert.Contains("B-X | SEWER | " + new DateTime(2026, 10, 1).ToShortDateString() + " | " + new DateTime(2026, 10, 21).ToShortDateString() + " | " + Money(200) + " | " + Money(10) + " | " + Money(4.25m) + " | " + Money(214.25m), bills);
			Assert.DoesNotContain("B-FREE", bills);
		}

		[Fact]
		public void DischargesTabListsOnlyThisBankruptcysDischarges()
		{
			string key = NewBankruptcy("Granted", 500, 500);
			string other = NewBankruptcy("Granted", 500, 500);
			// The 99 discharge belongs to the other bankruptcy, so its absence shows the tab
			// filters by bankruptcy key.
			Sql("insert into bankruptcy_discharge (bankruptcy_key, discharged_amount, discharged_by, discharged_date) values ($1, 40, 'T1', '2026-11-21'), ($1, 25, 'T1', '2026-11-25'), ($2, 99, 'T1', '2026-11-26')", int.Parse(key), int.Parse(other));
			Open(key);
			string discharges = Do(b => b.Tab("swpDischarge"));
			Assert.Contains(new DateTime(2026, 11, 25).ToShortDateString() + " | " + Money(25) + " | Terry Tester", discharges);
			Assert.Contains(new DateTime(2026, 11, 21).ToShortDateString() + " | " + Money(40) + " | Terry Tester", discharges);
			Assert.DoesNotContain(Money(99), discharges);
		}

		[Fact]
		public void CommentsAreDisabledOnceDeniedOrCanceled()
		{
			Open(NewBankruptcy("Granted", 100));
			// The NewLine straight after the ID proves no " (disabled)" suffix was rendered.
			Assert.Contains("htmlComments" + Environment.NewLine, Do(b => b.Tab("swpComments")));
			Open(Resolved("Canceled", "CANCELED"));
			Assert.Contains("htmlComments (disabled)", Do(b => b.Tab("swpComments")));
		}
		#endregion

		#region Grant and edit
		[Fact]
		public void GrantMakesThePetitionGrantedToday()
		{
			string key = NewBankruptcy("Petitioned", 100);
			Open(key);
			// Link3 on a petition is "Bankruptcy Granted", which finalizes it today by the
			// signed-in employee.
			Assert.Contains("was granted on " + m_Today, Do(b => b.Click("lblBankruptcyLink3")));
			string reopened = Open(key);
			Assert.Contains("was granted on " + m_Today, reopened);
			Assert.Contains("lblBankruptcyLink1: Discharge Debt [link]", reopened);
			Assert.Equal("T1", Sql("select finalized_by from bankruptcy where bankruptcy_key = $1", int.Parse(key)));
		}

		[Fact]
		public void SaveWritesTheEditedDetails()
		{
			string key = NewBankruptcy("Granted", 100);
			Open(key);
			// Typed in lowercase but expected back in uppercase after reopening.
			m_Browser.Set("ebBankruptcyNumber", "bk-2026-77");
			m_Browser.Set("ebNotificationDate", new DateTime(2026, 12, 3).ToShortDateString());
			Assert.True(m_Browser.Save().IsSuccess);
			string reopened = Open(key);
			Assert.Contains("ebBankruptcyNumber: BK-2026-77", reopened);
			Assert.Contains("ebNotificationDate: " + new DateTime(2026, 12, 3).ToShortDateString(), reopened);
		}

		[Fact]
		public void SaveIsRefusedForATooLongNumberAndOnceDenied()
		{
			string key = NewBankruptcy("Granted", 100);
			Open(key);
			// This text is 21 characters, one past the limit of 20. Save is refused and the stored
			// number stays BK-1.
			m_Browser.Set("ebBankruptcyNumber", "123456789012345678901");
			Assert.Contains("! Bankruptcy Number: at most 20 characters", Do(b => b.Save()));
			Assert.Contains("ebBankruptcyNumber: BK-1", Open(key));

			Open(Resolved("Denied", "DENIED"));
			m_Browser.Set("ebBankruptcyNumber", "BK-CHANGED");
			// Once the bankruptcy is Denied its Edit button is disabled, so Browser.Save refuses
			// and nothing is written.
			Assert.False(m_Browser.Save().IsSuccess);
			Assert.Equal(0L, Sql("select count(*) from bankruptcy where bankruptcy_number = 'BK-CHANGED'"));
		}
		#endregion

		#region Resolve dialog
		[Fact]
		public void DenyResolvesThePetitionAndLiftsThePendingBills()
		{
			Open(NewBankruptcy("Petitioned", 300, 300));
			// The test expects Link2 on a petition to open the dialog titled "Cancel Bankruptcy".
			string dialog = Do(b => b.Click("lblBankruptcyLink2"));
			Assert.Contains("== Cancel Bankruptcy", dialog);
			m_Browser.Set("ebResolutionCode", "denied");
			string denied = Do(b => b.Click("btnSave"));
			Assert.Contains("was denied on " + m_Today, denied);
			Assert.Contains("Resolved on " + m_Today + " by Terry Tester with resolution of Denied by the court", denied);
			Assert.DoesNotContain("[link]", denied);
			Assert.Contains("EditBankruptcy: Edit (disabled)", denied);
			// After the denial, the bill that was pending under it is expected to leave the Bills
			// tab.
			Assert.DoesNotContain("B-300", Do(b => b.Tab("swpBillDetail")));
		}

		[Fact]
		public void CancelResolvesThePetitionAsCanceled()
		{
			Open(NewBankruptcy("Petitioned", 300));
			Assert.Contains("== Resolve Bankruptcy", Do(b => b.Click("lblBankruptcyLink1")));
			m_Browser.Set("ebResolutionCode", "CANCELED");
			string canceled = Do(b => b.Click("btnSave"));
			Assert.Contains("was canceled on " + m_Today, canceled);
			Assert.Contains("with resolution of Canceled by the customer", canceled);
		}

		[Fact]
		public void ResolveOfAGrantedBankruptcySavesTheResolutionAndKeepsItsStatus()
		{
			string key = NewBankruptcy("Granted", 500, 500);
			Open(key);
			m_Browser.Click("lblBankruptcyLink2");
			m_Browser.Set("ebResolutionCode", "APPROVED");
			string resolved = Do(b => b.Click("btnSave"));
			Assert.Contains("was granted on", resolved);
			Assert.DoesNotContain("[link]", resolved);
			// Resolving a granted bankruptcy stores the code but keeps the Granted status.
			Assert.Equal("Granted APPROVED", Sql("select status || ' ' || resolution_code from bankruptcy where bankruptcy_key = $1", int.Parse(key)));
		}

		[Fact]
		public void CancelInTheDialogLeavesTheBankruptcyAsItWas()
		{
			string key = NewBankruptcy("Petitioned", 300);
			Open(key);
			m_Browser.Click("lblBankruptcyLink2");
			m_Browser.Set("ebResolutionCode", "DENIED");
			string viewer = Do(b => b.Click("btnCancel"));
			Assert.Contains("== Bankruptcy InfoViewer", viewer);
			Assert.Contains("Bankruptcy petitioned for", viewer);
			// coalesce keeps the result "Petitioned" only if no resolution code was saved.
			Assert.Equal("Petitioned", Sql("select status || coalesce(resolution_code, '') from bankruptcy where bankruptcy_key = $1", int.Parse(key)));
		}
		#endregion

		#region Discharge dialog
		[Fact]
		public void DischargeRecordsTheDebtAndResolvesOnceAllIsDischarged()
		{
			string key = NewBankruptcy("Granted", 500, 300, 200);
			Open(key);
			// The balance shown is 300 + 200, the two pending line items.
			Assert.Contains("ebBankrupptcyBalance: " + Money(500), Do(b => b.Click("lblBankruptcyLink1")));
			m_Browser.Set("ebDischargeDebt", "200");
			// Discharging 200 of 500 marks the bankruptcy Discharged and leaves 300 remaining.
			string viewer = Do(b => b.Click("btnSave"));
			Assert.Contains("Last discharged on " + m_Today + " for " + Money(200) + " with a total discharged amount of " + Money(200), viewer);
			Assert.Contains("Remaining balance " + Money(300), viewer);
			Assert.Contains(Money(200) + " | Terry Tester", Do(b => b.Tab("swpDischarge")));
			Assert.Equal("Discharged", Sql("select status from bankruptcy where bankruptcy_key = $1", int.Parse(key)));

			string all = NewBankruptcy("Granted", 500, 500);
			Open(all);
			m_Browser.Click("lblBankruptcyLink1");
			// Typed in currency format; ConvertToDecimal and Validate both accept it through
			// NumberStyles.Currency. Discharging the full 500 should resolve the bankruptcy as
			// DischargeComplete by T1.
			m_Browser.Set("ebDischargeDebt", Money(500));
			viewer = Do(b => b.Click("btnSave"));
			Assert.Contains("Remaining balance " + Money(0), viewer);
			Assert.DoesNotContain("[link]", viewer);
			Assert.Equal("DischargeComplete T1", Sql("select status || ' ' || resolution_by from bankruptcy where bankruptcy_key = $1 and resolved_date is not null", int.Parse(all)));
		}

		[Fact]
		public void DischargeIsRefusedOverTheBalanceAndWithoutASetup()
		{
			string key = NewBankruptcy("Granted", 500, 500);
			Open(key);
			m_Browser.Click("lblBankruptcyLink1");
			m_Browser.Set("ebDischargeDebt", "600");
			// 600 is over the 500 balance, so the edit box's maximum rule refuses it before
			// anything is saved.
			Assert.Contains("! Discharge Amount: an amount of at most " + Money(500), Do(b => b.Click("btnSave")));

			// Removes every setup row. The finally block inserts it again, because the static
			// constructor runs only once per run.
			Sql("delete from bankruptcy_setup");
			try
			{
				m_Browser.Set("ebDischargeDebt", "100");
				string dialog = Do(b => b.Click("btnSave"));
				Assert.Contains("== Discharge Bankruptcy Debt", dialog);
				Assert.Contains("! The bankruptcy setup has no discharge adjustment type and reason.", dialog);
			}
			finally
			{
				Sql("insert into bankruptcy_setup values (2, 7, 'BKDISCH')");
			}
			// Both attempts were refused, so no discharge row may exist for this bankruptcy.
			Assert.Equal(0L, Sql("select count(*) from bankruptcy_discharge where bankruptcy_key = $1", int.Parse(key)));
		}
		#endregion
	}
}
