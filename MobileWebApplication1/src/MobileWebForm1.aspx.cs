/*
 * Runs a map lookup for mobile devices over several forms of one page. The mode chosen on the
 * first form leads to a place search by name, a list of places by category, or a route search.
 * Each result form fills itself in its Activate handler, querying the ODBC database whose
 * connection string is the "tg" app setting, always for map 6. A click handler stores the user's
 * input in a page field and then switches ActiveForm, and the newly active form's handler reads
 * that field. The route search passes the two chosen node ids to findpath and shows its text on
 * Form7.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.UI.MobileControls;
using System.Data.Odbc;

namespace MobileWebApplication1
{
	/// <summary>
	/// Summary description for MobileWebForm1.
	/// </summary>
	public class MobileWebForm1 : System.Web.UI.MobileControls.MobilePage
	{
		protected System.Web.UI.MobileControls.Label lblopen;
		protected System.Web.UI.MobileControls.Form Form2;
		protected System.Web.UI.MobileControls.Form Form3;
		protected System.Web.UI.MobileControls.Command cmdModeSelect;
		protected System.Web.UI.MobileControls.Form Form4;
		protected System.Web.UI.MobileControls.Form Form5;
		protected System.Web.UI.MobileControls.Label Label1;
		protected System.Web.UI.MobileControls.SelectionList selMode;
		protected System.Web.UI.MobileControls.TextBox txtPlace;
		protected System.Web.UI.MobileControls.Command cmdSrchPlace;
		protected System.Web.UI.MobileControls.Label Label2;
		protected System.Web.UI.MobileControls.SelectionList selCategory;
		protected System.Web.UI.MobileControls.Command cmdCategory;
		protected System.Web.UI.MobileControls.Form Form1;
		protected string strtemp;
		/// <summary>
		/// strPlace and strCategory are plain fields, not kept in view state, so they hold a value
		/// only for the request whose click handler set them.
		/// </summary>
		protected string strPlace;
		protected string strquery;
		protected string strCategory;
		protected string strsql;
		protected System.Web.UI.MobileControls.Label lblsrchresult;
		protected System.Web.UI.MobileControls.Form Form6;
		protected System.Web.UI.MobileControls.Form Form7;
		protected System.Web.UI.MobileControls.Command cmdsearchpath;
		protected System.Web.UI.MobileControls.SelectionList slfrom;
		protected System.Web.UI.MobileControls.SelectionList slto;
		protected System.Web.UI.MobileControls.Label lblPath;
		protected System.Web.UI.MobileControls.Form Form8;
		protected System.Web.UI.MobileControls.Label Label3;
		protected System.Web.UI.MobileControls.Label lblResult;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here


		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdModeSelect.Click += new System.EventHandler(this.cmdModeSelect_Click);
			this.cmdSrchPlace.Click += new System.EventHandler(this.cmdSrchPlace_Click);
			this.selCategory.SelectedIndexChanged += new System.EventHandler(this.selCategory_SelectedIndexChanged);
			this.cmdCategory.Click += new System.EventHandler(this.cmdCategory_Click);
			this.Form3.Activate += new System.EventHandler(this.Form3_Activate);
			this.Form4.Activate += new System.EventHandler(this.Form4_Activate);
			this.Form5.Activate += new System.EventHandler(this.Form5_Activate);
			this.slfrom.SelectedIndexChanged += new System.EventHandler(this.slfrom_SelectedIndexChanged);
			this.cmdsearchpath.Click += new System.EventHandler(this.cmdsearchpath_Click);
			this.Form6.Activate += new System.EventHandler(this.Form6_Activate);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		void cmdModeSelect_Click(System.Object sender, System.EventArgs e)
		{
			// Value "0" opens Form2, "1" the category form Form3, and any other value the route
			// form Form6.
			if(selMode.Selection.Value == "0")
				this.ActiveForm = Form2;
			else if(selMode.Selection.Value == "1")
				this.ActiveForm = Form3;
			else
				this.ActiveForm = Form6;
		}

		void selCategory_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
		
		}

		void Form3_Activate(System.Object sender, System.EventArgs e)
		{
			OdbcConnection myconn;
			// Each handler opens its own connection and closes it before returning.
			myconn = new OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			myconn.Open();

			OdbcCommand cmd = new OdbcCommand("Select typeid , typename from szTypes order by typename", myconn);
			OdbcDataReader myReader = cmd.ExecuteReader();
			// The list binds straight from the open reader, so DataBind must run before the reader
			// and connection are closed.
			selCategory.DataSource = myReader;
			selCategory.DataTextField = "typename";
			selCategory.DataValueField = "typeid";
			selCategory.DataBind();
			myReader.Close();
			myconn.Close();

		}

		void cmdCategory_Click(System.Object sender, System.EventArgs e)
		{
			// Holds the chosen typeid, which Form4_Activate uses as the nodetype filter.
			strCategory = selCategory.Selection.Value;
			this.ActiveForm = Form4;
		}

		void Form4_Activate(System.Object sender, System.EventArgs e)
		{
			OdbcConnection myConn;
			OdbcCommand cmd;
			OdbcDataReader myreader;
			int i = 1;
			string str="";
			myConn= new OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			myConn.Open();
			// ODBC placeholders are positional, so the parameter's name is ignored and only the
			// order of the Parameters entries matters.
			cmd = new OdbcCommand("Select NodeName , NodeDescription from szNodes where mapid= 6 and nodetype = ? order by nodename",myConn);
			cmd.Parameters.Add(new OdbcParameter("nodetype", strCategory));
			myreader = cmd.ExecuteReader();
			while(myreader.Read())
			{
				// Builds a numbered line; two rows (A, x) and (B, y) give " 1)A - x, 2)B - y,"
				// with the trailing comma kept.
				str = str + " " + i.ToString() + ")" + myreader.GetString(0) + " - " + myreader.GetString(1)+ ",";
				i++;
			}
			myreader.Close();
			myConn.Close();
			lblResult.Text = str;
		}

		void cmdSrchPlace_Click(System.Object sender, System.EventArgs e)
		{
			strPlace = txtPlace.Text;
			this.ActiveForm = Form5;
		}


		void Form5_Activate(System.Object sender, System.EventArgs e)
		{
			OdbcConnection myConn;
			OdbcCommand cmd;
			OdbcDataReader myreader;
			
			int i = 1;
			string str="";

			myConn= new OdbcConnection(WebConfigurationManager.AppSettings["tg"]);
			myConn.Open();
			
			cmd = new OdbcCommand("Select NodeName , NodeDescription from szNodes where mapid=6 and nodename like  ? order by nodename",myConn);
			// Prefix match: "Lib" becomes "Lib%" and finds names starting with Lib, while an empty
			// box matches every node of map 6.
			cmd.Parameters.Add(new OdbcParameter("nodename", strPlace + "%"));

			myreader = cmd.ExecuteReader();
			while(myreader.Read())
			{
				str = str + " " + i.ToString() + ")" + myreader.GetString(0) + " - " + myreader.GetString(1)+ ",";
				i++;
			}
			myreader.Close();
			myConn.Close();
			lblsrchresult.Text = str;

		}

		void slfrom_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
		
		}

		void Form6_Activate(System.Object sender, System.EventArgs e)
		{
			// The same node query fills both lists, with nodeid as the value the route search
			// parses.
			string strsql = "select nodeid , nodename from sznodes where mapid=6";
			BindDropdown(slfrom,strsql,"nodeid","nodename");
			BindDropdown(slto,strsql,"nodeid","nodename");
		}


		/// <summary>
		/// Binds any selection list to the rows of strsql, using datavalue as the item value and
		/// datatext as the shown text.
		/// </summary>
		private void BindDropdown(SelectionList dd, string strsql,string datavalue,string datatext) 
		{
			string strconn = WebConfigurationManager.AppSettings["tg"];
			OdbcDataReader myreader;
			OdbcConnection myconn = new OdbcConnection(strconn);
			myconn.Open();

			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = myconn;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = strsql;
			myreader = cmd.ExecuteReader();
			dd.DataSource = myreader;
			dd.DataTextField=datatext;
			dd.DataValueField=datavalue;
			dd.DataBind();
			myreader.Close();
			myconn.Close();
		}



		void cmdsearchpath_Click(System.Object sender, System.EventArgs e)
		{


			findpath pathobj = new findpath();
			
			pathobj.mapid=6;
			// The ids come from the list values bound in Form6_Activate, and mapid 6 matches the
			// map those lists were filled from.
			pathobj.nodefrom = int.Parse(slfrom.Selection.Value);
			pathobj.nodeto = int.Parse(slto.Selection.Value);
			// Yields either the route text, built from the destination back to the start, or the
			// message that no path exists.
			this.lblPath.Text = pathobj.getPathString();
			this.ActiveForm = Form7;


		}
	}
}
