/*
 * Holds a promotion's integer id and name, set directly or through the two-argument constructor.
 */
using System.Xml.Serialization;

namespace BelleVia
{
    internal class Promotion
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Leaves Id at 0 and Name null until the properties are assigned.
        /// </summary>
        public Promotion() { }
        public Promotion(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
