using System;
using System.Windows.Forms;
using BelleVia.Events;
using BelleVia.Localization;

namespace BelleVia.Ui.Views
{
	/// <summary>
	/// Clase que implementa un <see cref="Form"/> capaz de traducirse 
	/// automáticamente.
	/// </summary>
	public class TranslatableForm : Form
	{
		#region Constructor

		/// <summary>
		/// Inicializa una nueva instancia de <see cref="TranslatableForm"/>.
		/// </summary>
		protected TranslatableForm()
		{
			// Initialize is virtual and runs inside this constructor, so an override executes
			// before any derived constructor body. An override must not depend on state that a
			// derived constructor sets.
			Initialize();
		}

		/// <summary>
		/// Inicializa una nueva instancia de <see cref="TranslatableForm"/> con los servicios de la
		/// interfaz: textos, barra de estado y cambios de cultura.
		/// </summary>
		protected TranslatableForm(ViewContext context)
			: this()
		{
			_context = context;
			_resourceSet = context.LocalizableResourceFactory.Create<BelleVia.Localization.Resources.Ui>();
			userStatusControl.Initialize(context);
			InitializeLocalizableResources(_resourceSet);
			context.EventBus.Register<CultureChangedEventData>(OnCultureChanged);
			Disposed += OnDisposed;
		}

		/// <summary>
		/// Inicializa los valores de la clase.
		/// </summary>
		protected virtual void Initialize()
		{
			// Creates the shared status control. Derived overrides call base.Initialize first so
			// this control exists before they add their own controls.
			InitializeComponent();
		}

		#endregion

		#region Members

		private readonly ViewContext _context;
		private readonly ILocalizableResource _resourceSet;

		private StatusBar statusBar1;
		private UserStatusControl userStatusControl;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Obtiene los servicios de esta interfaz. 
		/// </summary>
		protected ViewContext Context
		{
			get { return _context; }
		}

		/// <summary>
		/// Obtiene el refetencia de el conjunto de recursos que se está
		/// utilizando actualmente.
		/// </summary>
		public ILocalizableResource ResourceSet
		{
			get { return _resourceSet; }
		}

		/// <summary>
		/// Obtiene el control de estado del usuario.
		/// </summary>
		protected UserStatusControl UserStatus
		{
			get
			{
				return userStatusControl;
			}
		}
		#endregion

		#region Methods


		/// <summary>
		/// Incializa los recursos dependientes de la localización.
		/// </summary>
		protected virtual void InitializeLocalizableResources(ILocalizableResource resourceSet) { }

		/// <summary>
		/// Controla cualquier cambio de cultura en la aplicación.
		/// </summary>
		/// <param name="e">La información del evento.</param>
		protected virtual void OnCultureChanged(CultureChangedEventData e)
		{
			// Reloads every localized text from the current ResourceSet, then repaints so the new
			// strings appear. The base InitializeLocalizableResources is empty, so a form without
			// an override only repaints.
			InitializeLocalizableResources(ResourceSet);
			Refresh();
		}

		/// <summary>
		/// Reproducir sonido.
		/// </summary>
		/// <param name="szSound">The sz sound.</param>
		/// <param name="hModule">The h module.</param>
		/// <param name="flags">The flags.</param>
		/// <returns></returns>
		protected int PlaySound(string szSound, IntPtr hModule, int flags)
		{
			// Passes the arguments straight to the native call and returns its result unchanged.
			return PlatformAPI.PlaySound(szSound, hModule, flags);
		}


		/// <summary>
		/// Muestra un cuadro de diálogo que contiene un mensaje para el usuario que no especifica
		/// ninguna acción. 
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns></returns>
		public DialogResult ShowMessage(string text)
		{
			// MessageBox.Show blocks until the user closes the box, and the chosen result is
			// returned as is.
			return MessageBox.Show(text);
		}


		/// <summary>
		/// Muestra un cuadro de diálogo que contiene un mensaje para el usuario que no especifica
		/// ninguna acción. 
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <returns></returns>
		public DialogResult ShowMessage(string text, string caption)
		{
			return MessageBox.Show(text, caption);
		}


		/// <summary>
		/// Muestra un cuadro de diálogo que contiene un mensaje de wartencia y devovemos que 
		/// botón se presionó.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="buttons">The buttons.</param>
		/// <param name="icon">The icon.</param>
		/// <param name="defaultButton">The default button.</param>
		/// <returns></returns>
		public DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(text, caption, buttons, icon, defaultButton);
		}




		#endregion

		#region Global Actions

		/// <summary>
		/// Salida de la aplicación.
		/// </summary>
		public virtual void Exit()
		{
		}

		/// <summary>
		/// Controlador, cuando se descargan los recursos de la instancia del formulario.
		/// </summary>
		/// <param name="sender">El emisor.</param>
		/// <param name="e">Información del evento.</param>
		protected virtual void OnDisposed(object sender, EventArgs e)
		{
			// Detaches OnCultureChanged from the event bus, so later culture changes are no longer
			// routed to this form once its resources are released.
			Context.EventBus.Unregister<CultureChangedEventData>(OnCultureChanged);
		}

		#endregion

		#region Windows Desginer

		protected override void Dispose(bool disposing)
		{
			// components stays null unless the designer adds components that need disposing.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Inicializa los componentes del formulario.
		/// </summary>
		private void InitializeComponent()
		{
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.userStatusControl = new BelleVia.Ui.Views.UserStatusControl();
			this.SuspendLayout();
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 0);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Text = "statusBar1";

			// 
			// userStatusControl
			// 
			this.userStatusControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.userStatusControl.Location = new System.Drawing.Point(0, 0);
			this.userStatusControl.Name = "userStatusControl";
			this.userStatusControl.Size = new System.Drawing.Size(240, 22);
			this.userStatusControl.TabIndex = 0;
			// 
			// TranslatableForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.userStatusControl);
			this.MinimizeBox = false;
			this.Name = "TranslatableForm";
			this.Text = "Pellavan AC";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
