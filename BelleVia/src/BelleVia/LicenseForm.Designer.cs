namespace BelleVia
{
    partial class LicenseForm
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonSalir = new System.Windows.Forms.Button();
            this.labelDetail = new System.Windows.Forms.Label();
            this.labelLicense = new System.Windows.Forms.Label();
            this.labelLicenseTitle = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.labelStoredLicense = new System.Windows.Forms.Label();
            this.labelStoredLicenseCode = new System.Windows.Forms.Label();
            this.deviceId_label = new System.Windows.Forms.Label();
            this.txt_device = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonSalir
            // 
            this.buttonSalir.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonSalir.Location = new System.Drawing.Point(130, 240);
            this.buttonSalir.Name = "buttonSalir";
            this.buttonSalir.Size = new System.Drawing.Size(100, 40);
            this.buttonSalir.TabIndex = 6;
            this.buttonSalir.Text = "Entrar";
            this.buttonSalir.Click += new System.EventHandler(this.buttonSalir_Click_1);
            // 
            // labelDetail
            // 
            this.labelDetail.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelDetail.Location = new System.Drawing.Point(10, 53);
            this.labelDetail.Name = "labelDetail";
            this.labelDetail.Size = new System.Drawing.Size(220, 38);
            this.labelDetail.Text = "Introduce el código de licencia y terminal suministrados por Pellavan.";
            this.labelDetail.ParentChanged += new System.EventHandler(this.labelDetail_ParentChanged);
            // 
            // labelLicense
            // 
            this.labelLicense.Location = new System.Drawing.Point(10, 146);
            this.labelLicense.Name = "labelLicense";
            this.labelLicense.Size = new System.Drawing.Size(220, 20);
            this.labelLicense.Text = "Introducir licencia:";
            // 
            // labelLicenseTitle
            // 
            this.labelLicenseTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelLicenseTitle.Location = new System.Drawing.Point(10, 24);
            this.labelLicenseTitle.Name = "labelLicenseTitle";
            this.labelLicenseTitle.Size = new System.Drawing.Size(197, 20);
            this.labelLicenseTitle.Text = "REGISTRO PELLAVAN";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(10, 169);
            this.textBox1.MaxLength = 5;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(61, 21);
            this.textBox1.TabIndex = 10;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(77, 169);
            this.textBox2.MaxLength = 4;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(47, 21);
            this.textBox2.TabIndex = 11;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(130, 169);
            this.textBox3.MaxLength = 4;
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(47, 21);
            this.textBox3.TabIndex = 12;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(183, 169);
            this.textBox4.MaxLength = 4;
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(47, 21);
            this.textBox4.TabIndex = 13;
            // 
            // labelStoredLicense
            // 
            this.labelStoredLicense.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelStoredLicense.Location = new System.Drawing.Point(10, 194);
            this.labelStoredLicense.Name = "labelStoredLicense";
            this.labelStoredLicense.Size = new System.Drawing.Size(220, 20);
            this.labelStoredLicense.Text = "Licencia actual incorrecta:";
            this.labelStoredLicense.Visible = false;
            // 
            // labelStoredLicenseCode
            // 
            this.labelStoredLicenseCode.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelStoredLicenseCode.Location = new System.Drawing.Point(10, 214);
            this.labelStoredLicenseCode.Name = "labelStoredLicenseCode";
            this.labelStoredLicenseCode.Size = new System.Drawing.Size(220, 20);
            this.labelStoredLicenseCode.Text = "xxxxx-xxxx-xxxx-xxxx";
            this.labelStoredLicenseCode.Visible = false;
            // 
            // deviceId_label
            // 
            this.deviceId_label.Location = new System.Drawing.Point(10, 91);
            this.deviceId_label.Name = "deviceId_label";
            this.deviceId_label.Size = new System.Drawing.Size(220, 20);
            this.deviceId_label.Text = "Introducir cod. terminal:";
            // 
            // txt_device
            // 
            this.txt_device.Location = new System.Drawing.Point(10, 107);
            this.txt_device.Name = "txt_device";
            this.txt_device.Size = new System.Drawing.Size(220, 21);
            this.txt_device.TabIndex = 19;
            // 
            // LicenseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.txt_device);
            this.Controls.Add(this.deviceId_label);
            this.Controls.Add(this.labelStoredLicenseCode);
            this.Controls.Add(this.labelStoredLicense);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.labelLicenseTitle);
            this.Controls.Add(this.labelLicense);
            this.Controls.Add(this.labelDetail);
            this.Controls.Add(this.buttonSalir);
            this.Name = "LicenseForm";
            this.Text = "Informe";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LicenseForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonSalir;
        private System.Windows.Forms.Label labelDetail;
        private System.Windows.Forms.Label labelLicense;
        private System.Windows.Forms.Label labelLicenseTitle;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label labelStoredLicense;
        private System.Windows.Forms.Label labelStoredLicenseCode;
        private System.Windows.Forms.Label deviceId_label;
        private System.Windows.Forms.TextBox txt_device;
    }
}
