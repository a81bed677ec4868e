/*
 * Serves value stream operations of the backstage component, all reached through ExecuteCommand,
 * which picks a method by its operation id string. Both creation paths hand project creation to
 * CreateProjectService by name, then load the new project into the value stream dialog data and
 * store that dialog data again. The query and refresh operations build dialog view data from value
 * streams that have a project, from backlog views and from packages. Those lookups are limited to
 * entities whose HierarchicalOwnerId begins with the project's own and that are not in a pattern.
 * The remaining operations assign a project to a value stream and add or remove ProjectBudget
 * entities according to the selection flags sent from the budget dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class ValueStreamService : IModelService
    {
        #region CreateProjectForValueStream

        public ViewData CreateProjectForValueStream(RiaSession session, object contextEntity,
                                                    IEnumerable<ViewData> inputViewDatas,
                                                    IEnumerable<Filter> filter)
        {
            // First() throws if the inputs hold no ValueStreamDialogData, and the next call does
            // the same for CreateProjectViewData, so callers must send both.
            var valueStreamDialogData
                = inputViewDatas.OfType<ValueStreamDialogData>().First();
            var createProjectViewData
                = inputViewDatas.OfType<CreateProjectViewData>().First();

            // Only the create-project data goes to the CreateProjectFromTemplate operation, with
            // no filter. The 'as' cast yields null for any other result type, and the EntityId
            // access below then throws.
            var importedSystem
                = ModelServiceFactory
                    .ExecuteCommand(session,
                                    "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService",
                                    "CreateProjectFromTemplate", contextEntity,
                                    new[]
                                    {
                                        createProjectViewData
                                    }, null)
                as ImportedSystemViewData;
            // The created project is reloaded by id and turned into dialog view data, so the
            // dialog data points at the new project before it is written back.
            valueStreamDialogData.ValueStreamProject
                = ViewDataServiceFactory.QueryViewData<ValueStreamDialogProjectViewData>(
                    session, EntityService.QueryEntity(session, importedSystem.EntityId), 0);
            // This must come after the assignment above, or the stored dialog data would not carry
            // the new project.
            ViewDataServiceFactory.UpdateViewData(session, contextEntity, valueStreamDialogData);

            // The caller gets the import result, not the updated dialog data.
            return importedSystem;
        }


        #endregion CreateProjectForValueStream

        /// <summary>
        /// Operation ids are compared exactly and case-sensitively; any id not in this chain throws
        /// instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "CreateProjectForValueStream") {
                result = CreateProjectForValueStream(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "CreateProjectFromFileForValueStream") {
                result = CreateProjectFromFileForValueStream(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "QueryValueStreamsDialogBacklogAssignmentView") {
                result = QueryValueStreamsDialogBacklogAssignmentView(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "RefreshValueStreamWithBacklogsView") {
                result = RefreshValueStreamWithBacklogsView(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "RefreshValueStreamWithPackages") {
                result = RefreshValueStreamWithPackages(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "AssignProjectToValueStream") {
                result = AssignProjectToValueStream(session, contextEntity, inputViewDatas, filter);
            } else if (operationId == "UpdateBudgetsOfValueStreamProject") {
                result = UpdateBudgetsOfValueStreamProject(session, contextEntity, inputViewDatas, filter);
            } else {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        #region CreateProjectFromFileForValueStream

        public ViewData CreateProjectFromFileForValueStream(RiaSession session, object contextEntity,
                                                    IEnumerable<ViewData> inputViewDatas,
                                                    IEnumerable<Filter> filter)
        {
            var valueStreamDialogData
                = inputViewDatas.OfType<ValueStreamDialogData>().First();
            var createProjectViewData
                = inputViewDatas.OfType<CreateProjectViewData>().First();

            // Same flow as CreateProjectForValueStream, except that the project is built by the
            // CreateProjectFromXmi operation.
            var importedSystem
                = ModelServiceFactory
                    .ExecuteCommand(session,
                                    "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService",
                                    "CreateProjectFromXmi", contextEntity,
                                    new[]
                                    {
                                        createProjectViewData
                                    }, null)
                as ImportedSystemViewData;
            valueStreamDialogData.ValueStreamProject
                = ViewDataServiceFactory.QueryViewData<ValueStreamDialogProjectViewData>(
                    session, EntityService.QueryEntity(session, importedSystem.EntityId), 0);
            ViewDataServiceFactory.UpdateViewData(session, contextEntity, valueStreamDialogData);

            return importedSystem;
        }

        #endregion CreateProjectFromFileForValueStream

        public ViewData QueryValueStreamsDialogBacklogAssignmentView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            // The direct cast throws InvalidCastException when the context is not a Project.
            var vsProject = (Project)contextEntity;
            var result = new CreateValueStreamsDialogBacklogAssignmentViewData();

            //Query ViewDatas for all value streams that are already assigned to a project.

            var valueStreamsAssignedToProjects = vsProject.ContainedValueStreams.Where((ValueStream vs) => vs.ValueStreamProject != null);
            // The query is lazy, so ContainedValueStreams is filtered only when the view data
            // factory enumerates it.
            result.ValueStreams = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogSourceValueStreamViewData>(session, valueStreamsAssignedToProjects, int.MaxValue);

            result.BacklogViews = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogBacklogViewViewData>(session, GetAllBacklogViewsOfProject(session, vsProject), int.MaxValue);

            return result;
        }

        /// <summary>
        /// Runs two queries: the first finds the view types registered for the requirements backlog
        /// view data, the second finds customized views of those types that lie under the project.
        /// </summary>
        private IEnumerable<CustomizedViewType> GetAllBacklogViewsOfProject(RiaSession session, Project contextProject) {

            var viewTypeCriteria = session.GetNHibernateSession().CreateCriteria<ViewType>();
            viewTypeCriteria.Add(Restrictions.Eq("FullyQualifiedName", "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData"));

            var viewTypes = viewTypeCriteria.List<ViewType>();
            var cvtCriteria = session.GetNHibernateSession().CreateCriteria<CustomizedViewType>();
            cvtCriteria.Add(Restrictions.In("ViewUuid", viewTypes.Select(vt => vt.ViewUuid).ToArray()));
            // A prefix match: any HierarchicalOwnerId that begins with the project's own id,
            // including the project's own entries, is kept.
            cvtCriteria.Add(Restrictions.Like("HierarchicalOwnerId", contextProject.HierarchicalOwnerId + "%"));

            // The pattern check runs in memory after the database query, so pattern views are
            // loaded and then dropped.
            return cvtCriteria.List<CustomizedViewType>().Where(cvt => !cvt.IsInPattern(session));
        }

        public ViewData RefreshValueStreamWithBacklogsView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            var vs = (ValueStream)contextEntity;
            // Backlog packages are searched within the assigned project, so a value stream with no
            // project is rejected before any query.
            if (vs.ValueStreamProject == null) throw new InvalidOperationException("Cannot query backlog packages for a value stream that has no project assigned.");

            var vsViewData = inputViewDatas.OfType<CreateValueStreamsDialogSourceValueStreamViewData>().First();

            // The view data is queried again by its id rather than reusing the client's copy, and
            // only this fresh instance gets the backlog list.
            var freshVsViewData = ViewDataServiceFactory.QueryViewData(session, vsViewData.ViewDataId, 0) as CreateValueStreamsDialogSourceValueStreamViewData;
            freshVsViewData.ProjectBacklogs = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogPackageViewData>(session, GetAllBacklogPackagesOfProject(session, vs.ValueStreamProject), int.MaxValue);

            return freshVsViewData;
        }

        private IEnumerable<IPackage> GetAllBacklogPackagesOfProject(RiaSession session, Project contextProject) {

            // Stereotype names that the project does not resolve are skipped. Each one found is
            // expanded with all of its sub-stereotypes, so packages with derived stereotypes also
            // match.
            var backlogStereotypes = (new string[] { "Requirements", "Backlog", "ReleaseBacklog", "TeamBacklog" }).Select(stName => contextProject.GetStereoTypeByName(session, stName))
                                                                                                                     .Where(stereo => stereo != null)
                                                                                                                     .SelectMany(stereo => stereo.GetStereoTypeWithAllSubStereoTypes(session, contextProject))
                                                                                                                     .ToArray();

            var packageCriteria = session.GetNHibernateSession().CreateCriteria<IPackage>();
            packageCriteria.Add(Restrictions.Like("HierarchicalOwnerId", contextProject.HierarchicalOwnerId + "%"));
            packageCriteria.Add(Restrictions.In("StereoType", backlogStereotypes));

            // As with backlog views, packages inside patterns are filtered out after loading.
            return packageCriteria.List<IPackage>().Where(package => !package.IsInPattern(session));
        }

        public ViewData RefreshValueStreamWithPackages(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            var vs = (ValueStream)contextEntity;
            if (vs.ValueStreamProject == null) throw new InvalidOperationException("Cannot query backlog packages for a value stream that has no project assigned.");

            var vsViewData = inputViewDatas.OfType<CreateValueStreamsDialogSourceValueStreamViewData>().First();

            var freshVsViewData = ViewDataServiceFactory.QueryViewData(session, vsViewData.ViewDataId, 0) as CreateValueStreamsDialogSourceValueStreamViewData;
            // Unlike the backlog variant, this takes the project's Packages collection directly
            // and passes 1 as the third argument instead of int.MaxValue.
            freshVsViewData.ProjectPackages = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogPackageViewData>(session, vs.ValueStreamProject.Packages, 1);

            return freshVsViewData;
        }

        public ViewData AssignProjectToValueStream(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            // The 'as' cast lets a wrong context type surface as an ArgumentException rather than
            // an InvalidCastException.
            var valueStream = contextEntity as ValueStream;
            if (valueStream == null) {
                throw new ArgumentException("contextEntity must be of Type ValueStream");
            }

            var projectViewData = inputViewDatas.OfType<SimpleElementViewData>().FirstOrDefault();
            if (projectViewData == null) {
                throw new ArgumentException("context project is not set");
            }

            // Both a missing SimpleElementViewData and an id that does not resolve to a Project
            // give the same error.
            var project = EntityService.QueryEntity(session, projectViewData.EntityId) as Project;
            if (project == null) {
                throw new ArgumentException("context project is not set");
            }

            valueStream.ValueStreamProject = project;

            // Only the value stream is saved; the project entity itself is not changed.
            session.SaveOrUpdate(valueStream);

            return null;
        }

        public ViewData UpdateBudgetsOfValueStreamProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData result = null;

            // Exactly one input is required; Count() enumerates the sequence to check this.
            if (inputViewDatas == null || inputViewDatas.Count() != 1) {
                throw new ArgumentException("Unexpected number of inputViewDatas");
            }

            var budgetViewData = inputViewDatas.First() as ValueStreamBudgetDialogViewData;
            // The null-conditional check covers both a wrong input type and a missing
            // ValueStreamProject.
            if (budgetViewData?.ValueStreamProject == null) {
                throw new ArgumentException("ValueStreamProject is Null");
            }
            var vsProject = EntityService.QueryEntity(session, budgetViewData.ValueStreamProject.EntityId) as Project;
            if (vsProject == null) {
                throw new Exception("ValueStreamProject is Null");
            }
            // Selected rows that already have an entity are removed, except those whose
            // BudgetStatus is 5.
            foreach (var budgetViewDataToDelete in budgetViewData.ValueStreamProject.Budgets.Items.Where(x => x.EntityId != null && x.IsBudgetSelected && x.BudgetStatus != 5L)) {
                // If the id no longer resolves to a ProjectBudget, the budget is reported as
                // deleted by another user and the loop stops. Removals made in earlier passes have
                // already been carried out by then.
                if (!(EntityService.QueryEntity(session, budgetViewDataToDelete.EntityId) is ProjectBudget projectBudgetToDelete)) {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }
                projectBudgetToDelete.Remove();
            }
            // Selected rows without an entity id are new and become ProjectBudget entities of the
            // queried project. Unselected rows are left as they are.
            foreach (var budgetViewDataToAdd in budgetViewData.ValueStreamProject.Budgets.Items.Where(x => x.EntityId == null && x.IsBudgetSelected)) {
                var projectBudgetToAdd = new ProjectBudget {
                    Project = vsProject, Budget = budgetViewDataToAdd.Budget, ValidFrom = budgetViewDataToAdd.ValidFrom, ValidTo = budgetViewDataToAdd.ValidTo
                };
                session.SaveOrUpdate(projectBudgetToAdd);
            }

            // Always null; the changes exist only as entity updates in the session.
            return result;
        }
    }
}
