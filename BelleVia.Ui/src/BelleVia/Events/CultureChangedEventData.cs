/*
 * Event payload carrying the newly chosen CultureInfo, raised by the profile dialog.
 */
using System.Globalization;

namespace BelleVia.Events {
	public class CultureChangedEventData : EventData<CultureInfo> {
		public CultureChangedEventData(CultureInfo culture)
			: base(culture) {
		}
	}
}
