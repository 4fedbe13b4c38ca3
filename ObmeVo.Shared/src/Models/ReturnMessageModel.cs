/*
 * Result message with an answer code, a description and a success flag, plus the inherited long
 * Id.
 */
namespace ObmeVo.Shared.Models
{
    public class ReturnMessageModel : DataObjectBaseModel
    {
        public string AnswerCode { get; set; }
        public string Description { get; set; }
        public bool IsSuccess { get; set; }
    }
}
