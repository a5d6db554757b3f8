/*
 * Edits the places (nodes) of the current map one record at a time. The first request shows the
 * map image at its natural size, fills the category list, and loads the map's nodes into a
 * DataTable. That table is kept in the session as "tbl", along with a row index "counter" and a
 * "mode" of browse, add or edit. The navigation buttons move the counter, and ShowData redisplays
 * that row. Add and Edit only switch the mode; Update writes to szNodes according to the mode and
 * patches the cached table to match, so the table is not reloaded after the first request.
 * Clicking the map fills the coordinate boxes.
 */
namespace TourGuide {
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.Configuration;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for placeedit.
	/// </summary>
	public class placeedit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label4;
		
		protected System.Web.UI.WebControls.TextBox txtPlaceName;
		protected System.Web.UI.WebControls.TextBox txtPlaceDescription;
		protected System.Web.UI.WebControls.TextBox txtXCood;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtYCood;
		protected System.Web.UI.WebControls.DropDownList ddCAtegory;
		protected System.Web.UI.WebControls.Button cmdMoveFirst;
		protected System.Web.UI.WebControls.Button cmdMoveLast;
		protected System.Web.UI.WebControls.Label lblHeading;
		
		/// <summary>
		/// Instance fields last for one request only; anything needed across postbacks is kept in
		/// the session.
		/// </summary>
		private System.Data.Odbc.OdbcConnection myConn ;
		private System.Data.Odbc.OdbcCommand cmNodes,cmTypes;
		private System.Data.Odbc.OdbcDataAdapter odaNodes;
		private DataSet ds ;
		protected System.Web.UI.WebControls.Button cmdMoveNext;
		protected System.Web.UI.WebControls.Button cmdMovePrevious;
		DataRow r;
		/// <summary>
		/// Set to 0 on the first request and otherwise left at its default of 0. It is passed to
		/// ShowData, which ignores its argument.
		/// </summary>
		private int i ; 		
		protected System.Web.UI.WebControls.Button cmdUpdate;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdEdit;
		protected System.Web.UI.WebControls.Button cmdAdd;
		private string strConn ;		protected System.Web.UI.WebControls.ImageButton imgMap;
		private System.Data.Odbc.OdbcDataReader drCategory;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			
			if(!this.Page.IsPostBack)
			{
			
				
				// The browser URL is relative to the application, while the file below is opened
				// under the physical application path. Both are built from the same userid folder
				// and map file name.
				imgMap.ImageUrl = Session["userid"].ToString() + "/" +Session["mapfilename"].ToString();
				System.Drawing.Image img = System.Drawing.Image.FromFile (Request.PhysicalApplicationPath +  Session["userid"].ToString()  + "/" +Session["mapfilename"].ToString());
				Bitmap bmap = new Bitmap(img);
				// Sizing the control to the bitmap's pixel size makes the click offsets in
				// imgMap_Click equal to pixel positions in the map file.
				imgMap.Height = bmap.Height;
				imgMap.Width = bmap.Width;
				bmap.Dispose();
				img.Dispose();
			
				Session.Add("mode" , "browse");
		
						
				strConn = WebConfigurationManager.AppSettings["tg"] ;
				myConn = new System.Data.Odbc.OdbcConnection(strConn);
				myConn.Open();

				System.Data.Odbc.OdbcConnection myConn1 = new System.Data.Odbc.OdbcConnection(strConn);
				myConn1.Open();
			
						
				cmNodes = new System.Data.Odbc.OdbcCommand();
				cmTypes = new System.Data.Odbc.OdbcCommand();
		
				cmNodes.Connection = myConn;
				cmNodes.CommandType = CommandType.Text;
				cmTypes.CommandText = "Select typeid, typename from sztypes";
				cmTypes.Connection = myConn1;
				drCategory = cmTypes.ExecuteReader();
				ddCAtegory.DataSource = drCategory;
				ddCAtegory.DataTextField	= "typename";
				ddCAtegory.DataValueField	= "typeid";
				ddCAtegory.DataBind();           
				drCategory.Close();
				myConn1.Close();
		
	
				cmNodes.CommandText = "Select nodeid, NodeName, NodeDescription, nodex, nodey,nodetype from szNodes where mapid = ? order by Nodename";
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Session["mapid"].ToString()));
 		
		
				odaNodes = new System.Data.Odbc.OdbcDataAdapter(cmNodes);
				ds = new DataSet();
				ds.Reset();
		
				odaNodes.Fill(ds);
		
				// Later requests use only the "tbl" entry, not the DataSet.
				Session.Add("ds", ds);
				// 1ST ROW 

				i = 0 ;
				Session.Add("counter", i);

				DataTable t = ds.Tables[0];

				Session.Add("tbl" , t);
				ShowData(i);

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
			this.cmdUpdate.Click += new System.EventHandler(this.cmdUpdate_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.cmdMoveLast.Click += new System.EventHandler(this.cmdMoveLast_Click);
			this.cmdMoveNext.Click += new System.EventHandler(this.cmdMoveNext_Click);
			this.cmdMovePrevious.Click += new System.EventHandler(this.cmdMovePrevious_Click);
			this.cmdMoveFirst.Click += new System.EventHandler(this.cmdMoveFirst_Click);
			this.imgMap.Click += new System.Web.UI.ImageClickEventHandler(this.imgMap_Click);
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

		private void cmdMoveFirst_Click(object sender, System.EventArgs e)
		{
			// ShowData takes its row from Session["counter"], not from its argument, so setting
			// the counter is what moves the view.
			Session["counter"] = 0 ;
		
			ShowData(i);

		}
		/// <summary>
		/// Shows the row at Session["counter"], first clamping the counter to the table's range and
		/// saving the clamped value, and resets the mode to browse. With 5 rows, a counter of 5
		/// (Next from the last row) becomes 4, and a counter of -1 (Previous from the first row)
		/// becomes 0. An empty table leaves the boxes as they are.
		/// </summary>
		private void ShowData(int row)
		{
			Session["mode"] = "browse";

			DataTable t = (DataTable) Session["tbl"];

			if(t.Rows.Count !=0 )	
			{
				int current = (int) Session["counter"];

				if(current<0)
				{
					current = 0 ;
					Session["counter"] = current;
				}

				else if(current>= t.Rows.Count)
				{
					current = t.Rows.Count - 1 ;
					Session["counter"] = current;
				}			
	
				r = t.Rows[current];

				txtPlaceName.Text = r[1].ToString();
				txtPlaceDescription.Text = r[2].ToString();
				// A null coordinate shows as an empty box, which is the same empty text that
				// GetCood turns back into null.
				txtXCood.Text = r.IsNull(3)?"":r[3].ToString();
				txtYCood.Text = r.IsNull(4)?"":r[4].ToString();
				
				// The row's type id must be one of the list's values, or the SelectedValue setter
				// throws.
				ddCAtegory.SelectedValue = r[5].ToString();
			} 
		}
		private void cmdMovePrevious_Click(object sender, System.EventArgs e)
		{
		
			int temp = (int) Session["counter"];

			// There is no bounds check here, because ShowData clamps the value and writes it back.
			// Repeated Previous clicks on the first row therefore stay at 0.
			temp--;
			Session["counter"] = temp;
			ShowData(temp);
		
		}

		private void cmdMoveNext_Click(object sender, System.EventArgs e)
		{
			int temp = (int) Session["counter"];

			temp++;
			Session["counter"] = temp;
			ShowData(temp);		
		}

		private void cmdMoveLast_Click(object sender, System.EventArgs e)
		{
			DataTable t = (DataTable) Session["tbl"];
			// With an empty table this stores -1; ShowData checks the row count before it reads
			// the counter.
			Session["counter"] = t.Rows.Count - 1;
			ShowData(i);
		}

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			AddNewMode();
		
		}

		private void cmdEdit_Click(object sender, System.EventArgs e)
		{
			EditMode();
		}

		private void cmdUpdate_Click(object sender, System.EventArgs e)
		{
			UpdateData();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			CancelUpdate();	
		}

		/// <summary>
		/// Clears the text boxes but keeps the category selection and the counter; nothing is
		/// written until Update.
		/// </summary>
		private void AddNewMode()
		{
		
			txtPlaceName.Text = "";
			txtPlaceDescription.Text = "";
			txtXCood.Text = "" ;
			txtYCood.Text = "";
			
			Session["mode"] = "add";

		
		}

		private void EditMode()
		{
			Session["mode"] = "edit";
		}

		private void CancelUpdate()
		{
			Session["mode"] = "browse";
			ShowData ((int) Session["counter"]);
		}

		/// <summary>
		/// Writes the form to szNodes according to Session["mode"] and keeps the cached table in
		/// step. In add mode it inserts the place, appends a row holding the new id and moves the
		/// counter to that row. In edit mode it changes the current cached row, then issues an
		/// UPDATE keyed by that row's nodeid. In browse mode it writes nothing. In every case it
		/// ends by showing the counter's row in browse mode.
		/// </summary>
		private void UpdateData()
		{
			strConn = WebConfigurationManager.AppSettings["tg"] ;
			myConn = new System.Data.Odbc.OdbcConnection(strConn);
			myConn.Open();
						
			cmNodes = new System.Data.Odbc.OdbcCommand();
			cmNodes.Connection = myConn;
			cmNodes.CommandType = System.Data.CommandType.Text;
		
			DataTable t = (DataTable) Session["tbl"];

			if(Session["mode"].ToString()=="add")
			{
				// The markers are bound by position, so the six parameters below follow the order
				// of the column list.
				cmNodes.CommandText = "Insert into szNodes (NodeName, NodeDescription, nodex , nodey , nodetype,mapid )values (? , ? , ?, ?, ?, ?)";
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@NodeName", txtPlaceName.Text));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@NodeDescription", txtPlaceDescription.Text));
				// An empty box becomes DBNull, so the place is stored without that coordinate.
				// Non-numeric text makes Int32.Parse throw before the insert runs.
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@nodex", GetCood(txtXCood)));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@nodey", GetCood(txtYCood)));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@nodetype", Int32.Parse(ddCAtegory.SelectedValue)));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Session["mapid"].ToString()));
				cmNodes.ExecuteNonQuery();


				DataRow r1 = t.NewRow();
				// Read right after the insert as the largest nodeid in the whole table, and kept
				// in column 0 so that a later edit of this row can key its UPDATE on it.
				r1[0] = GetLatestID();
				r1[1] = txtPlaceName.Text ;
				r1[2] = txtPlaceDescription.Text;
				r1[3] = GetCood(txtXCood) ;
				r1[4] = GetCood(txtYCood);
				r1[5] = Int32.Parse(ddCAtegory.SelectedValue);
				
				// The new row goes at the end of the cached table rather than in name order like
				// the loaded rows, and the counter below points at it.
				t.Rows.Add(r1);

				// Marks the cached rows unchanged; the table serves only as a display copy and is
				// not written back through an adapter.
				t.AcceptChanges();
				Session["tbl"] = t ;

				Session["counter"] = t.Rows.Count - 1 ;

			}
			
			// EDIT UPDATE 

			else if (Session["mode"].ToString().ToLower()== "edit")
			{
				
				// The edit applies to the row the counter points at, which is the one ShowData
				// last displayed.
				DataRow r1 = t.Rows[(int)Session["counter"]];
				r1.BeginEdit();

				r1[1]= txtPlaceName.Text ;
				r1[2]= txtPlaceDescription.Text;
				r1[3]= GetCood(txtXCood);
				r1[4]= GetCood(txtYCood);
				r1[5]= Int32.Parse(ddCAtegory.SelectedValue);
				r1.EndEdit();
				t.AcceptChanges();

				Session["tbl"] = t ;
				
				cmNodes.CommandText = "update  szNodes Set NodeName = ? , NodeDescription = ? , Nodex = ?, NodeY = ?" +
					", nodetype= ?, mapid= ? Where nodeid = ?";
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@NodeName", txtPlaceName.Text));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@NodeDescription", txtPlaceDescription.Text));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@Nodex", GetCood(txtXCood)));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@NodeY", GetCood(txtYCood)));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@nodetype", Int32.Parse(ddCAtegory.SelectedValue)));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@mapid", Session["mapid"].ToString()));
				cmNodes.Parameters.Add(new System.Data.Odbc.OdbcParameter("@nodeid", r1[0]));
				cmNodes.ExecuteNonQuery();
			}

			Session["mode"] = "browse";
			ShowData ((int) Session["counter"] );
		}

		private void imgMap_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// The click offsets are in image pixels and, since the control has the bitmap's size,
			// they are map positions. Page_Load skips its first-request work on this postback, so
			// the other boxes keep their text.
			txtXCood.Text = e.X.ToString();
			txtYCood.Text = e.Y.ToString();
		}
		/// <summary>
		///		The coordinate in the box, or null where it is empty, which ShowData shows as empty.
		/// </summary>
		private object GetCood(TextBox txtCood)
		{
			if(txtCood.Text == "")
				return DBNull.Value;
			return Int32.Parse(txtCood.Text);
		}
		/// <summary>
		/// Returns the largest nodeid in szNodes across all maps, using its own connection. It
		/// replaces the cmNodes, odaNodes and ds fields; UpdateData calls it only after its own
		/// command has run.
		/// </summary>
		private int GetLatestID()
		{
			string strconn = WebConfigurationManager.AppSettings["tg"] ;
			System.Data.Odbc.OdbcConnection myConn = new System.Data.Odbc.OdbcConnection(strconn);
			myConn.Open();

			cmNodes = new System.Data.Odbc.OdbcCommand();
			cmNodes.CommandType = CommandType.Text;
			cmNodes.CommandText = "select max(nodeid) from sznodes";
			cmNodes.Connection = myConn ;

			odaNodes = new System.Data.Odbc.OdbcDataAdapter(cmNodes);
			ds = new DataSet();
			ds.Reset();
			
			odaNodes.Fill(ds);
			myConn.Close();
			DataTable t = ds.Tables[0];
			DataRow r1 = t.Rows[0];
			return  Int32.Parse(r1[0].ToString());

		}
	}
}
