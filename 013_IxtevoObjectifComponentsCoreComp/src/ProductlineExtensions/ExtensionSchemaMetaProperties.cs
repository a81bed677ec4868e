/*
 * Holds two meta property names for product line extension schemas.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.ProductlineExtensions
{
    public static class ExtensionSchemaMetaProperties
    {
        public const string EntityType = "EntityType";

        public const string StereoTypeHierarchy = "StereoTypeHierarchy";
    }
}
