using System;
using System.Web;
using System.Web.Configuration;

namespace TourGuide
{
	/// <summary>
	/// Application class; each session starts as the site's default user of Web.config.
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		protected void Session_Start(Object sender, EventArgs e)
		{
			Session["userid"] = WebConfigurationManager.AppSettings["userid"];
		}
	}
}
