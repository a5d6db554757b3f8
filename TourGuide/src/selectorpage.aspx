<%@ Page language="c#" Codebehind="selectorpage.aspx.cs" Inherits="TourGuide.selectorpage" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Maps</title></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
	<asp:Label id="Label1" runat="server">Choose a map to edit, or add a new one.</asp:Label><br>
	<asp:RadioButton id="optAddMap" runat="server" GroupName="mapmode" Text="Add a map"></asp:RadioButton><br>
	Map name: <asp:TextBox id="txtMapname" runat="server"></asp:TextBox>
	Picture (.gif): <input id="filaddmap" type="file" runat="server">
	<asp:Button id="cmdSubmit" runat="server" Text="Upload"></asp:Button><br>
	<asp:RadioButton id="optEditmap" runat="server" GroupName="mapmode" Text="Edit a map" Checked="True"></asp:RadioButton><br>
	<asp:DropDownList id="ddmapnames" runat="server"></asp:DropDownList>
	<asp:Button id="cmdGo" runat="server" Text="Go"></asp:Button><br>
	<asp:Label id="lblError" runat="server"></asp:Label>
</form>
</body>
</html>
