namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	
	/// <summary>
	/// Page for resolving or cancelling a bankruptcy.
	/// </summary>
	public class BankruptcyResolvePage : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Field names must match the control ids in the page markup for ASP.NET to bind them.
		/// Renaming one without the markup leaves the field null.
		/// </summary>
		protected Button btnSave;
		protected Button btnSpacer;
		protected Button btnCancel;
		protected EditBox ebAgingBlock1;
		protected EditBox ebAgingBlock2;
		protected GroupArea gaAgingBlocks;
		protected EditBox ebAgingBlock3;
		protected EditBox ebAgingBlock4;
		protected NavigationBar NavBar;

		#region Page Load
		
		/// <summary>
		///  Handles the "Page_Load" event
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
			// Wires Page_Load before base initialisation runs. Page_Load is empty, so this page
			// adds no load-time behaviour of its own.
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
