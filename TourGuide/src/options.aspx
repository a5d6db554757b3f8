<%@ Page language="c#" Codebehind="options.aspx.cs" Inherits="TourGuide.options" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Options</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">What would you like to edit?</asp:Label><br>
	<asp:Button id="cmdAddEditPlaces" runat="server" Text="Places"></asp:Button>
	<asp:Button id="cmdaddeditpathways" runat="server" Text="Pathways"></asp:Button>
	<asp:Button id="cmdAddeditpathorientations" runat="server" Text="Path orientations"></asp:Button><br>
	<a href="WebForm1.aspx">Search places</a>
</form>
</body>
</html>
