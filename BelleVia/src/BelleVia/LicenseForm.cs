/*
 * Collects a license code from four text boxes and a terminal code, stores them in the registry
 * and checks the license against a REST service. Clicking the button runs ValidateRegisterKey,
 * which writes the registry values through RegisterKey and then calls ValidateKey. ValidateKey
 * sends the code joined by getLicense as the REST password, to an endpoint picked by
 * GlobalVar.Environment. A non-null reply counts as valid and closes the form, while a null reply
 * offers retry or cancel. On load, a license set through StoredLicense is shown and the terminal
 * code is prefilled when the device is recognised.
 */
using log4net;
using System;
using System.Windows.Forms;
namespace BelleVia
{
    public partial class LicenseForm : BaseForm
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LicenseForm));

        /// <summary>
        /// Set by the caller before the form loads; when non-null, LicenseForm_Load shows it under
        /// the "current license incorrect" label.
        /// </summary>
        private string storedLicense;

        public string StoredLicense
        {
            get { return storedLicense; }
            set { storedLicense = value; }
        }


        public LicenseForm()
        {
            InitializeComponent();
        }

        private void buttonSalir_Click_1(object sender, EventArgs e)
        {
            ValidateRegisterKey();
        }

        private void ValidateRegisterKey()
        {
            try
            {
                // Writes the entered values before validation, so the registry and
                // GlobalVar.LicenseKey hold them whatever the service answers; any registry or
                // REST exception lands in the catch below and closes the form.
                RegisterKey();

                string response = ValidateKey();

                if (response != null)
                {
                    RegisterKey();

                    MessageBox.Show("Licencia correcta. Vuelva a ejectuar la aplicación.", "CORRECTO", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    logger.Info("Licencia registrada.");

                    Exit();
                }
                else
                {
                    DialogResult dialogResult = MessageBox.Show("Licencia incorrecta.", "ERROR EN VALIDACIÓN", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);


                    // The dialog shows only Retry and Cancel; Retry leaves the form open so the
                    // user can correct the code.
                    switch (dialogResult)
                    {
                        case DialogResult.Retry:
                            // Quedarse
                            break;
                        case DialogResult.Abort:
                            // Quedarse
                            break;
                        case DialogResult.Cancel:
                            // "Salir"
                            Exit();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Ha ocurrido un error al guardar la licencia: " + e);
                logger.Error("Error en licencia: " + e);
                Exit();
            }
        }

        private string ValidateKey()
        {

            // The license text itself is the credential sent with the validate call.
            REST.Password = getLicense();

            // When Environment is null or matches none of the four constants, REST.Endpoint keeps
            // whatever value it already had.
            if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.PRE))
            {
                REST.Endpoint = Properties.Resources.endpoint_PRE.Trim();
            }
            else if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.PRE2))
            {
                REST.Endpoint = Properties.Resources.endpoint_PRE2.Trim();
            }
            else if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.PRO))
            {
                REST.Endpoint = Properties.Resources.endpoint_PRO.Trim();
            }
            else if (GlobalVar.Environment != null && GlobalVar.Environment.Equals(Constant.INT))
            {
                REST.Endpoint = Properties.Resources.endpoint_INT.Trim();
            }

            // A null result is read by ValidateRegisterKey as a rejected license.
            return REST.CallRest(Constant.Validate, HttpMethods.GET, null, null);
        }

        private string getLicense()
        {
            // Each part is upper-cased and trimmed at its ends, then joined with Constant.Hyphen;
            // boxes " ab12c", "d3e4", "", "f5g6" give parts "AB12C", "D3E4", "", "F5G6" with three
            // separators, so an empty box still leaves two adjacent separators.
            var license = new System.Text.StringBuilder(textBox1.Text.ToUpper().Trim()).Append(Constant.Hyphen)
                .Append(textBox2.Text.ToUpper().Trim()).Append(Constant.Hyphen)
                .Append(textBox3.Text.ToUpper().Trim()).Append(Constant.Hyphen)
                .Append(textBox4.Text.ToUpper().Trim());

            return license.ToString();
        }

        private void RegisterKey()
        {
            // Needs write access to HKEY_LOCAL_MACHINE; CreateSubKey opens the Pellavan key if it
            // exists or creates it otherwise.
            Microsoft.Win32.RegistryKey softKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true);
            Microsoft.Win32.RegistryKey myKey = softKey.CreateSubKey("Pellavan");

            myKey.SetValue("License", getLicense(), Microsoft.Win32.RegistryValueKind.String);
            GlobalVar.LicenseKey = getLicense();

            // The terminal code is stored only when no serial number can be read, and the
            // LaserDevice flag marks that case.
            if (!new DeviceService().TryGetSerialNumber(out _))
            {
                myKey.SetValue("LaserDevice", "1", Microsoft.Win32.RegistryValueKind.String);
                myKey.SetValue("DeviceId", txt_device.Text.ToUpper().Trim(), Microsoft.Win32.RegistryValueKind.String);

            }

            myKey.Flush();
            myKey.Close();

        }

        protected override void Exit()
        {
            this.Close();
        }

        private void LicenseForm_Load(object sender, EventArgs e)
        {
            if (storedLicense != null)
            {
                this.labelStoredLicense.Visible = true;
                this.labelStoredLicenseCode.Text = this.storedLicense;
                this.labelStoredLicenseCode.Visible = true;
            }
            
            // With neither a readable serial number nor the registry laser flag, the terminal box
            // stays empty for manual entry.
            if (new DeviceService().TryGetSerialNumber(out _))
            {
                this.txt_device.Text = Constant.getDeviceId();
            }
            else if (new Service.RegistryService(new DeviceService()).IsLaserDevice())
            {
                this.txt_device.Text = Constant.getDeviceId();

            }

        }

        private void labelDetail_ParentChanged(object sender, EventArgs e)
        {

        }


    }
}
