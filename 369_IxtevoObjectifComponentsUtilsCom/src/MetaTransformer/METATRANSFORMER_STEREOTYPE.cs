/*
 * String constants for stereotype and element-kind names used by the meta-transformer, such as
 * Transform, Transformed, Profile, Class, Attribute, Property and FileType.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.MetaTransformer
{
    /// <summary>
    /// Abstract and made up only of constants, so callers read the values statically through the
    /// type name.
    /// </summary>
    public abstract class METATRANSFORMER_STEREOTYPE
    {
        public const string ELEMENT = "Element";
        public const string STEREOTYPE_ = "Stereotype";
        public const string TRANSFORM = "Transform";
        public const string TRANSFORMED = "Transformed";
        public const string PROFILE = "Profile";
        public const string PACKAGE = "Package";
        public const string METHOD = "Method";
        public const string CLASS = "Class";
        public const string ATTRIBUTE = "Attribute";
        public const string XSDELEMENT = "XSDElement";
        public const string FILETYPE = "FileType";
        public const string PROPERTY = "Property";
    }
}
