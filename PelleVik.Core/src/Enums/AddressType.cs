/*
 * Names the two address roles, shipping and billing.
 */
namespace PelleVik.Core.Enums
{
    public enum AddressType
    {
        Shipping,
        Billing
    }
}
