/*
 * Maps one enum property type value between its entity, its revision and the view data sent to
 * clients. Reading from an entity copies the name and position and sets OwnerEntityId from the
 * entity's Parent, or from the given parent when there is no entity. Writing back copies only name
 * and position. Creating a value attaches it to the enum property type it is created under.
 * Reading from a revision copies only name and position.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// One value of an enum property type: its name and its position in the enum.
    /// </summary>
    public class EnumPropertyTypeValueViewDataService : EntityAndRevisionViewDataServiceBase<EnumPropertyTypeValueViewData, IEnumPropertyTypeValue, IEnumPropertyTypeValueRevision>
    {
        /// <summary>
        /// When sourceEntity is null but parentEntity is given, only OwnerEntityId is set, so an
        /// empty view data still names the enum it would belong to; entityType, depth and filter
        /// are not read here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EnumPropertyTypeValueViewData resultViewData, object parentEntity, IEnumPropertyTypeValue sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Position = sourceEntity.Position;

                // A value with no Parent leaves OwnerEntityId as the view data already had it.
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
        /// The owner link is not touched here; it is set only when CreateEntity adds the value to
        /// its parent.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IEnumPropertyTypeValue targetEntity, EnumPropertyTypeValueViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Position = sourceViewData.Position;
        }

        /// <summary>
        /// A new value belongs to the enum property type it is created under.
        /// </summary>
        protected override IEnumPropertyTypeValue CreateEntity(RiaSession session, object parentEntity)
        {
            var result = new IEnumPropertyTypeValue();
            // If parentEntity is null or not an IEnumPropertyType, the new value is returned with
            // no owner.
            var parentEnumPropertyType = parentEntity as IEnumPropertyType;
            if (parentEnumPropertyType != null)
            {
                parentEnumPropertyType.AddItemToValues(result);
            }

            return result;
        }

        /// <summary>
        /// Revisions fill only Name and Position, so OwnerEntityId stays unset even when
        /// parentEntity is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, EnumPropertyTypeValueViewData resultViewData, object parentEntity, IEnumPropertyTypeValueRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Position = sourceEntity.Position;
            }
        }
    }
}
