/*
 * Shows an API connection error with a caller-supplied message and one menu item that closes the
 * form. Initialize, run from the base constructor, builds the controls and hides the logged-in
 * parts of the user status bar. The localized title, subtitle and close text are applied once
 * those controls exist.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
	public class NoAccessAPIForm : TranslatableForm
	{
		#region Constructor

		protected NoAccessAPIForm()
		{
		}

		public NoAccessAPIForm(ViewContext context)
			: base(context)
		{
			// Hidden again here because the base constructor initializes the status control with
			// the context after Initialize has run.
			UserStatus.HideLogedControls();
		}

		protected override void Initialize()
		{
			base.Initialize();
			InitializeComponent();

			UserStatus.Visible = true;
			UserStatus.HideLogedControls();
		}
		#endregion

		#region Members

		private MainMenu mainMenu1;
		private PictureBox pictureBoxLogo;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private Label lblEstatico;
		private Label lblMessage;
		private Panel panel1;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Caller-supplied text that is not localized and replaces the designer placeholder.
		/// </summary>
		public string Message
		{
			get
			{
				return this.lblMessage.Text;
			}
			set
			{
				this.lblMessage.Text = value;
			}
		}
		#endregion

		#region Methods

		protected override void InitializeLocalizableResources(ILocalizableResource resourceSet)
		{

			base.InitializeLocalizableResources(resourceSet);

			this.Text = resourceSet.GetString("NOACCESSAPI_FORM_TITLE", returnNull: true);
			this.lblEstatico.Text = resourceSet.GetString("NOACCESSAPI_FORM_SUBTITLE", returnNull: true).ToUpper();
			this.menuItem1.Text = resourceSet.GetString("NOACCESSAPI_FORM_BUTTON_CERRAR", returnNull: true);
		}


		#endregion
		#region Controls Actions

		private void menuItem1_Click(object sender, EventArgs e)
		{
			this.Close();
			// Disposing raises Disposed, which in the base unregisters the culture-change handler.
			this.Dispose();
		}
		#endregion

		#region Windows Desginer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}



		/// <summary>
		/// Incializa los componentes del formulario.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoAccessAPIForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.lblEstatico = new System.Windows.Forms.Label();
			this.lblMessage = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "Cerrar";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Text = "";
			// 
			// pictureBoxLogo
			// 
			this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
			this.pictureBoxLogo.Location = new System.Drawing.Point(10, 26);
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.Size = new System.Drawing.Size(220, 40);
			this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// lblEstatico
			// 
			this.lblEstatico.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
			this.lblEstatico.Location = new System.Drawing.Point(28, 82);
			this.lblEstatico.Name = "lblEstatico";
			this.lblEstatico.Size = new System.Drawing.Size(183, 48);
			this.lblEstatico.Text = "Error de Conexión a la API:";
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(34, 145);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(166, 83);
			this.lblMessage.Text = "lblMessage";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pictureBoxLogo);
			this.panel1.Controls.Add(this.lblMessage);
			this.panel1.Controls.Add(this.lblEstatico);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 22);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 246);
			// 
			// NoAccessAPIForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Menu = this.mainMenu1;
			this.Name = "NoAccessAPIForm";
			this.Text = "PellaVan AC v1.5";
			this.Controls.SetChildIndex(this.panel1, 0);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		} //InitializeComponent 

		#endregion
	}
}
