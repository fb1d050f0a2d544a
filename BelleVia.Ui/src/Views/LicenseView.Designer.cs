namespace BelleVia.Ui.Views
{
    partial class LicenseView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFormSubTitle = new System.Windows.Forms.Label();
            this.labelLicense = new System.Windows.Forms.Label();
            this.labelFormTitle = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.labelStoredLicense = new System.Windows.Forms.Label();
            this.labelStoredLicenseCode = new System.Windows.Forms.Label();
            this.labelCodigoTerminal = new System.Windows.Forms.Label();
            this.txt_device = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemAceptar = new System.Windows.Forms.MenuItem();
            this.menuItemCancelar = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFormSubTitle
            // 
            this.labelFormSubTitle.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelFormSubTitle.Location = new System.Drawing.Point(12, 32);
            this.labelFormSubTitle.Name = "labelFormSubTitle";
            this.labelFormSubTitle.Size = new System.Drawing.Size(220, 28);
            this.labelFormSubTitle.Text = "Introduce el código de licencia y terminal suministrados por Pellavan.";
            // 
            // labelLicense
            // 
            this.labelLicense.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelLicense.Location = new System.Drawing.Point(12, 110);
            this.labelLicense.Name = "labelLicense";
            this.labelLicense.Size = new System.Drawing.Size(220, 20);
            this.labelLicense.Text = "Introducir licencia:";
            // 
            // labelFormTitle
            // 
            this.labelFormTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelFormTitle.Location = new System.Drawing.Point(12, 3);
            this.labelFormTitle.Name = "labelFormTitle";
            this.labelFormTitle.Size = new System.Drawing.Size(197, 20);
            this.labelFormTitle.Text = "REGISTRO PELLAVAN";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 130);
            this.textBox1.MaxLength = 5;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(61, 21);
            this.textBox1.TabIndex = 10;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(79, 130);
            this.textBox2.MaxLength = 4;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(47, 21);
            this.textBox2.TabIndex = 11;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(132, 130);
            this.textBox3.MaxLength = 4;
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(47, 21);
            this.textBox3.TabIndex = 12;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(185, 130);
            this.textBox4.MaxLength = 4;
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(47, 21);
            this.textBox4.TabIndex = 13;
            // 
            // labelStoredLicense
            // 
            this.labelStoredLicense.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelStoredLicense.Location = new System.Drawing.Point(12, 160);
            this.labelStoredLicense.Name = "labelStoredLicense";
            this.labelStoredLicense.Size = new System.Drawing.Size(218, 20);
            this.labelStoredLicense.Text = "Licencia actual incorrecta:";
            this.labelStoredLicense.Visible = false;
            // 
            // labelStoredLicenseCode
            // 
            this.labelStoredLicenseCode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelStoredLicenseCode.Location = new System.Drawing.Point(12, 180);
            this.labelStoredLicenseCode.Name = "labelStoredLicenseCode";
            this.labelStoredLicenseCode.Size = new System.Drawing.Size(220, 20);
            this.labelStoredLicenseCode.Text = "xxxxx-xxxx-xxxx-xxxx";
            this.labelStoredLicenseCode.Visible = false;
            // 
            // labelCodigoTerminal
            // 
            this.labelCodigoTerminal.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelCodigoTerminal.Location = new System.Drawing.Point(12, 65);
            this.labelCodigoTerminal.Name = "labelCodigoTerminal";
            this.labelCodigoTerminal.Size = new System.Drawing.Size(220, 20);
            this.labelCodigoTerminal.Text = "Introducir cod. terminal:";
            // 
            // txt_device
            // 
            this.txt_device.Location = new System.Drawing.Point(12, 86);
            this.txt_device.Name = "txt_device";
            this.txt_device.Size = new System.Drawing.Size(220, 21);
            this.txt_device.TabIndex = 19;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemAceptar);
            this.mainMenu1.MenuItems.Add(this.menuItemCancelar);
            // 
            // menuItemAceptar
            // 
            this.menuItemAceptar.Text = "Aceptar";
            this.menuItemAceptar.Click += new System.EventHandler(this.OnAcceptButtonClick);
            // 
            // menuItemCancelar
            // 
            this.menuItemCancelar.Text = "Cerrar";
            this.menuItemCancelar.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelFormTitle);
            this.panel1.Controls.Add(this.labelFormSubTitle);
            this.panel1.Controls.Add(this.labelStoredLicenseCode);
            this.panel1.Controls.Add(this.labelLicense);
            this.panel1.Controls.Add(this.txt_device);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.labelCodigoTerminal);
            this.panel1.Controls.Add(this.textBox2);
            this.panel1.Controls.Add(this.labelStoredLicense);
            this.panel1.Controls.Add(this.textBox3);
            this.panel1.Controls.Add(this.textBox4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 246);
            // 
            // LicenseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.Name = "LicenseView";
            this.Text = "Registro PellaVan";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelFormSubTitle;
        private System.Windows.Forms.Label labelLicense;
        private System.Windows.Forms.Label labelFormTitle;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label labelStoredLicense;
        private System.Windows.Forms.Label labelStoredLicenseCode;
        private System.Windows.Forms.Label labelCodigoTerminal;
        private System.Windows.Forms.TextBox txt_device;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemAceptar;
        private System.Windows.Forms.MenuItem menuItemCancelar;
        private System.Windows.Forms.Panel panel1;
    }
}
