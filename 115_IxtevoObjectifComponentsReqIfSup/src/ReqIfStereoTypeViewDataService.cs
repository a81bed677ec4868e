/*
 * Turns a stereotype entity into ReqIF stereotype view data for the session's current context.
 * CopyFromEntity gathers the context's property types and sub-stereotypes, trims the property
 * types with FilterPropertyTypes, copies name and Uuid, resolves the owner id, and hands property
 * types and sub-stereotypes to ViewDataServiceFactory. Sub-stereotypes are requested as
 * ReqIfStereoTypeViewData, the same type this service produces, so stereotype nesting runs back
 * through the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Nh = NHibernate;
using NhExtensions = NHibernate.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    /// <summary>
    /// <see cref="EntityViewDataService"/> for <see cref="ReqIfStereoTypeViewData"/> which is corresponding
    /// to <see cref="IStereoType"/>.
    /// </summary>
    public class ReqIfStereoTypeViewDataService : EntityViewDataServiceBase<ReqIfStereoTypeViewData, IStereoType>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ReqIfStereoTypeViewData resultViewData,
            Object parentEntity,
            IStereoType sourceEntity,
            Type entityType,
            Int32 depth,
            IEnumerable<Filter> filter)
        {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<IStereoType> subStereoTypesToCopy = new List<IStereoType>();
            IEnumerable<IPropertyType> propertyTypesToCopy = new List<IPropertyType>();
            if (sourceEntity != null) {
                propertyTypesToCopy = GetItems(session, sourceEntity.PropertyTypes, nameof(IStereoType.PropertyTypes), filter);
            }

            // Both lists come from session.GetContext(), so the result depends on the context that
            // is active in the session when this runs.
            if (sourceEntity != null) {
                propertyTypesToCopy = GetItems(session,
                    sourceEntity.GetContextPropertyTypes(session.GetContext()),
                    nameof(IStereoType.PropertyTypes),
                    filter);

                subStereoTypesToCopy = sourceEntity.GetSubStereoTypesForContext(session, session.GetContext());
            }

            propertyTypesToCopy = FilterPropertyTypes(propertyTypesToCopy);
            if (sourceEntity != null) {
                GrandChildCounts propertyTypeGrandChildCounts = null;
                // Grandchild counts are looked up only at depth 1 and passed to the property-type
                // collection below; at any other depth null is passed in their place.
                if (depth == 1) {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    propertyTypeGrandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                // Property types are assigned only for a non-null source; for a null source
                // PropertyTypes is not touched.
                resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<ReqIfPropertyTypeViewData>(session, propertyTypesToCopy, depth, filter, propertyTypeGrandChildCounts);
                // The organization parent wins over the project parent, and a stereotype with
                // neither leaves OwnerEntityId unset without falling back to parentEntity.
                if (sourceEntity.ParentAsOrganization != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                } else if (sourceEntity.ParentAsProject != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
                }

                
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Assigned for null and non-null sources alike; with a null source the list is empty.
            resultViewData.SubStereotypes = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, subStereoTypesToCopy, depth, filter);
        }

        /// <summary>
        /// Keeps a property type only if its name is not in the built-in list and its Type is one
        /// of ten kinds, the same ten GetPropertyType maps by explicit case, so every kept type has
        /// its own code there.
        /// </summary>
        private IEnumerable<IPropertyType> FilterPropertyTypes(IEnumerable<IPropertyType> propertyTypes)
        {
            if (propertyTypes == null) {
                return Enumerable.Empty<IPropertyType>();
            }

            // Names are matched with exact, case-sensitive string equality: "ReqIfIdentifier" is
            // dropped, "reqifidentifier" is kept.
            List<String> filteredBuiltInProperties = new List<String> { "IsPatternContext", "IsPlaceholder", "ReqIfIdentifier", "ReqIfAlternativeID" };
            // Where is deferred, so the predicate runs when the result is enumerated, after this
            // method has returned.
            return propertyTypes.Where(cur =>
            {
                Boolean filterBuiltInProperty = filteredBuiltInProperties.Contains(cur.Name);
                Boolean filterUnsupportedTypes = cur.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY
                    || cur.Type == PropertyTypeType.PTT_STRINGPROPERTY
                    || cur.Type == PropertyTypeType.PTT_ENUMPROPERTY
                    || cur.Type == PropertyTypeType.Version
                    || cur.Type == PropertyTypeType.Any
                    || cur.Type == PropertyTypeType.PTT_NUMERICPROPERTY
                    || cur.Type == PropertyTypeType.PTT_DOUBLEPROPERTY
                    || cur.Type == PropertyTypeType.PTT_DATEPROPERTY
                    || cur.Type == PropertyTypeType.PTT_BOOLEANPROPERTY
                    || cur.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY;

                // Example: a PTT_STRINGPROPERTY named "Title" is kept, the same type named
                // "IsPlaceholder" is dropped, and a kind outside the ten is dropped whatever its
                // name.
                return !filterBuiltInProperty && filterUnsupportedTypes;
            });
        }
    }
}
