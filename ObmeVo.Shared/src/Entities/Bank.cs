using ObmeVo.Shared.Utilities;

namespace ObmeVo.Shared.Entities
{
    /// <summary>
    /// Bank with its numeric code for PelleVik.
    /// </summary>
    public class Bank:BaseEntity
    {
        public string Name { get; set; }
        public int PelleVikCode { get; set; }
    }
}
