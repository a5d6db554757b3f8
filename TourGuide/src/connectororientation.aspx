<%@ Page language="c#" Codebehind="connectororientation.aspx.cs" Inherits="TourGuide.connectororientation" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Path orientations</title></head>
<body>
<form id="Form1" method="post" runat="server">
	Path orientations<br>
	Coming along: <asp:DropDownList id="ddPathOne" runat="server" AutoPostBack="True"></asp:DropDownList><br>
	Turning onto: <asp:DropDownList id="ddPathTwo" runat="server" AutoPostBack="True"></asp:DropDownList><br>
	Orientation: <asp:TextBox id="txtOrientation" runat="server"></asp:TextBox>
	<asp:Button id="cmdSave" runat="server" Text="Save"></asp:Button>
</form>
</body>
</html>
