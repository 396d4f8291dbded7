<%@ Control Language="C#" Inherits="Welririx.Billing.BankruptcyInfoViewerCommentPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:HTMLComments ID="htmlComments" runat="server" />
