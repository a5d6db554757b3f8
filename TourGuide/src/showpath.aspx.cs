namespace TourGuide {
	using System;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MobileWebApplication1;

	/// <summary>
	///		Summary description for showpath.
	/// </summary>
	public class showpath : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Image imgmap;
		protected System.Web.UI.WebControls.Label lblPathDescription;

		private void Page_Load(object sender, System.EventArgs e)
		{		
			//sets a session id for the filename where the path is to be stored...
			string str=Session.SessionID + DateTime.Now.ToString() +".gif";
			str=str.Replace("/", "");
			str=str.Replace(":", "");
			Session.Add("newfilename",str);

			
			//passes session variable to fucntion.....
			findpath pathobj = new findpath();
			pathobj.nodefrom = (int) Session["fpnodefrom"] ;
			pathobj.nodeto = (int) Session["fpnodeto"] ;
			pathobj.mapid = Int32.Parse (Session["mapid"].ToString()) ;

			//***draw path on the newpath file
			lblPathDescription.Text = pathobj.getPathString() ;
			pathobj.drawPathinFile( Request.PhysicalApplicationPath  + Session["userid"].ToString() +"/" + Session["mapfilename"].ToString() ,
				Request.PhysicalApplicationPath  + Session["userid"].ToString() +"/" + Session["newfilename"].ToString());
			
			// Set the image with the new file...	
			System.Drawing.Image img ;
			Bitmap bmap ;
			img = System.Drawing.Image.FromFile (Request.PhysicalApplicationPath  + Session["userid"] +"/" + Session["mapfilename"].ToString());
			bmap = new Bitmap(img);
			imgmap.Height = bmap.Height;
			imgmap.Width = bmap.Width;
			bmap.Dispose();
			img.Dispose();
			
			imgmap.ImageUrl = Session["userid"].ToString() +"/"+ Session["newfilename"].ToString();			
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
