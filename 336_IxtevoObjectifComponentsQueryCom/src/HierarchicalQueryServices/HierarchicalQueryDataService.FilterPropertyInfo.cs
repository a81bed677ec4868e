/*
 * Resolves the metamodel property information behind a hierarchical query filter condition, and
 * lists its enum choices. The condition's chain of navigation paths is walked to its last link,
 * and that link's entity or derived type and context stereotype name choose the type. With no
 * path, the query's own type and stereotype are used instead. A property info collector for that
 * type is then fetched through the shared cache and searched by the condition's property name.
 * Helpers also build enum value dictionaries, test for text properties of a given large-text
 * format, and read entity ids from the session.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices;

internal partial class HierarchicalQueryDataService
{
    /// <summary>
    /// Returns an empty dictionary when the property is neither a user-defined enum nor backed by a
    /// CLR enum type. User-defined enums map each sorted value name to itself and leave
    /// enumTypeName null. Context enums set enumTypeName to the enum's short name and key each
    /// entry by the string form of the enum key. Dictionary.Add throws if a key repeats.
    /// </summary>
    internal static Dictionary<string, string> GetEnumValues(EntityPropertyInfo entityPropertyInfo, out string enumTypeName)
    {
        enumTypeName = null;
        var ret = new Dictionary<string, string>();

        if (entityPropertyInfo.IsUserDefinedProperty)
        {
            if (entityPropertyInfo.UserDefinedPropertyType != null)
            {
                if (entityPropertyInfo.UserDefinedPropertyType is IEnumPropertyType enumPropertyType)
                {
                    var propertyTypeValues = enumPropertyType.GetSortedValues();
                    foreach (var propertyTypeValue in propertyTypeValues)
                    {
                        ret.Add(propertyTypeValue.Name, propertyTypeValue.Name);
                    }
                }
            }
        }
        else if (entityPropertyInfo.ContextPropertyInfo != null)
        {
            var valuesType = entityPropertyInfo.ContextPropertyInfo.PropertyType;
            if (valuesType != null && valuesType.IsEnum)
            {
                enumTypeName = valuesType.Name;
                var enumDictionary = EnumUtils.EnumToDictionary(valuesType);
                foreach (var keyValuePair in enumDictionary)
                {
                    ret.Add(keyValuePair.Key.ToString(), keyValuePair.Value);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Follows ConditionNavigationPath links until one has no successor and returns that final
    /// link, so a chain A to B to C yields C. Returns null when the condition has no path at all.
    /// </summary>
    private HierarchicalQueryConditionNavigationPath GetFilterPropertyLastNavigationPath(HierarchicalQueryCondition hierarchicalQueryCondition)
    {
        var currentNavigationPath = hierarchicalQueryCondition.ConditionNavigationPath;
        HierarchicalQueryConditionNavigationPath ret = null;
        while (currentNavigationPath != null)
        {
            ret = currentNavigationPath;
            currentNavigationPath = currentNavigationPath.ConditionNavigationPath;
        }

        return ret;
    }

    private EntityPropertyInfo GetEntityPropertyInfoForFilterProperty(
        IElement contextElement,
        HierarchicalQuery hierarchicalQuery,
        HierarchicalQueryCondition hierarchicalQueryCondition)
    {
        GetContextEntityInfoForFilterProperty(hierarchicalQuery, hierarchicalQueryCondition, out var entityOrWrapperFullTypeName,
            out var contextStereoTypeName);

        IStereoType contextStereoType = null;
        // A blank or whitespace stereotype name leaves contextStereoType null, so the collector is
        // requested without a stereotype.
        if (!string.IsNullOrWhiteSpace(contextStereoTypeName))
        {
            contextStereoType = Session.GetContextOrGlobalStereoType(contextStereoTypeName, contextElement);
        }

        var entityPropertyInfoCollector =
            EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(Session, HierarchicalQueryElementContext, entityOrWrapperFullTypeName, contextStereoType,
                PropertyInfoCollectorCache);
        var entityPropertyInfo = EntityPropertyInfoUtil.GetEntityPropertyInfoForQueryProperty(entityPropertyInfoCollector, hierarchicalQueryCondition.PropertyName);
        return entityPropertyInfo;
    }

    private void GetContextEntityInfoForFilterProperty(HierarchicalQuery hierarchicalQuery, HierarchicalQueryCondition hierarchicalQueryCondition,
        out string entityOrWrapperFullTypeName, out string contextStereoTypeName)
    {
        var navigationPath = GetFilterPropertyLastNavigationPath(hierarchicalQueryCondition);
        // No navigation path means the filtered property is looked up on the query's own entity or
        // derived type.
        if (navigationPath == null)
        {
            entityOrWrapperFullTypeName = hierarchicalQuery.GetEntityOrDerivedTypeFullName();
            contextStereoTypeName = hierarchicalQuery.GetEntityOrDerivedStereoType()?.Name;
        }
        else
        {
            entityOrWrapperFullTypeName = navigationPath.GetEntityOrDerivedTypeFullName();
            contextStereoTypeName = navigationPath.GetEntityOrDerivedContextStereoTypeName();
        }
    }

    /// <summary>
    /// True only when the kind is Text and the format equals the expected one. A null kind, a
    /// non-text kind or a null format each return false.
    /// </summary>
    private static bool IsValidLargeTextFormatProperty(PropertyTypeKind? propertyTypeKind, LargeTextFormat? propertyLargeTextFormat,
        LargeTextFormat expectedLargeTextFormat)
    {
        if (propertyTypeKind == null)
        {
            return false;
        }

        if (propertyTypeKind != PropertyTypeKind.Text)
        {
            return false;
        }

        if (propertyLargeTextFormat == null)
        {
            return false;
        }

        if (propertyLargeTextFormat != expectedLargeTextFormat)
        {
            return false;
        }

        return true;
    }

    private string GetEntityId(object entity)
    {
        return Session.GetEntityId(entity).Id;
    }
}
