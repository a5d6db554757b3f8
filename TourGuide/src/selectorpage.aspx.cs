/*
 * Lets the signed-in user open one of their maps or register a new one. Page_Load lists the maps
 * whose userid matches the session and disables the open controls when there are none. Go reads
 * the chosen map's name and file into the session together with its id, then moves to
 * options.aspx. Submit, with the add option checked, saves an uploaded .gif into the user's folder
 * under a name built from the typed map name. It then records the map in szmapdata and refreshes
 * the list.
 */
namespace TourGuide {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Configuration;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;


	/// <summary>
	///		Summary description for selectorpage.
	/// </summary>
	public class selectorpage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RadioButton optAddMap;
		protected System.Web.UI.WebControls.RadioButton optEditmap;
		
		protected System.Web.UI.WebControls.Button cmdGo;
		protected System.Web.UI.WebControls.DropDownList ddmapnames;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtMapname;
		protected System.Web.UI.WebControls.Button cmdSubmit;
		protected System.Web.UI.HtmlControls.HtmlInputFile filaddmap;
		private void Page_Load(object sender, System.EventArgs e)
		{

			if(!this.Page.IsPostBack)
			{					
				// Without a user id the list stays unbound and empty, so the check below disables
				// the open controls.
				if(Session["userid"].ToString() != "" )
					//  a function that will bind to drop down.
					BindDropDown(ddmapnames);

				if (ddmapnames.Items.Count == 0 )
				{
					optEditmap.Enabled = false;
					cmdGo.Enabled = false ;
					ddmapnames.Enabled = false ;
			
				}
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
			this.optAddMap.CheckedChanged += new System.EventHandler(this.optAddMap_CheckedChanged);
			this.cmdSubmit.Click += new System.EventHandler(this.cmdSubmit_Click);
			this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
			this.optEditmap.CheckedChanged += new System.EventHandler(this.optEditmap_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Replaces the list's items with the user's maps, using mapname as the text and mapid as
		/// the value, so SelectedValue elsewhere is a map id. It is called on the first request and
		/// again after each upload.
		/// </summary>
		private void BindDropDown(DropDownList dd)
		{
			string strConn = WebConfigurationManager.AppSettings["tg"];
			System.Data.Odbc.OdbcDataReader dr;
			System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(strConn);
			myConn.Open();
			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand();
			myCommand.Connection = myConn;
			myCommand.CommandType = CommandType.Text;
			myCommand.CommandText = "Select mapid , mapname from szmapdata where userid = ?" ;
			myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@UserID", Session["userid"].ToString()));
			dr = myCommand.ExecuteReader();
			dd.DataSource = dr;
			dd.DataTextField = "mapname";
			dd.DataValueField = "mapid";
			dd.DataBind();
			dr.Close();
			myConn.Close();
		}

		private void optAddMap_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void optEditmap_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			string strConn;
			System.Data.Odbc.OdbcDataAdapter odaMapdata = new System.Data.Odbc.OdbcDataAdapter();
			DataSet ds = new DataSet();
			DataTable t;
			
			DataRow r;
			
			strConn = WebConfigurationManager.AppSettings["tg"] ;
			System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(strConn);
			myConn.Open(); 
			
			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand();
			myCommand.Connection = myConn ;
			myCommand.CommandType = CommandType.Text ;
			myCommand.CommandText = "Select mapname,mapfile from szmapdata where mapid = ?" ;
			// The id comes from the list's current selection, and Rows[0] below relies on it still
			// matching a row in szmapdata.
			myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", ddmapnames.SelectedValue));
			
			odaMapdata.SelectCommand   = myCommand ;

			odaMapdata.Fill(ds);
			myConn.Close();
			t = ds.Tables[0];
			r = t.Rows[0];
			
			Session.Add ("mapname",r[0].ToString()); 
			Session.Add ("mapfilename",r[1].ToString()) ;
			// mapid is stored as the list's string value; other pages read it with ToString or
			// Int32.Parse rather than a cast.
			Session.Add ("mapid" , ddmapnames.SelectedValue);


			Response.Redirect("options.aspx");
		}

		
		/// <summary>
		/// Inserts one szmapdata row for the current user. The new map id is neither set here nor
		/// returned, so the list is rebound afterwards to show the new map.
		/// </summary>
		private void AddMap(string mapname , string mapfilename)
		{
			string strConn = WebConfigurationManager.AppSettings["tg"];
			System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(strConn);
			myConn.Open();			
			
			System.Data.Odbc.OdbcCommand myCommand = new System.Data.Odbc.OdbcCommand();
			myCommand.Connection = myConn ;
			myCommand.CommandType = CommandType.Text ;
			myCommand.CommandText =  "insert into szmapdata (MapName,MapFile,UserID) values (?,?,?)";
			myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@MapName", mapname));
			myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@MapFile", mapfilename));
			myCommand.Parameters.Add(new System.Data.Odbc.OdbcParameter("@UserID", Session["userid"].ToString()));
					
			
			myCommand.ExecuteNonQuery();
			myConn.Close();


		}
		


		private void cmdSubmit_Click(object sender, System.EventArgs e)
		{


			if (optAddMap.Checked )
			{

				// Adding a Map here....

				if ((filaddmap.PostedFile !=null) && (filaddmap.PostedFile.ContentLength>0) && Path.GetFileName(filaddmap.PostedFile.FileName).ToLower().EndsWith(".gif")) 
				{
					// The stored name joins the typed map name and the uploaded file's name with
					// no separator, so map "campus" with "plan.gif" gives "campusplan.gif".
					string fn = txtMapname.Text + System.IO.Path.GetFileName (filaddmap.PostedFile.FileName);
					string strphysicdir = Server.MapPath ( Session["Userid"].ToString() ) + "/" + fn ;

					try
					{
						string strbasedir = Path.GetFullPath (Server.MapPath ( Session["Userid"].ToString() )).TrimEnd('\\');
						string strfullpath = Path.GetFullPath (strphysicdir);
						// The resolved file must sit directly in the user's folder, so a map name
						// such as "..\x" that resolves elsewhere is refused. The compare ignores
						// case, and TrimEnd drops any trailing backslash so the folder matches the
						// form GetDirectoryName returns.
						if (String.Compare(Path.GetDirectoryName(strfullpath), strbasedir, true) != 0)
						{
							lblError.Text = "Please enter a valid map name.";
							return;
						}

						// The file is saved before the row is added; if the insert throws, the
						// catch below replaces the success message with the error.
						filaddmap.PostedFile.SaveAs (strfullpath);
						lblError.Text = "The file has been uploaded.";
						AddMap(txtMapname.Text,fn);
						BindDropDown(ddmapnames);
               
					}
					catch(Exception Exc) 
					{
						lblError.Text = "Error: " + Exc.Message ;
					}
				} 

				else lblError.Text = "Please select a .gif file to upload.";



			}
		
		
		
		}

	}
}
