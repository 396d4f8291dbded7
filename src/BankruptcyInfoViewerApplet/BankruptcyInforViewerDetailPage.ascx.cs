/*
 * A code-behind user control made of protected control fields, an empty Load handler and designer
 * wiring. OnInit calls InitializeComponent, which subscribes Page_Load to Load, and then hands off
 * to the base class. The control holds no state of its own and does no calculation, so whatever
 * appears in its edit boxes is not set by this class.
 */
using System;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;

namespace Welririx.Billing
{
    /// <summary>
    /// As a UserControl it runs inside a hosting page's life cycle, where Init comes before Load.
    /// The handler wiring below depends on that order.
    /// </summary>
    public class BankruptcyInforViewerDetailPage : System.Web.UI.UserControl
    {
        /// <summary>
        /// The ASP.NET runtime fills each field from the markup control whose ID equals the field
        /// name. Renaming a field without renaming that ID leaves the field null, and code that
        /// uses it would throw.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupArea gaActiveBalance;
        protected Welririx.UI.Web.Controls.GroupArea gaPendingBalance;
        protected Welririx.UI.Web.Controls.EditBox ebAgingCurrent;
        protected Welririx.UI.Web.Controls.EditBox ebAging1;
        protected Welririx.UI.Web.Controls.EditBox ebAging2;
        protected Welririx.UI.Web.Controls.EditBox ebAging3;
        protected Welririx.UI.Web.Controls.EditBox ebAging4;
        protected Welririx.UI.Web.Controls.EditBox ebAgingTotal;
        protected Welririx.UI.Web.Controls.Label lblTotalAgingLine;
        protected Welririx.UI.Web.Controls.GroupArea gaDeposit;
        protected Welririx.UI.Web.Controls.GroupArea gaAccountBalance;
        protected Welririx.UI.Web.Controls.EditBox ebActiveCurrent;
        protected Welririx.UI.Web.Controls.EditBox ebDelinquent;
        protected Welririx.UI.Web.Controls.EditBox ebPenalty;
        protected Welririx.UI.Web.Controls.EditBox ebAdjustment;
        protected Welririx.UI.Web.Controls.EditBox ebOverpayment;
        protected Welririx.UI.Web.Controls.EditBox ebUnpaidDeposit;
        protected Welririx.UI.Web.Controls.Label Label1;
        protected Welririx.UI.Web.Controls.EditBox ebActiveTotal;
        protected Welririx.UI.Web.Controls.EditBox ebDispute;
        protected Welririx.UI.Web.Controls.EditBox ebVariance;
        protected Welririx.UI.Web.Controls.EditBox ebArrangement;
        protected Welririx.UI.Web.Controls.EditBox ebCollection;
        protected Welririx.UI.Web.Controls.Label Label2;
        protected Welririx.UI.Web.Controls.EditBox ebLien;
        protected Welririx.UI.Web.Controls.EditBox ebBankruptcy;
        protected Welririx.UI.Web.Controls.EditBox ebPendingTotal;
        protected Welririx.UI.Web.Controls.Label Label3;
        protected Welririx.UI.Web.Controls.EditBox ebPaidDeposit;
        protected Welririx.UI.Web.Controls.EditBox ebInterest;
        protected Welririx.UI.Web.Controls.EditBox ebDpositTotal;
        protected Welririx.UI.Web.Controls.EditBox ebAccountBalance;
        protected Welririx.UI.Web.Controls.EditBox ebMinDue;
        protected Welririx.UI.Web.Controls.GroupArea gaAgingBalance;

        /// <summary>
        /// This handler is empty, so loading the control changes none of the fields above. Any
        /// logic put here runs on the first request and on every postback.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// This override is the hook that attaches Page_Load. It is the only wiring point, because
        /// no AutoEventWireup-style binding is visible in this class.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The base call comes after InitializeComponent. That way the Load subscription is
            // already in place before any Init subscribers run.
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
