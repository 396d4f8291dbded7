/*
 * Shows one bankruptcy record in a modal viewer window and lets the user cancel, deny, grant,
 * discharge or resolve it. The three components it works on (bankruptcy, discharge collection,
 * bill collection) are created in SetDefaultValues and stored in CompList under string IDs; every
 * other method fetches them from there, so CompList is the shared state. InitView sets the
 * bankruptcy key, loads the record and opens the page. InitialLoad then loads discharges, builds
 * the summary block and chooses which action links to show from the status. Tab rules fill each
 * tab with a user control and load its data. The click handlers either update the record directly
 * (grant) or open a child applet whose close callback, OnPopupClose, reloads the record, may
 * resolve it, and re-renders the page.
 */
#region Using

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Label = Welririx.UI.Web.Controls.Label;
#endregion


namespace Welririx.Billing
{
  /// <summary>
  /// Holds no instance state of its own: all fields are constants. The components it acts on live
  /// in CompList under the IDs declared below.
  /// </summary>
  public class BankruptcyInfoViewerApplet : InfoViewerApplet
  {
    /// <summary>
    /// Codes attached to applet-level Result errors; InitView reports FAILEDOperation when the
    /// record cannot be loaded.
    /// </summary>
    public struct ResultCodesApplet
    {
      public const long NULLComponentInCompList = 0;
      public const long FAILEDOperation = 1;
    };
    #region Class Data
    private const string m_sProductFamily = "Billing";
    /// <summary>
    /// Monikers passed to NewComponent to create each component for the current user. The
    /// bankruptcy moniker is also set on the edit boxes so that their Bind paths resolve against
    /// that component.
    /// </summary>
    private const string m_BankruptcyMoniker = "Welririx.Billing.Bankruptcy";
    private const string m_BankruptcyDischargeCollectionMoniker = "Welririx.Billing.BankruptcyDischargeCollection";
    private const string m_BillCollectionMoniker = "Welririx.Billing.BillCollection";

    /// <summary>
    /// IDs under which the components are added to and fetched from CompList. Every GetByID call in
    /// this class depends on these matching what SetDefaultValues added.
    /// </summary>
    private const string m_Bankruptcy = "Bankruptcy";
    private const string m_BankruptcyDischargeCollection = "BankruptcyDischargeCollection";
    private const string m_BillCollection = "BillCollection";
    #endregion

    /// <summary>
    /// InitView opens this page as a modal window. The grant handler and OnPopupClose reload it
    /// through SetViewPage so that the summary and links are rebuilt.
    /// </summary>
    protected override string PageUrl
    {
      get
      {
        return PagePath + "/BankruptcyInfoViewerPage.aspx";
      }
    }

    #region Constructors
    public BankruptcyInfoViewerApplet()
    {
    }
    #endregion

    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
    }

    /// <summary>
    /// Applets should override this method if they must appropriately initialize themselves
    /// </summary>
    public override Result InitView(object oBankruptcyKey)
    {
      // A null key returns Success and opens nothing. Otherwise the key is cast to int, set on the
      // bankruptcy component and loaded. The window opens only if the load succeeded; if not, an
      // Error with FAILEDOperation is appended. InitInfoViewer runs whatever the load outcome.
      Result result = Result.Success;
      if (oBankruptcyKey != null)
      {
        IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;
        int iBankruptcyKey = Converter.CastToInt(oBankruptcyKey);
        theBankruptcy.BankruptcyKey = iBankruptcyKey;
        result += theBankruptcy.LoadByKey();

        // Call the InfoViewer to set associated component members.
        InitInfoViewer(iBankruptcyKey, m_Bankruptcy); 

        if (result.IsSuccess)
        {
          result += OpenModalWindow(PageUrl, 820, 686, "Bankruptcy InfoViewer");
        }
        else
        {
          result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Object failed to load in InitView.");
        }
      }
      return result;
    }

    /// <summary>
    /// The three components are added only when the base defaults succeed. If the base call fails,
    /// none of them is registered, and the lookups by these IDs elsewhere find nothing.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;

      result += base.SetDefaultValues();

      if (result.IsSuccess)
      {
        CompList.Add(NewComponent(m_BillCollectionMoniker, CurrentUser), m_BillCollection);
        CompList.Add(NewComponent(m_BankruptcyMoniker, CurrentUser), m_Bankruptcy);
        CompList.Add(NewComponent(m_BankruptcyDischargeCollectionMoniker, CurrentUser), m_BankruptcyDischargeCollection);
      }

      return result;
    }

    /// <summary>
    /// Order matters here. Discharges are loaded before SetBankruptcyBullet because the summary
    /// reads the discharge collection's Count and first entry. Links are set last. Each step runs
    /// only while the accumulated result is still a success, so one failure skips every later step.
    /// </summary>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      result += base.InitialLoad();

      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;
      if (theBankruptcy != null)
      {
        IBankruptcyDischargeCollection theBankruptcyDischargeCollection = CompList.GetByID(m_BankruptcyDischargeCollection) as IBankruptcyDischargeCollection;
        if (result.IsSuccess)
        {
          // Loads the discharges for this bankruptcy's key. PopulateDischargeGrid repeats the same
          // call when the discharge tab is opened.
          result += theBankruptcyDischargeCollection.GetDischargeByBankruptcyKey(theBankruptcy.BankruptcyKey);
        }
        
      }

      if (result.IsSuccess)
      {
        result += SetBankruptcyBullet();
      }

      if (result.IsSuccess)
      {
        result += ShowHideLinks();
      }

      return result;
    }

    /// <summary>
    /// keys must hold at least one element, and keys[0] must be a string; it names the tab that
    /// FillTab fills with the detail user control. The bill grid is populated only if the tab was
    /// filled successfully.
    /// </summary>
    public Result Rule_swpBillDetail(params object[] keys)
    {
      Result result = Result.Success;

      result = FillTab(this.VContext.SourceID, (string)keys[0], this.PagePath + "/BankruptcyInforViewerDetailPage.ascx");

      if (result.IsSuccess)
      {
        result += PopulateBillGrid();
      }

      return result;

    }

    /// <summary>
    /// Same pattern as the bill tab: keys[0] names the tab, and the discharges are reloaded only
    /// after the discharge control has been placed successfully.
    /// </summary>
    public Result Rule_swpDischarge(params object[] keys)
    {
      Result result = Result.Success;

      result = FillTab(this.VContext.SourceID, (string)keys[0], this.PagePath + "/BankruptcyInfoViewerDischargePage.ascx");

      if (result.IsSuccess)
      {
        result += PopulateDischargeGrid();
      }

      return result;
    }

    /// <summary>
    /// Fills the comment tab, then disables the comments editor when the status is
    /// PendingDischargeNone, Denied or Canceled. Any other status leaves the editor as the page
    /// defines it.
    /// </summary>
    public Result Rule_swpComments(params object[] keys)
    {
      Result result = Result.Success;

      result = FillTab(this.VContext.SourceID, (string)keys[0], this.PagePath + "/BankruptcyInfoViewerCommentPage.ascx");

      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy; 
      if (theBankruptcy.BankruptcyStatus == BankruptcyStatus.PendingDischargeNone || 
         theBankruptcy.BankruptcyStatus == BankruptcyStatus.Denied || 
         theBankruptcy.BankruptcyStatus == BankruptcyStatus.Canceled)
      {
         // FindControl finds the editor only when it is in the current server control tree. When
         // it is absent, the change is sent as a page command setting the client-side enabled
         // attribute instead. ShowHideLinks repeats this two-way pattern for every link label.
         HTMLComments htmlControl = (HTMLComments)FindControl("htmlComments");
         if (htmlControl != null)
            htmlControl.Enabled = false;
         else
         result += Page.AddCommand(new CmdSetControlAttribute("htmlComments", "enabled", false));
      }
      return result;
    }

    /// <summary>
    /// The tab-selection handlers here and below do no work and always return Success.
    /// </summary>
    public Result OnSelectBillDetailTab()
    {
      Result result = Result.Success;
      return result;
    }

    public Result OnSelectBillDischargeTab()
    {
      Result result = Result.Success;
      return result;
    }

    public Result OnSelectCommentTab()
    {
      Result result = Result.Success;
      return result;
    }

    /// <summary>
    /// Opens the resolve child applet with the bankruptcy key, registering OnPopupClose as its
    /// close callback. Nothing happens if the bankruptcy component is missing. Unlike the cancel
    /// and deny handlers, no status argument is passed.
    /// </summary>
    public Result OnClickResolve()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = (IBankruptcy)CompList.GetByID(m_Bankruptcy);
      if (theBankruptcy != null)
      {
        result += CallChildApplet("Welririx.Billing.BankruptcyResolveApplet", new EventDelegate(OnPopupClose), theBankruptcy.BankruptcyKey);
      }
      return result;

    }

    /// <summary>
    /// Opens the discharge child applet for this bankruptcy. When it closes, OnPopupClose reloads
    /// the record and checks whether the discharged debt now covers the initial amount.
    /// </summary>
    public Result OnClickDischarge()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = (IBankruptcy)CompList.GetByID(m_Bankruptcy);
      if (theBankruptcy != null)
      {
        result += CallChildApplet("Welririx.Billing.BankruptcyDischargeApplet", new EventDelegate(OnPopupClose), theBankruptcy.BankruptcyKey);
      }
      return result;
    }

    /// <summary>
    /// Uses the same resolve applet as OnClickResolve but passes BankruptcyStatus.Canceled as a
    /// further argument after the key.
    /// </summary>
    public Result OnClickCancelBankruptcy()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = (IBankruptcy)CompList.GetByID(m_Bankruptcy);
      if (theBankruptcy != null)
      {
        result += CallChildApplet("Welririx.Billing.BankruptcyResolveApplet", new EventDelegate(OnPopupClose), theBankruptcy.BankruptcyKey, BankruptcyStatus.Canceled);
      }
      return result;
    }

    /// <summary>
    /// Same as the cancel handler, except that BankruptcyStatus.Denied is passed after the key.
    /// </summary>
    public Result OnClickDenyBankruptcy()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = (IBankruptcy)CompList.GetByID(m_Bankruptcy);
      if (theBankruptcy != null)
      {
        result += CallChildApplet("Welririx.Billing.BankruptcyResolveApplet", new EventDelegate(OnPopupClose), theBankruptcy.BankruptcyKey, BankruptcyStatus.Denied);
      }
      return result;
    }
    /// <summary>
    /// Grants in place, with no child applet. The status becomes Granted, FinalizedDateTime is the
    /// server's local time and FinalizedBy is the current employee. Update then persists the
    /// record. The page is reloaded only when the update succeeds, so the summary shows the grant
    /// date and the links are chosen again.
    /// </summary>
    public Result OnClickGrantBankruptcy()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;

      theBankruptcy.BankruptcyStatus = BankruptcyStatus.Granted;
      theBankruptcy.FinalizedDateTime = DateTime.Now;
      theBankruptcy.FinalizedBy = CurrentUser.Employee;
      
      result += theBankruptcy.Update();

      if (result.IsSuccess)
      {
        result += SetViewPage(this.PageUrl);
      }
      return result;
    }

    /// <summary>
    /// The base update runs only when ValidatePageControls passes. Failed validation still returns
    /// Success, so callers get no error Result from this method.
    /// </summary>
    public override Result DefaultUpdateRule()
    {
      Result result = Result.Success;

      if (ValidatePageControls())
      {
        result += base.DefaultUpdateRule();
      }

      return result;
    }

    /// <summary>
    /// Close callback for every child applet started here. An empty keys array means there is
    /// nothing to do. keys[0] is turned into a string and parsed as a BankruptcyStatus name or
    /// numeric value; text that matches neither makes Enum.Parse throw ArgumentException. The
    /// record is reloaded first so that the comparison below uses stored values.
    /// </summary>
    public Result OnPopupClose(params object[] keys)
    {
      Result result = Result.Success;


      if (keys.Length > 0) 
      {
        IBankruptcy theBankruptcy = (IBankruptcy)CompList.GetByID(m_Bankruptcy);
        result += theBankruptcy.LoadByKey();
      
        BankruptcyStatus theStatus = (BankruptcyStatus)System.Enum.Parse(typeof(BankruptcyStatus), keys[0].ToString());

        // Resolution is recorded when the returned status is Canceled, Denied or
        // PendingDischargeNone, or when discharged debt has reached the initial amount. For
        // example, 5000 discharged against an initial 5000 resolves even for
        // PendingDischargeOutstanding, while 4999.99 does not. The status saved is the one
        // returned by the popup.
        if (theStatus == BankruptcyStatus.Canceled || 
            theStatus == BankruptcyStatus.Denied || 
            theStatus == BankruptcyStatus.PendingDischargeNone || 
            theBankruptcy.DischargedDebt >= theBankruptcy.BankruptcyInitialAmount)
        {
          // The resolver comes from CurrentUser.UserInfo.Employee, whereas the grant path uses
          // CurrentUser.Employee.
          theBankruptcy.ResolutionBy = this.CurrentUser.UserInfo.Employee;
          theBankruptcy.ResolvedDateTime = System.DateTime.Now;
          theBankruptcy.BankruptcyStatus = theStatus;

          result += theBankruptcy.ResolveBankruptcy();
        }

        if (result.IsSuccess)
        {
          // The page reloads whether or not resolution ran, as long as nothing has failed.
          result += SetViewPage(this.PageUrl);
        }
      }
      return result;
    }

    /// <summary>
    /// Builds a detached group area of text templates and labels, then attaches it to the page's
    /// gaBankruptcyInformation area. Templates are always added. Each label is added only while the
    /// accumulated result is still a success, so one failure suppresses every later label.
    /// </summary>
    Result SetBankruptcyBullet()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;

      GroupArea groupAreaBankruptcyInfo = new GroupArea();
      groupAreaBankruptcyInfo.ID = "gaBankruptcyInfo";
      // DynamicGUI adds controls under the ID last given to SetParent. Each section therefore
      // resets the parent to gaBankruptcyInfo before adding its template, then switches into that
      // template before adding its label.
      DynamicGUI ctrls = new DynamicGUI(groupAreaBankruptcyInfo);

      ctrls.SetParent("gaBankruptcyInfo");
      result += ctrls.AddTextTemplate("ttStatusDate", "{0}", 600, true /* no colon */);

      if (result.IsSuccess)
      {
        ctrls.SetParent("ttStatusDate");
        // A Canceled record reads "Bankruptcy filed for <filed date> was canceled on <resolved
        // date>". Petitioned replaces the whole sentence. Any status other than Canceled, Denied
        // or Petitioned, including the pending-discharge ones, takes the granted wording with
        // FinalizedDateTime.
        string strStatusDate = "Bankruptcy filed for " + theBankruptcy.BankruptcyDateTime.ToShortDateString().ToLower() + " ";
        if (theBankruptcy.BankruptcyStatus == BankruptcyStatus.Canceled)
        {
          strStatusDate += "was canceled on " + theBankruptcy.ResolvedDateTime.ToShortDateString().ToLower();
        }
        else if (theBankruptcy.BankruptcyStatus == BankruptcyStatus.Denied)
        {
          strStatusDate += "was denied on " + theBankruptcy.ResolvedDateTime.ToShortDateString();
        }
        else if (theBankruptcy.BankruptcyStatus == BankruptcyStatus.Petitioned)
        {
          strStatusDate = "Bankruptcy petitioned for " + theBankruptcy.BankruptcyDateTime.ToShortDateString().ToLower();
        }
        else
        {
          strStatusDate += "was granted on " + theBankruptcy.FinalizedDateTime.ToShortDateString();
        }
        result += ctrls.AddLabel("lblStatusDate", strStatusDate, string.Empty, true);
      }

      //BankruptcyInitialAmount
      ctrls.SetParent("gaBankruptcyInfo");
      result += ctrls.AddTextTemplate("ttInitialAmount", "{0}", 600, true /* no colon */);

      if (result.IsSuccess)
      {
        ctrls.SetParent("ttInitialAmount");
        // The "C" format uses the current culture's currency symbol and decimal places.
        string strInitialAmount = "Initial bankruptcy amount " + theBankruptcy.BankruptcyInitialAmount.ToString("C");
        result += ctrls.AddLabel("lblInitialAmount", strInitialAmount, string.Empty, true);
      }

      //RemainingBalance
      ctrls.SetParent("gaBankruptcyInfo");
      // The remaining balance appears only while no resolution record exists and the status is
      // past Petitioned. The amount comes from the account's line items that are pending in
      // bankruptcy for this key.
      if (theBankruptcy.Resolution.IsNullRec && theBankruptcy.BankruptcyStatus != BankruptcyStatus.Petitioned)
      {
        result += ctrls.AddTextTemplate("ttRemainingBalance", "{0}", 600, true /* no colon */);
        decimal decBalance = 0;
        if (result.IsSuccess)
        {
          ctrls.SetParent("ttRemainingBalance");
          result += theBankruptcy.Account.GetLineItemPendingStatesBankruptcyBalance(theBankruptcy.BankruptcyKey, out decBalance);
          if (result.IsSuccess)
          {
            string strRemainingBalance = "Remaining balance " + decBalance.ToString("C");
            result += ctrls.AddLabel("lblRemainingBalance", strRemainingBalance, string.Empty, true);
          }
        }
      }

      //LastDischarge and Amount
      IBankruptcyDischargeCollection theDischargeCollection = CompList.GetByID(m_BankruptcyDischargeCollection) as IBankruptcyDischargeCollection;
      // This section is skipped when there are no discharges. The total sums every discharge, and
      // the entry at index 0 is reported as the last one. For example, entries of 300 and 200 with
      // 300 first read "for 300.00 with a total discharged amount of 500.00".
      if (theDischargeCollection.Count > 0)
      {
        ctrls.SetParent("gaBankruptcyInfo");
        result += ctrls.AddTextTemplate("ttLastDischarge", "{0}", 600, true /* no colon */);
        if (result.IsSuccess)
        {
          decimal totalDischargedDebt = 0;
          foreach (IBankruptcyDischarge bankruptcyDischarge in theDischargeCollection)
          {
            totalDischargedDebt += bankruptcyDischarge.DischargedAmount;
          }
          ctrls.SetParent("ttLastDischarge");
          string strLastDischarge = "Last discharged on " + theDischargeCollection[0].DischargedDateTime.ToShortDateString() + " for " + theDischargeCollection[0].DischargedAmount.ToString("C") + " with a total discharged amount of " + totalDischargedDebt.ToString("C");
          result += ctrls.AddLabel("lblLastDischarge", strLastDischarge, string.Empty, true);
        }
      }

      //ResolvedDate, Time and Employee
      ctrls.SetParent("gaBankruptcyInfo");
      // The resolved line needs either a resolved date that differs from
      // NullDefault.DateTimeDefault or a non-blank resolver ID, and in both cases a resolution
      // record that is not null.
      if (theBankruptcy.ResolvedDateTime != NullDefault.DateTimeDefault || !String.IsNullOrEmpty(theBankruptcy.ResolutionBy.EmployeeID.Trim()))
      {
        if (!theBankruptcy.Resolution.IsNullRec)
        {
          result += ctrls.AddTextTemplate("ttResolved", "{0}", 600, true /* no colon */);
          if (result.IsSuccess)
          {
            ctrls.SetParent("ttResolved");
            // Falls back to the resolution code when the description is empty or whitespace.
            string strResolved = "Resolved on " + theBankruptcy.ResolvedDateTime.ToShortDateString() + " by " + theBankruptcy.ResolutionBy.Name + " with resolution of " + (theBankruptcy.Resolution.Description.Trim().Length > 0 ? theBankruptcy.Resolution.Description : theBankruptcy.Resolution.Code);
            result += ctrls.AddLabel("lblResolved", strResolved, string.Empty, true);
          }
        }
      }

      //Description
      ctrls.SetParent("gaBankruptcyInfo");
      // The four edit boxes below are bound through the bankruptcy moniker and a Bind path. They
      // start disabled with DisabledCanEdit set, and they are stacked 25 apart at Top offsets 1,
      // 26, 51 and 76.
      GroupArea ga = new GroupArea();
      ga.ID = "gaEditBox";
      result += ctrls.AddGroupArea(ga);
      ctrls.SetParent("gaEditBox");

      EditBox ebNotificationDate = new EditBox();
      ebNotificationDate.ID = "ebNotificationDate";
      ebNotificationDate.LabelText = "Notification Date";
      ebNotificationDate.LabelOffset = Unit.Pixel(120);
      ebNotificationDate.Width = Unit.Pixel(250);
      ebNotificationDate.Moniker = m_BankruptcyMoniker;
      ebNotificationDate.Bind = "Bankruptcy.NotifyDateTime";
      ebNotificationDate.HasPopupButton = true;
      ebNotificationDate.FormatType = EditBox.TextFormats.DateTimeShort;
      ebNotificationDate.Enabled = false;
      ebNotificationDate.DisabledCanEdit = true;
      ebNotificationDate.Top = "1";
      ebNotificationDate.Left = "30";
      ga.Controls.Add(ebNotificationDate);

      EditBox ebBankruptcyType = new EditBox();
      ebBankruptcyType.ID = "ebBankruptcyType";
      ebBankruptcyType.LabelText = "Bankruptcy Type";
      ebBankruptcyType.LabelOffset = Unit.Pixel(120);
      ebBankruptcyType.Width = Unit.Pixel(250);
      ebBankruptcyType.Moniker = m_BankruptcyMoniker;
      ebBankruptcyType.Bind = "Bankruptcy.BankruptcyType.Code";
      ebBankruptcyType.HasPopupButton = true;
      ebBankruptcyType.FormatType = EditBox.TextFormats.Uppercase;
      ebBankruptcyType.Enabled = false;
      ebBankruptcyType.DisabledCanEdit = true;
      ebBankruptcyType.Top = "26";
      ebBankruptcyType.Left = "30";
      ga.Controls.Add(ebBankruptcyType);

      EditBox ebBankruptcyNumber = new EditBox();
      ebBankruptcyNumber.ID = "ebBankruptcyNumber";
      ebBankruptcyNumber.LabelText = "Bankruptcy Number";
      ebBankruptcyNumber.LabelOffset = Unit.Pixel(120);
      ebBankruptcyNumber.Width = Unit.Pixel(236);
      // The bankruptcy number box is the only one without a popup button. It is limited to 20
      // characters and is 236 pixels wide, not 250.
      ebBankruptcyNumber.MaxLength = 20;
      ebBankruptcyNumber.Moniker = m_BankruptcyMoniker;
      ebBankruptcyNumber.Bind = "Bankruptcy.BankruptcyNumber";
      ebBankruptcyNumber.HasPopupButton = false;
      ebBankruptcyNumber.FormatType = EditBox.TextFormats.Uppercase;
      ebBankruptcyNumber.Enabled = false;
      ebBankruptcyNumber.DisabledCanEdit = true;
      ebBankruptcyNumber.Top = "51";
      ebBankruptcyNumber.Left = "30";
      ga.Controls.Add(ebBankruptcyNumber);

      EditBox ebAcceptanceDate = new EditBox();
      ebAcceptanceDate.ID = "ebAcceptanceDate";
      ebAcceptanceDate.LabelText = "Acceptance Date";
      ebAcceptanceDate.LabelOffset = Unit.Pixel(120);
      ebAcceptanceDate.Width = Unit.Pixel(250);
      ebAcceptanceDate.Moniker = m_BankruptcyMoniker;
      ebAcceptanceDate.Bind = "Bankruptcy.AcceptedDateTime";
      ebAcceptanceDate.HasPopupButton = true;
      ebAcceptanceDate.FormatType = EditBox.TextFormats.DateTimeShort;
      ebAcceptanceDate.Enabled = false;
      ebAcceptanceDate.DisabledCanEdit = true;
      ebAcceptanceDate.Top = "76";
      ebAcceptanceDate.Left = "30";
      ga.Controls.Add(ebAcceptanceDate);


      ctrls.SetParent("gaBankruptcyInfo");
      result += ctrls.AddLabel("lblBlankLine", string.Empty, string.Empty, false, default(DynamicGUI.ControlAlignment), true); // used to embed a blank line after the data

      // The finished block is added into the page's existing area. The result of this add is not
      // combined into result.
      GroupArea area = (GroupArea)this.FindControl("gaBankruptcyInformation"); 
      DynamicGUI guiArea = new DynamicGUI(area);
      guiArea.AddGroupArea(groupAreaBankruptcyInfo);

      return result;
    }

    /// <summary>
    /// Reloads the discharges for the current bankruptcy. A missing bankruptcy or collection is
    /// skipped and Success is returned.
    /// </summary>
    Result PopulateDischargeGrid()
    {
      Result result = Result.Success;

      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;
      if (theBankruptcy != null)
      {
        IBankruptcyDischargeCollection theDischargeCollection = CompList.GetByID(m_BankruptcyDischargeCollection) as IBankruptcyDischargeCollection;
        if (theDischargeCollection != null)
        {
          result += theDischargeCollection.GetDischargeByBankruptcyKey(theBankruptcy.BankruptcyKey);
        }
      }
      return result;
    }

    /// <summary>
    /// Loads every unpaid bill on the bankruptcy's account and keeps only bills with at least one
    /// line item pending as Bankruptcy. These become rows of the grdBills grid. A missing component
    /// yields an Error result with a fixed code instead of an exception.
    /// </summary>
    Result PopulateBillGrid()
    {
      Result result = Result.Success;

      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;
      if (theBankruptcy != null)
      {
        IBillCollection theBillCollection = CompList.GetByID(m_BillCollection) as IBillCollection;

        if (theBillCollection != null)
        {

          result += theBillCollection.LoadAllUnPaidBillByAccountKey(theBankruptcy.Account.AccountKey);

          // Rows.Add below fills these columns by position, so the order of its values must match
          // the order of the columns.
          DataTable billDetailTable = new DataTable();
          billDetailTable.Columns.Add(new DataColumn("gcBillKey", typeof(int)));
          billDetailTable.Columns.Add(new DataColumn("gcBillType", typeof(String)));
          billDetailTable.Columns.Add(new DataColumn("gcBillNumber", typeof(String)));
          billDetailTable.Columns.Add(new DataColumn("gcCollections", typeof(int)));
          billDetailTable.Columns.Add(new DataColumn("gcLien", typeof(int)));
          billDetailTable.Columns.Add(new DataColumn("gcBillDate", typeof(String)));
          billDetailTable.Columns.Add(new DataColumn("gcDueDate", typeof(String)));
          billDetailTable.Columns.Add(new DataColumn("gcPrincipal", typeof(decimal)));
          billDetailTable.Columns.Add(new DataColumn("gcPenalty", typeof(decimal)));
          billDetailTable.Columns.Add(new DataColumn("gcOthers", typeof(decimal)));
          billDetailTable.Columns.Add(new DataColumn("gcTotalUnpaid", typeof(decimal)));

          foreach (IBill bill in theBillCollection)
          {
            //BillLevelPendingStates -- only populate bills that have pending state "Bankruptcy"
            bool boolHasBankruptcy = NullDefault.BoolDefault;
            // The scan stops at the first line item pending as Bankruptcy. A bill with no line
            // items is left out.
            foreach (ILineItem li in bill.LineItems)
            {
              if (li.PendingType == LineItemPendingStatus.Bankruptcy)
              {
                boolHasBankruptcy = true;
                break;
              }
            }

            if (boolHasBankruptcy)
            {
              // Principal and penalty each add their adjustment and payment fields, and Others is
              // what remains of the rounded unpaid total. Example: principal 100 with payment -40
              // gives 60; penalty 10 with payment -5 gives 5; an unpaid total of 80.004 rounds to
              // 80.00, so Others is 15.00. Math.Round rounds half to even, so 80.005 becomes
              // 80.00.
              decimal thePrincipal = bill.Principal + bill.PRAdjustment + bill.PRPayment;
              decimal thePenalty = bill.Penalty + bill.PEAdjustment + bill.PEPayment;
              decimal theTotalUnpaidAmount = Math.Round(bill.CurrentUnpaidAmount(false), 2 /* for Rounding */);
              decimal theOthers = theTotalUnpaidAmount - thePrincipal - thePenalty;

              billDetailTable.Rows.Add(bill.BillKey,
                                     bill.BillType.BillType,
                                     bill.BillNumber,
                                     1, //dummy value for now
                                     1, //dummy value for now
                                     bill.BillDate.ToShortDateString(),
                                     bill.DueDate.ToShortDateString(),
                                     thePrincipal,
                                     thePenalty,
                                     theOthers,
                                     Math.Round(theTotalUnpaidAmount, 2) //round to 2 decimal points
                                     );
            }
          }

          Grid billDetailGrid = this.FindControl(GetDecoratedName("grdBills")) as Grid;
          result += billDetailGrid.AddData(billDetailTable);
        }
        else
        {
          result += new Result(this, 2520997L, ResultSeverity.Error, "Null bill component in PopulateBillGrid().");
        }
      }
      else
      {
        result += new Result(this, 4533996L, ResultSeverity.Error, "Null bankruptcy component in PopulateBillGrid().");
      }
      return result;
    }

    /// <summary>
    /// Uses three label slots as action links, setting each one's text and the handler named in
    /// InfoViewer from the state. Petitioned offers cancel, deny and grant, each gated by its own
    /// access right. A resolution code longer than one trimmed character hides all three links and
    /// disables the EditBankruptcy button. Granted, PendingDischargeOutstanding, or
    /// PendingDischargeNone without a code offers discharge and resolve. Any other case changes
    /// nothing.
    /// </summary>
    Result ShowHideLinks()
    {
      Result result = Result.Success;
      IBankruptcy theBankruptcy = CompList.GetByID(m_Bankruptcy) as IBankruptcy;
      if (theBankruptcy != null)
      {
        if (theBankruptcy.BankruptcyStatus == BankruptcyStatus.Petitioned)
        {
          // 34941, 34944 and 34943 are the access right IDs checked by HasAccess. Without the
          // right, the link is left in whatever state the page gave it.
          if (CurrentUser.HasAccess(34941))
          {
            Label lblLink1 = (Label)this.FindControl("lblBankruptcyLink1");
            if (lblLink1 != null)
            {
              lblLink1.Visible = true;
              lblLink1.Text = "Cancel Bankruptcy";
              lblLink1.InfoViewer = "OnClickCancelBankruptcy";
            }
            else
            {
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "visible", true));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "text", "Cancel Bankruptcy"));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "infoViewer", "OnClickCancelBankruptcy"));
            }
          }

          if (CurrentUser.HasAccess(34944))
          {
            Label lblLink2 = (Label)this.FindControl("lblBankruptcyLink2");
            if (lblLink2 != null)
            {
              lblLink2.Visible = true;
              lblLink2.Text = "Bankruptcy Denied";
              lblLink2.InfoViewer = "OnClickDenyBankruptcy";
            }
            else
            {
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "visible", true));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "text", "Deny Bankruptcy"));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "infoViewer", "OnClickDenyBankruptcy"));
            }
          }
          if (CurrentUser.HasAccess(34943))
          {
            Label lblLink3 = (Label)this.FindControl("lblBankruptcyLink3");
            if (lblLink3 != null)
            {
              lblLink3.Visible = true;
              lblLink3.Text = "Bankruptcy Granted";
              lblLink3.InfoViewer = "OnClickGrantBankruptcy";
            }
            else
            {
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink3", "visible", true));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink3", "text", "Grant Bankruptcy"));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink3", "infoViewer", "OnClickGrantBankruptcy"));
            }
          }

         
        }
        //Mode bankruptcy is either denied or cancelled
        else if (theBankruptcy.Resolution.Code.Trim().Length > 1)
        {
          // This branch is reached only when the status is not Petitioned. A two-character code
          // counts as resolved here. An empty or one-character code falls through to the next
          // test.
          Label lblLink1 = (Label)this.FindControl("lblBankruptcyLink1");
          if (lblLink1 != null)
          {
            lblLink1.Visible = false;
          }
          else
          {
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "visible", false));
          }
          Label lblLink2 = (Label)this.FindControl("lblBankruptcyLink2");
          if (lblLink2 != null)
          {
            lblLink2.Visible = false;
          }
          else
          {
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "visible", false));
          }
          Label lblLink3 = (Label)this.FindControl("lblBankruptcyLink3");
          if (lblLink3 != null)
          {
            lblLink3.Visible = false;
          }
          else
          {
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink3", "visible", false));
          }
          //Disable editing when bankruptcy state is in denied or cancel mode
          result += Page.AddCommand(new CmdSetInternalButtonDisabled("EditBankruptcy", true));
        }
        else if (theBankruptcy.BankruptcyStatus == BankruptcyStatus.Granted ||
                 (theBankruptcy.BankruptcyStatus == BankruptcyStatus.PendingDischargeNone && theBankruptcy.Resolution.Code.Trim().Length == 0 ) ||
                 theBankruptcy.BankruptcyStatus == BankruptcyStatus.PendingDischargeOutstanding
                 )
        {
          // Discharge is gated by access right 34942. Every user reaching this branch gets the
          // resolve link, and the third slot is hidden.
          if (CurrentUser.HasAccess(34942))
          {
            Label lblLink1 = (Label)this.FindControl("lblBankruptcyLink1");
            if (lblLink1 != null)
            {
              lblLink1.Visible = true;
              lblLink1.Text = "Discharge Debt";
              lblLink1.InfoViewer = "OnClickDischarge";
            }
            else
            {
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "visible", true));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "text", "Discharge debt"));
              result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink1", "infoViewer", "OnClickDischarge"));
            }
          }

          Label lblLink2 = (Label)this.FindControl("lblBankruptcyLink2");
          if (lblLink2 != null)
          {
            lblLink2.Visible = true;
            lblLink2.Text = "Resolve Bankruptcy";
            lblLink2.InfoViewer = "OnClickResolve";
          }
          else
          {
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "visible", true));
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "text", "Resolve Bankruptcy"));
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink2", "infoViewer", "OnClickResolve"));
          }

          Label lblLink3 = (Label)this.FindControl("lblBankruptcyLink3");
          if (lblLink3 != null)
          {
            lblLink3.Visible = false;
          }
          else
          {
            result += Page.AddCommand(new CmdSetControlAttribute("lblBankruptcyLink3", "visible", false));
          }
        }
      }

      return result;
    }
  }
}
