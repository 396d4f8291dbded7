namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	/// <summary>
	/// Applet responsible for resolving or cancelling a bankruptcy.
	/// </summary>
	public class BankruptcyResolveApplet : ChildVisualApplet
	{
		//Product Family
		private const string m_sProductFamily = "Billing";
		//component keys for the CompList
		private const string m_AccountMoniker = "Welririx.Billing.Account";
		/// <summary>
		/// Short ids under which SetDefaultValues stores each component in CompList; the monikers
		/// name the type that is created.
		/// </summary>
		private const string m_Account = "Account";
		private const string m_BankruptcyMoniker = "Welririx.Billing.Bankruptcy";
		
		private const string m_Bankruptcy = "Bankruptcy";
		private const string m_BankruptcyDischargeMoniker = "Welririx.Billing.BankruptcyDischarge";
		private const string m_BankruptcyDischarge = "BankruptcyDischarge";
		/// <summary>
		/// State key holding the BankruptcyStatus chosen in InitView. It drives the window title
		/// and is returned to the caller on close.
		/// </summary>
		private const string m_CancelDeny = "CancelDeny";
		//openmodaldialoginfo
		/// <summary>
		///  Page URL property.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/BankruptcyResolvePage.aspx"; 
			}
		}

		public struct ResultCodesApplet
		{
			public const Int64 NULLComponentInCompList	= 0;
			public const Int64 FAILEDOperation			= 1;
		}

		public const string m_AccountKey  = "AccountKey";

		#region Constructor
		/// <summary>
		///  Constructor fot the applet class.
		/// </summary>
		public BankruptcyResolveApplet()
		{
			//Leave this empty if, you don't have any common consturctor
			//for setting private variables. This is required for smart navigation
			//DONT TOUCH THIS CODE
		}
		#endregion

		//--------------------------------------------------------------------
		/// <summary>
		///  Cleans up the state settings present. Should be overriden if some controls needs to be cleared explicitly.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			
			// Cleared so that a status chosen for one bankruptcy does not carry into the next use
			// of the applet.
			this.ClearStateValue(m_CancelDeny);
		}

		#region Window input methods
		/// <summary>
		/// Initializes the view.
		/// </summary>
		/// <param name="iBankruptcyKey"> Bankruptcy key</param>
        
		public Result InitView(Int32 iBankruptcyKey)
		{
			Result result = Result.Success;
			IBankruptcy bankruptcy = this.CompList.GetByID(m_Bankruptcy) as IBankruptcy;

			bankruptcy.BankruptcyKey= iBankruptcyKey;
			result += bankruptcy.LoadByKey();
			
			// A load that succeeds but finds no row counts as a failure, so no window opens for an
			// unknown key.
			if(result.IsSuccess && !result.IsNoDataFound)			
			{
				result += OpenModalWindow(PageUrl, 350, 286, "Resolve Bankruptcy");
			}
			else
			{
				result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Object failed to load in InitView.");
			}

			return result;

		}
		
		/// <summary>
		/// Denied titles the window "Cancel Bankruptcy"; any other status gives "Resolve
		/// Bankruptcy". The one-argument overload leaves the stored status unchanged, which is
		/// Approved after SetDefaultValues.
		/// </summary>
		public Result InitView(Int32 iBankruptcyKey, BankruptcyStatus eBankruptcyStatus)
		{
			Result result = Result.Success;
			IBankruptcy bankruptcy = this.CompList.GetByID(m_Bankruptcy) as IBankruptcy;

			bankruptcy.BankruptcyKey = iBankruptcyKey;
			result += bankruptcy.LoadByKey();
			
			if(result.IsSuccess && !result.IsNoDataFound)			
			{
				SaveStateValue(m_CancelDeny, eBankruptcyStatus);
				string sMessage = "Resolve";
				
				if(eBankruptcyStatus == BankruptcyStatus.Denied)
					sMessage = "Cancel";

				result += OpenModalWindow(PageUrl, 350, 286, sMessage + " Bankruptcy");
			}
			else
			{
				result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Object failed to load in InitView.");
			}
			return result;
			
		}
		#endregion

		#region Set Default Values
		/// <summary>
		///  Sets the default values through comp list.
		/// </summary>
		/// <returns> 
		///   /// Success   : if Comp list got set succesfully else<p></p>
		///   /// Failure   : An instance of <see cref="Result"/> class with errors. See <see cref="Result"/> class for more info.<p></p>
		/// </returns>		
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result += base.SetDefaultValues();
			//Add necessary components in the CompList
			if(result.IsSuccess)
			{
				this.CompList.Add(this.NewComponent(m_AccountMoniker,CurrentUser),m_Account);
				this.CompList.Add(this.NewComponent(m_BankruptcyMoniker,CurrentUser),m_Bankruptcy);	
				this.CompList.Add(this.NewComponent(m_BankruptcyDischargeMoniker,CurrentUser),m_BankruptcyDischarge);	
				// Default for the one-argument InitView, so OnClickResolve returns Approved unless
				// another status was stored.
				SaveStateValue(m_CancelDeny,BankruptcyStatus.Approved);
			}
			return result;
		}
		#endregion

		#region Initial Load
		/// <summary>
		///  Performs the initial load before rendering.
		///  Populate normal fields and special fields.
		/// </summary>
		/// <returns> 
		///   /// Success  : <p></p>
		///   // NullArguments  - Populate method has encountered a null argument.<p></p>
		///   /// Failure     : An instance of <see cref="Result"/> class with errors. See <see cref="Result"/> class for more info.<p></p>
		/// </returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();

			
			GroupArea gaBankruptcy = (GroupArea)FindControl("gaResolveBankruptcy");
			// The stored status must be set before rendering, because it is unboxed directly to
			// BankruptcyStatus.
			BankruptcyStatus eCancelDeny = (BankruptcyStatus) this.GetStateValue(m_CancelDeny);
			
			string sMessage = "Resolve";
			
			
			if (gaBankruptcy != null)
			{
				if(eCancelDeny == BankruptcyStatus.Denied)
					sMessage = "Cancel";
				
				gaBankruptcy.Title = sMessage + " bankruptcy";
			}
			else
			{
				// When the group area is not found on the server, the title is sent to the client
				// as a command on the element with id "gaResolveBankruptcy".
				result += this.Page.AddCommand(
					new CmdSetControlAttribute("gaResolveBankruptcy", "title", sMessage + " bankruptcy"));
			}
						
			return result;
		}
		#endregion

		#region Button Events
	

		/// <summary>
		///  Occurs when save dialog is clicked
		/// </summary>
		///  <returns>
		///    Success   : Operation successful <p></p>
		///    Failure   : An instance of <see cref="Result"/> class with errors. See <see cref="Result"/> class for more info.<p></p>
		///    IntegrityCheckFailed - one or more sub-components failed their integrity check.<p></p>
		///  </returns>
		public Result OnClickResolve()
		{
			Result result = Result.Success;
			IBankruptcy objBankruptcy = this.CompList.GetByID(m_Bankruptcy) as IBankruptcy;

			if (objBankruptcy != null)
			{
				result += objBankruptcy.ResolveBankruptcy();
			}
			else
			{
				result += new Result(this, 2520997, ResultSeverity.Error, "Null bankruptcy component in OnClickResolve().");
			}

			if(result.IsSuccess)
			{
				BankruptcyStatus eCancelDeny = (BankruptcyStatus)this.GetStateValue(m_CancelDeny);
				// The window closes only after ResolveBankruptcy succeeds. The stored status, not
				// the bankruptcy's new state, is what the caller receives.
				result += CloseModalView(true, eCancelDeny);
			}
			return result;
		}


		#endregion
	}
}
