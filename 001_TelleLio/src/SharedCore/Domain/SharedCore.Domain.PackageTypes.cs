/*
 * What a package is made of: services (1) or classes (2); 0 names neither.
 */
namespace SharedCore.Domain
{
    public enum PackageTypes
    {
        Service = 1,
        Class = 2
    }
}
