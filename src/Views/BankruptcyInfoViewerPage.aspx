<%@ Page Language="C#" Inherits="Welririx.Billing.BankruptcyInfoViewerPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupArea ID="gaBankruptcyInformation" Title="Bankruptcy Information" runat="server" />
<wx:Label ID="lblBankruptcyLink1" Visible="false" runat="server" />
<wx:Label ID="lblBankruptcyLink2" Visible="false" runat="server" />
<wx:Label ID="lblBankruptcyLink3" Visible="false" runat="server" />
<asp:Button ID="EditBankruptcy" Text="Edit" runat="server" />
<asp:Panel ID="tabBankruptcy" runat="server">
  <asp:Panel ID="swpBillDetail" runat="server" />
  <asp:Panel ID="swpDischarge" runat="server" />
  <asp:Panel ID="swpComments" runat="server" />
</asp:Panel>
