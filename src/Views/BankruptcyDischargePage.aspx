<%@ Page Language="C#" Inherits="Welririx.Billing.BankruptcyDischargePage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox ID="ebBankrupptcyBalance" LabelText="Remaining Balance" Enabled="false" runat="server" />
<wx:EditBox ID="ebDischargeDebt" LabelText="Discharge Amount" Moniker="Welririx.Billing.BankruptcyDischarge" Bind="BankruptcyDischarge.DischargedAmount" runat="server" />
<wx:Button ID="btnSave" Text="Save" CommandName="OnClickDischarge" runat="server" />
<wx:Button ID="btnCancel" Text="Cancel" runat="server" />
