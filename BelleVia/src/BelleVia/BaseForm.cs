/*
 * Base window for the app's forms: a header strip shows the user's name, an online or offline
 * label and a matching icon. On Load it loads a resource set, for the culture named in the app's
 * resources, into a static field that the header methods read. Derived forms call
 * ShowConnectionMode after that load. They override Exit to act when the user confirms logout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Resources;


namespace BelleVia
{
	/// <summary>
	/// Summary description for BaseForm.
	/// </summary>
	public class BaseForm : System.Windows.Forms.Form
	{  
       /// <summary>
       /// Being static, one set is shared by every derived form, and the latest Load to run
       /// replaces it; it stays null until the first Load.
       /// </summary>
       protected static System.Resources.ResourceSet literal;

	  [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "PlaySound")]
		public static extern int PlaySound(string szSound,
		IntPtr hModule, int flags);
		/// <summary>Win32 SND_ASYNC and SND_RESOURCE.</summary>
		[Flags]
		public enum PlaySoundFlags { PlaySoundAsync = 0x0001, PlaySoundResource = 0x00040004 }

		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.PictureBox pictureModeOff;
		protected System.Windows.Forms.Label labelModo;
		protected System.Windows.Forms.Label labelNombreUsuario;
		protected System.Windows.Forms.PictureBox pictureUser;
		protected System.Windows.Forms.PictureBox pictureModeOn;

		public BaseForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        
        private void BaseForm_Load(object sender, System.EventArgs e)
        {
            string lenguaje = BelleVia.Properties.Resources.culture;                        
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(lenguaje);            
            ResourceManager rm = new ResourceManager("BelleVia.Resources", System.Reflection.Assembly.GetExecutingAssembly());
            
            // Passing true for tryParents lets a missing culture-specific set fall back to a
            // parent culture's resources.
            literal = rm.GetResourceSet(culture, true, true);
        }
        
        protected void ShowConnectionMode()    
        {
            labelNombreUsuario.Text = GlobalVar.NombreUsuario;  
			// Both mode pictures sit at (220, 8), so one is hidden and the other shown to keep a
			// single icon visible.
			if (GlobalVar.IsLocalUser)
			{
                labelModo.Text = literal.GetString("EVENTS_OFFLINE");
				pictureModeOn.Hide();
				pictureModeOff.Show();
			}
			else
			{
                labelModo.Text = literal.GetString("EVENTS_ONLINE");
                pictureModeOff.Hide();
				pictureModeOn.Show();
                
			}
			
		}

		private void pictureUser_Click(object sender, System.EventArgs e)
		{
            if (MessageBox.Show(literal.GetString("BASE_LOGOUT"), literal.GetString("BASE_DESCONECTAR"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				Exit();
			}
		}

		/// <summary>
		/// Empty here, so a confirmed logout does nothing unless a derived form overrides this.
		/// </summary>
		protected virtual void Exit()
		{
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not from the finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseForm));
			this.pictureModeOff = new System.Windows.Forms.PictureBox();
			this.labelModo = new System.Windows.Forms.Label();
			this.labelNombreUsuario = new System.Windows.Forms.Label();
			this.pictureUser = new System.Windows.Forms.PictureBox();
			this.pictureModeOn = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureModeOff
			// 
			this.pictureModeOff.Image = ((System.Drawing.Image)(resources.GetObject("pictureModeOff.Image")));
			this.pictureModeOff.Location = new System.Drawing.Point(220, 8);
			this.pictureModeOff.Name = "pictureModeOff";
			this.pictureModeOff.Size = new System.Drawing.Size(9, 10);
			// 
			// labelModo
			// 
			this.labelModo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelModo.Location = new System.Drawing.Point(165, 6);
			this.labelModo.Name = "labelModo";
			this.labelModo.Size = new System.Drawing.Size(51, 20);
			this.labelModo.Text = "ONLINE";
			this.labelModo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelNombreUsuario
			// 
			this.labelNombreUsuario.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelNombreUsuario.Location = new System.Drawing.Point(34, 6);
			this.labelNombreUsuario.Name = "labelNombreUsuario";
			this.labelNombreUsuario.Size = new System.Drawing.Size(124, 20);
			this.labelNombreUsuario.Text = "Usuario";
			// 
			// pictureUser
			// 
			this.pictureUser.Image = ((System.Drawing.Image)(resources.GetObject("pictureUser.Image")));
			this.pictureUser.Location = new System.Drawing.Point(10, 4);
			this.pictureUser.Name = "pictureUser";
			this.pictureUser.Size = new System.Drawing.Size(18, 16);
			this.pictureUser.Click += new System.EventHandler(this.pictureUser_Click);
			// 
			// pictureModeOn
			// 
			this.pictureModeOn.Image = ((System.Drawing.Image)(resources.GetObject("pictureModeOn.Image")));
			this.pictureModeOn.Location = new System.Drawing.Point(220, 8);
			this.pictureModeOn.Name = "pictureModeOn";
			this.pictureModeOn.Size = new System.Drawing.Size(9, 10);
			// 
			// BaseForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 294);
			this.Controls.Add(this.pictureModeOn);
			this.Controls.Add(this.pictureModeOff);
			this.Controls.Add(this.labelModo);
			this.Controls.Add(this.labelNombreUsuario);
			this.Controls.Add(this.pictureUser);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "BaseForm";
			this.Text = "Pellavan AC";
			this.Load += new System.EventHandler(this.BaseForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
