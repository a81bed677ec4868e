/*
 * Converts organization-browser entities and their revisions (project references, cost categories,
 * value streams, budgets and project history) into view data, and writes edited view data back.
 * Each service overrides hooks of its base class. CopyFromEntity fills view data from a live
 * entity, or, when the entity is null, records only the parent's id as owner.
 * CopyFromEntityRevision fills view data from a stored revision. CreateEntity builds a new entity
 * linked to its parent, and CopyToEntity copies edited fields back and saves through the session.
 * Nested view data come from ViewDataServiceFactory, and a depth argument shrinks at each nesting
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    /// <summary>
    /// Flattens the referenced server element into an id and a name, so the client can show and
    /// rename that element without loading it.
    /// </summary>
    public class ProjectReferenceViewDataService : EntityAndRevisionViewDataServiceBase<ProjectReferenceViewData, ProjectReference, ProjectReferenceRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectReferenceViewData resultViewData, object parentEntity, ProjectReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.ServerElement.Name;
                }
                // The owner id lets the client place the reference under its parent in the
                // browser.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // A null source means a new item is being prepared, so only the owner id is
                // filled, taken from the parent it will be created under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectReference targetEntity, ProjectReferenceViewData sourceViewData)
        {
            // The referring project is copied from ParentReferringProject on every save.
            // CreateEntity sets that property only when the parent is a Project.
            targetEntity.ReferringProject = targetEntity.ParentReferringProject;
            // The stereotype is looked up again on every save from the session's project, keyed by
            // the ProjectReference type.
            targetEntity.StereoType = session.GetProject().GetStereoTypeByType(session, typeof(ProjectReference));
            targetEntity.Name = sourceViewData.Name;

            // Captures the currently linked element's id before any change, so it can be compared
            // with the id sent by the client.
            EntityId originalServerElementId = targetEntity.ServerElement == null ? null : EntityService.GetEntityId(session, targetEntity.ServerElement);
            // A null id from the client clears the link.
            if (sourceViewData.ServerElementId == null)
            {
                targetEntity.ServerElement = null;
            }
            else if (!sourceViewData.ServerElementId.EqualsIgnoreVersion(originalServerElementId))
            {
                targetEntity.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            }
            else if (originalServerElementId == sourceViewData.ServerElementId)
            {
                targetEntity.ServerElement.Name = sourceViewData.ServerElementName;
                session.SaveOrUpdate(targetEntity.ServerElement);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Saves the reference itself after any change to its server element.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A Project parent sets ParentReferringProject, and an IElement parent sets Parent. A
        /// wrapper is unwrapped and the method runs again on the wrapped instance. Any other parent
        /// type returns null. A null parent fails both is-checks and then throws a
        /// NullReferenceException at GetType.
        /// </summary>
        protected override ProjectReference CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectReference projectReference = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                projectReference = new ProjectReference();
                projectReference.ParentReferringProject = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                projectReference = new ProjectReference();
                projectReference.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                projectReference = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return projectReference;
        }

        /// <summary>
        /// Revisions fill only the name and server element fields. No owner id is set from a
        /// revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProjectReferenceViewData resultViewData, object parentEntity, ProjectReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
                    resultViewData.ServerElementName = sourceEntity.ServerElement.Name;
                }
            }
        }
    }

    /// <summary>
    /// Cost categories hang under a project, so the owner id is the project's id.
    /// </summary>
    public class CostCategoryViewDataService : EntityAndRevisionViewDataServiceBase<CostCategoryViewData, CostCategory, CostCategoryRevision>
    {
        protected override void CopyFromEntity(RiaSession session, CostCategoryViewData resultViewData, object parentEntity, CostCategory sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Description = sourceEntity.Description;
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only name and description are editable here. The project link is set once, when the
        /// entity is created.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, CostCategory targetEntity, CostCategoryViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Description = sourceViewData.Description;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Only a Project parent, or a wrapper around one, yields a new category. Other parents
        /// return null, and a null parent throws at GetType.
        /// </summary>
        protected override CostCategory CreateEntity(RiaSession session, object parentEntity)
        {
            CostCategory costCategory = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                costCategory = new CostCategory();
                costCategory.Project = project;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                costCategory = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return costCategory;
        }

        protected override void CopyFromEntityRevision(RiaSession session, CostCategoryViewData resultViewData, object parentEntity, CostCategoryRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Description = sourceEntity.Description;
            }
        }
    }

    /// <summary>
    /// Value streams have no revision service. The view data carries a nested project view, which
    /// is loaded through the factory.
    /// </summary>
    public class ValueStreamViewDataService : EntityViewDataServiceBase<ValueStreamViewData, ValueStream>
    {
        protected override void CopyFromEntity(RiaSession session, ValueStreamViewData resultViewData, object parentEntity, ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each nesting level loads one level less, and the value never drops below zero. For
            // example, depth 2 gives 1, while depth 1 and depth 0 both give 0.
            int nextDepth = Math.Max(0, depth - 1);
            object relationParent = parentEntity;

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // Set as soon as a stereotype exists; the same stereotype's id and name are copied
                // further down.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildInfo = null;
                // Grandchild counts are computed only at depth 1 and are passed to the nested
                // project query. At any other depth the query gets null.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildInfo = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.ValueStreamProject != null)
                {
                    // The linked project is loaded as browser project view data, one level
                    // shallower, together with the counts computed above.
                    resultViewData.ValueStreamProject = ViewDataServiceFactory.QueryViewData<OrganizationBrowserProjectViewData>(session, sourceEntity.ValueStreamProject, nextDepth, filter, grandChildInfo);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            { //Special case: Generate a new valuestream entity
                // With no entity, the view data stands for a value stream that has not been
                // created yet, and only the parent's id is recorded as owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // An initialized, empty project view is attached so that the new value stream
                // already has a project part to edit.
                resultViewData.ValueStreamProject = ViewDataServiceFactory.InitViewData<OrganizationBrowserProjectViewData>(session, relationParent, nextDepth, filter);
            }
        }
    }

    /// <summary>
    /// A budget belongs either to a project or to a value stream. Both cases are handled when
    /// reading and when creating.
    /// </summary>
    public class ProjectBudgetViewDataService : EntityAndRevisionViewDataServiceBase<ProjectBudgetViewData, ProjectBudget, ProjectBudgetRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectBudgetViewData resultViewData, object parentEntity, ProjectBudget sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Budget = sourceEntity.Budget;
                resultViewData.ValidFrom = sourceEntity.ValidFrom;
                resultViewData.ValidTo = sourceEntity.ValidTo;
                // The project takes precedence: the value stream becomes the owner only when no
                // project is set.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                else if (sourceEntity.ValueStream != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ValueStream);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only the amount and its validity period are written back. The owner link is fixed at
        /// creation.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ProjectBudget targetEntity, ProjectBudgetViewData sourceViewData)
        {
            targetEntity.Budget = sourceViewData.Budget;
            targetEntity.ValidFrom = sourceViewData.ValidFrom;
            targetEntity.ValidTo = sourceViewData.ValidTo;
            session.SaveOrUpdate(targetEntity);
        }

        protected override ProjectBudget CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectBudget projectBudget = null;
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                projectBudget = new ProjectBudget();
                // Under a project, the budget is added through the project's budget collection.
                // Under a value stream, only the budget's ValueStream reference is set.
                project.AddItemToBudgets(projectBudget);
            }
            else if (parentEntity is ValueStream)
            {
                ValueStream valueStream = (ValueStream)parentEntity;
                projectBudget = new ProjectBudget();
                projectBudget.ValueStream = valueStream;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                projectBudget = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return projectBudget;
        }

        /// <summary>
        /// Revisions copy the amount and the validity period, but set no owner.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProjectBudgetViewData resultViewData, object parentEntity, ProjectBudgetRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Budget = sourceEntity.Budget;
                resultViewData.ValidFrom = sourceEntity.ValidFrom;
                resultViewData.ValidTo = sourceEntity.ValidTo;
            }
        }
    }

    /// <summary>
    /// Read-only service over project revisions. Each entry hands the work to the element history
    /// entry view data.
    /// </summary>
    public class ProjectHistoryEntryViewDataService : RevisionViewDataServiceBase<ProjectHistoryEntryViewData, ProjectRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ProjectHistoryEntryViewData resultViewData, object parentEntity, ProjectRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                // The nested history view receives the same depth, not a reduced one, so it is
                // loaded to the same nesting level as this entry.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }

    /// <summary>
    /// Builds the history dialog for a project. From a live project it lists that project's
    /// revisions, each as a history entry.
    /// </summary>
    public class ProjectHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ProjectHistoryDialogData, Project, ProjectRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectHistoryDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);

            // Starts as an empty list so that HistoryEntries is always set. It stays empty when
            // there is no source project.
            IEnumerable<ProjectRevision> revisions = new List<ProjectRevision>();

            if (sourceEntity != null)
            {
                // Revisions are fetched by revision time within the fixed window given in this
                // call.
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));

                // The stereotype category decides whether the dialog treats the item as a project,
                // a program or a portfolio.
                resultViewData.ProjectStereoType = GetProjectStereoType(session, sourceEntity);
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Each fetched revision becomes one ProjectHistoryEntryViewData, loaded through the
            // factory at the same depth.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ProjectHistoryEntryViewData>(session, revisions, depth, filter);
        }

        /// <summary>
        /// Opening the dialog from a revision fills only the name. The revisions list is never
        /// filled on this path, so HistoryEntries comes out empty.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ProjectHistoryDialogData resultViewData, object parentEntity, ProjectRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<ProjectRevision> revisions = new List<ProjectRevision>();

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
            }

            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ProjectHistoryEntryViewData>(session, revisions, depth, filter);
        }

        /// <summary>
        /// The stereotype hierarchy is a '|'-separated string of category names. Program is checked
        /// before Portfolio, so "Base|Program|Portfolio" gives Program. "Base|Portfolio" gives
        /// Portfolio. A missing stereotype, a null hierarchy or no match gives Project.
        /// </summary>
        private static ProjectStereoType GetProjectStereoType(RiaSession session, Project projectTemplate)
        {
            if (projectTemplate.StereoType == null)
            {
                return ProjectStereoType.Project;
            }
            string stereoTypes = projectTemplate.StereoType.GetStereoTypeHierarchy(session);
            if (stereoTypes != null)
            {
                // Contains on the split array matches whole names only, so a category named
                // "Programs" does not count as Program.
                string[] categories = stereoTypes.Split('|');
                if (categories.Contains("Program"))
                {
                    return ProjectStereoType.Program;
                }
                else if (categories.Contains("Portfolio"))
                {
                    return ProjectStereoType.Portfolio;
                }
            }
            return ProjectStereoType.Project;
        }
    }
}
