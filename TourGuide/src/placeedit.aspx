<%@ Page language="c#" Codebehind="placeedit.aspx.cs" Inherits="TourGuide.placeedit" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Places</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="lblHeading" runat="server">Places</asp:Label><br>
	<asp:Label id="lblName" runat="server">Name</asp:Label>
	<asp:TextBox id="txtPlaceName" runat="server"></asp:TextBox><br>
	<asp:Label id="Label1" runat="server">Description</asp:Label>
	<asp:TextBox id="txtPlaceDescription" runat="server"></asp:TextBox><br>
	<asp:Label id="Label2" runat="server">X</asp:Label>
	<asp:TextBox id="txtXCood" runat="server"></asp:TextBox>
	<asp:Label id="Label3" runat="server">Y</asp:Label>
	<asp:TextBox id="txtYCood" runat="server"></asp:TextBox><br>
	<asp:Label id="Label4" runat="server">Category</asp:Label>
	<asp:DropDownList id="ddCAtegory" runat="server"></asp:DropDownList><br>
	<asp:Button id="cmdMoveFirst" runat="server" Text="First"></asp:Button>
	<asp:Button id="cmdMovePrevious" runat="server" Text="Previous"></asp:Button>
	<asp:Button id="cmdMoveNext" runat="server" Text="Next"></asp:Button>
	<asp:Button id="cmdMoveLast" runat="server" Text="Last"></asp:Button>
	<asp:Button id="cmdAdd" runat="server" Text="Add"></asp:Button>
	<asp:Button id="cmdEdit" runat="server" Text="Edit"></asp:Button>
	<asp:Button id="cmdUpdate" runat="server" Text="Update"></asp:Button>
	<asp:Button id="cmdCancel" runat="server" Text="Cancel"></asp:Button><br>
	<asp:ImageButton id="imgMap" runat="server"></asp:ImageButton>
</form>
</body>
</html>
