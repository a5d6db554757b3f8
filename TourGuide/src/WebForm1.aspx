<%@ Page language="c#" Codebehind="WebForm1.aspx.cs" Inherits="TourGuide.WebForm1" AutoEventWireup="false" %>
<html>
<head><title>Tour Guide - Search</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">Search places</asp:Label><br>
	<asp:RadioButton id="rdPlace" runat="server" GroupName="searchby" Text="By place" Checked="True"></asp:RadioButton>
	<asp:TextBox id="txtPlace" runat="server"></asp:TextBox><br>
	<asp:RadioButton id="rdCategory" runat="server" GroupName="searchby" Text="By category"></asp:RadioButton>
	<asp:DropDownList id="ddCategory" runat="server"></asp:DropDownList><br>
	<asp:CheckBox id="chkPositon" runat="server" Text="My position:"></asp:CheckBox>
	<asp:DropDownList id="ddPosition" runat="server"></asp:DropDownList><br>
	<asp:Button id="cmdSearch" runat="server" Text="Search"></asp:Button>
	<asp:Panel id="Panel1" runat="server">
		<asp:Label id="Label3" runat="server">Choose a place to see the way there.</asp:Label>
		<asp:DataGrid id="dgResults" runat="server" Visible="False" AutoGenerateColumns="False">
			<Columns>
				<asp:BoundColumn DataField="Place" HeaderText="Place"></asp:BoundColumn>
				<asp:BoundColumn DataField="Place Details" HeaderText="Place Details"></asp:BoundColumn>
				<asp:BoundColumn DataField="Place Category" HeaderText="Place Category"></asp:BoundColumn>
				<asp:BoundColumn DataField="nodeid" HeaderText="Place No."></asp:BoundColumn>
				<asp:ButtonColumn Text="Select" CommandName="Select"></asp:ButtonColumn>
			</Columns>
		</asp:DataGrid>
	</asp:Panel>
</form>
</body>
</html>
