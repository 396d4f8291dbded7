namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	
	/// <summary>
	/// Control that shows the balances of an account.
	/// </summary>
	public class BankruptcyInfoViewerDischargePage : System.Web.UI.UserControl
	{
		/// <summary>
		/// Each field binds by id to a control in the user control markup, so names such as
		/// ebDpositTotal must stay as they are written there. The boxes sit in active, pending,
		/// deposit, account and aging balance groups.
		/// </summary>
		protected GroupArea gaActiveBalance;
		protected GroupArea gaPendingBalance;
		protected EditBox ebAgingCurrent;
		protected EditBox ebAging1;
		protected EditBox ebAging2;
		protected EditBox ebAging3;
		protected EditBox ebAging4;
		protected EditBox ebAgingTotal;
		protected Label lblTotalAgingLine;
		protected GroupArea gaDeposit;
		protected GroupArea gaAccountBalance;
		protected EditBox ebActiveCurrent;
		protected EditBox ebDelinquent;
		protected EditBox ebPenalty;
		protected EditBox ebAdjustment;
		protected EditBox ebOverpayment;
		protected EditBox ebUnpaidDeposit;
		protected Label Label1;
		protected EditBox ebActiveTotal;
		protected EditBox ebDispute;
		protected EditBox ebVariance;
		protected EditBox ebArrangement;
		protected EditBox ebCollection;
		protected Label Label2;
		protected EditBox ebLien;
		protected EditBox ebBankruptcy;
		protected EditBox ebPendingTotal;
		protected Label Label3;
		protected EditBox ebPaidDeposit;
		protected EditBox ebInterest;
		protected EditBox ebDpositTotal;
		protected EditBox ebAccountBalance;
		protected EditBox ebMinDue;
		protected GroupArea gaAgingBalance;

		#region Page Load
		
		/// <summary>
		///  This event is raised when the page object is loaded into memory and initialized
		/// </summary>
		/// <param name="sender">Sender. = this. The Sender is always "this", unless you are using an event map style design</param>
		/// <param name="e">EventArgs</param>
		private void Page_Load(object sender, System.EventArgs e) 
		{
		}

		#endregion

		#region Web Form Designer generated code
		
		///  <summary>
		/// This method is used to initialize any extra HTML header functionality you may
		/// want to add to your page. This method is called from the OnInit method, before
		/// the InitializeComponent method is called
		/// </summary>
		protected override void OnInit(EventArgs e) 
		{	
			// Same designer wiring as the pages: the empty Page_Load is attached before
			// base.OnInit. This class sets none of the box values itself.
			InitializeComponent();
			base.OnInit(e);
		}
		
		///  <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor
		///  </summary>
		private void InitializeComponent() 
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
