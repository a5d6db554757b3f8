<%@ Page language="c#" Codebehind="MobileWebForm1.aspx.cs" Inherits="MobileWebApplication1.MobileWebForm1" AutoEventWireup="false" %>
<%@ Register TagPrefix="mobile" Namespace="System.Web.UI.MobileControls" Assembly="MobileWebApplication1" %>
<mobile:Form id="Form1" runat="server">
	<mobile:Label id="lblopen" runat="server">Tour Guide</mobile:Label><br>
	<mobile:Label id="Label1" runat="server">Choose a mode:</mobile:Label><br>
	<mobile:SelectionList id="selMode" runat="server">
		<asp:ListItem Value="0">Search a place</asp:ListItem>
		<asp:ListItem Value="1">Places by category</asp:ListItem>
		<asp:ListItem Value="2">Find a route</asp:ListItem>
	</mobile:SelectionList><br>
	<mobile:Command id="cmdModeSelect" runat="server" Text="Go"></mobile:Command>
</mobile:Form>
<mobile:Form id="Form2" runat="server">
	<mobile:Label id="Label2" runat="server">Place name begins with:</mobile:Label><br>
	<mobile:TextBox id="txtPlace" runat="server"></mobile:TextBox><br>
	<mobile:Command id="cmdSrchPlace" runat="server" Text="Search"></mobile:Command>
</mobile:Form>
<mobile:Form id="Form3" runat="server">
	<mobile:Label id="Label3" runat="server">Category:</mobile:Label><br>
	<mobile:SelectionList id="selCategory" runat="server"></mobile:SelectionList><br>
	<mobile:Command id="cmdCategory" runat="server" Text="List"></mobile:Command>
</mobile:Form>
<mobile:Form id="Form4" runat="server">
	<mobile:Label id="lblResult" runat="server"></mobile:Label>
</mobile:Form>
<mobile:Form id="Form5" runat="server">
	<mobile:Label id="lblsrchresult" runat="server"></mobile:Label>
</mobile:Form>
<mobile:Form id="Form6" runat="server">
	From: <mobile:SelectionList id="slfrom" runat="server"></mobile:SelectionList><br>
	To: <mobile:SelectionList id="slto" runat="server"></mobile:SelectionList><br>
	<mobile:Command id="cmdsearchpath" runat="server" Text="Find route"></mobile:Command>
</mobile:Form>
<mobile:Form id="Form7" runat="server">
	<mobile:Label id="lblPath" runat="server"></mobile:Label>
</mobile:Form>
