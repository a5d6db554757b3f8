<%@ Page language="c#" Codebehind="connectoredit.aspx.cs" Inherits="TourGuide.connectoredit" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Pathways</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="lblHeading" runat="server">Pathways</asp:Label><br>
	<asp:Label id="lblName" runat="server">Name</asp:Label>
	<asp:TextBox id="txtConnectorName" runat="server"></asp:TextBox><br>
	<asp:Label id="Label1" runat="server">Description</asp:Label>
	<asp:TextBox id="txtConnectorDescription" runat="server"></asp:TextBox><br>
	<asp:Label id="Label2" runat="server">From</asp:Label>
	<asp:DropDownList id="ddFrom" runat="server"></asp:DropDownList>
	<asp:Label id="Label3" runat="server">To</asp:Label>
	<asp:DropDownList id="ddTo" runat="server"></asp:DropDownList><br>
	<asp:Label id="Label4" runat="server">Type</asp:Label>
	<asp:DropDownList id="ddCategory" runat="server"></asp:DropDownList>
	<asp:Label id="lblconnectorweight" runat="server">Weight</asp:Label>
	<asp:TextBox id="txtConnectorWeight" runat="server"></asp:TextBox><br>
	<asp:CheckBox id="chkAccessible" runat="server" Text="Accessible"></asp:CheckBox>
	<asp:CheckBox id="chkBothways" runat="server" Text="Both ways"></asp:CheckBox><br>
	<asp:Label id="Label5" runat="server">Points</asp:Label>
	<asp:ListBox id="lstConnectorCood" runat="server"></asp:ListBox>
	<asp:Button id="cmdMoveUP" runat="server" Text="Up"></asp:Button>
	<asp:Button id="cmdDown" runat="server" Text="Down"></asp:Button>
	<asp:Button id="cmdDelListItem" runat="server" Text="Delete"></asp:Button><br>
	<asp:Button id="cmdPathMoveFirst" runat="server" Text="First"></asp:Button>
	<asp:Button id="cmdPathMovePrevious" runat="server" Text="Previous"></asp:Button>
	<asp:Button id="cmdPathMoveNext" runat="server" Text="Next"></asp:Button>
	<asp:Button id="cmdPathMoveLast" runat="server" Text="Last"></asp:Button>
	<asp:Button id="cmdPathAdd" runat="server" Text="Add"></asp:Button>
	<asp:Button id="cmdPathEdit" runat="server" Text="Edit"></asp:Button>
	<asp:Button id="cmdPathUpdate" runat="server" Text="Update"></asp:Button>
	<asp:Button id="cmdPathCancel" runat="server" Text="Cancel"></asp:Button><br>
	<asp:ImageButton id="imgMap" runat="server"></asp:ImageButton>
</form>
</body>
</html>
