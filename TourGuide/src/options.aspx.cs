namespace TourGuide {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for options.
	/// </summary>
	public class options : System.Web.UI.Page
	{
		/// <summary>
		/// Each button only redirects; no query string or state is passed.
		/// </summary>
		protected System.Web.UI.WebControls.Button cmdAddEditPlaces;
		protected System.Web.UI.WebControls.Button cmdaddeditpathways;
		protected System.Web.UI.WebControls.Button cmdAddeditpathorientations;
		protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are wired before base.OnInit, so Load and the click handlers exist before
			// the page raises those events.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdAddEditPlaces.Click += new System.EventHandler(this.cmdAddEditPlaces_Click);
			this.cmdaddeditpathways.Click += new System.EventHandler(this.cmdaddeditpathways_Click);
			this.cmdAddeditpathorientations.Click += new System.EventHandler(this.cmdAddeditpathorientations_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void cmdAddEditPlaces_Click(object sender, System.EventArgs e)
		{
			// Redirect(url) ends the response immediately; the relative path resolves against this
			// page's folder.
			Response.Redirect ("placeedit.aspx");
		}

		private void cmdaddeditpathways_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("connectoredit.aspx");	
		}

		private void cmdAddeditpathorientations_Click(object sender, System.EventArgs e)
		{
			Response.Redirect ("connectororientation.aspx");	
		}
	}
}
