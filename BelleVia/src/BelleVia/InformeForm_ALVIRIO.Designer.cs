namespace BelleVia
{
    partial class InformeForm
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelListadoInforme;
        private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
        private System.Windows.Forms.PictureBox pictureConfig;
        private System.Windows.Forms.Label labelListadoSesiones;
        private System.Windows.Forms.Label label1;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformeForm));
            this.panelListadoInforme = new System.Windows.Forms.Panel();
            this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
            this.pictureConfig = new System.Windows.Forms.PictureBox();
            this.labelListadoSesiones = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // panelListadoInforme
            // 
            this.panelListadoInforme.AutoScroll = true;
            this.panelListadoInforme.Location = new System.Drawing.Point(10, 75);
            this.panelListadoInforme.Name = "panelListadoInforme";
            this.panelListadoInforme.Size = new System.Drawing.Size(220, 204);
            // 
            // ca_eventoTableAdapter
            // 
            this.ca_eventoTableAdapter.ClearBeforeFill = true;
            // 
            // pictureConfig
            // 
            this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
            this.pictureConfig.Location = new System.Drawing.Point(214, 27);
            this.pictureConfig.Name = "pictureConfig";
            this.pictureConfig.Size = new System.Drawing.Size(16, 17);
            this.pictureConfig.Click += new System.EventHandler(this.pictureConfig_Click);
            // 
            // labelListadoSesiones
            // 
            this.labelListadoSesiones.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelListadoSesiones.Location = new System.Drawing.Point(10, 24);
            this.labelListadoSesiones.Name = "labelListadoSesiones";
            this.labelListadoSesiones.Size = new System.Drawing.Size(220, 20);
            this.labelListadoSesiones.Text = "INFORMES";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(10, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 20);
            this.label1.Text = "Validadas en terminal";
            // 
            // InformeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureConfig);
            this.Controls.Add(this.labelListadoSesiones);
            this.Controls.Add(this.panelListadoInforme);
            this.Name = "InformeForm";
            this.Text = "Informes";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
