/*
 * Shows a strip with the signed-in user's name, a connection mode label, a status icon and a
 * culture button. After construction, Initialize must be called to attach the ViewContext. That
 * call subscribes to culture-change and status-change events on the shared event bus, and the
 * Disposed handler unsubscribes them. Status events can arrive off the UI thread and are
 * marshalled back before the icons change. Clicking the user picture offers to close the parent
 * form, and the culture button opens the profile dialog.
 */
using System;
using System.Windows.Forms;
using BelleVia.Localization;
using BelleVia.Events;

namespace BelleVia.Ui.Views
{
    public class UserStatusControl : UserControl
    {


        /// <summary>
        /// Matches OnStatusChanged so that the handler can be passed to Control.Invoke.
        /// </summary>
        private delegate void StatusChanged(StatusChangedEventData e);

        private ViewContext Context { get; set; }
        private ILocalizableResource ResourceSet { get; set; }

        public UserStatusControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required before any member that uses Context or ResourceSet. It ends by drawing
        /// Context.LastStatusType, so the icon is correct before the next status event arrives.
        /// </summary>
        public void Initialize(ViewContext context)
        {
            Context = context;
            ResourceSet = Context.LocalizableResourceFactory.Create<BelleVia.Localization.Resources.Ui>();

            InitializeLocalizableResources(ResourceSet);

            Context.EventBus.Register<CultureChangedEventData>(OnCultureChanged);
            Context.EventBus.Register<StatusChangedEventData>(OnStatusChanged);

            Visible = true;
            Disposed += OnDisposed;
            RefreshStatus(Context.LastStatusType);
        }

        private void InitializeLocalizableResources(ILocalizableResource resourceSet)
        {
            Text = resourceSet.GetString("BASE_FORM_TITLE", true);
            labelModo.Text = resourceSet.GetString("BASE_FORM_LABEL_MODO_TEXT",true);
            // The button shows the configured culture name, not a localized string, so it stays in
            // step with the culture in use.
            btnProfile.Text = Context.ApplicationConfiguration.Globalization.CultureName;
        }

        public string Username
        {
            get { return labelNombreUsuario.Text; }
            set { labelNombreUsuario.Text = value; }
        }

        /// <summary>
        /// Reads the GlobalVar values that the login presenter sets: a local login shows the
        /// offline text, and any other login shows the online text.
        /// </summary>
        public void ShowConnectionMode()
        {
            Username = GlobalVar.NombreUsuario;
           
            if (GlobalVar.IsLocalUser) { labelModo.Text = ResourceSet.GetString("EVENTS_OFFLINE"); }
            else { labelModo.Text = ResourceSet.GetString("EVENTS_ONLINE"); }

        }

        private void OnProfileFormClick(object sender, EventArgs e)
        {
            // The dialog is modal, and the using block disposes it once it closes.
            using (var profileForm = new ProfileForm(Context))
            {
                profileForm.ShowDialog();
            }
        }

        private void OnUserPictureClick(object sender, EventArgs e)
        {

            var logoutConfirmDialog = MessageBox.Show(ResourceSet.GetString("BASE_LOGOUT"),
                                ResourceSet.GetString("BASE_DESCONECTAR"),
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1);
            if (logoutConfirmDialog == DialogResult.Yes)
                Exit();
        }
      
        /// <summary>
        /// Reuses the existing ResourceSet, so the texts are reloaded from it rather than from a
        /// new resource set.
        /// </summary>
        protected virtual void OnCultureChanged(CultureChangedEventData e)
        {
            InitializeLocalizableResources(ResourceSet);
            this.Refresh();
        }

        protected virtual void OnStatusChanged(StatusChangedEventData e)
        {
            if (InvokeRequired)
            {
                // Skipping when disposed avoids calling Invoke on a control whose handle is gone,
                // which would throw.
                if (IsDisposed) return;

                StatusChanged statusChanged = OnStatusChanged;
                // Runs this same method on the UI thread, where InvokeRequired is false, so the
                // else branch draws the icons.
                Invoke(statusChanged, new StatusChangedEventData(e.Value));
            }
            else
            {
                RefreshStatus(e.Value);
            }
        }

        /// <summary>
        /// The three pictures are stacked with Fill in one panel, so each known state shows exactly
        /// one of them; any other value hides all three.
        /// </summary>
        private void RefreshStatus(StatusTypes statusTypes)
        {

            switch (statusTypes)
            {
                case StatusTypes.Connected:
                    pictureModeOn.Show();
                    pictureModeOff.Hide();
                    pictureModeExecuting.Hide();
                    break;
                case StatusTypes.Connecting:
                    pictureModeOn.Hide();
                    pictureModeOff.Hide();
                    pictureModeExecuting.Show();
                    break;
                case StatusTypes.Disconnected:
                    pictureModeOn.Hide();
                    pictureModeOff.Show();
                    pictureModeExecuting.Hide();
                    break;
                default:
                    pictureModeOn.Hide();
                    pictureModeOff.Hide();
                    pictureModeExecuting.Hide();
                    break;
            }
            this.Refresh();
        }

        /// <summary>
        /// Without this, the event bus would keep calling handlers on the disposed control.
        /// </summary>
        protected virtual void OnDisposed(object sender, EventArgs e)
        {
            Context.EventBus.Unregister<CultureChangedEventData>(OnCultureChanged);
            Context.EventBus.Unregister<StatusChangedEventData>(OnStatusChanged);
        }

        /// <summary>
        /// Parent must be a TranslatableForm, otherwise the cast throws InvalidCastException.
        /// </summary>
        protected virtual void Exit()
        {
            ((TranslatableForm)Parent).Close();
        }

        /// <summary>
        /// Leaves only the culture button visible and keeps the control itself shown.
        /// </summary>
        public void HideLogedControls()
        {
            Visible = true;
            pictureUser.Visible = false;
            labelNombreUsuario.Visible = false;
            pictureModeOff.Visible = false;
            pictureModeOn.Visible = false;
            pictureModeExecuting.Visible = false;
            labelModo.Visible = false;
            btnProfile.Visible = true;
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-owned components only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserStatusControl));
            this.panel_margen_superior = new System.Windows.Forms.Panel();
            this.panel_margen_inferior = new System.Windows.Forms.Panel();
            this.panel_margen_izquierda = new System.Windows.Forms.Panel();
            this.panel_margen_derecha = new System.Windows.Forms.Panel();
            this.panel_imagen_usuario = new System.Windows.Forms.Panel();
            this.pictureUser = new System.Windows.Forms.PictureBox();
            this.panel_usuario = new System.Windows.Forms.Panel();
            this.labelNombreUsuario = new System.Windows.Forms.Label();
            this.panel_online_imagen = new System.Windows.Forms.Panel();
            this.pictureModeOn = new System.Windows.Forms.PictureBox();
            this.pictureModeOff = new System.Windows.Forms.PictureBox();
            this.panel_online_texto = new System.Windows.Forms.Panel();
            this.labelModo = new System.Windows.Forms.Label();
            this.panel_profile = new System.Windows.Forms.Panel();
            this.btnProfile = new System.Windows.Forms.Button();
            this.pictureModeExecuting = new System.Windows.Forms.PictureBox();
            this.panel_imagen_usuario.SuspendLayout();
            this.panel_usuario.SuspendLayout();
            this.panel_online_imagen.SuspendLayout();
            this.panel_online_texto.SuspendLayout();
            this.panel_profile.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_margen_superior
            // 
            this.panel_margen_superior.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_margen_superior.Location = new System.Drawing.Point(0, 0);
            this.panel_margen_superior.Name = "panel_margen_superior";
            this.panel_margen_superior.Size = new System.Drawing.Size(239, 5);
            // 
            // panel_margen_inferior
            // 
            this.panel_margen_inferior.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_margen_inferior.Location = new System.Drawing.Point(0, 19);
            this.panel_margen_inferior.Name = "panel_margen_inferior";
            this.panel_margen_inferior.Size = new System.Drawing.Size(239, 5);
            // 
            // panel_margen_izquierda
            // 
            this.panel_margen_izquierda.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_margen_izquierda.Location = new System.Drawing.Point(0, 5);
            this.panel_margen_izquierda.Name = "panel_margen_izquierda";
            this.panel_margen_izquierda.Size = new System.Drawing.Size(5, 14);
            // 
            // panel_margen_derecha
            // 
            this.panel_margen_derecha.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_margen_derecha.Location = new System.Drawing.Point(234, 5);
            this.panel_margen_derecha.Name = "panel_margen_derecha";
            this.panel_margen_derecha.Size = new System.Drawing.Size(5, 14);
            // 
            // panel_imagen_usuario
            // 
            this.panel_imagen_usuario.Controls.Add(this.pictureUser);
            this.panel_imagen_usuario.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_imagen_usuario.Location = new System.Drawing.Point(5, 5);
            this.panel_imagen_usuario.Name = "panel_imagen_usuario";
            this.panel_imagen_usuario.Size = new System.Drawing.Size(14, 14);
            // 
            // pictureUser
            // 
            this.pictureUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureUser.Image = ((System.Drawing.Image)(resources.GetObject("pictureUser.Image")));
            this.pictureUser.Location = new System.Drawing.Point(0, 0);
            this.pictureUser.Name = "pictureUser";
            this.pictureUser.Size = new System.Drawing.Size(14, 14);
            this.pictureUser.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureUser.Click += new System.EventHandler(this.OnUserPictureClick);
            // 
            // panel_usuario
            // 
            this.panel_usuario.Controls.Add(this.labelNombreUsuario);
            this.panel_usuario.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_usuario.Location = new System.Drawing.Point(19, 5);
            this.panel_usuario.Name = "panel_usuario";
            this.panel_usuario.Size = new System.Drawing.Size(175, 14);
            // 
            // labelNombreUsuario
            // 
            this.labelNombreUsuario.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNombreUsuario.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelNombreUsuario.Location = new System.Drawing.Point(0, 0);
            this.labelNombreUsuario.Name = "labelNombreUsuario";
            this.labelNombreUsuario.Size = new System.Drawing.Size(175, 14);
            this.labelNombreUsuario.Text = "Usuario";
            // 
            // panel_online_imagen
            // 
            this.panel_online_imagen.Controls.Add(this.pictureModeExecuting);
            this.panel_online_imagen.Controls.Add(this.pictureModeOn);
            this.panel_online_imagen.Controls.Add(this.pictureModeOff);
            this.panel_online_imagen.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_online_imagen.Location = new System.Drawing.Point(129, 5);
            this.panel_online_imagen.Name = "panel_online_imagen";
            this.panel_online_imagen.Size = new System.Drawing.Size(10, 14);
            // 
            // pictureModeOn
            // 
            this.pictureModeOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureModeOn.Image = ((System.Drawing.Image)(resources.GetObject("pictureModeOn.Image")));
            this.pictureModeOn.Location = new System.Drawing.Point(0, 0);
            this.pictureModeOn.Name = "pictureModeOn";
            this.pictureModeOn.Size = new System.Drawing.Size(10, 14);
            this.pictureModeOn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pictureModeOff
            // 
            this.pictureModeOff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureModeOff.Image = ((System.Drawing.Image)(resources.GetObject("pictureModeOff.Image")));
            this.pictureModeOff.Location = new System.Drawing.Point(0, 0);
            this.pictureModeOff.Name = "pictureModeOff";
            this.pictureModeOff.Size = new System.Drawing.Size(10, 14);
            this.pictureModeOff.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // panel_online_texto
            // 
            this.panel_online_texto.Controls.Add(this.labelModo);
            this.panel_online_texto.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_online_texto.Location = new System.Drawing.Point(139, 5);
            this.panel_online_texto.Name = "panel_online_texto";
            this.panel_online_texto.Size = new System.Drawing.Size(55, 14);
            // 
            // labelModo
            // 
            this.labelModo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelModo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelModo.Location = new System.Drawing.Point(0, 0);
            this.labelModo.Name = "labelModo";
            this.labelModo.Size = new System.Drawing.Size(55, 14);
            this.labelModo.Text = "SYNC OFF";
            // 
            // panel_profile
            // 
            this.panel_profile.Controls.Add(this.btnProfile);
            this.panel_profile.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_profile.Location = new System.Drawing.Point(194, 5);
            this.panel_profile.Name = "panel_profile";
            this.panel_profile.Size = new System.Drawing.Size(40, 14);
            this.panel_profile.Click += new System.EventHandler(this.OnProfileFormClick);
            // 
            // btnProfile
            // 
            this.btnProfile.BackColor = System.Drawing.Color.White;
            this.btnProfile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnProfile.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.btnProfile.Location = new System.Drawing.Point(0, 0);
            this.btnProfile.Name = "btnProfile";
            this.btnProfile.Size = new System.Drawing.Size(40, 14);
            this.btnProfile.TabIndex = 0;
            this.btnProfile.TabStop = false;
            this.btnProfile.Text = "es-ES";
            this.btnProfile.Click += new System.EventHandler(this.OnProfileFormClick);
            // 
            // pictureModeExecuting
            // 
            this.pictureModeExecuting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureModeExecuting.Image = ((System.Drawing.Image)(resources.GetObject("pictureModeExecuting.Image")));
            this.pictureModeExecuting.Location = new System.Drawing.Point(0, 0);
            this.pictureModeExecuting.Name = "pictureModeExecuting";
            this.pictureModeExecuting.Size = new System.Drawing.Size(10, 14);
            this.pictureModeExecuting.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // UserStatusControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel_online_imagen);
            this.Controls.Add(this.panel_online_texto);
            this.Controls.Add(this.panel_usuario);
            this.Controls.Add(this.panel_profile);
            this.Controls.Add(this.panel_imagen_usuario);
            this.Controls.Add(this.panel_margen_derecha);
            this.Controls.Add(this.panel_margen_izquierda);
            this.Controls.Add(this.panel_margen_inferior);
            this.Controls.Add(this.panel_margen_superior);
            this.Name = "UserStatusControl";
            this.Size = new System.Drawing.Size(239, 24);
            this.panel_imagen_usuario.ResumeLayout(false);
            this.panel_usuario.ResumeLayout(false);
            this.panel_online_imagen.ResumeLayout(false);
            this.panel_online_texto.ResumeLayout(false);
            this.panel_profile.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panel_margen_superior;
        private Panel panel_margen_inferior;
        private Panel panel_margen_izquierda;
        private Panel panel_margen_derecha;
        private Panel panel_imagen_usuario;
        protected PictureBox pictureUser;
        private Panel panel_usuario;
        protected Label labelNombreUsuario;
        private Panel panel_online_imagen;
        protected PictureBox pictureModeOn;
        protected PictureBox pictureModeOff;
        private Panel panel_online_texto;
        protected Label labelModo;
        private Panel panel_profile;
        private Button btnProfile;
        protected PictureBox pictureModeExecuting;
    }
}
