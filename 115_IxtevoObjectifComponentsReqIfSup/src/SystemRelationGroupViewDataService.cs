/*
 * Maps relation groups to system relation group view data and back, and creates new groups under a
 * package, an element or a wrapped domain entity. Reading a group fills its stereotype hierarchy,
 * name, stereotype, element-state sub-view and owning package. With no group, only the owner and
 * an initialised element-state view are set from the parent. The static LoadExtendingEntities
 * supplies a package's relation groups as extra children of a system package view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SystemRelationGroupViewDataService: EntityViewDataServiceBase<SystemRelationGroupViewData, RelationGroup>
    {
        protected override void CopyFromEntity(RiaSession session, SystemRelationGroupViewData resultViewData, object parentEntity, RelationGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                // The hierarchy is read from the wrapper's StereoType, while the id and name below
                // come from Instance.StereoType.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {

                if (depth == 1)
                {
                    // Calculate child counts for first level only
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                
                resultViewData.Name = sourceEntity.Instance.Name;
                // Without a stereotype on the instance, the stereotype id and name keep the view
                // data's existing values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                // The element-state view is built from the underlying instance at the same depth,
                // not a reduced one.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                 if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                
                // Returning keeps the parent fallback below from overwriting the package owner id.
                return;
            }

            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // With no group, the element-state view is initialised from the parent rather than
            // queried.
            resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);

        }

        protected override void CopyToEntity(RiaSession session, RelationGroup targetEntity, SystemRelationGroupViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is looked up by the id held in the view data, then the group is
            // saved.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            
            session.SaveOrUpdate(targetEntity);
        }

        protected override RelationGroup CreateEntity(RiaSession session, object parentEntity)
        {
            RelationGroup result = null;
            // IPackage is tested first, so a parent that is both a package and an element becomes
            // the group's Package rather than its instance parent.
            IPackage package = parentEntity as IPackage;
            if (package != null)
            {
                result = new RelationGroup(session);
                result.Package = package;
            }
            else
            {
                IElement parentElement = parentEntity as IElement;
                if (parentElement != null)
                {
                    result = new RelationGroup(session);
                    // For an element parent, the link is set on the instance rather than through
                    // the Package property.
                    result.Instance.Parent = parentElement;
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // The wrapped instance is re-run through the same checks. The parent must not
                    // be null, since GetType is called on it.
                    result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
        
        /// <summary>
        /// Yields results only for a SystemPackageViewData parent at the "AdditionalChildren"
        /// extension point with an IPackage entity; otherwise the sequence is empty. Because this
        /// is an iterator, the checks and loading run only when the result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // The package's relation groups pass through GetItems with the name
                // "RelationGroups" and the filter. Each result is paired with
                // SystemRelationGroupViewData as the view data type to build.
                foreach (RelationGroup childEntity in GetItems<RelationGroup>(session, ((IPackage)parentEntity).GetRelationGroups(session), "RelationGroups", filter))
                {
                    yield return new KeyValuePair<object, Type>(childEntity, typeof(SystemRelationGroupViewData));
                }
            }
        }
    }
}
