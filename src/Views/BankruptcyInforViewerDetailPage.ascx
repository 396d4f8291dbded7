<%@ Control Language="C#" Inherits="Welririx.Billing.BankruptcyInforViewerDetailPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="grdBills" Columns="gcBillNumber,gcBillType,gcBillDate,gcDueDate,gcPrincipal,gcPenalty,gcOthers,gcTotalUnpaid" runat="server" />
