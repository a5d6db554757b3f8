/*
 * Lets a user pick a destination on the current map and hands it to the path page. On the first
 * request Page_Load fills the category list from szTypes and the start-position list with the
 * nodes of the map in Session["mapid"]. cmdSearch_Click then lists matching nodes in dgResults,
 * either by the chosen category or by a name fragment. A row command, when chkPositon is ticked,
 * stores the map file, owner, start node and destination node in the session and redirects to
 * showpath.aspx, which reads those keys.
 */
namespace TourGuide {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Configuration;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for WebForm1.
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txtPlace;
		protected System.Web.UI.WebControls.DropDownList ddCategory;
		protected System.Web.UI.WebControls.RadioButton rdPlace;
		protected System.Web.UI.WebControls.RadioButton rdCategory;
		protected System.Web.UI.WebControls.DataGrid dgResults;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.CheckBox chkPositon;
		protected System.Web.UI.WebControls.DropDownList ddPosition;
		protected System.Web.UI.WebControls.Button cmdSearch;
		protected System.Web.UI.WebControls.Panel Panel1;
		System.Web.UI.WebControls.ButtonColumn dgbc;
		/// <summary>
		/// A new page object is built for each request, so this starts empty every time and
		/// Page_Load refills it from the category list's current selection. Page_Load runs before
		/// the change and click handlers that read it.
		/// </summary>
		protected string strCategory = "";


		private void Page_Load(object sender, System.EventArgs e)
		{
			// The lists are bound only on the first request; rebinding them on every postback
			// would replace the items and lose the user's selection.
			if (!this.Page.IsPostBack)
			{
				// Filling the category and place search criteria
				System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
				myConn.Open();
				System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand("select typeid, typename from szTypes",myConn);
				System.Data.Odbc.OdbcDataReader dr = myCommand.ExecuteReader(); 
				ddCategory.DataSource = dr;
				ddCategory.DataTextField	= "typename";
				ddCategory.DataValueField	= "typeid";
				ddCategory.DataBind();  
				dr.Close();

				// Filling in original position.....
				System.Data.Odbc.OdbcCommand myCommand2 = new System.Data.Odbc.OdbcCommand("select nodeid, nodename from szNodes where mapid = ?",myConn);
				// ODBC binds the ? markers by position, so parameters must be added in marker
				// order; the name given to a parameter is not matched against the SQL.
				myCommand2.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Session["mapid"].ToString()));
				System.Data.Odbc.OdbcDataReader dr2 = myCommand2.ExecuteReader(); 
				ddPosition.DataSource = dr2;
				ddPosition.DataTextField	= "nodename";
				ddPosition.DataValueField	= "nodeid";
				ddPosition.DataBind();  
				dr2.Close();
				myConn.Close();
			}	
			// storing the category on server.
			if(strCategory == "")
			   strCategory = ddCategory.SelectedItem.Value;

		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.rdPlace.CheckedChanged += new System.EventHandler(this.rdPlace_CheckedChanged);
			this.txtPlace.TextChanged += new System.EventHandler(this.txtPlace_TextChanged);
			this.ddCategory.SelectedIndexChanged += new System.EventHandler(this.ddCategory_SelectedIndexChanged);
			this.cmdSearch.Click += new System.EventHandler(this.cmdSearch_Click);
			this.dgResults.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgResults_ItemCommand);
			this.dgResults.SelectedIndexChanged += new System.EventHandler(this.dgResults_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void RadioButtonList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void cmdSearch_Click(object sender, System.EventArgs e)
		{
			string str="";
			string myquery ="";
			System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand();
			if(rdCategory.Checked)
			{
				//querying according to search criteria.. category
				str = strCategory;
				// Both queries join each node to its type row through nodetype and keep only the
				// current map's nodes, ordered by name. The two parameters below fill the markers
				// in this order.
				myquery= "select nodeid, nodename as [Place], nodedescription as [Place Details], typename as [Place Category] from sznodes,sztypes where typeid= nodetype and typeid= ?" + 
					" and mapid = ? order by nodename";			
				myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@typeid", str));
				myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Convert.ToString(Session["mapid"])));
			}
			else if (rdPlace.Checked)
			{
				//querying according to search criteria .. place
				str = txtPlace.Text;
				myquery ="select nodeid, nodename as [Place], nodedescription as [Place Details], typename as [Place Category] from sznodes,sztypes where typeid= nodetype and nodename like ?" + 
					" and mapid = ? order by nodename";
				// The typed text is wrapped for a substring match, so "park" becomes "%park%" and
				// matches any place name containing it. An empty box gives "%%" and lists every
				// node of the map.
				myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@nodename", "%" + str + "%"));
				myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Convert.ToString(Session["mapid"])));
			}
			
			myConn.Open();
			myCommand.CommandText = myquery;
			myCommand.Connection = myConn;
			System.Data.Odbc.OdbcDataReader dr = myCommand.ExecuteReader(); 
			// The grid binds straight from the open reader, so the reader and connection are
			// closed only after DataBind has read every row.
			dgResults.DataSource= dr;
			dgResults.DataBind();
			dgResults.Visible=true;
			dr.Close();
			myConn.Close();
		}
		
		private void ddCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// storing the category on server
			strCategory = ddCategory.SelectedItem.Value;
		}
		
		private void rdPlace_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		private void txtPlace_TextChanged(object sender, System.EventArgs e)
		{
		
		}



		/// <summary>
		/// Runs for a command raised from a row of dgResults, and does nothing unless chkPositon is
		/// ticked. It looks up the current map's owner and file name, then stores them with the
		/// start node from ddPosition and the destination read from the clicked row.
		/// </summary>
		private void dgResults_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//get the destination id 
			
			if(chkPositon.Checked)
			{
				// bind these values for using in next page.
				DataSet ds = new DataSet();
				string strConn = WebConfigurationManager.AppSettings["tg"] ;

				System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(strConn);
				System.Data.Odbc.OdbcCommand myCommand =new System.Data.Odbc.OdbcCommand("Select userid, mapfile ,mapid from szmapdata where mapid = ?",myConn);
				myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Session["mapid"].ToString()));
				System.Data.Odbc.OdbcDataAdapter odaMapFilename = new System.Data.Odbc.OdbcDataAdapter(myCommand);
				odaMapFilename.Fill(ds);
				DataTable t = ds.Tables[0];
				// Rows[0] relies on the session's map id matching a row of szmapdata; an unknown
				// id leaves the table empty, and this line throws.
				DataRow r = t.Rows[0];
				// Session.Add overwrites an existing key, so each new trip replaces the values of
				// the previous one.
				Session.Add("mapfilename",r["mapfile"].ToString());
				Session.Add("userid",r["userid"].ToString());
				Session.Add("fpnodefrom", Int32.Parse(ddPosition.SelectedValue) );
				// The destination id is the text of cell 3 of the clicked row and must parse as an
				// integer. Both node ids are stored as boxed ints, which is what showpath casts
				// them back to.
				Session.Add("fpnodeto" , Int32.Parse(e.Item.Cells[3].Text) );
				Response.Redirect("showpath.aspx");

				
			}
		}

		private void dgResults_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
