/*
 * Converts a ProjectGroup to and from the pattern project group dialog data, covering its name, a
 * placeholder flag kept as a named bool property, and its owned functional scope assignments.
 * Reading turns the filtered assignments into child view data through the view data factory;
 * writing stores the flag and name, saves the group, then hands the assignment list to the
 * factory. Creation decides how a new group is attached by testing the parent's type, and the
 * view-data overload also assigns the project's ProjectGroup stereotype.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

#region Additional Namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ria = Ixtevo.RiaFramework;
#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class PatternProjectGroupDialogDataService : EntityViewDataServiceBase<PatternProjectGroupDialogData, ProjectGroup>
    {
        #region Methods
        protected override void CopyFromEntity(RiaSession session, PatternProjectGroupDialogData resultViewData, object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // IsPlaceholder is true when there is no entity, as well as when the stored
            // IsPlaceholder property is true.
            resultViewData.IsPlaceholder = sourceEntity == null || sourceEntity.GetPropertyValueAsBool("IsPlaceholder", session.GetContext());
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1; at any other depth null is passed
                // on to the collection query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // The assignments are first narrowed by the filters under the name
                // FunctionalScopeAssignments, then converted at the same depth with the same
                // filters.
                IEnumerable<ProjectGroupFunctionalScopeAssignment> items = GetItems(session, sourceEntity.FunctionalScopeAssignments, "FunctionalScopeAssignments", filter);
                resultViewData.FunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<PatternProjectGroupDialogFunctionalScopeData>(session, items, depth, filter, grandChildCounts);

                // The owner id comes from the group's Owner, while parentEntity is used only when
                // there is no group at all.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, PatternProjectGroupDialogData sourceViewData)
        {
            targetEntity.SetPropertyValueAsBool(session, "IsPlaceholder", sourceViewData.IsPlaceholder, session.GetContext());
            // A placeholder keeps no assignments: the incoming list is cleared before
            // SaveOwnedEntityList, so that call receives no items.
            if (sourceViewData.IsPlaceholder)
            {
                sourceViewData.FunctionalScopeAssignments.Items.Clear();
            }

            targetEntity.Name = sourceViewData.Name;
            // The group itself is saved before its owned assignment list is written below.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FunctionalScopeAssignments, sourceViewData.FunctionalScopeAssignments);
        }

        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity, PatternProjectGroupDialogData sourceViewData)
        {
            // The parent-only overload builds and attaches the group; the stereotype is then
            // looked up on the session's project by the ProjectGroup type.
            var result = CreateEntity(session, parentEntity);
            result.StereoType = session.GetProject().GetStereoTypeByType(session, typeof(ProjectGroup));
            return result;
        }

        /// <summary>
        /// Parent types are tested in order Project, Pattern, IElement, then wrapper; a wrapper is
        /// unwrapped and the method recurses on the wrapped instance, and any other parent type
        /// yields null.
        /// </summary>
        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectGroup result = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new ProjectGroup();
                result.Project = project;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                result = new ProjectGroup();
                result.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                result = new ProjectGroup();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        #endregion
    }
}
