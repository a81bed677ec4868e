/*
 * Maps a ViewGroup owned by a pattern to the view group dialog and back, including a checklist of
 * project groups. CopyFromEntity finds the owning pattern, either from the view group or, for a
 * new one, from its parent. It builds the checklist from the groups of the pattern's project and
 * of the pattern itself, and fills in the name, element state and owner. AfterCopyFromEntity then
 * ticks the rows the view group is linked to. On save, CopyToEntity syncs those links before
 * setting the name. In both directions, having no links means the same as having every group
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.Extensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
    /// <summary>
    ///     The generated view data service for PatternViewGroupDialogData view datas.
    /// </summary>
    public class PatternViewGroupDialogDataService :
                EntityViewDataServiceBase<PatternViewGroupDialogData, ViewGroup>
    {
        #region Methods

        /// <inheritdoc />
        protected override void CopyFromEntity(RiaSession session, PatternViewGroupDialogData resultViewData,
            object parentEntity, ViewGroup sourceEntity, Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // Starts as an empty list so that, when the pattern's context is not a Project, the
            // checklist is empty rather than null.
            IEnumerable<ProjectGroup> projectGroups = new List<ProjectGroup>();

            Pattern parentAsPattern = null;
            // An existing view group gives its own pattern. A new one (sourceEntity null) takes it
            // from the parent, which must be the Pattern itself or a ViewGroup inside a pattern.
            if (sourceEntity != null)
            {
                parentAsPattern = sourceEntity.GetOwningPattern();
            }
            else
            {
                if (parentEntity is Pattern asPattern)
                {
                    parentAsPattern = asPattern;
                }
                else if (parentEntity is ViewGroup asViewGroup)
                {
                    parentAsPattern = asViewGroup.GetOwningPattern();
                }
            }
            // Any other parent, such as a Project or User, leaves this null, so this service only
            // handles view groups that a pattern owns.
            if (parentAsPattern == null)
            {
                throw new Exception("parentAsPattern must not be null");
            }
            var project = parentAsPattern.GetElementContext(session) as Project;
            if (project != null)
            {
                // Union drops groups that appear in both lists, and the result is sorted by name.
                // For example, project groups A and C plus pattern group B give the order A, B, C.
                // The query is deferred until the collection below enumerates it.
                projectGroups = project.ProjectGroups.Union(parentAsPattern.ProjectGroups).OrderBy(pg => pg.Name);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, sourceEntityId);
                }
                
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<CoreComponent.CoreViewDatas.ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // For a new view group, the parent is recorded as the owner and the element state
                // is initialised from the parent instead of being queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<CoreComponent.CoreViewDatas.ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            // Each row comes back with IsChecked unset. The ticks are applied in
            // AfterCopyFromEntity, once these rows exist.
            resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<PatternViewGroupDialogProjectGroupViewData>(
                session,
                projectGroups,
                depth,
                filter);
        }

        /// <inheritdoc />
        protected override void CopyToEntity(RiaSession session, ViewGroup targetEntity,
            PatternViewGroupDialogData sourceViewData)
        {
            // Links are synced before the name and element state are written, and the entity is
            // saved last.
            UpdateViewGroupProjectGroups(session, targetEntity, sourceViewData);

            targetEntity.Name = sourceViewData.Name;
                
            // A null Element leaves the entity's element state unchanged.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }
        

        /// <inheritdoc />
        protected override ViewGroup CreateEntity(RiaSession session, object parentEntity,
            PatternViewGroupDialogData sourceViewData)
        {
            // Only a view group nested under another view group gets a position, placed one past
            // the current maximum: a maximum of 4 gives 5. Under any other parent, the position
            // stays unset.
            long? position = null;
            if (parentEntity is ViewGroup asViewGroup)
            {
                position = asViewGroup.GetMaxPosition(session) + 1;
            }
            var newEntity = CreateEntity(session, parentEntity);

            // A new view group starts with an empty name and the global stereotype registered for
            // ViewGroup.
            newEntity.Name = string.Empty;
            newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroup));

            if (position != null)
            {
                newEntity.SetPosition((long)position);
            }
            
            session.SaveOrUpdate(newEntity);

            return newEntity;
        }
        

        /// <inheritdoc />
        protected override ViewGroup CreateEntity(RiaSession session, object parentEntity)
        {
            // The parent's type decides which owner reference is set, and the first matching case
            // wins. An unrecognised parent leaves the result null.
            ViewGroup newEntity = null;

            if (parentEntity is Project project)
            {
                newEntity = new ViewGroup { Project = project };
            }
            else if (parentEntity is ProjectUser projectUser)
            {
                newEntity = new ViewGroup { ProjectUser = projectUser };
            }
            else if (parentEntity is User user)
            {
                newEntity = new ViewGroup { User = user };
            }
            else if (parentEntity is Organization organization)
            {
                newEntity = new ViewGroup { Organization = organization };
            }
            else if (parentEntity is Pattern parentPattern)
            {
                newEntity = new ViewGroup { ParentAsPattern = parentPattern };
            }
            else if (parentEntity is ViewGroup parentViewGroup)
            {
                newEntity = new ViewGroup { ParentViewGroup = parentViewGroup };
            }
            else if (parentEntity is IElement parentAsElement)
            {
                newEntity = new ViewGroup();
                parentAsElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats with the inner entity, so the same
                // type checks apply to it.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
        

        /// <inheritdoc />
        protected override void AfterCopyFromEntity(RiaSession session, PatternViewGroupDialogData resultViewData,
            object parentEntity,
            ViewGroup sourceEntity,
            Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            // Ticks every checklist row whose id string matches the id of a linked project group.
            // Links to groups that are not in the checklist are ignored.
            if (sourceEntity != null)
            {
                foreach (var viewGroupProjectGroup in sourceEntity.ViewGroupProjectGroups)
                {
                    var itemId = viewGroupProjectGroup.ProjectGroup.Id.ToString();
                    var wrapper = resultViewData.ProjectGroups.Items.FirstOrDefault(pg => pg.EntityId != null && pg.EntityId.Id == itemId);
                    if (wrapper != null)
                    {
                        wrapper.IsChecked = true;
                    }
                }
            }

            // If no row is ticked, for example a new view group or one without links, every row is
            // ticked, because no links means all groups. With an empty checklist, All returns true
            // and the loop does nothing.
            if (resultViewData.ProjectGroups.Items.All(pg => !pg.IsChecked))
            {
                foreach (var projectGroup in resultViewData.ProjectGroups.Items)
                {
                    projectGroup.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Keeps the ViewGroupProjectGroup links in step with the ticked rows. A view group in an
        /// Organization context is left alone. When every row is ticked, all links are deleted,
        /// matching how AfterCopyFromEntity reads an empty link set. Otherwise, a ticked row
        /// without a link gets one created, and an unticked row with a link has it deleted. For
        /// example, with A ticked, B unticked and existing links {B}, a link for A is created and
        /// the link for B is removed.
        /// </summary>
        private void UpdateViewGroupProjectGroups(RiaSession session, ViewGroup targetEntity, PatternViewGroupDialogData sourceViewData)
        {
            var viewGroupContext = session.GetContext(targetEntity);
            if (viewGroupContext is Organization)
            {
                return;
            }

            if (sourceViewData.ProjectGroups.Items.All(i => i.IsChecked))
            {
                foreach (var viewGroupProjectGroup in targetEntity.ViewGroupProjectGroups)
                {
                    session.Delete(viewGroupProjectGroup);
                }
                return;
            }

            foreach (var group in sourceViewData.ProjectGroups.Items)
            {
                // Finds the existing link for this row, if any, by matching the row's entity key
                // against the linked project group's id.
                var entity = targetEntity.ViewGroupProjectGroups.FirstOrDefault(cur => group.EntityId.KeyEquals(cur.ProjectGroup.Id));
                if (group.IsChecked)
                {
                    if (entity != null)
                    {
                        continue;
                    }

                    // The project group is loaded from the session using the row's entity id, so
                    // the new link points to the persisted group.
                    var viewGroupProjectGroup = new ViewGroupProjectGroup
                    {
                        ViewGroup = targetEntity,
                        ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, group.EntityId)
                    };
                    session.SaveOrUpdate(viewGroupProjectGroup);
                }
                else if (entity != null)
                {
                    session.Delete(entity);
                }
            }
        }
        
        #endregion
    }
}
