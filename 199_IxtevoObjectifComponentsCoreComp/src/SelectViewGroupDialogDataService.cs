using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectViewGroupDialogData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectViewGroupDialogData with data from the entity.
    /// The export method is called to transfer data from the detached SelectViewGroupDialogData to the entity.
    /// </remarks>
    public class SelectViewGroupDialogDataService : EntityViewDataServiceBase<SelectViewGroupDialogData, Project>
    {
        /// <summary>
        /// Builds the project root element view. An existing project is queried, otherwise a new
        /// root is initialised from the parent, so ProjectElement is set in both branches.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectViewGroupDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
            // childDepth is never read. Both root view calls use the full depth.
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity is object)
            {
                GrandChildCounts grandChildCounts = null;
                // These counts are computed only at depth one and are never passed on, so they
                // have no effect on the result.
                if (depth == 1L)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.ProjectElement = ViewDataServiceFactory.QueryViewData<SelectViewGroupDialogProjectRootViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner is object)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity is object)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // InitViewData runs even when parentEntity is null.
                resultViewData.ProjectElement = ViewDataServiceFactory.InitViewData<SelectViewGroupDialogProjectRootViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Copies all properties from the view data to the entity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectViewGroupDialogData sourceViewData)
        {
            // Update complex property
            if (sourceViewData.ProjectElement is object)
            {
                // Nested changes are written to the project before the save, so the save includes
                // them.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ProjectElement);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a project under the given parent entity.
        /// </summary>
        /// <remarks>
        /// Assigns the new project to an organization parent entity, or adds it to the owned elements of any other element parent entity.
        /// </remarks>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            // Returns null when the parent is neither an Organization, an IElement nor a wrapper.
            Project result = null;

            if (parentEntity is Organization)
            {
                var organization = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = organization;
            }
            else if (parentEntity is IElement)
            {
                var iElement = (IElement)parentEntity;
                result = new Project();
                iElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed back in, so it is created under whatever the
                // wrapper holds.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
