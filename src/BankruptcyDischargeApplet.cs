namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	/// <summary>
	/// Applet responsible for discharge display.
	/// </summary>
	public class BankruptcyDischargeApplet : ChildVisualApplet
	{
		//Product Family
		private const string m_sProductFamily = "Billing";
		/// <summary>
		/// Monikers name the component type to create; the short keys below are the ids they are
		/// stored under in CompList. Every GetByID in this class depends on those ids staying the
		/// same.
		/// </summary>
		private const string m_BankruptcyDischargeMoniker = "Welririx.Billing.BankruptcyDischarge";
		//component keys for the CompList
		private const string m_BankruptcyDischarge ="BankruptcyDischarge";
		
		//Bankruptcy Info
		private const string m_BankruptcyMoniker = "Welririx.Billing.Bankruptcy";
		private const string m_Bankruptcy = "Bankruptcy";
		//openmodaldialoginfo
		/// <summary>
		///  Page URL property.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				// The modal window opened by InitView loads this page, so the file name must match
				// the page deployed under PagePath.
				return PagePath + "/BankruptcyDischargePage.aspx"; 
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
		public BankruptcyDischargeApplet()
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
		}

		#region Window input methods
		/// <summary>
		/// Initializes the view.
		/// </summary>
		/// <param name="iBankruptcyKey"> Bankruptcy key</param>
        
		public Result InitView(Int32 iBankruptcyKey)
		{
			Result result = Result.Success; 
			// Relies on SetDefaultValues having already registered this component. If it is
			// absent, an error result with code 4533996 is returned and no window opens.
			IBankruptcy bkrptcy =  this.CompList.GetByID(m_Bankruptcy) as IBankruptcy;
			
			if(bkrptcy != null)
			{
				bkrptcy.BankruptcyKey = iBankruptcyKey;
				result += bkrptcy.LoadByKey();

				if(result.IsSuccess)
				{
					// The discharge component is given the same bankruptcy key, so the record
					// added in OnClickDischarge belongs to the bankruptcy loaded above.
					IBankruptcyDischarge iBankruptcyDischarge = this.CompList.GetByID(m_BankruptcyDischarge) as IBankruptcyDischarge;									

					//Set the primary keys.
					iBankruptcyDischarge.Bankruptcy.BankruptcyKey = iBankruptcyKey;

					if(result.IsSuccess)
					{
						// The window opens only after the bankruptcy loaded successfully; a failed
						// load adds an error to the returned result instead.
						result += OpenModalWindow(PageUrl, 500, 436,  "Discharge Bankruptcy Debt");
					}
					else
					{
						result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Object failed to load in InitView.");
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Object failed to load in InitView.");
				}
			}
			else
				{
					result += new Result(this, 4533996, ResultSeverity.Error, "Object failed to load in InitView.");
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
				// Both components are registered only when the base defaults succeed. InitView,
				// InitialLoad and OnClickDischarge all look them up by these ids.
				this.CompList.Add(this.NewComponent(m_BankruptcyDischargeMoniker,CurrentUser),m_BankruptcyDischarge);
				this.CompList.Add(this.NewComponent(m_BankruptcyMoniker,CurrentUser),m_Bankruptcy);	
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
			IBankruptcy iBankruptcy = this.CompList.GetByID(m_Bankruptcy) as IBankruptcy;
			
			if (iBankruptcy!=null)
			{
				decimal dBalance;
				// The control id is spelled "ebBankrupptcyBalance" in every lookup in this class
				// and must match the markup exactly as written.
				EditBox ebBankruptcyBalance = (EditBox)FindControl("ebBankrupptcyBalance");

				if (ebBankruptcyBalance != null)
				{
					result += iBankruptcy.Account.GetLineItemPendingStatesBankruptcyBalance(iBankruptcy.BankruptcyKey, out dBalance);
				
					if(result.IsSuccess)
					{
						// Formatted as currency in the current culture, e.g. 1234.5 becomes
						// "$1,234.50" under en-US. The same text becomes the upper bound of the
						// discharge box, so the range check and ValidateDischargeApplet both read
						// the balance the user sees.
						ebBankruptcyBalance.Text = dBalance.ToString("C");
						EditBox ebDischargeDebt = (EditBox)FindControl("ebDischargeDebt");
						if (ebDischargeDebt != null)
						{
							ebDischargeDebt.RangeMaxValid = ebBankruptcyBalance.Text;
						}
					}
				}

			}
			return result;
		}
		#endregion

		#region Validate Applet
		private bool ValidateDischargeApplet(IBankruptcyDischarge bankruptcyDischarge)
		{
			bool bIsValid = true;
			Result result = Result.Success;
			IBankruptcySetup bankruptcySetup = ServerApplication.NewComponent(
				"Welririx.Billing.BankruptcySetup",CurrentUser.UserInfo) as IBankruptcySetup;
			
			if (bankruptcyDischarge != null)
			{
				result += bankruptcySetup.GetBankruptcySetup();

				if (result.IsSuccess)
				{
					// Setup is rejected when either key equals 1 or the reason code is empty after
					// trimming. A failed setup lookup shows the same message. The checks do not
					// stop at the first failure, so several messages may be shown in one call.
					if (bankruptcySetup.BankruptcySetupKey == 1 ||
						bankruptcySetup.DischargeAdjustmentType.LineItemSetupKey == 1 ||
						bankruptcySetup.DischargeAdjustmentReason.Code.Trim() == string.Empty)
					{
						bIsValid = false;
						result += DisplayMessage("InvalidAdjustmentReason");
					}
				}			
				else
				{
					bIsValid = false;
					result += DisplayMessage("InvalidAdjustmentReason");
				}
				
				
				decimal bankruptcyBalance = Converter.ConvertToDecimal(GetControlValue("ebBankrupptcyBalance"));
				// An amount equal to the balance passes: with a balance of 500.00, 500.00 is
				// accepted and 500.01 is rejected.
				if (bankruptcyDischarge.DischargedAmount>bankruptcyBalance)
				{
					bIsValid = false;
					result += DisplayMessage("InvalidAdjustmentAmount");
				}
			}
			else
			{
				bIsValid = false;
			}

			return bIsValid;
		}

		private Result DisplayMessage(string message)
		{
			Result result = Result.Success;
			string messageDisplay = NullDefault.StringDefault;
			
			result += ServerApplication.Strings.LoadLocalString(
				out messageDisplay, this, message);
			result += OpenMessageBox(messageDisplay,CmdShowMessageBox.MessageBoxType.Ok);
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
		public Result OnClickDischarge()
		{
			Result result = Result.Success;
			IBankruptcy objBankruptcy = this.CompList.GetByID(m_Bankruptcy) as IBankruptcy;

			// When the component is missing or page validation fails, nothing is saved and Success
			// is returned.
			if (objBankruptcy != null && ValidatePageControls())
			{
				//Validate the data.
			
				IBankruptcyDischarge bankruptcyDischarge = this.CompList.GetByID(m_BankruptcyDischarge) as IBankruptcyDischarge;
				if (ValidateDischargeApplet(bankruptcyDischarge))
				{
					// Read before the update, so the status below is computed against the balance
					// as it stood before this discharge.
					decimal bankruptcyBalance = Converter.ConvertToDecimal(GetControlValue("ebBankrupptcyBalance"));
							bankruptcyDischarge.DischargedBy = this.CurrentUser.UserInfo.Employee;
							bankruptcyDischarge.DischargedDateTime = DateTime.Now;

							// The discharge row is added first. The bankruptcy is then reloaded,
							// so DischargedDebt is increased from its stored value.
							result += bankruptcyDischarge.Add(objBankruptcy.Account.AccountKey);

							if(result.IsSuccess)
							{
								result += objBankruptcy.LoadByKey();
								
								if(result.IsSuccess)
								{
									objBankruptcy.DischargedDebt = objBankruptcy.DischargedDebt +
										bankruptcyDischarge.DischargedAmount;
									// Example: a balance of 1000 and a discharge of 400 leave 600,
									// which is above 0, so the status is Discharged. Discharging
									// the full 1000 leaves 0, so it is DischargeComplete.
									objBankruptcy.BankruptcyStatus = bankruptcyBalance - bankruptcyDischarge.DischargedAmount > 0 ?
										BankruptcyStatus.Discharged : BankruptcyStatus.DischargeComplete;
									result += objBankruptcy.Update();
								}
							}

							if(result.IsSuccess)
							{
								decimal bankruptcyPendingStatesBalance = 0;
					
								result += objBankruptcy.Account.GetLineItemPendingStatesBankruptcyBalance(objBankruptcy.BankruptcyKey,
									out bankruptcyPendingStatesBalance);
								
								// The status passed back to the caller comes from a freshly read
								// pending-states balance, not from the status set above. A zero or
								// negative balance counts as complete.
								if(bankruptcyPendingStatesBalance <= 0)
								{
									CloseModalView(true, BankruptcyStatus.DischargeComplete);	
								}
								else
								{
									CloseModalView(true, BankruptcyStatus.Discharged);
								}
							}
				}
			}

			return result;
		}


		#endregion
	}
}
