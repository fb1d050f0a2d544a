namespace BelleVia
{
    using OpenNETCF.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using log4net;
    using System.Resources;
    using PellavanRestWrapper;
    using System.IO;


    public class LoginForm : BaseForm
    {
        private string defaultUsername;
        private string defaultPassword;

        private static readonly ILog logger = LogManager.GetLogger(typeof(LoginForm));

        private IContainer components;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Button buttonEnter;
        private System.Windows.Forms.Label labelUsuario;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonExit;

        public string DefaultUsername
        {
            get { return this.defaultUsername; }
            set { this.defaultUsername = value; }
        }

        public string DefaultPassword
        {
            get { return this.defaultPassword; }
            set { this.defaultPassword = value; }
        }

        public LoginForm()
        {
            int resolutionWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            InitializeComponent(resolutionWidth);

            // Border textbox Usuario
            CustomBorder cbUser = new CustomBorder(this.textBoxUser);
            cbUser.BorderColor = Color.Black;
            cbUser.RoundSize = new Size(5, 5);

            // Border textbox Password
            CustomBorder cbPassword = new CustomBorder(this.textBoxPassword);
            cbPassword.BorderColor = Color.Black;
            cbPassword.RoundSize = new Size(5, 5);


            this.pictureUser.Visible = false;
            this.pictureModeOff.Visible = false;
            this.labelModo.Visible = false;
            this.labelNombreUsuario.Visible = false;
            this.pictureUser.Visible = false;
            this.pictureModeOn.Visible = false;
        }

        /// <summary>
        /// Boton Entrar de la ventana LoginForm, verifica el usuario y entra en el
        /// sistema BelleVia
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonEnter_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string user, pass;
            string userAux, passAux;

            user = this.textBoxUser.Text.Trim();
            pass = this.textBoxPassword.Text.Trim();

            userAux = BelleVia.Properties.Resources.usuario.Trim().ToUpper();
            passAux = BelleVia.Properties.Resources.password.Trim().ToUpper();

            try
            {
                //Verifica contra el usuario local
                if (textBoxUser.Text.Trim().ToUpper().Equals(userAux)
                    && textBoxPassword.Text.Trim().ToUpper().Equals(passAux))
                {
                    EventsForm eventsForm = new EventsForm();

                    GlobalVar.IsLocalUser = true;
                    GlobalVar.NombreUsuario = textBoxUser.Text.Trim();
                }
                //Verifica contra el usuario de Pellavan remoto
                else
                {
                    REST.UserEntity = user + Constant.Vertical_bar;
                    REST.Password = Utils.GetMD5(pass) + GlobalVar.LicenseKey;

                    if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.PRE))
                    {
                        REST.Endpoint = BelleVia.Properties.Resources.endpoint_PRE.Trim();
                    }
                    else if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.PRE2))
                    {
                        REST.Endpoint = BelleVia.Properties.Resources.endpoint_PRE2.Trim();
                    }
                    else if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.PRO))
                    {
                        REST.Endpoint = BelleVia.Properties.Resources.endpoint_PRO.Trim();
                    }
                    else if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.INT))
                    {
                        REST.Endpoint = BelleVia.Properties.Resources.endpoint_INT.Trim();
                    }

                    REST.UserName = REST.CallRest(Constant.Validate_user, HttpMethods.GET, null, null);

                    if (REST.UserName != null)
                    {
                        GlobalVar.IsLocalUser = false;
                        GlobalVar.NombreUsuario = REST.UserName;
                    }
                }

                if (GlobalVar.NombreUsuario != null)
                {
                    //Crear archivo de configuracion con usuario y password escritos en este formulario
                    createNewConfigFile(user, pass);

                    EventsForm EventForm = new EventsForm();
                    
                    EventForm.Show();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Usuario o contraseña incorrecto, vuelve a introducir los datos", "ACCESO DENEGADO", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception err)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                System.Windows.Forms.MessageBox.Show(err.Message.ToString());
                if (err is System.ArgumentException)
                {
                    System.Windows.Forms.MessageBox.Show(err.Message.ToString(), "Argument Exception");
                }
                else if (err is System.Runtime.InteropServices.ExternalException)
                {
                    System.Windows.Forms.MessageBox.Show(err.Message.ToString(), "External Exception");
                }
                else
                {
                    throw new System.Exception(err.ToString());
                }
            }
            Cursor.Current = Cursors.Default;

            textBoxPassword.Text = string.Empty;
        }


        /// <summary>
        /// Boton Salir de la ventana LoginForm, sale del programa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Dispose();
            this.Close();
        }


        private void LoginForm_Load(object sender, EventArgs e)
        {
            labelUsuario.Text = literal.GetString("LOGIN_USUARIO");
            labelPassword.Text = literal.GetString("LOGIN_PASSWORD");
            buttonEnter.Text = literal.GetString("LOGIN_ENTRAR");
            buttonExit.Text = literal.GetString("LOGIN_SALIR");

            if (null != defaultUsername && null != defaultPassword)
            {
                this.textBoxUser.Text = defaultUsername;
                this.textBoxPassword.Text = defaultPassword;
            }
        }

        /// <summary>
        /// Cuando el usuario se loguea desde esta ventana, hay que crear un fichero de 
        /// configuracion para guardar el usuario y password
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="passWord"></param>
        private void createNewConfigFile(string userName, string passWord)
        {
            GlobalVar.FileUserName = userName;
            GlobalVar.FilePassWord = passWord;

            using (StreamWriter file = new StreamWriter(GlobalVar.PathLogin))
            {
                file.WriteLine("User=" + GlobalVar.FileUserName);
                file.WriteLine("Password=" + GlobalVar.FilePassWord);
                file.WriteLine("Env=" + GlobalVar.FileEnv);
            }
        }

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


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(int resolutionWidth)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));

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
            this.textBoxUser.Text = "accessControlDemo";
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
            this.textBoxPassword.Text = "changeme";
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
            // LoginForm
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
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LoginForm";
            this.Text = "Pellavan AC v1.5";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.ResumeLayout(false);
        }
    }
}
