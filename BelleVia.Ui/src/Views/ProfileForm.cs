/*
 * Settings dialog that lets the user pick a culture from the repository's available names.
 * Accepting a different choice stores it in the configuration, saves it to the config file and
 * publishes a culture-changed event. The constructor uses controls that InitializeComponent
 * creates inside Initialize.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace BelleVia.Ui.Views {
	public partial class ProfileForm : TranslatableForm {
		private static readonly ILog logger = LogManager.GetLogger(typeof(ProfileForm));

		public string SelectedCultureName {
			// Null when the combo box doesn't exist yet, nothing is selected, or the selected
			// value is not a string.
			get { return this.cbCulture != null ? this.cbCulture.SelectedValue as String : null; }
		}

		protected ProfileForm() { }

		public ProfileForm(ViewContext context)
			: base(context) {
			this.dsAvailableCultureNames.DataSource = Context.CultureRepository.AvailableCultureNames;
			// Matched against the dictionary keys, because ValueMember is Key.
			cbCulture.SelectedValue = Context.ApplicationConfiguration.Globalization.CultureName;
			this.UserStatus.Visible = false;
		}

		protected override void Initialize() {
			base.Initialize();
			this.InitializeComponent();
			var version = Assembly.GetExecutingAssembly().GetName().Version;
			this.lblVersion.Text = String.Format("BelleVia v.{0}", version);
		}

		protected override void InitializeLocalizableResources(BelleVia.Localization.ILocalizableResource resourceSet) {
			base.InitializeLocalizableResources(resourceSet);
			// Replaces the designer's Spanish captions with localized text.
			this.Text = resourceSet.GetString("PROFILE_FORM_TITLE", true);
			this.lblIdioma.Text = resourceSet.GetString("PROFILE_FORM_LANGUAGE_TITLE", true);
			this.menuItem1.Text = resourceSet.GetString("PROFILE_FORM_BUTTON_ACEPTAR", true);
			this.menuItem2.Text = resourceSet.GetString("PROFILE_FORM_BUTTON_CANCELAR", true);
		}

		private void buttonAceptar_Click(object sender, EventArgs e) {
			var selectedCultureName = SelectedCultureName;
			// Saving and publishing happen only on a real change; choosing the current culture
			// just closes the dialog.
			if(Context.ApplicationConfiguration.Globalization.CultureName != selectedCultureName) {
				Context.ApplicationConfiguration.Globalization.CultureName = selectedCultureName;
				Context.ApplicationConfiguration.Save("BelleVia.config");
				Context.EventBus.Trigger(new BelleVia.Events.CultureChangedEventData(Context.CultureRepository.GetByName(selectedCultureName)));
			}
			// Setting DialogResult closes a modal form.
			this.DialogResult = DialogResult.OK;
		}

		private void buttonCancelar_Click(object sender, EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
		}
	}
}
