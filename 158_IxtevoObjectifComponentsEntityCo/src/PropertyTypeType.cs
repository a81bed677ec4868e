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
        PTT_TIMESPANPROPERTY
    }
}
