/*
 * Maps a Project and its revisions to and from the project dialog's view data. CopyFromEntity
 * builds the dialog for an existing or new project: the source template name, the ICS file
 * settings, scalar fields, child collections and the list of geographical regions.
 * AfterCopyFromEntity then fills the requirement date property names on the IcsFileSettingsView
 * that CopyFromEntity assigned. CopyToEntity checks that the name is unique and saves the ICS
 * settings and tab settings. It updates the project kind, removes activities tied to dropped
 * references and writes fields and owned lists back; AfterCopyToEntity saves hourly rates last. A
 * handler hooked on the session recalculates budgets of modified activities just before the
 * transaction commits.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    /// <summary>
    /// Provides basic CRUD functionality for <see cref="Project"/> type <see cref="ViewData"/> objects.
    /// </summary>
    public class ProjectDialogDataService : EntityAndRevisionViewDataServiceBase<ProjectDialogData, Project, ProjectRevision>
    {
        /// <summary>
        /// Copies contents of <see cref="Project"/> type entity to <see cref="ProjectDialogData"/> type result view data.
        /// </summary>
        /// <param name="session"><see cref="RiaSession"/> reference</param>
        /// <param name="resultViewData">result view data containing the copy</param>
        /// <param name="parentEntity">the entity that owns the given entity, if known</param>
        /// <param name="sourceEntity">entity to be copied</param>
        /// <param name="entityType">type of the containing data service type parameter</param>
        /// <param name="depth">number of referential levels to be included in the output</param>
        /// <param name="filter">filter to select copied contents</param>
        protected override void CopyFromEntity(RiaSession session, ProjectDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth for the ICS settings only, one level below the dialog and never negative:
            // depth 2 gives 1, and depth 0 gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);

            // Starts empty and is replaced below by every stored region, so the dialog can offer
            // the full region list.
            IEnumerable<GeographicalRegion> availableGeographicalRegions = new List<GeographicalRegion>();

            ProjectIcsFileSettings projectIcsFileSettings = null;

            // Stays an empty list for a new project, so HourlyRates is built from nothing in that
            // case.
            IEnumerable<KeyValuePair<object, Type>> extendingHourlyRates = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                // Loads the entities that extend this project under the "HourlyRates" key; they
                // may be of several view data types, which is why the collection is typed as plain
                // ViewData further down.
                extendingHourlyRates = ViewDataServiceFactory.LoadExtendingEntities<ProjectDialogData>(session, "HourlyRates", sourceEntity, filter);
            }

            // Reads every GeographicalRegion row without a filter, whether the project is new or
            // existing.
            availableGeographicalRegions = session.GetNHibernateSession().CreateCriteria(typeof(GeographicalRegion)).List<GeographicalRegion>();

            // Get the user
            var databaseUser = SessionExtension.GetDatabaseUser(session);

            // Tab positions are stored per database user and per view data type; CopyToEntity
            // writes them back through UpdateViewSettings.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Both flags follow ProjectKind directly, so an ordinary project gets IsTemplate
                // and IsTutorial both false.
                resultViewData.IsTemplate = sourceEntity.ProjectKind == ProjectKind.TemplateProject;
                resultViewData.IsTutorial = sourceEntity.ProjectKind == ProjectKind.Tutorial;
            }

            // Stays true unless the source template is found; when it stays true,
            // SourceTemplateName falls back to the project's own name below.
            bool toFillActual = true;

            // Only projects created from a template carry SourceTemplateUuid; for the others this
            // block is skipped.
            if (sourceEntity != null && sourceEntity.SourceTemplateUuid != null)
            {
                //try filling prerequisites and get Template
                Project projectTemplate = session.QueryElement<Project>(sourceEntity.SourceTemplateUuid.Value);

                //if is not null (found) then continue
                if (projectTemplate != null)
                {
                    // The template was found, so SourceTemplateName is set in this branch: from
                    // the matching revision if there is one, otherwise from the template's current
                    // name.
                    toFillActual = false;

                    // With a revision point id, the dialog shows the name, description and time of
                    // that template revision rather than the template's present state.
                    if (sourceEntity.SourceTemplateRevisionPointId != null)
                    {
                        //try to get revision name
                        ProjectRevision PrRev = projectTemplate.GetRevisionByRevisionPointId(session, sourceEntity.SourceTemplateRevisionPointId.Value);

                        if (PrRev != null)
                        {
                            resultViewData.SourceTemplateName = PrRev.Name;
                            // The revision point is looked up through an EntityId built from the
                            // revision's point id in string form; when it is not found,
                            // description and time stay unset.
                            RevisionPoint revisionPoint = session.QueryEntity<RevisionPoint>(new EntityId(typeof(RevisionPoint), PrRev.IElementRevisionPointId.ToString()));
                            if (revisionPoint != null)
                            {
                                resultViewData.SourceTemplateRevisionDescription = revisionPoint.Description;
                                resultViewData.SourceTemplateRevisionDateTime = revisionPoint.Time;
                            }
                        }
                        else
                        {
                            //revision was not found, fill actual name
                            resultViewData.SourceTemplateName = projectTemplate.Name;
                        }
                    }
                    else
                    {
                        //revision not provided, fill actual name
                        resultViewData.SourceTemplateName = projectTemplate.Name;
                    }
                }
            }


            //if there was a problem with previous, fill actual
            if (toFillActual && sourceEntity != null)
            {
                // Fallback for a project with no template, or whose template can no longer be
                // found: it queries the project by its own Ouid. For example, a project never
                // built from a template shows its own name, or an empty string when the query
                // returns null.
                Project actualProReference = session.QueryElement<Project>(sourceEntity.Ouid);
                resultViewData.SourceTemplateName = actualProReference?.Name ?? string.Empty;
            }

            // Takes the first stored ICS settings entry; the result is null for a new project or
            // when the project has none.
            projectIcsFileSettings = sourceEntity?.GetProjectIcsFileSettings(session)?.FirstOrDefault();

            if (projectIcsFileSettings == null)
            {
                // Gives the dialog a blank settings object when none is stored, so
                // AfterCopyFromEntity can fill its property list. CopyToEntity inserts such an
                // object when its EntityId is null, instead of updating it.
                resultViewData.IcsFileSettingsView = new IcsFileSettingsViewData();
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are computed only at depth 1 and passed to every child
                // collection query; at any other depth the queries get null.
                GrandChildCounts childCounts = null;

                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.SchedulingDirection = sourceEntity.SchedulingDirection;
                resultViewData.DefaultActivityCalculationMode = sourceEntity.DefaultActivityCalculationMode;
                resultViewData.DefaultActivitySchedulingKind = sourceEntity.DefaultActivitySchedulingKind;
                resultViewData.IsPublic = sourceEntity.IsPublic;
                resultViewData.DefaultWorkingDayStartTime = sourceEntity.DefaultWorkingDayStartTime;
                resultViewData.DefaultWorkingDayEndTime = sourceEntity.DefaultWorkingDayEndTime;
                resultViewData.DefaultWorkingTimePerDay = sourceEntity.DefaultWorkingTimePerDay;
                resultViewData.CurrencyUnit = sourceEntity.CurrencyUnit;
                resultViewData.ProjectStatus = sourceEntity.ProjectStatus;
                resultViewData.CustomColor = sourceEntity.CustomColor;
                resultViewData.ParentActivityProgressCalculation = sourceEntity.ParentActivityProgressCalculation;
                resultViewData.CheckInOfficeDocumentsOnDocumentClose = sourceEntity.CheckInOfficeDocumentsOnDocumentClose;
                resultViewData.DefaultFontName = sourceEntity.DefaultFontName;
                resultViewData.DefaultFontSize = sourceEntity.DefaultFontSize;
                resultViewData.DeleteProtectionDisabled = sourceEntity.DeleteProtectionDisabled;
                resultViewData.GridPagingIsEnabled = sourceEntity.GridPagingIsEnabled;
                resultViewData.GridPagingDefaultSize = sourceEntity.GridPagingDefaultSize;

                // Region and stereotype ids are set only when present, so for a project without
                // them the view data keeps whatever it already held.
                if (sourceEntity.GeographicalRegion != null)
                {
                    resultViewData.GeographicalRegionId = session.GetEntityId(sourceEntity.GeographicalRegion);
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // Each child collection is read through GetItems under its property name, so the
                // filter can pick items per collection before they are turned into view data.
                var resourceRequests = GetItems(session, sourceEntity.ResourceRequests, "ResourceRequests", filter);
                var remoteProjects = GetItems(session, sourceEntity.RemoteProjectReferences, "RemoteProjectReferences", filter);
                var projectReferences = GetItems(session, sourceEntity.ProjectReferences, "ProjectReferences", filter);
                var costCategories = GetItems(session, sourceEntity.CostCategories, "CostCategories", filter);
                var budgets = GetItems(session, sourceEntity.Budgets, "Budgets", filter);

                // The variation configuration and element state are built from the project itself
                // at the full depth, unlike the ICS settings, which use childDepth.
                resultViewData.ElementVariationConfiguration = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ResourceRequests = ViewDataServiceFactory.QueryViewDataCollection<ProjectDialogResourceRequestViewData>(session, resourceRequests, depth, filter, childCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.RemoteProjectReferences = ViewDataServiceFactory.QueryViewDataCollection<RemoteProjectViewData>(session, remoteProjects, depth, filter, childCounts);
                resultViewData.ProjectReferences = ViewDataServiceFactory.QueryViewDataCollection<ProjectReferenceViewData>(session, projectReferences, depth, filter, childCounts);
                resultViewData.CostCategories = ViewDataServiceFactory.QueryViewDataCollection<CostCategoryViewData>(session, costCategories, depth, filter, childCounts);
                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<ProjectBudgetViewData>(session, budgets, depth, filter, childCounts);
                // Hourly rates stay a collection of base ViewData here; AfterCopyToEntity keeps
                // only the HourlyRateViewData items when saving.
                resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingHourlyRates, depth, filter, childCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                // For a new project the owner comes from the parent entity, if one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                // A new project has no stored variation configuration or element state, so both
                // are initialised from the parent entity instead of queried.
                resultViewData.ElementVariationConfiguration = ViewDataServiceFactory.InitViewData<ElementVariationConfigurationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

            // The region list is built without grandchild counts, because it does not belong to
            // this project.
            resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, availableGeographicalRegions, depth, filter);

            if (projectIcsFileSettings != null)
            {
                // Overrides the blank object set earlier only when stored settings exist; it is
                // built at childDepth, so depth 1 gives 0.
                resultViewData.IcsFileSettingsView = ViewDataServiceFactory.QueryViewData<IcsFileSettingsViewData>(session, projectIcsFileSettings, childDepth,filter);
            }

        }

        /// <summary>
        /// Lists the date and date-time property types that the requirement stereotype exposes in
        /// this project's context, for the ICS settings to choose from. If the stereotype is not
        /// found, the chain yields null and only the empty entry is left.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ProjectDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var textPropertyTypes = session.TryGetGlobalStereoTypeByFullTypeName("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")?.
                GetContextPropertyTypes(sourceEntity).
                Where(pt => pt.Type == PropertyTypeType.PTT_DATEPROPERTY || pt.Type == PropertyTypeType.PTT_DATETIMEPROPERTY);

            // An empty string is always put first as the "no property" choice: properties "Due"
            // and "Start" give ["", "Due", "Start"]. This relies on CopyFromEntity having assigned
            // IcsFileSettingsView.
            resultViewData.IcsFileSettingsView.AvailableRequirementDateProperties = (textPropertyTypes?.Select(pt => pt.Name) ?? Enumerable.Empty<string>()).Prepend(string.Empty).ToList();
        }

        /// <summary>
        /// Writes the dialog back into the project. The name check comes first, so a duplicate name
        /// throws before anything in the session is changed. Activity references are removed before
        /// the reference lists are saved, so the old references on the entity can still be compared
        /// with the new ones.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectDialogData sourceViewData)
        {
            // Another project in the same organization with exactly the same name is rejected; the
            // project's own Id is excluded, so saving it without renaming it passes. This step
            // needs ParentOrganization to be set.
            if (targetEntity.ParentOrganization.Projects.Any(cur => cur.Id != targetEntity.Id
                                                                 && cur.Name == sourceViewData.Name))
            {
                // The message is a pipe-separated key followed by the project name and the
                // organization name as its two arguments.
                throw new InvalidOperationException(string.Format("_MESSAGE_|CreateSystemService_Exceptions_ProjectNameAlreadyExists|{0}|{1}",
                                                                  sourceViewData.Name,
                                                                  targetEntity.ParentOrganization.Name));
            }

            //Ics file settings updated here
            if (sourceViewData.IcsFileSettingsView != null)
            {
                // A settings object without an EntityId, such as the blank one made in
                // CopyFromEntity, is inserted and owned by this project; one that has an id is
                // updated in place.
                if (sourceViewData.IcsFileSettingsView.EntityId == null)
                {
                    sourceViewData.IcsFileSettingsView.OwnerEntityId = session.GetEntityId(targetEntity);
                    ViewDataServiceFactory.InsertViewData(session, sourceViewData.IcsFileSettingsView);
                }
                else
                {
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.IcsFileSettingsView);
                }
            }

            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            //Project Template kind change logic based on setting of IsTutorial
            if (targetEntity.ProjectKind != ProjectKind.TemplateProject)
            {
                ProjectKind oldProjectKind = targetEntity.ProjectKind;
                targetEntity.ProjectKind = sourceViewData.IsTutorial ? ProjectKind.Tutorial : ProjectKind.Project;
                //Whether is tutorial is switched false, then remove cockpit tiles
                if (oldProjectKind == ProjectKind.Tutorial && targetEntity.ProjectKind != ProjectKind.Tutorial)
                {
                    // Board tiles are removed only when a project changes from Tutorial to another
                    // kind, not when it stays a tutorial or becomes one.
                    UserBoardService.RemoveProjectUserBoardTiles(session, targetEntity);
                }
            }

            // Runs while targetEntity still holds its old ProjectReferences and
            // RemoteProjectReferences, which SaveOwnedEntityList replaces further down.
            RemoveAllActivityReferences(session, targetEntity, sourceViewData);

            // The handler runs just before the commit, after every change of this save has been
            // applied to the session.
            session.BeforeTransactionCommitEvent += BeforeTransactionCommitEventHandler;

            targetEntity.Name = sourceViewData.Name;
            // Stereotype and region are looked up again from the ids in the view data, not taken
            // from view data objects.
            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            targetEntity.GeographicalRegion = session.QueryEntity<GeographicalRegion>(sourceViewData.GeographicalRegionId);
            targetEntity.ShortName = sourceViewData.ShortName;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.SchedulingDirection = sourceViewData.SchedulingDirection;
            targetEntity.DefaultActivityCalculationMode = sourceViewData.DefaultActivityCalculationMode;
            targetEntity.DefaultActivitySchedulingKind = sourceViewData.DefaultActivitySchedulingKind;
            targetEntity.IsPublic = sourceViewData.IsPublic;
            targetEntity.DefaultWorkingDayStartTime = sourceViewData.DefaultWorkingDayStartTime;
            targetEntity.DefaultWorkingDayEndTime = sourceViewData.DefaultWorkingDayEndTime;
            targetEntity.DefaultWorkingTimePerDay = sourceViewData.DefaultWorkingTimePerDay;
            targetEntity.CurrencyUnit = sourceViewData.CurrencyUnit;
            targetEntity.ProjectStatus = sourceViewData.ProjectStatus;
            targetEntity.CustomColor = sourceViewData.CustomColor;
            targetEntity.ParentActivityProgressCalculation = sourceViewData.ParentActivityProgressCalculation;
            targetEntity.CheckInOfficeDocumentsOnDocumentClose = sourceViewData.CheckInOfficeDocumentsOnDocumentClose;
            targetEntity.DefaultFontName = sourceViewData.DefaultFontName;
            targetEntity.DefaultFontSize = sourceViewData.DefaultFontSize;
            targetEntity.DeleteProtectionDisabled = sourceViewData.DeleteProtectionDisabled;
            targetEntity.GridPagingIsEnabled = sourceViewData.GridPagingIsEnabled;
            targetEntity.GridPagingDefaultSize = sourceViewData.GridPagingDefaultSize;

            if (sourceViewData.ElementVariationConfiguration != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariationConfiguration);
            }

            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // The project is saved before its owned lists, so the list items have a saved owner
            // when they are stored.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ResourceRequests, sourceViewData.ResourceRequests);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.RemoteProjectReferences, sourceViewData.RemoteProjectReferences);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProjectReferences, sourceViewData.ProjectReferences);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.CostCategories, sourceViewData.CostCategories);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Budgets, sourceViewData.Budgets);
        }

        /// <summary>
        /// Flushes the session so that GetModifiedEntityIds includes this save's changes. Then,
        /// only if a Component with the activity namespace is registered, it runs the scheduler's
        /// budget and additional cost calculation on each modified Activity. Activities are matched
        /// by the full type name in the EntityId, and ids whose activity can no longer be queried
        /// are skipped.
        /// </summary>
        private void BeforeTransactionCommitEventHandler(RiaSession sender, EventArgs e)
        {
            sender.Flush();
            List<EntityId> modifiedEntityIds = sender.GetModifiedEntityIds();
            var activitySchedulerServiceName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";

            if (sender.GetNHibernateSession()
                .CreateCriteria<Component>()
                .Add(NHibernate.Criterion.Restrictions.Eq("Namespace", "Ixtevo.Objectif.Components.ActivityComponent"))
                .List<Component>()
                .Any())
            {
                foreach (var activityEntityId in modifiedEntityIds.Where(m => m.EntityTypeId == typeof(Activity).FullName))
                {
                    var acti = sender.QueryEntity<Activity>(activityEntityId);
                    if (acti != null)
                    {
                        ModelServiceFactory.ExecuteCommand(sender, activitySchedulerServiceName, "CalculateBudgetAndAdditionalCosts", acti, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>());
                    }
                }
            }

        }
        /// <summary>
        /// Runs after CopyToEntity has saved the project. Only HourlyRateViewData items are wrapped
        /// for saving; other extending view data in HourlyRates is left out of this list.
        /// HourlyRates must not be null here.
        /// </summary>
        protected override void AfterCopyToEntity(RiaSession session, Project targetEntity, ProjectDialogData sourceViewData)
        {
            ViewDataCollection<HourlyRateViewData> hourlyRatesViewData = new ViewDataCollection<HourlyRateViewData>(sourceViewData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.HourlyRates, hourlyRatesViewData);
        }

        /// <summary>
        /// Collects every non-WBS activity under the root activities at all levels. It then finds
        /// the project references and remote project references that are stored on the entity but
        /// missing from the dialog, comparing stored Ids as strings with the view data Ids. Each
        /// local reference activity pointing into a dropped referenced project, and each remote
        /// reference activity with a dropped remote project's UUID, is removed through the project
        /// plan service.
        /// </summary>
        private static void RemoveAllActivityReferences(RiaSession session, Project targetEntity, ProjectDialogData sourceViewData)
        {
            List<Activity> acts = targetEntity.RootActivities.WithChildren(act => act.ChildActivities).Where(act => act.ActivityKind != ActivityKind.WBS).ToList();
            var refActivities = acts.Where(act => act.ActivityKind == ActivityKind.LocalActivityReference);
            var remoteActivities = acts.Where(act => act.ActivityKind == ActivityKind.RemoteActivityReference);

            // For example, with stored references A and B and only A in the dialog, B is dropped,
            // so reference activities whose ReferencedActivity belongs to B's referenced project
            // are removed.
            foreach (ProjectReference cur in targetEntity.ProjectReferences.Where(cur => !sourceViewData.ProjectReferences.Items.Any(newreference => cur.Id.ToString() == newreference.Id)))
            {
                foreach (Activity refActivity in refActivities)
                {
                    if (refActivity.ReferencedActivity != null && refActivity.ReferencedActivity.Project.Id == cur.ReferencedProject.Id)
                    {
                        try
                        {
                            // The dialog view data is handed to RemoveActivity as its only view
                            // data argument; any exception from the command propagates and ends
                            // the save.
                            ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService", "RemoveActivity", refActivity, new List<ViewData>() { sourceViewData }, Enumerable.Empty<Filter>());
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }

            foreach (RemoteProject cur in targetEntity.RemoteProjectReferences.Where(cur => !sourceViewData.RemoteProjectReferences.Items.Any(newreference => cur.Id.ToString() == newreference.Id)))
            {
                foreach (Activity remoteActivity in remoteActivities)
                {
                    // Remote reference activities are matched by RemoteProjectUuid rather than by
                    // Id, and those without a RemoteProject are skipped.
                    if (remoteActivity.RemoteProject != null && remoteActivity.RemoteProject.RemoteProjectUuid == cur.RemoteProjectUuid )
                    {
                        try
                        {
                            ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService", "RemoveActivity", remoteActivity, new List<ViewData>() { sourceViewData }, Enumerable.Empty<Filter>());
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An organization parent becomes the new project's ParentOrganization, and an element
        /// parent gets the project added to its owned elements. A wrapper is unwrapped and handled
        /// again with its inner instance. Any other parent type leaves the result null.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentActivity = (IElement)parentEntity;
                result = new Project();
                parentActivity.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Copies contents of <see cref="ProjectRevision"/> type entity to <see cref="ProjectDialogData"/> type result view data.
        /// </summary>
        /// <param name="session"><see cref="RiaSession"/> reference</param>
        /// <param name="resultViewData">result view data containing the copy</param>
        /// <param name="parentEntity">the entity that owns the source entity</param>
        /// <param name="sourceEntity">entity to be copied</param>
        /// <param name="depth">number of referential levels to be included in the output</param>
        /// <param name="filter">filter to select copied contents</param>
        protected override void CopyFromEntityRevision(RiaSession session, ProjectDialogData resultViewData, object parentEntity, ProjectRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same as in CopyFromEntity: the ICS settings depth is one level below depth, never
            // below 0.
            int childDepth = Math.Max(0, depth - 1);

            IEnumerable<GeographicalRegionRevision> availableGeographicalRegions = new List<GeographicalRegionRevision>();

            ProjectIcsFileSettingsRevision projectIcsFileSettingsRevision = null;

            IEnumerable<KeyValuePair<object, Type>> extendingHourlyRates = new List<KeyValuePair<object, Type>>();

            // Revision counterpart of CopyFromEntity. It copies the same scalar fields and
            // collections from a stored project revision, but leaves out the template information,
            // tab settings, the blank ICS object and owner ids.
            if (sourceEntity != null)
            {
                extendingHourlyRates = ViewDataServiceFactory.LoadExtendingEntities<ProjectDialogData>(session, "HourlyRates", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;

                // As for live projects, grandchild counts are gathered only at depth 1.
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.SchedulingDirection = sourceEntity.SchedulingDirection;
                resultViewData.DefaultActivityCalculationMode = sourceEntity.DefaultActivityCalculationMode;
                resultViewData.DefaultActivitySchedulingKind = sourceEntity.DefaultActivitySchedulingKind;
                resultViewData.IsPublic = sourceEntity.IsPublic;
                resultViewData.DefaultWorkingDayStartTime = sourceEntity.DefaultWorkingDayStartTime;
                resultViewData.DefaultWorkingDayEndTime = sourceEntity.DefaultWorkingDayEndTime;
                resultViewData.DefaultWorkingTimePerDay = sourceEntity.DefaultWorkingTimePerDay;
                resultViewData.CurrencyUnit = sourceEntity.CurrencyUnit;
                resultViewData.ProjectStatus = sourceEntity.ProjectStatus;
                resultViewData.CustomColor = sourceEntity.CustomColor;
                resultViewData.ParentActivityProgressCalculation = sourceEntity.ParentActivityProgressCalculation;
                resultViewData.CheckInOfficeDocumentsOnDocumentClose = sourceEntity.CheckInOfficeDocumentsOnDocumentClose;
                resultViewData.DefaultFontName = sourceEntity.DefaultFontName;
                resultViewData.DefaultFontSize = sourceEntity.DefaultFontSize;
                resultViewData.DeleteProtectionDisabled = sourceEntity.DeleteProtectionDisabled;
                resultViewData.GridPagingIsEnabled = sourceEntity.GridPagingIsEnabled;
                resultViewData.GridPagingDefaultSize = sourceEntity.GridPagingDefaultSize;

                if (sourceEntity.GeographicalRegion != null)
                {
                    resultViewData.GeographicalRegionId = session.GetEntityId(sourceEntity.GeographicalRegion);
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                var resourceRequests = GetItems(session, sourceEntity.ResourceRequests, "ResourceRequests", filter);
                var remoteProjects = GetItems(session, sourceEntity.RemoteProjectReferences, "RemoteProjectReferences", filter);
                var projectReferences = GetItems(session, sourceEntity.ProjectReferences, "ProjectReferences", filter);
                var costCategories = GetItems(session, sourceEntity.CostCategories, "CostCategories", filter);
                var budgets = GetItems(session, sourceEntity.Budgets, "Budgets", filter);

                // The revision overloads take no entity type argument, unlike the calls in
                // CopyFromEntity.
                resultViewData.ElementVariationConfiguration = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>(session, sourceEntity, depth, filter);

                resultViewData.ResourceRequests = ViewDataServiceFactory.QueryViewDataCollection<ProjectDialogResourceRequestViewData>(session, resourceRequests, depth, filter, childCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
                resultViewData.RemoteProjectReferences = ViewDataServiceFactory.QueryViewDataCollection<RemoteProjectViewData>(session, remoteProjects, depth, filter, childCounts);
                resultViewData.ProjectReferences = ViewDataServiceFactory.QueryViewDataCollection<ProjectReferenceViewData>(session, projectReferences, depth, filter, childCounts);
                resultViewData.CostCategories = ViewDataServiceFactory.QueryViewDataCollection<CostCategoryViewData>(session, costCategories, depth, filter, childCounts);
                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<ProjectBudgetViewData>(session, budgets, depth, filter, childCounts);
                // Hourly rates loaded from the revision are kept as base ViewData, matching
                // CopyFromEntity.
                resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, extendingHourlyRates, depth, filter, childCounts);
            }

            // Region view data is built from the revision-typed list declared at the start of this
            // method.
            resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, availableGeographicalRegions, depth, filter);
            if (projectIcsFileSettingsRevision != null)
            {
                resultViewData.IcsFileSettingsView = ViewDataServiceFactory.QueryViewData<IcsFileSettingsViewData>(session, projectIcsFileSettingsRevision, childDepth, filter);
            }
        }
    }
}
