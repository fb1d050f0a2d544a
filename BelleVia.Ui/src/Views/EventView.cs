/*
 * Builds a scrolling list of events, their sessions and checkable access points, and reports back
 * which access points are checked. The base constructor runs Initialize, which creates the
 * controls, before it applies localized texts, so the InitializeLocalizableResources override can
 * use them. ShowEvents reads GlobalVar.SelectedAccessPoints to pre-check boxes and then empties
 * it. SelectedAccessPoints later recovers the chosen items from each checkbox Tag. Menu and
 * picture clicks are passed on through the public events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using BelleVia.Localization;
using BelleVia.Domain.ViewModels;
using System.Drawing;

namespace BelleVia.Ui.Views
{
	/// <summary>
	/// Clase que implementa la vista de <see cref="IEventView"/>.
	/// </summary>
	public class EventView : TranslatableForm, IEventView
	{
		#region Constructor		
		/// <summary>
		/// Inicializa una nueva instancia de <see cref="EventView"/>.
		/// </summary>
		protected EventView() { }


		/// <summary>
		/// Inicializa una nueva instancia de <see cref="EventView"/>.
		/// </summary>
		/// <param name="context">El contexto de esta vista.</param>
		public EventView(ViewContext context)
			: base(context)
		{
			UserStatus.ShowConnectionMode();
			// Resets the global cursor to the normal pointer once the form and its localized texts
			// are ready.
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Iniciliza los valores de la clase.
		/// </summary>
		protected override void Initialize()
		{
			// The base creates the status bar and user status control first, and this form's own
			// controls are added after them; both calls run inside the base constructor, before
			// this constructor's body.
			base.Initialize();
			InitializeComponent();
		}





		#endregion

		#region Members		

		private Label labelFormTitle;
		private Panel panelListado;
		/// <summary>
		/// Sits inside panelListado and is shown only when there are no events to list.
		/// </summary>
		private Label labelSesionCargada;
		private BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter ca_eventoTableAdapter;
		private PictureBox pictureConfig;
		private MainMenu mainMenu1;
		private MenuItem menuItemReturn;
		private MenuItem menuItemSalir;
		private Panel panel1;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Methods

		/// <summary>
		/// Inicializa los elementos de la pantalla.
		/// </summary>
		/// <param name="resourceSet"></param>
		protected override void InitializeLocalizableResources(ILocalizableResource resourceSet)
		{
			base.InitializeLocalizableResources(resourceSet);

			Text = resourceSet.GetString("EVENTS_FORM_TITLE", returnNull: true);
			// The same title, uppercased, fills the header label inside the form.
			labelFormTitle.Text = resourceSet.GetString("EVENTS_FORM_TITLE", returnNull: true).ToUpper();
			// The return item carries the disconnect text and raises BackMenuItem when clicked.
			menuItemReturn.Text = resourceSet.GetString("BASE_DESCONECTAR", returnNull: true);
			// Despite its name, this item is the access-control action and raises EntradaSelected,
			// not an exit.
			menuItemSalir.Text = resourceSet.GetString("EVENTS_FORM_BUTTON_CONTROL_ACCESO", returnNull: true);
		}

		#endregion

		#region Properties

		public void ShowEvents(IEnumerable<EventViewModel> events)
		{
			// Screens wider than 240 pixels get the large layout, and a screen 240 pixels wide or
			// narrower gets the compact values.
			int screenWidth = Screen.PrimaryScreen.Bounds.Width;
			int marginLabelEvent = screenWidth > 240 ? 40 : 20;
			int paddingLabelEvent = screenWidth > 240 ? 45 : 25;
			int marginAccessPoint = screenWidth > 240 ? 40 : 20;
			int sessionDateLeft = screenWidth > 240 ? 210 : 100;
			int containerWidth = screenWidth > 240 ? 420 : 205;
			int heightLabelEvent = screenWidth > 240 ? 40 : 18;
			int sessionNameWidth = screenWidth > 240 ? 180 : 95;
			int sessionDateWidth = screenWidth > 240 ? 190 : 100;
			int heightSession = screenWidth > 240 ? 40 : 18;
			Size containerSize = screenWidth > 240 ? new Size(420, 40) : new Size(195, 18);

			try
			{
				if (events.Any())
				{
					// lastEventId holds the previous item's event so a header is drawn only when
					// it changes, and lastPosY is the top of the next row; on a 240-wide screen an
					// event with two access points puts its header at 0, the session row at 25,
					// the boxes at 45 and 65, and the next item at 85.
					int lastEventId = 0;
					int lastPosY = 0;

					foreach (EventViewModel loEvent in events)
					{
						// Sessions of one event share a header only when they are adjacent in the
						// sequence; because lastEventId starts at 0, a first item whose Id is 0
						// gets no header.
						if (lastEventId != loEvent.Id)
						{
							panelListado.Controls.Add(new Label
							{
								BackColor = Color.DarkRed,
								Font = new Font("Tahoma", 9F, FontStyle.Regular),
								ForeColor = Color.White,
								Location = new Point(0, lastPosY),
								Size = new Size(containerWidth, heightLabelEvent),
								Text = loEvent.EventTitle,
							});
							// The session row starts paddingLabelEvent below the header's top.
							lastPosY += paddingLabelEvent;
						}
						panelListado.Controls.Add(new Label
						{
							Font = new Font("Tahoma", 8F, FontStyle.Regular),
							Location = new Point(0, lastPosY),
							Size = new Size(sessionNameWidth, heightSession),
							Text = loEvent.SessionName,
						});
						// The date sits on the same row as the session name, right-aligned from
						// sessionDateLeft.
						panelListado.Controls.Add(new Label
						{
							Font = new Font("Tahoma", 8F, FontStyle.Regular),
							Location = new Point(sessionDateLeft, lastPosY),
							Size = new Size(sessionDateWidth, heightSession),
							Text = Utils.getFormattedDatetime(loEvent.SessionDate),
							TextAlign = ContentAlignment.TopRight
						});
						// Keeps the list panel above its siblings in panel1, the title label and
						// the configuration picture.
						panelListado.BringToFront();
						if (loEvent.AccessPoints.Any())
						{
							foreach (AccessPointViewModel accessPoint in loEvent.AccessPoints)
							{
								lastPosY += marginAccessPoint;
								// An empty saved selection checks every box; otherwise only boxes
								// whose Id is in it are checked, and Tag keeps the view model for
								// SelectedAccessPoints.
								panelListado.Controls.Add(new CheckBox
								{
									Font = new Font("Tahoma", 8F, FontStyle.Regular),
									Location = new Point(0, lastPosY),
									Size = containerSize,
									Text = accessPoint.Name,
									Checked = GlobalVar.SelectedAccessPoints.Count == 0 || GlobalVar.SelectedAccessPoints.Any(a => a.Id == accessPoint.Id),
									Tag = accessPoint
								});
							}
						}

						// Leaves a gap before the next event or session block.
						lastPosY += marginLabelEvent;
						lastEventId = loEvent.Id;
					}
					// The saved selection is cleared once every event's boxes have been checked
					// against it.
					GlobalVar.SelectedAccessPoints.Clear();
					// The placeholder label is not removed, only hidden, so it can be shown again.
					labelSesionCargada.Hide();
				}
				else
				{
					labelSesionCargada.Show();
					// The placeholder text is read from the resource set at this point, not when
					// the culture changes.
					labelSesionCargada.Text = this.ResourceSet.GetString("EVENTS_NO_EVENTOS");
				}
			}
			catch
			{
			}

		}

		public IEnumerable<AccessPointViewModel> SelectedAccessPoints
		{
			get
			{
				// Only CheckBox children are looked at, so the labels are ignored; the query is
				// lazy and shows the check states at the moment it is enumerated.
				return panelListado.Controls.OfType<CheckBox>().Where(c => c.CheckState == CheckState.Checked).Select(c => c.Tag).OfType<AccessPointViewModel>();
			}
		}

		#endregion

		#region Controls Actions

		/// <summary>
		/// Handles the Click event of the menuItemSalir control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnEntradaButtonClick(object sender, EventArgs e)
		{
			this.InvokeEventHandler(EntradaSelected, sender, e);
		}

		private void OnBackMenuItemClick(object sender, EventArgs e)
		{
			this.InvokeEventHandler(BackMenuItem, sender, e);
		}
		private void OnConfigurationPictureClick(object sender, EventArgs e)
		{
			this.InvokeEventHandler(ShowConfiguration, sender, e);
		}

		#endregion
		#region Global Actions

		/// <summary>
		/// EntradaSelected comes from the access-control menu item, ShowConfiguration from the
		/// configuration picture, and BackMenuItem from the return menu item.
		/// </summary>
		public event EventHandler EntradaSelected;
		public event EventHandler ShowConfiguration;
		public event EventHandler BackMenuItem;

		//IView Members
		event EventHandler IView.Load
		{
			// The interface events are mapped onto the Form's own Load and Closed events.
			add { Load += value; }
			remove { Load -= value; }
		}

		event EventHandler IView.Closed
		{
			add { Closed += value; }
			remove { Closed -= value; }
		}

		void IView.Show() { base.Show(); }

		DialogResult IView.ShowDialog() { return base.ShowDialog(); }

		void IView.Close() { base.Close(); }

		/// <summary>
		/// Implementación propia para cerrar la aplicación desde la vista.
		/// </summary>
		public override void Exit()
		{
			// Exiting from this view only closes this form.
			Close();
		}


		#endregion

		#region Windows Desginer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}



		/// <summary>
		/// Incializa los componentes Controles del formulario.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventView));
			this.labelFormTitle = new System.Windows.Forms.Label();
			this.panelListado = new System.Windows.Forms.Panel();
			this.labelSesionCargada = new System.Windows.Forms.Label();
			this.ca_eventoTableAdapter = new BelleVia.PellavanACDataSetTableAdapters.ca_eventoTableAdapter();
			this.pictureConfig = new System.Windows.Forms.PictureBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemReturn = new System.Windows.Forms.MenuItem();
			this.menuItemSalir = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelListado.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelFormTitle
			// 
			this.labelFormTitle.Font = new System.Drawing.Font("Tahoma", 14f, System.Drawing.FontStyle.Bold);
			this.labelFormTitle.Location = new System.Drawing.Point(10, 5);
			this.labelFormTitle.Name = "labelFormTitle";
			this.labelFormTitle.Size = new System.Drawing.Size(197, 20);
			this.labelFormTitle.Text = "SESIONES";
			// 
			// panelListado
			// 
			this.panelListado.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelListado.AutoScroll = true;
			this.panelListado.Controls.Add(this.labelSesionCargada);
			this.panelListado.Location = new System.Drawing.Point(10, 31);
			this.panelListado.Name = "panelListado";
			this.panelListado.Size = new System.Drawing.Size(218, 203);
			// 
			// labelSesionCargada
			// 
			this.labelSesionCargada.Location = new System.Drawing.Point(4, 4);
			this.labelSesionCargada.Name = "labelSesionCargada";
			this.labelSesionCargada.Size = new System.Drawing.Size(212, 20);
			this.labelSesionCargada.Text = "label1";
			// 
			//ca_eventoTableAdapter
			// 
			this.ca_eventoTableAdapter.ClearBeforeFill = true;
			// 
			// pictureConfig
			// 
			this.pictureConfig.Image = ((System.Drawing.Image)(resources.GetObject("pictureConfig.Image")));
			this.pictureConfig.Location = new System.Drawing.Point(213, 8);
			this.pictureConfig.Name = "pictureConfig";
			this.pictureConfig.Size = new System.Drawing.Size(16, 17);
			this.pictureConfig.Click += new System.EventHandler(this.OnConfigurationPictureClick);
			//
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemReturn);
			this.mainMenu1.MenuItems.Add(this.menuItemSalir);
			this.menuItemReturn.Text = "Volver";
			this.menuItemReturn.Click += new System.EventHandler(OnBackMenuItemClick);
			this.menuItemSalir.Text = "Control Acceso";
			this.menuItemSalir.Click += new System.EventHandler(OnEntradaButtonClick);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.labelFormTitle);
			this.panel1.Controls.Add(this.pictureConfig);
			this.panel1.Controls.Add(this.panelListado);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 22);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 246);
			// 
			// EventView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Menu = this.mainMenu1;
			this.Name = "EventView";
			this.Text = "Sesiones";
			this.Controls.SetChildIndex(this.panel1, 0);
			this.panelListado.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		} //InitializeComponent 




		#endregion
	}
}
