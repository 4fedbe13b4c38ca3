/*
 * Package with a Price, a CreditValue and a PackageType, stored through BaseEntity; PriceText is
 * marked NotMapped, so no database column holds it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ObmeVo.Shared.Enums;
using ObmeVo.Shared.Utilities;

namespace ObmeVo.Shared.Entities
{
    public class Package : BaseEntity
    {
        public string Name { get; set; }
        public double Price { get; set; }

        [NotMapped]
        public virtual string PriceText { get; set; }

        public int CreditValue { get; set; }
        public PackageType PackageType { get; set; }
    }
}
