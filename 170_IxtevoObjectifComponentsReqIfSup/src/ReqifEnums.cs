namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    /// <summary>
    /// Contains reqif related constants
    /// </summary>
    public class ReqIfConstants
    {
        /// <summary>
        /// XML identifier prefix used for reqif elements
        /// </summary>
        public const string XMLIdentifierPrefix = "id_";

        /// <summary>
        /// The description name - used for reading comment values from reqif files
        /// </summary>
        public const string IdentifiableDescName = "Identifiable.DESC";

        /// <summary>
        /// The description identifier 
        /// </summary>
        public const string IdentifiableDescIdentifier = "id_E37F1ED2-19BC-4325-970A-7D3682D0672E";

        /// <summary>
        /// The state property object type identifier
        /// </summary>
        public const string StatePropertyTypeIdentifier = "id_8EA6D215-E695-41A8-99A6-8BA79B6B1350";
    }

    /// <summary>
    /// Available attribute types defined in ReqIf standard.
    /// </summary>    
    public enum ReqIfAttributeType
    {
        /// <summary>
        /// Attribute is a text attribute
        /// </summary>
        String,

        /// <summary>
        /// Attribute is a boolean attribute
        /// </summary>
        Boolean,
        
        /// <summary>
        /// Attribute contains date and time
        /// </summary>
        Date,

        /// <summary>
        /// Attribute contains an enumeration
        /// </summary>
        Enumeration,

        /// <summary>
        /// Attribute contains an integer value
        /// </summary>
        Integer,

        /// <summary>
        /// Attribute contains as real value
        /// </summary>
        Real,

        ///  <summary>
        ///  Attribute contaisn an XHTML value
        ///  </summary>
        XHTML
    }

    /// <summary>
    /// Available property types defined by the ReqIf standard
    /// </summary>
    /// <remarks>
    /// This is slightly different from the ReqIfAttributeTypes. There are more inputs and a link to another element
    /// </remarks>
    public enum ReqIfPropertyType
    {
        /// <summary>
        /// Members take implicit values counted from zero in declaration order. Inserting or
        /// reordering members changes the number of every member after it, including any values
        /// already stored as numbers.
        /// </summary>
        String,
        Enum,
        Bool,
        Double,
        Int,
        XHTML,
        /// <summary>
        /// LargeString and RTF have no matching member in ReqIfAttributeType. Mapping between the
        /// two enums is therefore not one-to-one and must have a default case.
        /// </summary>
        LargeString,
        RTF,
        DateTime,
        Long,
        /// <summary>
        /// Link refers to another element rather than holding a value, so it cannot be converted
        /// into a ReqIfAttributeType.
        /// </summary>
        Link,
        /// <summary>
        /// The value kinds the client's mapping tells apart, added after the declared members.
        /// </summary>
        StringValue,
        BoolValue,
        DateValue,
        EnumValue,
        IntegerValue,
        FloatValue,
        RealValue,
        XHTMLValue,
        SpecObjectRef,
        AttachmentValue,
        Unknown,
    }
}
