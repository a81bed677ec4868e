namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{

    /// <summary>
    /// Numbered implicitly from 0 in listed order; inserting a new kind anywhere but the end shifts
    /// every later number.
    /// </summary>
    public enum PropertyTypeType
    {
        PTT_STRINGPROPERTY,

        PTT_COMPROPERTY,

        PTT_CODEPROPERTY,

        PTT_NUMERICPROPERTY,

        PTT_BOOLEANPROPERTY,

        PTT_ELEMENTREFERENCEPROPERTY,

        PTT_ENUMPROPERTY,

        PTT_LINKPROPERTY,

        PTT_ELEMENTREFERENCESPROPERTY,

        PTT_DATEPROPERTY,

        PTT_DATETIMEPROPERTY,

        PTT_BYTEARRAYPROPERTY,

        PTT_LARGESTRINGPROPERTY,

        PTT_DOUBLEPROPERTY,

        PTT_XHTMLPROPERTY,

        PTT_INVERSEREFERENCEPROPERTY,

        PTT_EMAILPROPERTY,

        PTT_FORMULAPROPERTY,

        /// <summary>
        /// A number that the application counts up itself (a permanent id).
        /// </summary>
        PTT_AUTOINCREMENTPROPERTY,

        /// <summary>
        /// A duration, kept in the long value.
        /// </summary>
        PTT_TIMESPANPROPERTY,

        /// <summary>
        /// A severity type; its properties are not offered as query filters.
        /// </summary>
        PTT_SEVERITYTYPEPROPERTY,

        /// <summary>
        /// The result of a formula; not writable.
        /// </summary>
        PTT_FORMULARESULTPROPERTY,

        /// <summary>
        /// Binary content; like a byte array, never a plain getter.
        /// </summary>
        PTT_BINARYPROPERTY,

        /// <summary>
        /// An image; like a byte array, never a plain getter.
        /// </summary>
        PTT_IMAGEPROPERTY,

        /// <summary>
        /// A document; like a byte array, never a plain getter.
        /// </summary>
        PTT_DOCUMENTPROPERTY,

        /// <summary>
        /// A record instance; not a plain getter in documentation.
        /// </summary>
        PTT_RECORDINSTANCEPROPERTY,

        /// <summary>
        /// A reference to a process element, offered only with the modeling component.
        /// </summary>
        PTT_PROCESSREFERENCEPROPERTY,

        /// <summary>
        /// A hidden kind; never offered in the stereotype dialog's type choice.
        /// </summary>
        PTT_HIDDENPROPERTY,

        /// <summary>
        /// A Guid value.
        /// </summary>
        PTT_GUIDPROPERTY,

        /// <summary>
        /// A byte value; tree query columns show it as an integer.
        /// </summary>
        PTT_BYTEPROPERTY,

        /// <summary>
        /// An integer value; tree query filters compare it as a number.
        /// </summary>
        PTT_INTPROPERTY,

        /// <summary>
        /// A content specification list, kept in the long value.
        /// </summary>
        PTT_CONTENTSPECIFICATIONLISTPROPERTY,

        /// <summary>
        /// A Pda value, kept in the string value.
        /// </summary>
        PTT_PDAPROPERTY,

        /// <summary>
        /// A date of which only the month counts.
        /// </summary>
        PTT_DATEMONTHPROPERTY,

        /// <summary>
        /// A list of dates.
        /// </summary>
        PTT_MULTIDATEPROPERTY,

        /// <summary>
        /// A list of texts.
        /// </summary>
        PTT_MULTITEXTPROPERTY,

        /// <summary>
        /// A list of enumeration values.
        /// </summary>
        PTT_MULTIENUMPROPERTY,

        /// <summary>
        /// The creation of the element, kept by the application; it gets no default value.
        /// </summary>
        Creation,

        /// <summary>
        /// The date of the last modification, kept by the application.
        /// </summary>
        ModificationDate,

        /// <summary>
        /// The user of the last modification, kept by the application.
        /// </summary>
        ModificationUser,

        PTT_OBJECTPROPERTY,

        PTT_FUNCTIONPOINTACCOUNTINGPROPERTY,

        /// <summary>
        /// A text whose input offers completions.
        /// </summary>
        StringWithAutocompletion,

        /// <summary>
        /// A text whose input offers the distinct values already entered.
        /// </summary>
        StringWithDistinctValues,

        /// <summary>
        /// The path of a file, kept in the string value.
        /// </summary>
        FilePath,

        /// <summary>
        /// A query, kept in the string value.
        /// </summary>
        Query,

        PTT_CHARPROPERTY,

        PTT_TEXTPROPERTY,

        PTT_CONTEXTRELATEDREPLACEABLEPLACEHOLDERPROPERTY,

        FloatString,

        Attribute,

        Attribute2,

        Attribute3,

        Structured,

        StructuredValue,

        StructuredList,

        Password,

        RuntimeInformation,

        Unit,

        UnitList,

        Int64,

        Time,

        EntityId,

        ComplexEnumXml,

        /// <summary>
        /// An enumeration read by the number kept in the long value, not by its value's name.
        /// </summary>
        EnumerationNumber,

        /// <summary>
        /// A list of integers, kept in the string value.
        /// </summary>
        IntList,

        /// <summary>
        /// A list of database versions, kept in the string value.
        /// </summary>
        DBVersionList,

        /// <summary>
        /// A version.
        /// </summary>
        Version,

        /// <summary>
        /// A value of any kind.
        /// </summary>
        Any,

        /// <summary>
        /// A decimal number, kept apart from the floating-point PTT_DOUBLEPROPERTY.
        /// </summary>
        Decimal,

        /// <summary>
        /// A decimal number that is not changed once set.
        /// </summary>
        ImmutableDecimal,
        DateTimeDateAndTime,
        RiaCheckBox,
        ObjectiF,
        Range,
        MatchesElementForCurrentElementInEditor,
        MatchesElementForUsedInContext,
        ContextActualWorkResource,
        RiaFile,
        UnboundEnumeration,
        Hierarchical,
        Types,
        InternalRefHierarchyId,
        Unknown,

        /// <summary>
        /// An entry field; the documentation's sort gives its properties no sort value.
        /// </summary>
        EntryField,

        /// <summary>
        /// No kind; the documentation's sort reads such properties by their string value.
        /// </summary>
        Null,

        /// <summary>
        /// A text shown in a grid, kept in the string value.
        /// </summary>
        GridText,

        /// <summary>
        /// A period, read by its date and time.
        /// </summary>
        Period
    }
}
