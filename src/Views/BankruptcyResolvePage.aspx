<%@ Page Language="C#" Inherits="Welririx.Billing.BankruptcyResolvePage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupArea ID="gaResolveBankruptcy" runat="server">
  <wx:EditBox ID="ebResolutionCode" LabelText="Resolution" FormatType="Uppercase" Moniker="Welririx.Billing.Bankruptcy" Bind="Bankruptcy.Resolution.Code" runat="server" />
</wx:GroupArea>
<wx:Button ID="btnSave" Text="Save" CommandName="OnClickResolve" runat="server" />
<wx:Button ID="btnCancel" Text="Cancel" runat="server" />
