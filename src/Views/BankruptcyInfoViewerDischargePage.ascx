<%@ Control Language="C#" Inherits="Welririx.Billing.BankruptcyInfoViewerDischargePage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="grdDischarges" Moniker="Welririx.Billing.BankruptcyDischargeCollection" Bind="BankruptcyDischargeCollection" Columns="DischargedDateTime,DischargedAmount,DischargedBy.Name" runat="server" />
