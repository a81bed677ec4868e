/*
 * Turns a ProjectGroup into one checklist row of the view group dialog: its name, its owner, and
 * whether a pattern owns it rather than a project. Saving copies no row fields back and only
 * persists the entity. CreateEntity attaches a new group to a project, a pattern or an owning
 * element, unwrapping a wrapper first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{

    /// <summary>
    ///     The generated view data service for PatternViewGroupDialogProjectGroupViewData view datas.
    /// </summary>
    public class PatternViewGroupDialogProjectGroupViewDataService :
                EntityViewDataServiceBase<PatternViewGroupDialogProjectGroupViewData, ProjectGroup>
    {
        #region Methods

        /// <inheritdoc />
        protected override void CopyFromEntity(RiaSession session, PatternViewGroupDialogProjectGroupViewData resultViewData,
            object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // Is false for a new row and for a group owned by a project, and true only for an
            // existing group whose ParentAsPattern is set.
            resultViewData.IsInPattern = sourceEntity != null && sourceEntity.ParentAsPattern != null;
            
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // A new row has no entity, so the parent becomes its owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <inheritdoc />
        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity,
            PatternViewGroupDialogProjectGroupViewData sourceViewData)
        {
            // Nothing is copied from the row, so edits to it do not change the group. The dialog's
            // ticks are saved as links by PatternViewGroupDialogDataService.
            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc />
        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity)
        {
            // The first matching parent type sets the owner. A wrapper is unwrapped and checked
            // again, and any other parent leaves the result null.
            ProjectGroup newEntity = null;

            if (parentEntity is Project project)
            {
                newEntity = new ProjectGroup { Project = project };
            }
            else if (parentEntity is Pattern parentPattern)
            {
                newEntity = new ProjectGroup { ParentAsPattern = parentPattern };
            }
            else if (parentEntity is IElement parentAsElement)
            {
                newEntity = new ProjectGroup();
                parentAsElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
        
        #endregion
    }
}
