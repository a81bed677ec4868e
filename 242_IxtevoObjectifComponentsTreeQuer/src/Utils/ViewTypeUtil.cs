/*
 * Resolves view types and entity type names through TreeQueryServiceFactory and EntityService. It
 * reports whether a view has a tree-query service and what its source entity type is, and gives
 * display names, stereotypes and CLR types for known entity types.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

public class ViewTypeUtil
{
    /// <summary>
    /// Only asks whether a service exists; the service found is discarded.
    /// </summary>
    public static bool IsAvailableViewType(ViewType viewType, RiaSession session)
    {
        if(!TreeQueryServiceFactory.TryGetTreeQueryService(session, viewType.FullyQualifiedName, out _))
        {
            return false;
        }
        return true;
    }

    public static string GetTreeQueryViewSourceEntityTypeFullName(ViewType viewType, RiaSession session)
    {
        return TreeQueryServiceFactory.GetTreeQueryService(session, viewType.FullyQualifiedName).SourceEntityFullName;
    }

    /// <summary>
    /// Prefers the SemanticEntityName attribute of a known type. Without a known type or that
    /// attribute, it falls back to the short type name.
    /// </summary>
    public static string GetSemanticTypeName(string typeFullName)
    {
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(typeFullName, out Type type))
        {
            SemanticEntityNameAttribute semanticEntityNameAttribute = SemanticEntityNameAttribute.GetFromType(type);
            if (semanticEntityNameAttribute != null)
            {
                return semanticEntityNameAttribute.SemanticEntityName;
            }
        }

        return GetTypeName(typeFullName);
    }

    /// <summary>
    /// Returns null when the name matches no known entity or wrapper type, as GetKnownEntityType
    /// does.
    /// </summary>
    public static IStereoType GetEntityStereoType(RiaSession session, string entityTypeFullName)
    {
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityTypeFullName, out Type type))
        {
            return session.GetGlobalStereoTypeByType(type);
        }

        return null;
    }

    /// <summary>
    /// LastIndexOf returns -1 when there is no dot, so the whole string is kept. 'A.B.Item' gives
    /// 'Item'.
    /// </summary>
    public static string GetTypeName(string typeFullName)
    {
        return typeFullName.Substring(typeFullName.LastIndexOf('.') + 1);
    }

    public static Type GetKnownEntityType(string typeFullName)
    {
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(typeFullName, out Type type))
        {
            return type;
        }

        return null;
    }
}
