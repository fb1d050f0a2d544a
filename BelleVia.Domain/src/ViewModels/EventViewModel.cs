/*
 * Holds an event's display fields plus the access points that belong to it.
 */
using System.Collections.Generic;

namespace BelleVia.Domain.ViewModels
{
    public class EventViewModel
    {
        public int Id { get; set; }
        public string EventTitle { get; set; }
        public string SessionDate { get; set; }
        public string SessionName { get; set; }
        public List<AccessPointViewModel> AccessPoints { get; private set; }
        /// <summary>
        /// Creating the list here keeps AccessPoints non-null, and the private setter means callers
        /// add items instead of replacing the list.
        /// </summary>
        public EventViewModel()
        {
            this.AccessPoints = new List<AccessPointViewModel>();
        }
    }
}
