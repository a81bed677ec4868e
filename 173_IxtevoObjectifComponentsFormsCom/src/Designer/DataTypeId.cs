namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    /// <summary>
    /// Names of the data types a customizable property accepts, spelled as the attributes list them
    /// (compare the literal type names other controls pass).
    /// </summary>
    public static class DataTypeId
    {
        public const string String = "String";
        public const string Int32 = "Int32";
        public const string Int64 = "Int64";
        public const string Double = "Double";
        public const string PTT_STRINGPROPERTY = "PTT_STRINGPROPERTY";
        public const string PTT_NUMERICPROPERTY = "PTT_NUMERICPROPERTY";
        public const string PTT_LARGESTRINGPROPERTY = "PTT_LARGESTRINGPROPERTY";
        public const string PTT_DOUBLEPROPERTY = "PTT_DOUBLEPROPERTY";
        public const string PTT_XHTMLPROPERTY = "PTT_XHTMLPROPERTY";
        public const string PTT_FORMULAPROPERTY = "PTT_FORMULAPROPERTY";
    }
}
