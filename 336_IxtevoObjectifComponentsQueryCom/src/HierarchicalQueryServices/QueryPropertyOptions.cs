/*
 * Read-only set of three flags that steer how query properties are handled, fixed at construction.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;

internal class QueryPropertyOptions
{
    private readonly bool _checkOnlyUserDefinedProperties;
    private readonly bool _getNameForUserDefinedEnumPropertyValue;
    private readonly bool _selectPlainTextForRtfProperties;

    /// <summary>
    /// Sets CheckOnlyUserDefinedProperties to true only when the kind is USER_DEFINED_PROPERTY, and
    /// to false for any other kind, then passes the other two flags unchanged to the boolean
    /// constructor.
    /// </summary>
    public QueryPropertyOptions(
        QueryPropertyKind queryPropertyKind,
        bool getNameForUserDefinedEnumPropertyValue,
        bool selectPlainTextForRtfProperties) : this(queryPropertyKind == QueryPropertyKind.USER_DEFINED_PROPERTY, getNameForUserDefinedEnumPropertyValue, selectPlainTextForRtfProperties)
    {
    }

    /// <summary>
    /// Stores each flag exactly as given and rejects no combination of them.
    /// </summary>
    public QueryPropertyOptions(
        bool checkOnlyUserDefinedProperties,
        bool getNameForUserDefinedEnumPropertyValue, bool selectPlainTextForRtfProperties)
    {
        _checkOnlyUserDefinedProperties = checkOnlyUserDefinedProperties;
        _getNameForUserDefinedEnumPropertyValue = getNameForUserDefinedEnumPropertyValue;
        _selectPlainTextForRtfProperties = selectPlainTextForRtfProperties;
    }

    public bool CheckOnlyUserDefinedProperties => _checkOnlyUserDefinedProperties;
    public bool GetNameForUserDefinedEnumPropertyValue => _getNameForUserDefinedEnumPropertyValue;
    public bool SelectPlainTextForRtfProperties => _selectPlainTextForRtfProperties;
}
