/*
 * Tells personal packages from company packages; by default Personal is 0 and Company is 1.
 */
namespace ObmeVo.Shared.Enums
{
    public enum PackageType
    {
        Personal,
        Company
    }
}
