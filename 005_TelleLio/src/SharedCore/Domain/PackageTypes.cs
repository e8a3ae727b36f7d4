/*
 * Numeric package kinds, with explicit values starting at 1 rather than 0.
 */
namespace SharedCore.Domain
{
    public enum PackageTypes
    {
        Service = 1,
        Class = 2,
    }
}
