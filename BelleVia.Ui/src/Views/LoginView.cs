/*
 * Shows a login form that collects a username and password and leaves checking them to whoever
 * handles Authenticate. Initialize builds the controls through InitializeComponent, then wraps
 * both text boxes in rounded black borders. Clicking Enter raises Authenticate, and clicking Exit
 * quits the application. InitializeLocalizableResources swaps the fixed captions for strings from
 * the resource set. The explicit IView members forward to the Form's own events and methods, so a
 * presenter can drive the form through the interface alone.
 */
namespace BelleVia.Ui.Views
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using log4net;
    using System.Resources;
    using System.IO;


    public class LoginView : TranslatableForm, ILoginView
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LoginView));

        private IContainer components;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Button buttonEnter;
        private System.Windows.Forms.Label labelUsuario;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonExit;

        /// <summary>
        /// Reads and writes the text box directly, so a handler of Authenticate sees exactly what
        /// is typed at click time.
        /// </summary>
        public string Username
        {
            get { return this.textBoxUser.Text; }
            set { this.textBoxUser.Text = value; }
        }

        public string Password
        {
            get { return this.textBoxPassword.Text; }
            set { this.textBoxPassword.Text = value; }
        }

        /// <summary>
        /// Raised from buttonEnter_Click; handlers read Username and Password to verify the login.
        /// </summary>
        public event EventHandler Authenticate;

        public LoginView(ViewContext context)
            : base(context)
        {
            UserStatus.HideLogedControls();
        }

        protected override void Initialize()
        {
            base.Initialize();

            int resolutionWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            // Must run before the ControlBorder wrapping below, because the text boxes are created
            // here and would still be null otherwise.
            InitializeComponent(resolutionWidth);

            // Border textbox Usuario
            ControlBorder cbUser = new ControlBorder(this.textBoxUser);
            cbUser.BorderColor = Color.Black;
            // Rounds the border corners by 5 by 5 pixels, and the password box below uses the same
            // values.
            cbUser.RoundSize = new Size(5, 5);

            // Border textbox Password
            ControlBorder cbPassword = new ControlBorder(this.textBoxPassword);
            cbPassword.BorderColor = Color.Black;
            cbPassword.RoundSize = new Size(5, 5);
        }

        /// <summary>
        /// Boton Entrar de la ventana: el presentador (Authenticate) verifica el usuario y entra en el
        /// sistema BelleVia
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonEnter_Click(object sender, EventArgs e)
        {
            // Forwards the button's own sender and arguments, so subscribers receive the Enter
            // button as sender rather than the form.
            this.InvokeEventHandler(Authenticate, sender, e);
        }


        /// <summary>
        /// Boton Salir de la ventana, sale del programa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            Exit();
        }

        public override void Exit()
        {
            // Ends the application's message loop rather than closing only this form, so leaving
            // the login screen quits the program.
            Application.Exit();
        }


        protected override void InitializeLocalizableResources(BelleVia.Localization.ILocalizableResource resourceSet)
        {
            base.InitializeLocalizableResources(resourceSet);

            // These keys replace the fixed captions set in InitializeComponent, such as "Entrar"
            // and "Salir", whenever this runs after it.
            this.Text = resourceSet.GetString("LOGIN_FORM_TITLE", true);
            labelUsuario.Text = resourceSet.GetString("LOGIN_FORM_USERNAME_TITLE", true);
            labelPassword.Text = resourceSet.GetString("LOGIN_FORM_PASSWORD_TITLE", true);
            buttonEnter.Text = resourceSet.GetString("LOGIN_FORM_BUTTON_ACEPTAR", true);
            buttonExit.Text = resourceSet.GetString("LOGIN_FORM_BUTTON_CANCELAR", true);
        }

        /// <summary>
        /// Explicit implementation that routes IView subscriptions to the Form's Load event, so
        /// they fire with the normal form lifecycle.
        /// </summary>
        event EventHandler IView.Load
        {
            add { base.Load += value; }
            remove { base.Load -= value; }
        }
        event EventHandler IView.Closed
        {
            add { base.Closed += value; }
            remove { base.Closed -= value; }
        }

        void IView.Show() { base.Show(); }
        DialogResult IView.ShowDialog() { return base.ShowDialog(); }
        void IView.Close() { base.Close(); }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose; the base call then
            // disposes the form and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(int resolutionWidth)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginView));

            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonEnter = new System.Windows.Forms.Button();
            this.labelUsuario = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxUser
            // 
            this.textBoxUser.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.textBoxUser.Location = new System.Drawing.Point(16, 120);
            this.textBoxUser.MaxLength = 40;
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(212, 27);
            this.textBoxUser.TabIndex = 1;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.textBoxPassword.Location = new System.Drawing.Point(16, 190);
            this.textBoxPassword.MaxLength = 40;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(212, 27);
            this.textBoxPassword.TabIndex = 2;
            // 
            // buttonEnter
            // 
            this.buttonEnter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonEnter.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonEnter.Location = new System.Drawing.Point(130, 240);
            this.buttonEnter.Name = "buttonEnter";
            this.buttonEnter.Size = new System.Drawing.Size(100, 40);
            this.buttonEnter.TabIndex = 3;
            this.buttonEnter.Text = "Entrar";
            this.buttonEnter.Click += new System.EventHandler(this.buttonEnter_Click);

            // 
            // labelUsuario
            // 
            this.labelUsuario.BackColor = System.Drawing.Color.White;
            this.labelUsuario.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelUsuario.Location = new System.Drawing.Point(10, 97);
            this.labelUsuario.Name = "labelUsuario";
            this.labelUsuario.Size = new System.Drawing.Size(100, 20);
            this.labelUsuario.Text = "Usuario";
            // 
            // labelPassword
            // 
            this.labelPassword.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelPassword.Location = new System.Drawing.Point(10, 167);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(100, 20);
            this.labelPassword.Text = "Password";
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Location = new System.Drawing.Point(10, 30);
            this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(220, 40);
            // 
            // buttonExit
            // 
            this.buttonExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.buttonExit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonExit.Location = new System.Drawing.Point(10, 240);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(100, 40);
            this.buttonExit.TabIndex = 4;
            this.buttonExit.Text = "Salir";
            this.buttonExit.Click += new System.EventHandler(buttonExit_Click);
            // 
            // LoginView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.buttonExit); 
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUsuario);
            this.Controls.Add(this.buttonEnter);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.textBoxUser);
            this.Name = "LoginView";
            this.Text = "Pellavan AC v1.5";
            this.ControlBox = false;
            this.ResumeLayout(false);
        }
    }
}
