/*
 * Starts the WinForms message loop on a form, given directly or taken from a presenter's view,
 * which must be a Form.
 */
using System;
using System.Windows.Forms;

namespace BelleVia.Ui
{
	public static class MvpApplication
	{
		public static void Run<TView>(IPresenter<TView> presenter) where TView : class, IView
		{
			var form = presenter.View as Form;

			if(form == null)
				throw new NotSupportedException();

			Application.Run(form);
		}
		public static void Run(Form view)
		{
			Application.Run(view);
		}
	}
}
