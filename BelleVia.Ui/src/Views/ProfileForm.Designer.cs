namespace BelleVia.Ui.Views {
	partial class ProfileForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Releases the unmanaged resources used by the Form and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Código generado por el Diseñador de Windows Forms

		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido de este método con el editor de código.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.lblIdioma = new System.Windows.Forms.Label();
			this.dsAvailableCultureNames = new System.Windows.Forms.BindingSource(this.components);
			this.cbCulture = new System.Windows.Forms.ComboBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.lblVersion = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dsAvailableCultureNames)).BeginInit();
			this.SuspendLayout();
			// 
			// lblIdioma
			// 
			this.lblIdioma.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblIdioma.Location = new System.Drawing.Point(13, 27);
			this.lblIdioma.Name = "lblIdioma";
			this.lblIdioma.Size = new System.Drawing.Size(217, 20);
			this.lblIdioma.Text = "Idioma";
			// 
			// dsAvailableCultureNames
			// 
			this.dsAvailableCultureNames.DataSource = typeof(System.Collections.Generic.Dictionary<string, string>);
			// 
			// cbCulture
			// 
			this.cbCulture.DataSource = this.dsAvailableCultureNames;
			this.cbCulture.DisplayMember = "Value";
			this.cbCulture.Location = new System.Drawing.Point(13, 50);
			this.cbCulture.Name = "cbCulture";
			this.cbCulture.Size = new System.Drawing.Size(217, 22);
			this.cbCulture.TabIndex = 38;
			this.cbCulture.ValueMember = "Key";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Aceptar";
			this.menuItem1.Click += new System.EventHandler(this.buttonAceptar_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancelar";
			this.menuItem2.Click += new System.EventHandler(this.buttonCancelar_Click);
			// 
			// lblVersion
			// 
			this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblVersion.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblVersion.Location = new System.Drawing.Point(13, 252);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(217, 16);
			this.lblVersion.Text = "BelleVia v.0.0.0";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ProfileForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.cbCulture);
			this.Controls.Add(this.lblIdioma);
			this.Menu = this.mainMenu1;
			this.Name = "ProfileForm";
			this.Text = "Configuración";
			this.Controls.SetChildIndex(this.lblIdioma, 0);
			this.Controls.SetChildIndex(this.cbCulture, 0);
			this.Controls.SetChildIndex(this.lblVersion, 0);
			((System.ComponentModel.ISupportInitialize)(this.dsAvailableCultureNames)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblIdioma;
		private System.Windows.Forms.ComboBox cbCulture;
		private System.Windows.Forms.BindingSource dsAvailableCultureNames;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label lblVersion;
	}
}
