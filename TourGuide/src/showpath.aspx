<%@ Page language="c#" Codebehind="showpath.aspx.cs" Inherits="TourGuide.showpath" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Route</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">The way there:</asp:Label><br>
	<asp:Label id="lblPathDescription" runat="server"></asp:Label><br>
	<asp:Image id="imgmap" runat="server"></asp:Image>
</form>
</body>
</html>
