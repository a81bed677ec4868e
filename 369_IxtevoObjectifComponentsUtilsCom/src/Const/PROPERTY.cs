namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.Const {
  /// <summary>
  /// Names of user-defined properties on model elements that drive type mapping, XML namespaces and
  /// persistence options. The values must match the property names used in the model.
  /// </summary>
  internal abstract class PROPERTY {
    // Mapping von Types auf Java
    public const string MAPTOJAVACLASS = "MapToJavaClass";

    // Mapping von Types auf Java
    public const string MAPTOJAVABUILTIN = "MapToJavaBuiltin";

    // Mapping von Types auf CSharp
    public const string MAPTOCSHARPCLASS = "MapToCSharpClass";

    // Mapping von Types auf CSharp
    public const string MAPTOCSHARPBUILTIN = "MapToCSharpBuiltin";

    // Mapping von Types auf XSD
    public const string MAPTOXSDCLASS = "MapToXSDClass";

    // Mapping von Types auf XSD
    public const string MAPTOXSDTYPE = "MapToXsdType";

    // Namespace für XSD
    public const string XMLNAMESPACE = "XmlNamespace";

    //NamespacePrefix für XSD
    public const string XMLNAMESPACEPREFIX = "XmlNamespacePrefix";

    // Access Mode: Readonly (Query only) oder RW (Query and Save)
    public const string ACCESS_MODE = "AccessMode";
    /// <summary>
    /// The two allowed values of the access mode property.
    /// </summary>
    public const string ACCESS_MODE_R = "Query only";
    public const string ACCESS_MODE_RW = "Query and Save";

    // Attribute "Lazy"
    public const string LAZY = "LazyLoad";

    // Attribut "Nullable"
    public const string NULLABLE = "Nullable";
  }
}
