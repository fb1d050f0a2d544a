using System.Windows.Forms;

namespace BelleVia.Ui.Views
{
    public static class TextBoxExtensions
    {
        /// <summary>
        /// The box's text, trimmed and upper-cased.
        /// </summary>
        public static string GetUpperCasedText(this TextBox textBox)
        {
            return textBox.Text.Trim().ToUpper();
        }
    }
}
