/*
 * Builds the activity dialog's view data from a live Activity or from an ActivityRevision, and
 * creates new Activity entities under a parent. CopyFromEntity has two paths: with a sourceEntity
 * it copies the activity's fields, and with a null sourceEntity it seeds defaults for a new
 * activity from the parent (a project, an activity, a pattern or another element).
 * CopyFromEntityRevision follows the existing-activity path for revisions, but leaves out user
 * settings, stereotype colour, referenced project name and planned costs. In both, related
 * collections are first narrowed by GetItems with the filter and then turned into child view data
 * through ViewDataServiceFactory. Grandchild counts are loaded only at depth 1, and extension
 * children are loaded eagerly above depth 0 or from the supplied childCounts at depth 0.
 * CopyToEntity refuses to write back, while CreateEntity links a new activity to its parent and
 * then generates its identifier.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using SessionExtension = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Provides services to create and copy activity dialog view data
    /// </summary>
    public class ActivityDialogDataService
        : EntityAndRevisionViewDataServiceBase<ActivityDialogData, Activity, ActivityRevision>
    {
        /// <summary>
        /// Copies activity data from an activity entity to an activity dialog view data
        /// </summary>
        /// <param name="session">RiaSession object</param>
        /// <param name="resultViewData">Target view data</param>
        /// <param name="parentEntity">Optional parent. Is used as actual parent if sourceEntity is <c>null</c>, or as fallback for the real parent activity.</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="entityType">The entity type.</param>
        /// <param name="depth">Depth</param>
        /// <param name="filter">Filter command used to exclude related entities that are not to be included.</param>
        /// <param name="childCounts">Provides the number of children for an entity</param>
        protected override void CopyFromEntity(RiaSession session,
            ActivityDialogData resultViewData,
            object parentEntity,
            Activity sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter,
            ChildCounts childCounts)
        
        {
            // Starts as an empty list so that a new activity (null sourceEntity) still has a
            // non-null sequence; it is only converted in the existing-activity branch further
            // down.
            var itemsOut_ChildActivityRealizeReqRships = (IEnumerable<ActivityRealizeReqRship>)new List<ActivityRealizeReqRship>();
            if (sourceEntity != null)
            {
                // The relationship name and the filter go to GetItems, so relationships excluded
                // by the filter never reach the view data conversion.
                itemsOut_ChildActivityRealizeReqRships = GetItems<ActivityRealizeReqRship>(session,
                    sourceEntity.GetChildActivityRealizeReqRships(session), "ChildActivityRealizeReqRships",
                    filter);
            }

            // Cost categories come from the activity's project, not from the activity itself; the
            // identity Select only exposes them as an IEnumerable, which is enumerated when it is
            // converted later.
            var itemsOut_CostCategories = (IEnumerable<CostCategory>)new List<CostCategory>();
            if (sourceEntity != null && sourceEntity.Project != null)
            {
                itemsOut_CostCategories = sourceEntity.Project.CostCategories.Select(
                    (CostCategory itemIn_CostCategories) => { return itemIn_CostCategories; });
            }

            
            // Extension children are loaded fully when depth is above 0. At depth 0 the caller's
            // childCounts are passed on instead. For a new activity the list stays empty and
            // extensionChildrenCounts stays null.
            IEnumerable<KeyValuePair<object, System.Type>> itemsOut_AdditionalChildren = new List<KeyValuePair<object, System.Type>>();
            Dictionary<string, long> extensionChildrenCounts = null;
            if (sourceEntity!=null && depth >0)
            {
               
                itemsOut_AdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDialogData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // extensionChildrenCounts is only non-null on this depth-0 path; it is handed to
                // QueryLazyViewDataCollection together with the loaded items when
                // AdditionalChildren is built.
                extensionChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                itemsOut_AdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDialogData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }            
           
            // The element context is taken from the parent when one is given, otherwise from the
            // activity itself; only a Project context supplies its own day length.
            var context = (parentEntity ?? sourceEntity).CastToIElement().GetElementContext(session, session.GetContext());            
            if (context is Project)
            {
                resultViewData.TicksPerDay = (context as Project).DefaultWorkingTimePerDay;
            }
            else
            {
                // Fallback day length of 8 hours: 8 × 3,600 s × 10,000,000 ticks per second =
                // 288,000,000,000 ticks.
                resultViewData.TicksPerDay = System.TimeSpan.FromHours(8).Ticks; 
            }
            // The project is found from the activity when it exists. Otherwise it comes from the
            // parent, whose type is checked in this order: Project, Activity, then any other
            // IElement. With no matching parent, project stays null and the project-dependent
            // defaults below use their fallbacks.
            Project project = null;
            if (sourceEntity != null)
            {
                project = sourceEntity.Project;
                resultViewData.WorkloadFromRequirements = sourceEntity.WorkloadFromRequirements;
            }
            else if (parentEntity is Project)
            {
                project = (Project) parentEntity;
            }
            else if (parentEntity is Activity)
            {
                // Only an activity of kind ActivityKind.Activity may be the parent of a new
                // activity; reference kinds end the whole copy with this resource-key exception.
                if (((Activity) parentEntity).ActivityKind != ActivityKind.Activity)
                {
                    throw new System.Exception("_MESSAGE_|ActivityCommands_Exception_ActivityCommandsCreateActivityCommand");
                }
                project = ((Activity) parentEntity).Project;
            }
            else if (parentEntity is IElement)
            {
                // For any other element, the project is looked up through the element and then
                // passed through UnproxyEntity before its properties are read.
                project = ((IElement) parentEntity).GetProject(session);
                project = session.UnproxyEntity<Project>(project);
            }

            // New-activity path: every value set here comes from the project, the parent or fixed
            // defaults. The field copy below runs only for an existing activity, so it never
            // overwrites these values.
            if (sourceEntity == null)
            {
                var activityParentEntity = parentEntity as Activity;
                var patternParentEntity = parentEntity as Pattern;
                System.DateTime startDate;
                // The restriction stays None and its date stays null unless the parent is an
                // activity outside a pattern.
                System.DateTime? restrictionDate = null;
                ActivityRestrictionKind restriction = ActivityRestrictionKind.None;
                EarnedValueActivityCalculationKind earnedValueCalculationKind = EarnedValueActivityCalculationKind.Undefined;
                EarnedValueCalculationMode earnedValueProgressCalculationKind = EarnedValueCalculationMode.ActivityPercentageDone;
                if (project != null)
                {
                    // The same project fields that the existing-activity branch copies from
                    // sourceEntity.Project, except ParentActivityProgressCalculation.
                    resultViewData.ProjectCurrencyUnit = project.CurrencyUnit;
                    resultViewData.ProjectDefaultActivityCalculationMode = project.DefaultActivityCalculationMode;
                    resultViewData.ProjectDefaultActivitySchedulingKind = project.DefaultActivitySchedulingKind;
                    resultViewData.ProjectDefaultWorkingTimePerDay = project.DefaultWorkingTimePerDay;
                    resultViewData.ProjectId = session.GetEntityId(project);

                    itemsOut_CostCategories = project.CostCategories.Select(
                        (CostCategory itemIn_CostCategories) => { return itemIn_CostCategories; });

                    // For a new activity the cost categories are converted here without grandchild
                    // counts, because the later conversion only runs when sourceEntity exists.
                    resultViewData.CostCategories = ViewDataServiceFactory.QueryViewDataCollection<CostCategoryViewData>(
                        session, itemsOut_CostCategories, depth, filter, null);
                    
                }
                if (activityParentEntity != null)
                {
                    startDate = activityParentEntity.StartDate;
                    // Under a parent activity that is not in a pattern, the new activity starts no
                    // earlier than today's working-day start and is pinned by a StartDate
                    // restriction. Example: the parent started last week and the project's day
                    // starts at 09:00, so the child starts today at 09:00 with RestrictionDate set
                    // to that moment. If the parent starts later than that, its start date is
                    // kept.
                    if (!activityParentEntity.IsInPattern())
                    {
                        // Date drops the current time of day, and only the time-of-day part of the
                        // project's working-day start setting is added back.
                        var minProjectDate = System.DateTime.Now.Date
                            .Add(activityParentEntity.Project.DefaultWorkingDayStartTime.TimeOfDay);
                        if (startDate < minProjectDate)
                        {
                            startDate = minProjectDate;
                        }
                        restrictionDate = startDate;
                        restriction = ActivityRestrictionKind.StartDate;
                    }
                        
                    // Earned value settings are inherited only from a parent activity; for other
                    // parents they stay Undefined and ActivityPercentageDone.
                    earnedValueCalculationKind = activityParentEntity.EarnedValueCalculationKind;
                    earnedValueProgressCalculationKind =
                        activityParentEntity.EarnedValueProgressCalculationKind;
                }
                else if (patternParentEntity != null && patternParentEntity.PatternActivities.Count > 0)
                {
                    // With a pattern parent that has activities, the new activity starts at the
                    // earliest StartDate among them and gets no restriction. An empty pattern
                    // falls through to the branch below.
                    startDate = patternParentEntity.PatternActivities
                        .OrderBy(act => act.StartDate).ToList().First().StartDate;
                }
                else
                {
                    // With no parent activity and no populated pattern, the new activity starts
                    // today at 08:00.
                    startDate = System.DateTime.Now.Date.AddHours(8);
                }
                
                //init defaults
                resultViewData.PercentageDone = 0;
                resultViewData.Restriction = restriction;
                resultViewData.WorkloadUnit = WorkloadUnit.ManHours;
                resultViewData.IsStarted = false;
                resultViewData.IsFinished = false;
                resultViewData.ActualWorkTime = 0;
                // Remaining work, duration and workload all default to 8 hours in ticks, matching
                // EndDate = StartDate + 8 hours. A new activity starting at 08:00 therefore ends
                // at 16:00 with 288,000,000,000 ticks of work.
                resultViewData.RemainingWorkTime = System.TimeSpan.FromHours(8).Ticks;
                // With no project both fields are UseProjectDefault; with a project, its default
                // is copied into CalculationMode as well as into the project default field.
                resultViewData.CalculationMode = project == null ? ActivityCalculationMode.UseProjectDefault : project.DefaultActivityCalculationMode;
                resultViewData.ProjectDefaultActivityCalculationMode = project == null ? ActivityCalculationMode.UseProjectDefault : project.DefaultActivityCalculationMode;
                resultViewData.StartDate = startDate;
                resultViewData.EndDate = resultViewData.StartDate.AddHours(8);
                resultViewData.DurationUnit = TimeUnit.Hour;
                resultViewData.Duration = System.TimeSpan.FromHours(8).Ticks;
                resultViewData.RestrictionDate = restrictionDate;
                resultViewData.Workload = System.TimeSpan.FromHours(8).Ticks;
                resultViewData.ProjectDefaultActivitySchedulingKind = project == null ? ActivitySchedulingKind.AutomaticScheduling : project.DefaultActivitySchedulingKind;
                // The scheduling kind follows the project default, or AutomaticScheduling when
                // there is no project.
                resultViewData.SchedulingKind = resultViewData.ProjectDefaultActivitySchedulingKind;
                resultViewData.EarnedValueCalculationKind = earnedValueCalculationKind;
                resultViewData.EarnedValueProgressCalculationKind = earnedValueProgressCalculationKind;
            }

            // These two flags are complements: a new activity, or one with no child activities,
            // can be scheduled; only an existing activity with at least one child is composite.
            resultViewData.CanBeScheduled = sourceEntity == null || sourceEntity.ChildActivities.Count == 0;
            resultViewData.IsCompositeActivity = sourceEntity != null && sourceEntity.ChildActivities.Count > 0;

            // One database user lookup serves both the tab position settings and the dialog
            // settings, and both are keyed by the runtime type of the view data.
            var databaseUser = SessionExtension.GetDatabaseUser(session);
            
            
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // The referenced project name is set only for reference kinds. A local reference
                // reads its referenced activity's project, and a remote reference reads its remote
                // project; every other kind leaves the name unset.
                if (sourceEntity.ActivityKind == ActivityKind.LocalActivityReference && sourceEntity.ReferencedActivity != null)
                {
                    resultViewData.ProjectNameOfReferencedActivity = sourceEntity.ReferencedActivity.Project.Name;
                }
                if (sourceEntity.ActivityKind == ActivityKind.RemoteActivityReference && sourceEntity.RemoteProject != null)
                {
                    resultViewData.ProjectNameOfReferencedActivity = sourceEntity.RemoteProject.Name;
                }
            }



            if (sourceEntity != null)
            {
                // The colour is resolved against the element context from GetContextOrDefault. A
                // new activity uses the global Activity stereotype with the parent's context
                // instead, and keeps no colour when there is no global stereotype.
                resultViewData.StereoTypeCustomColor =
                    GetStereoTypeCustomColor(sourceEntity.StereoType, sourceEntity.GetElementContext(session, session.GetContextOrDefault()));
                    
            }
            else
            {
                IStereoType stereoType=session.GetGlobalStereoTypeByType(typeof (Activity));
                if (stereoType != null)
                    resultViewData.StereoTypeCustomColor = GetStereoTypeCustomColor(stereoType, parentEntity.CastToIElement().GetElementContext(session, session.GetContextOrDefault()));
            }

            if (sourceEntity != null)
            {
                // An automatically scheduled composite activity shows its cumulated planned costs;
                // every other existing activity shows its own planned costs. A new activity gets
                // neither.
                if (sourceEntity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling &&
                    resultViewData.IsCompositeActivity)
                {
                    resultViewData.InternalPersonalPlannedCalculatedCosts =
                        sourceEntity.InternalPersonalPlannedCumulatedCosts;
                    resultViewData.ExternalPersonalPlannedCalculatedCosts =
                        sourceEntity.ExternalPersonalPlannedCumulatedCosts;
                }
                else
                {
                    resultViewData.InternalPersonalPlannedCalculatedCosts = sourceEntity.InternalPersonalPlannedCosts;
                    resultViewData.ExternalPersonalPlannedCalculatedCosts = sourceEntity.ExternalPersonalPlannedCosts;
                }
            }
            
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
            if (sourceEntity != null)
            {
                GrandChildCounts grandchildcounts = null;
                // Grandchild counts are fetched only at depth 1; at every other depth, null is
                // passed to each collection conversion below.
                if (depth == 1)
                {
                    EntityId activityId = session.GetEntityId(sourceEntity);
                    grandchildcounts = this.GetGrandChildCounts(session, activityId);
                }



                // Plain field copy from the existing activity into the dialog; the defaults block
                // above never ran on this path.
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PercentageDone = sourceEntity.PercentageDone;
                resultViewData.Restriction = sourceEntity.Restriction;
                resultViewData.WorkloadUnit = sourceEntity.WorkloadUnit;
                resultViewData.IsStarted = sourceEntity.IsStarted;
                resultViewData.IsFinished = sourceEntity.IsFinished;
                resultViewData.ActualWorkTime = sourceEntity.ActualWorkTime;
                resultViewData.RemainingWorkTime = sourceEntity.RemainingWorkTime;
                resultViewData.CalculationMode = sourceEntity.CalculationMode;
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.EndDate = sourceEntity.EndDate;
                resultViewData.DurationUnit = sourceEntity.DurationUnit;
                resultViewData.Duration = sourceEntity.Duration;
                resultViewData.RestrictionDate = sourceEntity.RestrictionDate;
                resultViewData.Workload = sourceEntity.Workload;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.FixedPlannedWorkload = sourceEntity.FixedPlannedWorkload;
                resultViewData.SchedulingKind = sourceEntity.SchedulingKind;
                resultViewData.EarnedValueCalculationKind = sourceEntity.EarnedValueCalculationKind;
                resultViewData.EarnedValueProgressCalculationKind = sourceEntity.EarnedValueProgressCalculationKind;
                resultViewData.IsPublic = sourceEntity.IsPublic;
                resultViewData.ActivityKind = sourceEntity.ActivityKind;
                resultViewData.CustomColor = sourceEntity.CustomColor;

                resultViewData.InternalPersonalActualCumulatedCosts = sourceEntity.InternalPersonalActualCumulatedCosts;
                resultViewData.ExternalPersonalActualCumulatedCosts = sourceEntity.ExternalPersonalActualCumulatedCosts;

                // Project fields, including ParentActivityProgressCalculation, are copied only
                // when the activity has a project; otherwise they keep whatever the view data
                // already holds.
                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectCurrencyUnit = sourceEntity.Project.CurrencyUnit;
                    resultViewData.ProjectDefaultActivityCalculationMode =
                        sourceEntity.Project.DefaultActivityCalculationMode;
                    resultViewData.ProjectDefaultActivitySchedulingKind =
                        sourceEntity.Project.DefaultActivitySchedulingKind;
                    resultViewData.ProjectDefaultWorkingTimePerDay = sourceEntity.Project.DefaultWorkingTimePerDay;
                    resultViewData.ProjectId = session.GetEntityId(sourceEntity.Project);
                    resultViewData.ProjectParentActivityProgressCalculation =
                        sourceEntity.Project.ParentActivityProgressCalculation;
                }


                // Each related collection is narrowed by GetItems under its relationship name
                // before conversion; the view data property does not always share that name, as
                // with ActivityBacklogs below.
                var itemsOut_ActivityPorts = GetItems<ActivityPort>(session,
                    sourceEntity.ActivityPorts, "ActivityPorts", filter);


                var itemsOut_InputControlFlows = GetItems<ControlFlow>(session,
                    sourceEntity.InputControlFlows, "InputControlFlows", filter);


                var itemsOut_OutputControlFlows = GetItems<ControlFlow>(session,
                    sourceEntity.OutputControlFlows, "OutputControlFlows", filter);


                var itemsOut_ChildActivityRealizePackageRships = GetItems<ActivityRealizePackageRship>(session,
                    sourceEntity.ChildActivityRealizePackageRships, "ChildActivityRealizePackageRships", filter);


                var itemsOut_ActivityCosts = GetItems<ActivityCost>(session,
                    sourceEntity.ActivityCosts, "ActivityCosts", filter);


                var itemsOut_Budgets = GetItems<ActivityBudget>(session, sourceEntity.Budgets, "Budgets",
                   filter);


                // Element state, variation configuration and resources are single views built from
                // the activity itself with entityType, not from a collection.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>( session,
                    sourceEntity, entityType, depth, filter);


                resultViewData.ActivityPorts = ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogActivityPortViewData>( session,
                    itemsOut_ActivityPorts, depth, filter, grandchildcounts);


                resultViewData.ChildActivityRealizeReqRships = ViewDataServiceFactory.QueryViewDataCollection<ActivityRealizeReqRshipViewData>( session,
                    itemsOut_ChildActivityRealizeReqRships, depth, filter, grandchildcounts);


                resultViewData.InputControlFlows = ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogInputControlFlowViewData>( session,
                    itemsOut_InputControlFlows, depth, filter, grandchildcounts);


                resultViewData.OutputControlFlows = ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogOutputControlFlowViewData>( session,
                    itemsOut_OutputControlFlows, depth, filter, grandchildcounts);


                // The backlog list is built from the activity's package-realization relationships.
                resultViewData.ActivityBacklogs = ViewDataServiceFactory.QueryViewDataCollection<ActivityBacklogViewData>( session,
                    itemsOut_ChildActivityRealizePackageRships, depth, filter, grandchildcounts);


                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>( session,
                    sourceEntity, entityType, depth, filter);


                resultViewData.ActivityCosts = ViewDataServiceFactory.QueryViewDataCollection<ActivityCostViewData>( session,
                    itemsOut_ActivityCosts, depth, filter, grandchildcounts);


                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<ActivityBudgetViewData>( session,
                    itemsOut_Budgets, depth, filter, grandchildcounts);


                // Uses the project's cost categories gathered at the start of the method, now with
                // the grandchild counts.
                resultViewData.CostCategories = ViewDataServiceFactory.QueryViewDataCollection<CostCategoryViewData>( session,
                    itemsOut_CostCategories, depth, filter, grandchildcounts);


                resultViewData.ActivityDialogActivityResourcesView = ViewDataServiceFactory.QueryViewData<ActivityDialogActivityResourcesViewData>(session,
                    sourceEntity, entityType, depth, filter);



                // Built lazily: extensionChildrenCounts is non-null only when depth is 0, and it
                // is paired with the childCounts-based items loaded for that case.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(
                        session, 
                        itemsOut_AdditionalChildren,
                        depth, 
                        filter, 
                        grandchildcounts, 
                        extensionChildrenCounts);

                // The owner id is set only when the activity has an owner; for a new activity the
                // parent's id is used as owner id instead.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }

            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                // A new activity has nothing to query, so these sub-views are initialised from the
                // parent through InitViewData rather than QueryViewData.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.InitViewData<ElementVariationConfigurationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityDialogActivityResourcesView = ViewDataServiceFactory.InitViewData<ActivityDialogActivityResourcesViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Walks from the given stereotype up through its SuperStereotype chain and returns the
        /// first colour found in a setting for the given context. Example: a sub-stereotype whose
        /// setting for this project has no colour defers to its super stereotype's setting. Returns
        /// null when no stereotype in the chain has a coloured setting.
        /// </summary>
        private System.Nullable<long> GetStereoTypeCustomColor(IStereoType currentStereoType, IElement context)
        {
            System.Nullable<long> retVal = null;

            IStereoType stereoType = currentStereoType;

            // The loop ends when a colour is found, since the continue jumps back to this
            // condition, which is then false. It also ends when the chain has no further super
            // stereotype.
            while (retVal == null)
            {
                // A setting matches when its project or its organization equals the context
                // (compared with ==). Only the first matching setting is looked at, so if it has
                // no colour the search moves up the chain even if a later setting of the same
                // stereotype would also match.
                StereotypeSettings settings = stereoType.StereotypeSettings.FirstOrDefault(s =>
                    (s.Project != null && s.Project == context) || (s.Organization != null && s.Organization ==context));
                if (settings != null)
                {
                    if (settings.Color != null)
                    {
                        retVal = settings.Color;
                        continue;
                    }
                }
                if (stereoType.SuperStereotype == null)
                    break;
                stereoType = stereoType.SuperStereotype;
            }


            return retVal;
        }
        

        /// <summary>
        /// Not supported; activities are written through the activity dialog service.
        /// </summary>
        /// <param name="session">RiaSession object</param>
        /// <param name="sourceViewData">Source view data</param>
        /// <param name="targetEntity">Target entity</param>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, ActivityDialogData sourceViewData)
        {
            // Always throws; writes to an activity must go through the ActivityDialogService named
            // in the message.
            throw new System.InvalidOperationException("Use Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService instead.");
        }

        /// <summary>
        /// Creates the entity to copy data to later.
        /// Sets identifier after entity creation
        /// </summary>
        /// <param name="session">RiaSession object</param>
        /// <param name="parentEntity">parent entity</param>
        /// <param name="sourceViewData">Source view data</param>
        /// <returns>Created entity</returns>
        protected override Activity CreateEntity(RiaSession session, object parentEntity, ActivityDialogData sourceViewData)
        {
            // The identifier is generated only after the two-argument overload has created the
            // activity and linked it to its parent.
            var activity = CreateEntity(session, parentEntity);
            activity.Identifier = GenerateActivityIdentifier(session, activity);
            return activity;
        }

        /// <summary>
        /// Creates the entity to copy data to later and set the Parent property
        /// </summary>
        /// <param name="session">RiaSession object</param>
        /// <param name="parentEntity">parent entity</param>
        /// <returns>Created entity</returns>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            // Parent types are tested in order, so a parent matching more than one branch takes
            // the earliest. An Activity sets Parent, a Project sets ParentAsProject, a Pattern
            // sets ParentAsPattern, and any other element adds the activity to its owned elements.
            // Any other parent type yields null.
            Activity activity = null;
            if (parentEntity is Activity)
            {
                Activity parentActivity = (Activity)parentEntity;
                activity = new Activity();
                activity.Parent = parentActivity;
            }
            else if (parentEntity is Project)
            {
                Project parentAsProject = (Project)parentEntity;
                activity = new Activity();
                activity.ParentAsProject = parentAsProject;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parentAsPattern = (Pattern)parentEntity;
                activity = new Activity();
                activity.ParentAsPattern = parentAsPattern;
            }
            else if (parentEntity is IElement)
            {
                var ownerEntity = (IElement)parentEntity;
                activity = new Activity();
                ownerEntity.AddItemToOwnedElements(activity);
            } 
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method is called again with the wrapped instance,
                // whose type then picks one of the branches above.
                activity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());      
            }
            return activity;
        }

        
        private static string GenerateActivityIdentifier(RiaSession session, Activity activity)
        {
            // The identifier is generated from the activity's stereotype and the activity itself.
            return IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
        }

        /// <summary>
        /// Copies the activity revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="childCounts">The child counts.</param>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            ActivityDialogData resultViewData,
            object parentEntity,
            ActivityRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter,
            ChildCounts childCounts)
        {
            // Same preparation as CopyFromEntity, using the revision types of each related entity.
            var itemsOut_ChildActivityRealizeReqRships = (IEnumerable<ActivityRealizeReqRshipRevision>)new List<ActivityRealizeReqRshipRevision>();
            if (sourceEntity != null)
            {
                itemsOut_ChildActivityRealizeReqRships = GetItems<ActivityRealizeReqRshipRevision>(session,
                    sourceEntity.GetChildActivityRealizeReqRships(session), "ChildActivityRealizeReqRships",
                    filter);
            }

            var itemsOut_CostCategories = (IEnumerable<CostCategoryRevision>)new List<CostCategoryRevision>();
            if (sourceEntity != null && sourceEntity.Project != null)
            {
                itemsOut_CostCategories = sourceEntity.Project.CostCategories.Select(
                    (CostCategoryRevision itemIn_CostCategories) => { return itemIn_CostCategories; });
            }


            IEnumerable<KeyValuePair<object, System.Type>> itemsOut_AdditionalChildren = new List<KeyValuePair<object, System.Type>>();
            Dictionary<string, long> extensionChildrenCounts = null;
            // Same depth rule as the live path: eager load above depth 0, childCounts-based load
            // with extension counts at depth 0.
            if (sourceEntity != null && depth > 0)
            {
                itemsOut_AdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDialogData>(session,
                    "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                extensionChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                itemsOut_AdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<ActivityDialogData>(session,
                    "AdditionalChildren", sourceEntity, filter, childCounts);
            }

            // The project is read from the revision; a null revision leaves it null.
            var project = sourceEntity != null ? sourceEntity.Project : null;
            // The day length comes from the revision's project, and falls back to 8 hours as for live tasks.
            resultViewData.TicksPerDay = project != null ? project.DefaultWorkingTimePerDay : System.TimeSpan.FromHours(8).Ticks;
            // ChildActivities may be null here and then counts as zero, so the revision is not
            // composite. This path sets neither CanBeScheduled, user settings, stereotype colour,
            // referenced project name nor planned calculated costs.
            var childActivities = sourceEntity != null ? sourceEntity.ChildActivities : null;
            var numOfChildActivities = childActivities != null ? childActivities.Count : 0;
            resultViewData.IsCompositeActivity = numOfChildActivities > 0;


            if (sourceEntity != null)
            {
                // As in the live path, grandchild counts are loaded only at depth 1, here keyed by
                // the revision's entity id.
                GrandChildCounts grandchildcounts = null;
                if (depth == 1)
                {
                    EntityId activityId = session.GetEntityId(sourceEntity);
                    grandchildcounts = this.GetGrandChildCounts(session, activityId);
                }



                // Plain field copy from the revision; nothing is set when the revision is null
                // beyond TicksPerDay and IsCompositeActivity.
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PercentageDone = sourceEntity.PercentageDone;
                resultViewData.Restriction = sourceEntity.Restriction;
                resultViewData.WorkloadUnit = sourceEntity.WorkloadUnit;
                resultViewData.IsStarted = sourceEntity.IsStarted;
                resultViewData.IsFinished = sourceEntity.IsFinished;
                resultViewData.ActualWorkTime = sourceEntity.ActualWorkTime;
                resultViewData.RemainingWorkTime = sourceEntity.RemainingWorkTime;
                resultViewData.CalculationMode = sourceEntity.CalculationMode;
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.EndDate = sourceEntity.EndDate;
                resultViewData.DurationUnit = sourceEntity.DurationUnit;
                resultViewData.Duration = sourceEntity.Duration;
                resultViewData.RestrictionDate = sourceEntity.RestrictionDate;
                resultViewData.Workload = sourceEntity.Workload;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.FixedPlannedWorkload = sourceEntity.FixedPlannedWorkload;
                resultViewData.SchedulingKind = sourceEntity.SchedulingKind;
                resultViewData.EarnedValueCalculationKind = sourceEntity.EarnedValueCalculationKind;
                resultViewData.EarnedValueProgressCalculationKind = sourceEntity.EarnedValueProgressCalculationKind;
                resultViewData.IsPublic = sourceEntity.IsPublic;
                resultViewData.ActivityKind = sourceEntity.ActivityKind;
                resultViewData.CustomColor = sourceEntity.CustomColor;

                resultViewData.InternalPersonalActualCumulatedCosts = sourceEntity.InternalPersonalActualCumulatedCosts;
                resultViewData.ExternalPersonalActualCumulatedCosts = sourceEntity.ExternalPersonalActualCumulatedCosts;

                // Project fields come from the revision's project and are skipped when it has
                // none.
                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectCurrencyUnit = sourceEntity.Project.CurrencyUnit;
                    resultViewData.ProjectDefaultActivityCalculationMode =
                        sourceEntity.Project.DefaultActivityCalculationMode;
                    resultViewData.ProjectDefaultActivitySchedulingKind =
                        sourceEntity.Project.DefaultActivitySchedulingKind;
                    resultViewData.ProjectDefaultWorkingTimePerDay = sourceEntity.Project.DefaultWorkingTimePerDay;
                    resultViewData.ProjectId = session.GetEntityId(sourceEntity.Project);
                    resultViewData.ProjectParentActivityProgressCalculation =
                        sourceEntity.Project.ParentActivityProgressCalculation;
                }


                var itemsOut_ActivityPorts = GetItems<ActivityPortRevision>(session,
                    sourceEntity.ActivityPorts, "ActivityPorts", filter);


                var itemsOut_InputControlFlows = GetItems<ControlFlowRevision>(session,
                    sourceEntity.InputControlFlows, "InputControlFlows", filter);


                var itemsOut_OutputControlFlows = GetItems<ControlFlowRevision>(session,
                    sourceEntity.OutputControlFlows, "OutputControlFlows", filter);


                var itemsOut_ChildActivityRealizePackageRships = GetItems<ActivityRealizePackageRshipRevision>(
                    session,
                    sourceEntity.ChildActivityRealizePackageRships, "ChildActivityRealizePackageRships", filter);


                var itemsOut_ActivityCosts = GetItems<ActivityCostRevision>(session,
                    sourceEntity.ActivityCosts, "ActivityCosts", filter);


                var itemsOut_Budgets = GetItems<ActivityBudgetRevision>(session, sourceEntity.Budgets, "Budgets",
                    filter);


                // The revision sub-views are queried without an entityType argument, unlike the
                // live path.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session,
                    sourceEntity, depth, filter);


                resultViewData.ActivityPorts =
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogActivityPortViewData>(session,
                        itemsOut_ActivityPorts, depth, filter, grandchildcounts);


                resultViewData.ChildActivityRealizeReqRships =
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityRealizeReqRshipViewData>(session,
                        itemsOut_ChildActivityRealizeReqRships, depth, filter, grandchildcounts);


                resultViewData.InputControlFlows =
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogInputControlFlowViewData>(session,
                        itemsOut_InputControlFlows, depth, filter, grandchildcounts);


                resultViewData.OutputControlFlows =
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityDialogOutputControlFlowViewData>(session,
                        itemsOut_OutputControlFlows, depth, filter, grandchildcounts);


                // Backlogs come from the revision's package-realization relationships.
                resultViewData.ActivityBacklogs =
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityBacklogViewData>(session,
                        itemsOut_ChildActivityRealizePackageRships, depth, filter, grandchildcounts);


                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>(session,
                    sourceEntity, depth, filter);


                resultViewData.ActivityCosts = ViewDataServiceFactory.QueryViewDataCollection<ActivityCostViewData>(
                    session,
                    itemsOut_ActivityCosts, depth, filter, grandchildcounts);


                resultViewData.Budgets = ViewDataServiceFactory.QueryViewDataCollection<ActivityBudgetViewData>(session,
                    itemsOut_Budgets, depth, filter, grandchildcounts);


                // Cost categories are those of the revision's project gathered at the start of the
                // method.
                resultViewData.CostCategories =
                    ViewDataServiceFactory.QueryViewDataCollection<CostCategoryViewData>(session,
                        itemsOut_CostCategories, depth, filter, grandchildcounts);


                resultViewData.ActivityDialogActivityResourcesView = ViewDataServiceFactory.QueryViewData<ActivityDialogActivityResourcesViewData>(session,
                    sourceEntity, depth, filter);


                // Lazy collection as in the live path; extensionChildrenCounts is non-null only at
                // depth 0.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(
                        session,
                        itemsOut_AdditionalChildren,
                        depth,
                        filter,
                        grandchildcounts,
                        extensionChildrenCounts);
            }
        }
    }
}
