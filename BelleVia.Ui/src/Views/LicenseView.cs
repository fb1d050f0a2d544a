/*
 * Form that collects a terminal code and a four-part license key and hands both to a presenter
 * through properties and accept/cancel events. The key is read from four text boxes, upper-cased,
 * and joined with dashes. A previously stored license is shown only when the presenter passes one
 * that is not blank. The IView members are implemented explicitly and forward to the matching Form
 * events and methods.
 */
using System;
using System.Data;
using System.Windows.Forms;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
    public partial class LicenseView : TranslatableForm, ILicenseView
    {
        // Properties
        public string DeviceId
        {
            // The getter upper-cases and trims the typed text, but the setter stores the value
            // unchanged.
            get { return txt_device.Text.ToUpper().Trim(); }
            set { txt_device.Text = value; }
        }
        public string License
        {
            // For example, boxes holding "abcde", "1234", "ab12" and "zzzz" give
            // "ABCDE-1234-AB12-ZZZZ", and four empty boxes give "---".
            get { return string.Join("-", LicenseParts); }
        }
        public string[] LicenseParts
        {
            get
            {
                // Order matches the boxes from left to right on screen, whose maximum lengths are
                // 5, 4, 4 and 4.
                var parts = new string[]
                            {
                                textBox1.GetUpperCasedText(), 
                                textBox2.GetUpperCasedText(), 
                                textBox3.GetUpperCasedText(), 
                                textBox4.GetUpperCasedText()
                            };

                return parts;
            }
        }

        // Event delegates
        public event EventHandler AcceptButtonClick;
        public event EventHandler CancelButtonClick;

        protected LicenseView()
        {
            /*
             * Windows Forms Designer compatibility constructor, do not call or remove.
             */
        }
        public LicenseView(ViewContext context)
            : base(context)
        {
            /*
             * Presenter compatibility constructor.
             */ 
            UserStatus.HideLogedControls();
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitializeComponent();

            UserStatus.HideLogedControls();
        }
        protected override void InitializeLocalizableResources(BelleVia.Localization.ILocalizableResource resourceSet)
        {
            base.InitializeLocalizableResources(resourceSet);

            this.Text = resourceSet.GetString("LICENSE_FORM_TITLE", true);

            // The heading reuses the window-title string in upper case instead of having its own
            // key.
            labelFormTitle.Text = resourceSet.GetString("LICENSE_FORM_TITLE", true).ToUpper();
            labelFormSubTitle.Text = resourceSet.GetString("LICENSE_FORM_SUBTITLE", true);
            labelCodigoTerminal.Text = resourceSet.GetString("LICENSE_FORM_CODIGO_TERMINAL", true);
            labelLicense.Text = resourceSet.GetString("LICENSE_FORM_CODIGO_LICENCIA", true);
            labelStoredLicense.Text = resourceSet.GetString("LICENSE_FORM_MESSAGE", true);
            labelStoredLicenseCode.Text = resourceSet.GetString("LICENCE_FORM_CODIGO_LICENCIA_STORED", true);

            menuItemAceptar.Text = resourceSet.GetString("LICENSE_FORM_BUTTON_ACEPTAR", true);
            menuItemCancelar.Text = resourceSet.GetString("LICENSE_FORM_BUTTON_CANCELAR", true);
        }

        public override void Exit()
        {
            // Closes the whole application, not only this form.
            Application.Exit();
        }
        public void ShowStoredLicense(string storedLicense)
        {
            // Skips both "---", which is what License returns for four empty boxes, and the empty
            // string, so the stored-license labels stay hidden.
            if (storedLicense != "---" && storedLicense != string.Empty)
            {
                labelStoredLicense.Visible = true;
                labelStoredLicenseCode.Text = storedLicense;
                labelStoredLicenseCode.Visible = true;
            }
        }

        private void OnAcceptButtonClick(object sender, EventArgs e)
        {
            // Relays the menu click to AcceptButtonClick subscribers, keeping the menu item as
            // sender.
            this.InvokeEventHandler(AcceptButtonClick, sender, e);
        }
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            this.InvokeEventHandler(CancelButtonClick, sender, e);
        }

        /// <summary>
        /// The explicit IView events let a presenter subscribe through the interface while the
        /// Form's own events do the work.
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
    }
}
