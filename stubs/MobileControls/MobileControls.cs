// Stand-in for System.Web.Mobile (System.Web.UI.MobileControls), which Mono does not implement:
// only the members that MobileWebForm1 calls, built on System.Web's own controls.
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace System.Web.UI.MobileControls
{
	/// <summary>
	/// A page of several forms, of which only the active one renders. The first form is active on
	/// the first request; the active form is kept in view state. Activate is raised after the
	/// handlers, when a form has become active in this request.
	/// </summary>
	public class MobilePage : Page
	{
		Form activated;

		public Form ActiveForm
		{
			get
			{
				if(ViewState["ActiveForm"] == null)
					ActiveForm = (Form) FindForms(this)[0];
				return (Form) FindControl((string) ViewState["ActiveForm"]);
			}
			set
			{
				ViewState["ActiveForm"] = value.UniqueID;
				activated = value;
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			Form active = ActiveForm;
			if(activated != null)
				activated.OnActivate();
			foreach(Form f in FindForms(this))
				f.Visible = (f == active);
			base.OnPreRender(e);
		}

		static System.Collections.ArrayList FindForms(Control parent)
		{
			System.Collections.ArrayList forms = new System.Collections.ArrayList();
			foreach(Control c in parent.Controls)
			{
				if(c is Form)
					forms.Add(c);
				else
					forms.AddRange(FindForms(c));
			}
			return forms;
		}
	}

	public class Form : HtmlForm
	{
		public event EventHandler Activate;

		internal void OnActivate()
		{
			if(Activate != null)
				Activate(this, EventArgs.Empty);
		}
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}

	public class TextBox : System.Web.UI.WebControls.TextBox
	{
	}

	public class Command : System.Web.UI.WebControls.Button
	{
	}

	public class SelectionList : System.Web.UI.WebControls.DropDownList
	{
		public System.Web.UI.WebControls.ListItem Selection
		{
			get { return SelectedItem; }
		}
	}
}
