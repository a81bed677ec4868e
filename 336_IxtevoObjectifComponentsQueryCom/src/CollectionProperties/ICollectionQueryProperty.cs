/*
 * Declares what a collection-valued query property exposes: the context type and stereotype, the
 * collection name, relationship type and stereotype, and direction flag. It also declares how the
 * collection's values are loaded for a main query result and how an id filter fragment is
 * produced.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties
{
    public interface ICollectionQueryProperty
    {
        Type ContextType { get; }
        IStereoType ContextStereoType { get; }
        string CollectionName { get; }
        Type RshipType { get; }
        Type GenericPropertyTargetType { get; }
        IStereoType RshipStereoType { get; }
        bool IsSourceOfRship { get; }

        /// <summary>
        /// Results come back only through the three out hashtables, keyed lookups of property ids,
        /// property values and additionally observed entity ids.
        /// </summary>
        void GetPropertyValuesByKey(RiaSession session, IEnumerable<Hashtable> mainQueryResult, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds);
        
        /// <summary>
        /// Same outputs as the overload above, with an extra Int64 revision point id.
        /// </summary>
        void GetPropertyValuesByKey(RiaSession session, Int64 revisionPointId, IEnumerable<Hashtable> mainQueryResult, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds);

        string GetWhereFilterFragment(RiaSession session, string identifierField, IEnumerable<string> ids);
    }
}
