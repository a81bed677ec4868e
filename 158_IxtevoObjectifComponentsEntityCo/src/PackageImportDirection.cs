/*
 * Which end of a package import a package takes: both, client or server.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PackageImportDirection
    {
        PACKAGE_AS_BOTH,
        PACKAGE_AS_CLIENT,
        PACKAGE_AS_SERVER
    }
}
