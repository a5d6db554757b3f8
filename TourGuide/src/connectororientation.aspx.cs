namespace TourGuide {
	using System;
	using System.Data;
	using System.Data.Odbc;
	using System.Web;
	using System.Web.Configuration;
	using System.Web.UI.WebControls;

	/// <summary>
	///		Adds or changes the orientation stored for an ordered pair of the chosen map's paths:
	///		the turn from the path one comes along onto the path one takes next, which findpath
	///		reads from szpathorientation.
	/// </summary>
	public class connectororientation : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList ddPathOne;
		protected System.Web.UI.WebControls.DropDownList ddPathTwo;
		protected System.Web.UI.WebControls.TextBox txtOrientation;
		protected System.Web.UI.WebControls.Button cmdSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				BindDropdown(ddPathOne);
				BindDropdown(ddPathTwo);
				ShowOrientation();
			}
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
			this.ddPathOne.SelectedIndexChanged += new System.EventHandler(this.ddPath_SelectedIndexChanged);
			this.ddPathTwo.SelectedIndexChanged += new System.EventHandler(this.ddPath_SelectedIndexChanged);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void BindDropdown(DropDownList dd)
		{
			OdbcConnection myConn = new OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			myConn.Open();
			OdbcCommand cmd = new OdbcCommand("select pathid , pathname from szpaths where mapid = ? order by pathid", myConn);
			cmd.Parameters.Add(new OdbcParameter("mapid", Session["mapid"].ToString()));
			dd.DataSource = cmd.ExecuteReader();
			dd.DataTextField = "pathname";
			dd.DataValueField = "pathid";
			dd.DataBind();
			myConn.Close();
		}

		/// <summary>
		///		The orientation of the chosen pair, or null where the pair has no row.
		/// </summary>
		private object GetOrientation(OdbcConnection myConn)
		{
			OdbcCommand cmd = new OdbcCommand("select orientation from szpathorientation where pathone = ? and pathtwo = ?", myConn);
			cmd.Parameters.Add(new OdbcParameter("pathone", ddPathOne.SelectedValue));
			cmd.Parameters.Add(new OdbcParameter("pathtwo", ddPathTwo.SelectedValue));
			return cmd.ExecuteScalar();
		}

		private void ShowOrientation()
		{
			OdbcConnection myConn = new OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			myConn.Open();
			txtOrientation.Text = Convert.ToString(GetOrientation(myConn));
			myConn.Close();
		}

		private void ddPath_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowOrientation();
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			OdbcConnection myConn = new OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			myConn.Open();
			// An insert where the pair has no row, an update where it has one; both take the text
			// first and then the pair.
			string strsql = "update szpathorientation set orientation = ? where pathone = ? and pathtwo = ?";
			if(GetOrientation(myConn) == null)
				strsql = "insert into szpathorientation (orientation, pathone, pathtwo) values (?, ?, ?)";
			OdbcCommand cmd = new OdbcCommand(strsql, myConn);
			cmd.Parameters.Add(new OdbcParameter("orientation", txtOrientation.Text));
			cmd.Parameters.Add(new OdbcParameter("pathone", ddPathOne.SelectedValue));
			cmd.Parameters.Add(new OdbcParameter("pathtwo", ddPathTwo.SelectedValue));
			cmd.ExecuteNonQuery();
			myConn.Close();
		}
	}
}
