/*
 * Holds string constants naming extension properties, each equal to its own field name; Id and ID
 * differ only in case, so an ordinal, case-sensitive key lookup treats them as separate names.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Constants
{
    public static class ExtensionPropertyName
    {
        public const string CurrentState = "CurrentState";
        public const string Id = "Id";
        public const string ID = "ID";
        public const string Identifier = "Identifier";
        public const string Name = "Name";
        public const string Owner = "Owner";
        public const string OwnerPath = "OwnerPath";
        public const string StereoType = "StereoType";
        public const string TempId = "TempId";
        public static string TempRefId = "TempRefId";
    }
}
