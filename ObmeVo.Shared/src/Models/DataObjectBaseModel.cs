/*
 * Abstract base giving models a long Id, unlike the int Id of BaseEntity.
 */
namespace ObmeVo.Shared.Models
{
    public abstract class DataObjectBaseModel
    {
        public long Id { get; set; }
    }
}
