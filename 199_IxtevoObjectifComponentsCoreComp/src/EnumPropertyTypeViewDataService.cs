/*
 * Maps an enum property type, with its list of values, between entity, revision and view data.
 * Reading from an entity copies IsBuildIn, turns the filtered Values into a collection of
 * EnumPropertyTypeValueViewData through ViewDataServiceFactory, and sets the owner id. Writing
 * back hands only the value list to the factory to save as a list owned by the entity. Reading
 * from a revision does the same copy without grand child counts or owner id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// The enum of an enum property type with its values, as PropertyTypeViewDataService and the
    /// stereotype property type service read and write it.
    /// </summary>
    public class EnumPropertyTypeViewDataService : EntityAndRevisionViewDataServiceBase<EnumPropertyTypeViewData, IEnumPropertyType, IEnumPropertyTypeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, EnumPropertyTypeViewData resultViewData, object parentEntity, IEnumPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand child counts are fetched only at depth 1, the top of a query, and passed
                // on to the values collection; at any other depth null is passed.
                if (depth == 1)
                {
                    grandChildCounts = GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
                }

                resultViewData.IsBuildIn = sourceEntity.IsBuildIn;
                // Values are first narrowed by GetItems under the member name "Values" and the
                // filter, then turned into view data at the same depth.
                var values = GetItems<IEnumPropertyTypeValue>(session, sourceEntity.Values, "Values", filter);
                resultViewData.Values = ViewDataServiceFactory.QueryViewDataCollection<EnumPropertyTypeValueViewData>(session, values, depth, filter, grandChildCounts);

                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// IsBuildIn is read from the entity but never written back; only the owned Values list is
        /// saved, with targetEntity as its owner.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IEnumPropertyType targetEntity, EnumPropertyTypeViewData sourceViewData)
        {
            ViewDataServiceFactory.SaveOwnedEntityList<IEnumPropertyTypeValue, EnumPropertyTypeValueViewData>(session, targetEntity, targetEntity.Values, sourceViewData.Values);
        }

        /// <summary>
        /// Unlike the entity path, no grand child counts are passed and OwnerEntityId is not set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, EnumPropertyTypeViewData resultViewData, object parentEntity, IEnumPropertyTypeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.IsBuildIn = sourceEntity.IsBuildIn;
                var values = GetItems<IEnumPropertyTypeValueRevision>(session, sourceEntity.Values, "Values", filter);
                resultViewData.Values = ViewDataServiceFactory.QueryViewDataCollection<EnumPropertyTypeValueViewData>(session, values, depth, filter);
            }
        }
    }
}
