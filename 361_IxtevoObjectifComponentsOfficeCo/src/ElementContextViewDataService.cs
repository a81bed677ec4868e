/*
 * Builds an ElementContextViewData for an element type. It lists the type's filterable and
 * sortable properties, adding those defined by stereotypes, the predicates usable on the type, and
 * its document templates. The source object is a type name string, optionally "Type/Stereotype",
 * which GetFullTypeAndStereoType splits. The type is resolved among the known entity and wrapper
 * types and passed to DocumentationService, FilterService and Common.FindDocumentTemplates. The
 * predicates are turned into PredicateViewData by the view data service factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

using NHibernate;
using NHibernate.Classic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class ElementContextViewDataService : EntityViewDataServiceBase<ElementContextViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ElementContextViewData resultViewData,
            object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This empty list is replaced by the predicate list later on.
            var predicates = new List<object>();

            string fullTypeName;

            // A source that is not a string throws InvalidCastException; a null one passes the
            // cast and fails at Contains in GetFullTypeAndStereoType.
            var typeToUse = (string) sourceEntity;
            GetFullTypeAndStereoType(session, typeToUse, out fullTypeName, out IStereoType stereoType);
            // The view data keeps the name as given, including any "/Stereotype" part.
            resultViewData.ElementTypeFullName = typeToUse;

            // FirstOrDefault yields null when no known type has this full name.
            Type elementType = EntityService.GetKnownEntityAndEntityWrapperTypes().FirstOrDefault(t => t.FullName.Equals(fullTypeName));

            var properties = DocumentationService.GetFilterablePropertiesWithType(session, elementType, stereoType);
            var computedProperties =
                DocumentationService.GetSortablePropertiesWithType(session, elementType, stereoType);

            // Without a stereotype in the name suffix, one is looked up from the full name as
            // given.
            if (stereoType == null)
            {
                IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, resultViewData.ElementTypeFullName, out stereoType);
            }

            if (stereoType != null)
            {
                // Walks the stereotype and all its sub stereotypes. Hidden names are skipped, and
                // a name is added only if it is absent, so properties already known from the type,
                // or from an earlier stereotype, keep their entry in both dictionaries.
                foreach (var pt in stereoType.GetStereoTypeWithAllSubStereoTypes(session, session.GetContext()).SelectMany(s => s.GetPropertyTypes(session.GetContext())))
                {
                    if (!DocumentationService.HiddenProperties.Contains(pt.Name))
                    {
                        if (!properties.ContainsKey(pt.Name))
                        {
                            properties.AddPublicGetter(pt.Name, pt.Name, Common.GetPropertyTypeAsString(pt.Type));
                        }

                        if (!computedProperties.ContainsKey(pt.Name))
                        {
                            computedProperties.AddPublicGetter(pt.Name, pt.Name, Common.GetPropertyTypeAsString(pt.Type));
                        }
                    }
                }
            }

            resultViewData.PublicPropertiesWithType = properties.Values.ToList();
            resultViewData.PublicComparablePropertiesWithType = computedProperties.Values.ToList();
            // ToList runs the lazy GetTypedPredicates iterator at this point.
            predicates = GetTypedPredicates(elementType).ToList<object>();

            resultViewData.DocumentTemplates = new Dictionary<string, string>();

            // Uses the stereotype found above, including one found by the fallback lookup.
            Common.FindDocumentTemplates(session, elementType, stereoType, resultViewData.DocumentTemplates);

            resultViewData.Predicates = ViewDataServiceFactory.QueryViewDataCollection<PredicateViewData>(session, predicates, depth, filter);
        }

        /// <summary>
        /// Collects the type's predicates and, for a wrapper type, those of the wrapped entity type
        /// whose key is not yet present. A predicate is kept if its class has no
        /// PredicateConfigurationAttribute, or if the attribute marks it neither programmable only
        /// nor server only.
        /// </summary>
        static IEnumerable<IPredicate> GetTypedPredicates(Type contextType)
        {
            var predicateDictionary = FilterService.GetAvailablePredicates(contextType);
            if (EntityService.IsKnownWrapperType(contextType.FullName))
            {
                var wrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (wrapperAttribute != null)
                {
                    // On a key clash the wrapper's own predicate stays.
                    foreach (KeyValuePair<string, IPredicate> entry in FilterService.GetAvailablePredicates(wrapperAttribute.EntityType))
                    {
                        if (!predicateDictionary.ContainsKey(entry.Key))
                        {
                            predicateDictionary.Add(entry.Key, entry.Value);
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, IPredicate> adapterEntry in predicateDictionary)
            {
                PredicateConfigurationAttribute attribute = PredicateConfigurationAttribute.GetFromType(adapterEntry.Value.GetType());
                // Predicates marked programmable only or server only are left out of the list.
                if (attribute == null || !attribute.IsProgrammableOnly && !attribute.IsServerOnly)
                {
                    yield return adapterEntry.Value;
                }
            }
        }

        
        /// <summary>
        /// Splits a name of the form "Type/Stereotype": "A.B/S" gives fullTypeName "A.B" and a
        /// lookup of "S" in the current context or globally. A name without a slash is returned
        /// unchanged with a null stereotype, and "A/B/C" gives "A" with a null stereotype.
        /// </summary>
        public void GetFullTypeAndStereoType(RiaSession session, String potentiallyComposedFullTypeName, out String fullTypeName, out IStereoType stereoType)
        {
            fullTypeName = potentiallyComposedFullTypeName;
            stereoType = null;

            if (!potentiallyComposedFullTypeName.Contains('/'))
            {
                return;
            }

            var fullTypeArray = potentiallyComposedFullTypeName.Split('/');

            fullTypeName = fullTypeArray[0];
            if (fullTypeArray.Length != 2)
            {
                return;
            }

            // The lookup sets the stereotype through its out parameter; this method does not set
            // it again afterwards.
            IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, fullTypeArray[1], session.GetContext(), out stereoType);
        }
    }
}
