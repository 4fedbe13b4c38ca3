/*
 * Body formats for POS messages, each mapped to a MIME type by ToValueString.
 */
namespace PelleVik.Core.Enums
{
    public enum PosType
    {
        Xml,
        Json,
        FormData
    }
}
