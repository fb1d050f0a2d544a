/*
 * Plain data holder with the same four fields as the AccessPoint entity, without ORM mapping.
 */
namespace BelleVia.Domain.ViewModels
{
    public class AccessPointViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int EventId { get; set; }
        public int SessionId { get; set; }

        public AccessPointViewModel() {}
    }
}
