/*
 * Edits the paths stored in table szpaths for the map in Session mapid, through a form that shows
 * one record at a time and takes path points from clicks on the map image. Page_Load runs only on
 * the first request: it sizes the image, loads the paths into a DataTable kept in Session as
 * tblpath, and fills the node and type dropdowns. Session also holds counterpath, the index of the
 * shown row, and modepath, which is browse, add or edit; map clicks add points only in add or
 * edit. The navigation buttons change counterpath and ShowDataPath redraws the form from it.
 * Update writes the form to the database and to the cached table, then returns to browse.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.Odbc;

namespace TourGuide
{
	/// <summary>
	/// Summary description for connectoredit.
	/// </summary>
	public class connectoredit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.ListBox lstConnectorCood;
		protected System.Web.UI.WebControls.DropDownList ddCategory;
		protected System.Web.UI.WebControls.TextBox txtConnectorDescription;
		protected System.Web.UI.WebControls.TextBox txtConnectorName;
		protected System.Web.UI.WebControls.ImageButton imgMap;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.DropDownList ddFrom;
		protected System.Web.UI.WebControls.DropDownList ddTo;
		protected System.Web.UI.WebControls.CheckBox chkAccessible;
		protected System.Web.UI.WebControls.CheckBox chkBothways;
		protected System.Web.UI.WebControls.Button cmdMoveUP;
		protected System.Web.UI.WebControls.Button cmdDown;
		protected System.Web.UI.WebControls.Label lblconnectorweight;
		protected System.Web.UI.WebControls.TextBox txtConnectorWeight;
		protected System.Web.UI.WebControls.Button cmdPathUpdate;
		protected System.Web.UI.WebControls.Button cmdPathCancel;
		protected System.Web.UI.WebControls.Button cmdPathEdit;
		protected System.Web.UI.WebControls.Button cmdPathAdd;
		protected System.Web.UI.WebControls.Button cmdPathMoveLast;
		protected System.Web.UI.WebControls.Button cmdPathMoveNext;
		protected System.Web.UI.WebControls.Button cmdPathMovePrevious;
		protected System.Web.UI.WebControls.Button cmdPathMoveFirst;
		protected System.Web.UI.WebControls.Label lblHeading;


		/// <summary>
		/// Page fields last for one request only; Page_Load and UpdateData set them, and
		/// Page_Unload closes myConn. State that must outlive a postback is kept in Session
		/// instead.
		/// </summary>
		string strConn;
		OdbcConnection myConn;
		OdbcCommand cmPaths;
		OdbcDataAdapter odaPaths;
		DataSet ds;
		protected System.Web.UI.WebControls.Button cmdDelListItem;

		/// <summary>
		/// The page object is new on each request, so this field is 0 in every handler that reads
		/// it.
		/// </summary>
		int i;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			
			if (this.Page.IsPostBack == false)
			{
				// The image URL is a folder named by the Session userid value holding the map
				// file; the same file is opened from disk below to read its pixel size.
				imgMap.ImageUrl =  Session["userid"] + "/" + Session["mapfilename"].ToString() ;
				System.Drawing.Image img = System.Drawing.Image.FromFile(Request.PhysicalApplicationPath + Session["userid"]  + "/"+ Session["mapfilename"].ToString());
				System.Drawing.Bitmap bmap = new System.Drawing.Bitmap(img);
				// The control is sized to the bitmap, so the coordinates in imgMap_Click are in
				// the image's own pixels rather than scaled ones.
				imgMap.Height = bmap.Height;
				imgMap.Width = bmap.Width;
				// Disposing both releases the file, which Image.FromFile keeps open while the
				// image lives.
				bmap.Dispose();
				img.Dispose();
				
				// modepath starts in browse, so map clicks add no points until Add or Edit is
				// pressed.
				Session.Add("modepath", "browse");
				
				strConn = WebConfigurationManager.AppSettings["tg"];
				myConn = new OdbcConnection(strConn);
				myConn.Open();

				cmPaths = new OdbcCommand();
				cmPaths.Connection  = myConn;
				cmPaths.CommandType = CommandType.Text;

				cmPaths.CommandText = "select pathid , pathname, pathdesc, nodefrom, nodeto, pathtype,pathweight , isaccessible , isbothways, xcoods, ycoods , mapid from szpaths where mapid = ?";
				// ODBC binds each '?' by its position, so the parameter name is only a label.
				cmPaths.Parameters.Add(new OdbcParameter("mapid", Convert.ToString(Session["mapid"])));

				odaPaths = new OdbcDataAdapter( cmPaths);
				ds = new DataSet();
				ds.Reset();
				odaPaths.Fill (ds);

				// The handlers on later postbacks read the table back only through tblpath.
				Session.Add ("ds", ds );
				
				i = 0;
				Session.Add ("counterpath", i);

				DataTable tblPath = ds.Tables[0];

				Session.Add ("dspath", ds);
				Session.Add ("tblpath" , tblPath);

				// The dropdowns are filled before ShowDataPath so that the node and type ids of
				// the first row can be selected in them.
				this.BindDropdown(ddFrom);
				this.BindDropdown(ddTo);
				this.BindCategoryDropdown();

				ShowDataPath(i);
			}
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
			this.cmdDelListItem.Click += new System.EventHandler(this.cmdDelListItem_Click);
			this.cmdDown.Click += new System.EventHandler(this.cmdDown_Click);
			this.cmdMoveUP.Click += new System.EventHandler(this.cmdMoveUP_Click);
			this.imgMap.Click += new System.Web.UI.ImageClickEventHandler(this.imgMap_Click);
			this.lstConnectorCood.SelectedIndexChanged += new System.EventHandler(this.lstConnectorCood_SelectedIndexChanged);
			this.cmdPathUpdate.Click += new System.EventHandler(this.cmdPathUpdate_Click);
			this.cmdPathCancel.Click += new System.EventHandler(this.cmdPathCancel_Click);

			this.cmdPathEdit.Click += new System.EventHandler(this.cmdPathEdit_Click);
			this.cmdPathAdd.Click += new System.EventHandler(this.cmdPathAdd_Click);


			this.cmdPathMoveLast.Click += new System.EventHandler(this.cmdPathMoveLast_Click);
			this.cmdPathMoveNext.Click += new System.EventHandler(this.cmdPathMoveNext_Click);
			this.cmdPathMovePrevious.Click += new System.EventHandler(this.cmdPathMovePrevious_Click);

			this.cmdPathMoveFirst.Click += new System.EventHandler(this.cmdPathMoveFirst_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Unload += new System.EventHandler(this.Page_Unload);

		}
		#endregion

		private void Page_Unload(object sender, System.EventArgs e)
		{
			// The connection that Page_Load or UpdateData opened, also when an update failed.
			if(myConn != null)
				myConn.Close();
		}


		private void ShowDataPath(int row)
		{
			// Every redisplay returns to browse mode, and the fields are overwritten with the
			// stored row.
			Session["modepath"] = "browse";

			DataTable tblPath = (DataTable)Session["tblpath"];
			
			// With no rows nothing is shown and counterpath keeps its value.
			if (tblPath.Rows.Count != 0)
			{
				// check the boundry conditions
				int rowCounter = (int)Session["counterpath"];
				if (rowCounter < 0)
				{
					rowCounter = 0;
					Session["counterpath"]= rowCounter;
				}
				else if (rowCounter >= tblPath.Rows.Count)
				{
					rowCounter = tblPath.Rows.Count - 1;
					Session["counterpath"] = rowCounter;
				}

				DataRow dr = tblPath.Rows[rowCounter];
				// Column indexes follow the select in Page_Load: 1 name, 2 description, 3 and 4
				// the from and to node ids, 5 type, 6 weight, 7 and 8 the flags stored as 1 or 0,
				// 9 and 10 the point lists.
				txtConnectorName.Text = dr[1].ToString();
				txtConnectorDescription.Text = dr[2].ToString();
				
				ddFrom.SelectedValue = dr[3].ToString();
				ddTo.SelectedValue = dr[4].ToString();
				ddCategory.SelectedValue = dr[5].ToString();
				
				txtConnectorWeight.Text = dr[6].ToString();
				chkAccessible.Checked = dr[7].ToString()=="1";
				chkBothways.Checked = dr[8].ToString()=="1";
				
				// xcoods and ycoods hold matching comma-separated lists that FillListBox pairs
				// into points.
				FillListBox(dr[9].ToString() , dr[10].ToString());

			}
		}

		private void cmdPathMovePrevious_Click(object sender, System.EventArgs e)
		{
			int  i = (int)Session["counterpath"];
			i--;
			Session["counterpath"] = i;
			ShowDataPath(i);
		}

		private void cmdPathMoveNext_Click(object sender, System.EventArgs e)
		{
			int i = (int)Session["counterpath"];
			i++;
			Session["counterpath"] = i;
			ShowDataPath(i);
		}

		private void cmdPathMoveLast_Click(object sender, System.EventArgs e)
		{
			DataTable tblPath = (DataTable) Session["tblpath"];
			// The i passed below is ignored; ShowDataPath reads the counter stored here.
			Session["counterpath"] = tblPath.Rows.Count - 1;
			ShowDataPath(i);
		}

		private void cmdPathAdd_Click(object sender, System.EventArgs e)
		{
			this.PathAddNewMode();
		}

		private void cmdPathEdit_Click(object sender, System.EventArgs e)
		{
			this.EditMode();
		}


		private void cmdPathUpdate_Click(object sender, System.EventArgs e)
		{
			this.UpdateData();
		}

		private void  cmdPathCancel_Click(object sender, System.EventArgs e)
		{
			this.CancelUpdate();
		}

		private void  PathAddNewMode()
		{
			// Only the text fields and points are cleared; the dropdowns and check boxes keep the
			// shown row's values as defaults for the new path.
			txtConnectorName.Text = "" ;
			txtConnectorDescription.Text = "";
			txtConnectorWeight.Text = "";
			lstConnectorCood.Items.Clear() ;

			Session["modepath"] = "add";
		}


		private void EditMode()
		{
			// Only the mode changes, since the fields already show the row being edited.
			Session["modepath"] = "edit";
		}


		private void CancelUpdate()
		{
			Session["modepath"] = "browse";
			// Reloading the stored row discards whatever was typed or clicked.
			ShowDataPath((int)Session["counterpath"]);
		}


		private void UpdateData()
		{
			// A path needs at least one point: without one nothing is saved and the form stays as
			// it is, so points can still be clicked.
			if(lstConnectorCood.Items.Count == 0)
				return;

			// update the database
			strConn = WebConfigurationManager.AppSettings["tg"];
			// The connection goes into the field so that Page_Unload closes it.
			myConn = new OdbcConnection(strConn);
			myConn.Open();
		
			cmPaths = new OdbcCommand();
			cmPaths.Connection  = myConn;
			cmPaths.CommandType = CommandType.Text;
		
			DataTable tblPath = (DataTable)Session["tblpath"];

			if(Session["modepath"].ToString() == "add")
			{	
				// The eleven Add calls below must follow the column order of this statement,
				// because ODBC matches each '?' by position.
				cmPaths.CommandText = "Insert into szPaths (PathName, PathDesc, nodeFrom , nodeTo , pathtype, pathweight,isaccessible, isbothways,xcoods, ycoods,mapid )values (? , ? , ?, ?, ?, ?, ?, ?, ?, ?, ?)";
				cmPaths.Parameters.Add(new OdbcParameter("pathname", txtConnectorName.Text));
				cmPaths.Parameters.Add(new OdbcParameter("pathdesc", txtConnectorDescription.Text));
				cmPaths.Parameters.Add(new OdbcParameter("nodefrom", ddFrom.SelectedValue));
				cmPaths.Parameters.Add(new OdbcParameter("nodeto", ddTo.SelectedValue));
				cmPaths.Parameters.Add(new OdbcParameter("pathtype", ddCategory.SelectedValue));
				cmPaths.Parameters.Add(new OdbcParameter("pathweight", txtConnectorWeight.Text));
				cmPaths.Parameters.Add(new OdbcParameter("isaccessible", GetIsAccessible()));
				cmPaths.Parameters.Add(new OdbcParameter("isbothways", GetIsBothWays()));
				cmPaths.Parameters.Add(new OdbcParameter("xcoods", GetXCoodString()));
				cmPaths.Parameters.Add(new OdbcParameter("ycoods", GetYCoodString()));
				cmPaths.Parameters.Add(new OdbcParameter("mapid", Session["mapid"].ToString ()));


				cmPaths.ExecuteNonQuery();

				// The new pathid is read back as the largest one, as placeedit does for nodeid.
				DataRow dr = tblPath.NewRow();
				// Clearing the insert parameters lets the same command run the max query, which
				// takes none.
				cmPaths.Parameters.Clear();
				cmPaths.CommandText = "select max(pathid) from szpaths";
				dr[0] = cmPaths.ExecuteScalar();

				dr[1] = txtConnectorName.Text ;
				dr[2] = txtConnectorDescription.Text;
				// The cached row stores ints while the database got the strings; int.Parse throws
				// FormatException on a weight that is not a whole number.
				dr[3] = int.Parse(ddFrom.SelectedValue);
				dr[4] = int.Parse(ddTo.SelectedValue);
				dr[5] = int.Parse(ddCategory.SelectedValue);
				dr[6] = int.Parse(txtConnectorWeight.Text);
				dr[7] = (chkAccessible.Checked?1:0);
				dr[8] = (chkBothways.Checked?1:0);
				dr[9] = GetXCoodString();
				dr[10] = GetYCoodString(); 

				tblPath.Rows.Add(dr);

				// AcceptChanges marks the row unchanged; the adapter never writes this table back,
				// only the commands here reach the database.
				tblPath.AcceptChanges();
				
				Session["tblpath"] = tblPath ;
				// The new row is last, so the form moves to it.
				Session["counterpath"] = (tblPath.Rows.Count - 1);
			
			}
			else if(Session["modepath"].ToString().ToLower() == "edit")
			{	
				// The row edited is the one at counterpath, which is the one ShowDataPath
				// displayed.
				DataRow dr = tblPath.Rows[(int)Session["counterpath"]];
				
				// The cached row is changed before the database update runs.
				dr.BeginEdit();

				dr[1] = txtConnectorName.Text ;
				dr[2] = txtConnectorDescription.Text;
				dr[3] = int.Parse(ddFrom.SelectedValue);
				dr[4] = int.Parse(ddTo.SelectedValue);
				dr[5] = int.Parse(ddCategory.SelectedValue);
				dr[6] = int.Parse(txtConnectorWeight.Text);
				dr[7] = (chkAccessible.Checked?1:0);
				dr[8] = (chkBothways.Checked?1:0);
				dr[9] = GetXCoodString();
				dr[10] = GetYCoodString(); 

				dr.EndEdit();

				tblPath.AcceptChanges();
				
				Session["tblpath"] = tblPath ;
				
				// Here pathtype comes next to last, so its parameter is added tenth; the order of
				// the Add calls must match.
				cmPaths.CommandText = "update  szpaths Set pathname = ? , pathdesc = ? , NodeFrom = ?, Nodeto = ?, pathweight = ?, isAccessible = ?, isbothways = ?, xcoods = ?, ycoods = ?, pathtype= ? Where pathid = ?";
				cmPaths.Parameters.Add(new OdbcParameter("pathname", txtConnectorName.Text));
				cmPaths.Parameters.Add(new OdbcParameter("pathdesc", txtConnectorDescription.Text));
				cmPaths.Parameters.Add(new OdbcParameter("nodefrom", ddFrom.SelectedValue));
				cmPaths.Parameters.Add(new OdbcParameter("nodeto", ddTo.SelectedValue));
				cmPaths.Parameters.Add(new OdbcParameter("pathweight", txtConnectorWeight.Text));
				cmPaths.Parameters.Add(new OdbcParameter("isaccessible", GetIsAccessible()));
				cmPaths.Parameters.Add(new OdbcParameter("isbothways", GetIsBothWays()));
				cmPaths.Parameters.Add(new OdbcParameter("xcoods", GetXCoodString()));
				cmPaths.Parameters.Add(new OdbcParameter("ycoods", GetYCoodString()));
				cmPaths.Parameters.Add(new OdbcParameter("pathtype", ddCategory.SelectedValue));
				// The key comes from column 0 of the cached row, loaded by Page_Load or read back
				// after an insert.
				cmPaths.Parameters.Add(new OdbcParameter("pathid", dr[0]));


				cmPaths.ExecuteNonQuery();

			
			}
			Session["modepath"]= "browse" ;
			ShowDataPath((int)Session["counterpath"]);

		}

		private string GetXCoodString()
		{

			// Each list item reads "x , y". For items "12 , 34" and "56 , 78" the loop builds "12
			// ,56 ," from the text before each comma, spaces kept, and the last comma is cut to
			// give "12 ,56 ".
			string result= "";
			ListItemCollection col = lstConnectorCood.Items;
			foreach( ListItem lst in col)
			{
				result +=  lst.Text.Substring(0,lst.Text.IndexOf(",")) + ",";
			}
			// With no items the length passed here would be -1; UpdateData saves no path without a
			// point.
			result = result.Substring(0,result.Length-1);
			return result;
		}


		private string GetYCoodString()
		{

			// Each item is taken from its comma on, so the pieces keep their commas: for "12 , 34"
			// and "56 , 78" the loop builds ", 34, 78", and Substring(1, ...) drops the leading
			// comma to give " 34, 78".
			string result= "";
			ListItemCollection col = lstConnectorCood.Items;
			foreach( ListItem lst in col)
			{
				result +=  lst.Text.Substring(lst.Text.IndexOf(","),lst.Text.Length - lst.Text.IndexOf(",")) ;
			}
			result = result.Substring(1,result.Length-1);
			return result;
		}



		private void FillListBox(string XcoodString , string YcoodString)
		{
			// The two lists are paired by index over the x count, so the y list needs at least as
			// many entries as the x list.
			string[] stringOfXcood = XcoodString.Split(',');
			string[] stringOfYcood = YcoodString.Split(',');
			

			lstConnectorCood.Items.Clear() ;
			for ( int i=0 ; i<=(stringOfXcood.Length-1)  ; i++)
			{
				lstConnectorCood.Items.Add(stringOfXcood[i] + " , " + stringOfYcood[i] );
			}

		}


		private void  BindDropdown(DropDownList dd)
		{
			string strConn = WebConfigurationManager.AppSettings["tg"] ;
			OdbcDataReader dr;

			// A local connection is used and closed here, apart from the page's myConn field.
			OdbcConnection myConn = new OdbcConnection(strConn);
			myConn.Open();

			OdbcCommand cmNodes = new OdbcCommand();
			cmNodes.Connection  = myConn;
			cmNodes.CommandType = CommandType.Text;

			cmNodes.CommandText = "Select nodeid , nodename from sznodes where mapid= ?";
			cmNodes.Parameters.Add(new OdbcParameter("mapid", Session["mapid"].ToString ()));

			dr = cmNodes.ExecuteReader();

			// A data reader can be read once; it is closed after DataBind has copied nodename as
			// the text and nodeid as the value of each item.
			dd.DataSource = dr;
			dd.DataTextField = "nodename";
			dd.DataValueField = "nodeid";
			dd.DataBind();
			dr.Close();
			myConn.Close();

		}


		private void  BindCategoryDropdown()
		{
			string strConn = WebConfigurationManager.AppSettings["tg"];

			OdbcDataReader dr;

			OdbcConnection myConn = new OdbcConnection(strConn);
			myConn.Open();

			OdbcCommand cmTypes = new OdbcCommand();
			cmTypes.Connection  = myConn;
			cmTypes.CommandType = CommandType.Text;

			// Types are not filtered by map.
			cmTypes.CommandText = "Select typeid, typename from szTypes";

			dr = cmTypes.ExecuteReader();

			ddCategory.DataSource = dr;
			ddCategory.DataTextField = "typename";
			ddCategory.DataValueField = "typeid";
			ddCategory.DataBind();
			dr.Close();
			myConn.Close();

		}


		private void cmdMoveUP_Click(object sender, System.EventArgs e)
		{			
			// Swaps the texts of the selected item and the one above, then moves the selection
			// with it: with A, B, C and C selected, the list becomes A, C, B with C still
			// selected. Nothing happens at the top or with no selection.
			if((lstConnectorCood.SelectedIndex != 0) && (lstConnectorCood.SelectedIndex != -1))
			{
				string lstText = lstConnectorCood.Items[lstConnectorCood.SelectedIndex -1].Text;
				lstConnectorCood.Items[lstConnectorCood.SelectedIndex -1].Text = lstConnectorCood.SelectedItem.Text;
				lstConnectorCood.SelectedItem.Text = lstText;
				lstConnectorCood.SelectedIndex = lstConnectorCood.SelectedIndex -1;
			}
		}

		private void cmdDown_Click(object sender, System.EventArgs e)
		{			
			// Same swap with the item below; nothing happens on the last item or with no
			// selection.
			if((lstConnectorCood.SelectedIndex != lstConnectorCood.Items.Count - 1) && (lstConnectorCood.SelectedIndex != -1))
			{
				string lstText = lstConnectorCood.Items[lstConnectorCood.SelectedIndex  + 1].Text;
				lstConnectorCood.Items[lstConnectorCood.SelectedIndex +1].Text = lstConnectorCood.SelectedItem.Text;
				lstConnectorCood.SelectedItem.Text = lstText;
				lstConnectorCood.SelectedIndex = lstConnectorCood.SelectedIndex + 1;
			}
		}

		private void cmdPathMoveFirst_Click(object sender, System.EventArgs e)
		{
			// The i passed below is ignored; ShowDataPath reads the counter stored here.
			Session["counterpath"] = 0;
			ShowDataPath(i);
		}

		private string GetIsAccessible()
		{
			// Stored as the strings "1" and "0", the same values ShowDataPath compares against.
			if(chkAccessible.Checked){return "1";}
			else {return "0";}
			
		}

		private string GetIsBothWays()
		{
			if(chkBothways.Checked){return "1";}
			else {return "0";}
			
		}

		private void lstConnectorCood_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void cmdDelListItem_Click(object sender, System.EventArgs e)
		{
			// Removes the selected point and keeps the order of the rest, which is the order the
			// point strings are saved in.
			lstConnectorCood.Items.Remove(lstConnectorCood.SelectedItem);
				
		}

		private void imgMap_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{			
			// Points are taken only in add or edit; in browse a click only posts back.
			if((Session["modepath"].ToString () == "add") || (Session["modepath"].ToString().ToLower () == "edit") )
			{
				// e.X and e.Y are pixel offsets within the image, written as "x , y", the form
				// that GetXCoodString and GetYCoodString split at the comma.
				lstConnectorCood.Items.Add(e.X.ToString() + " , " + e.Y.ToString() );
			}
		}



	}
}
