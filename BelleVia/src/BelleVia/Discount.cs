/*
 * Plain data holder pairing an integer Id with a Name, filled by constructor or setters.
 */
namespace BelleVia
{
    internal class Discount
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Leaves Id at 0 and Name null until the properties are set.
        /// </summary>
        public Discount()
        {
        }

        public Discount(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
