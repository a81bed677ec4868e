/*
 * Each class here is a view-data service that fills one dialog or view model from a domain entity
 * by overriding CopyFromEntity on EntityViewDataServiceBase, typed by the view data and the entity
 * it reads. Nested collections are produced by ViewDataServiceFactory, which receives the session,
 * a source list, the depth and the filter, so each child item is built by its own service. Owner
 * ids follow one rule throughout: the source's Owner when a source is given, otherwise the parent
 * entity. Services that also save override CopyToEntity to persist through session.SaveOrUpdate.
 * They override CreateEntity to attach a new entity to its parent, unwrapping IDomainEntityWrapper
 * parents by recursion.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Builds the four sections of the target-and-stereotype dialog, each through the factory with
    /// the same depth and filter; neither sourceEntity nor parentEntity is read.
    /// </summary>
    public class SelectTargetAndStereoTypeDialogDataService : EntityViewDataServiceBase<SelectTargetAndStereoTypeDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectTargetAndStereoTypeDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Each source list is created empty and nothing is added before its query, so the
            // factory is handed no entities; to show items in a section, fill the matching list
            // before that section's query call.
            IEnumerable<object> settingElementsList = new List<object>();

            // ----- Setting elements -----
            resultViewData.SettingElementViews = ViewDataServiceFactory.QueryViewDataCollection<SelectTargetDialogSettingElementViewData>(session, settingElementsList, depth, filter);

            // ----- Stereo Type Selection -----
            IEnumerable<IStereoType> stereoTypesList = new List<IStereoType>();

            resultViewData.StereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<StereoTypeViewData>(session, stereoTypesList, depth, filter);

            // ----- TargetReferences -----
            IEnumerable<object> referenceTargetsList = new List<object>();

            resultViewData.ReferenceTargetViews = ViewDataServiceFactory.QueryViewDataCollection<SelectTargetDialogReferenceTargetViewData>(session, referenceTargetsList, depth, filter);

            // ----- Variations -----
            IEnumerable<object> variationList = new List<object>();

            resultViewData.Variations = ViewDataServiceFactory.QueryViewDataCollection<SelectTargetDialogVariationViewData>(session, variationList, depth, filter);
        }
    }

    /// <summary>
    /// CopyFromEntity is empty, so the view data leaves this service exactly as it came in.
    /// </summary>
    public class SelectTargetAndStereoTypeSettingViewDataService : EntityViewDataServiceBase<SelectTargetAndStereoTypeSettingViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectTargetAndStereoTypeSettingViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }

    /// <summary>
    /// Maps a ViewGroup to its view data: name, position, stereotype details and owner id.
    /// </summary>
    public class CoreViewGroupViewDataService : EntityViewDataServiceBase<CoreViewGroupViewData, ViewGroup>
    {
        protected override void CopyFromEntity(RiaSession session, CoreViewGroupViewData resultViewData, object parentEntity, ViewGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Set the stereo type property (name and hierarchy)
            if (sourceEntity?.StereoType != null)
            {
                // The null-conditional check means a missing group or a group without stereotype
                // skips the hierarchy lookup instead of throwing; the hierarchy is resolved
                // through the session.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // When no group is given, only OwnerEntityId is set, taken from the parent entity;
            // with neither a group nor a parent, nothing is written at all.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.ElementPosition != null)
                {
                    // Position id and position number are copied together only when
                    // ElementPosition exists; otherwise both keep their defaults.
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    // Id and name are set next to the hierarchy above, under the same non-null
                    // stereotype condition.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    // A group without Owner leaves OwnerEntityId unset; the parent entity is not
                    // used as a fallback in this branch.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }

    /// <summary>
    /// Fills the element-group selection dialog from a Project: its root activities, view groups
    /// and packages, plus the owner id; it can also create and save projects.
    /// </summary>
    public class SelectElementGroupItemsDialogDataService : EntityViewDataServiceBase<SelectElementGroupItemsDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectElementGroupItemsDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            IEnumerable<Activity> rootActivities = new List<Activity>();

            if (sourceEntity != null)
            {
                // GetItems receives the raw collection, its property name and the filter; without
                // a project the empty default list stays in place.
                rootActivities = GetItems<Activity>(session, sourceEntity.RootActivities, nameof(sourceEntity.RootActivities), filter);
            }

            IEnumerable<ViewGroup> viewGroups = new List<ViewGroup>();

            if (sourceEntity != null)
            {
                viewGroups = GetItems<ViewGroup>(session, sourceEntity.ViewGroups, nameof(sourceEntity.ViewGroups), filter);
            }

            // Packages are held as entity and type pairs because they are loaded as extending
            // entities under the name "Packages" rather than from a typed property.
            IEnumerable<KeyValuePair<object, Type>> packages = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> extensionChildCounts = null;

            // ----- Packages -----
            if (sourceEntity != null && depth <= 0)
            {
                // At depth 0 or below, the "Packages" counts are read from childCounts and
                // childCounts is passed to the loader; at depth 1 or more the loader runs without
                // counts and extensionChildCounts stays null. For example, depth 0 takes this
                // branch, depth 2 the next.
                extensionChildCounts = childCounts.GetExtensionChildrenCounts("Packages");
                packages = ViewDataServiceFactory.LoadExtendingEntities<SelectElementGroupItemsDialogData>(session, "Packages", sourceEntity, filter, childCounts);
            }
            else if (sourceEntity != null)
            {
                packages = ViewDataServiceFactory.LoadExtendingEntities<SelectElementGroupItemsDialogData>(session, "Packages", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null; // ByDefault Grand child count calculation disabled for every childrenview apart from elementview
                // Only depth exactly 1 computes counts, keyed by the project's entity id; depth 0
                // or 2 passes null to all three queries below. The counting itself is done by the
                // CountGrandChildEntities override in this class.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                // All three collections use the full depth and the same grand-child counts; none
                // is built when there is no project.
                resultViewData.RootActivities = ViewDataServiceFactory.QueryViewDataCollection<CoreActivityViewData>(session, rootActivities, depth, filter, grandChildCounts);
                resultViewData.ViewGroups = ViewDataServiceFactory.QueryViewDataCollection<CoreViewGroupViewData>(session, viewGroups, depth, filter, grandChildCounts);
                // Packages go through the lazy variant and are typed as the base ViewData, and
                // only this query also receives extensionChildCounts.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, packages, depth, filter, grandChildCounts, extensionChildCounts);
            }

            if (sourceEntity != null)
            {
                // A project without Owner leaves OwnerEntityId unset; the parent fallback applies
                // only when no project is given.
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

        /// <summary>
        /// Returning true switches on grand-child counting for lazy loading in the base class,
        /// which then uses CountGrandChildEntities below.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Counting is delegated unchanged, with the entity id and the child information
            // supplied by the base class.
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectElementGroupItemsDialogData sourceViewData)
        {
            // No view-data field is copied back; the project is saved as it currently stands.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project newEntity = null;

            // An Organization parent becomes the project's ParentOrganization; an IElement parent
            // gets the project added to its owned elements; a wrapper is unwrapped and the same
            // checks run on its instance. Any other parent yields null.
            if (parentEntity is Organization parentLibraryUnit)
            {
                newEntity = new Project();
                newEntity.ParentOrganization = parentLibraryUnit;
            }
            else if (parentEntity is IElement)
            {
                IElement container = (IElement)parentEntity;
                newEntity = new Project();
                container.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion repeats the checks on the unwrapped instance, so a wrapper around
                // another wrapper is unwrapped again.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }

    public class SelectTargetDialogReferenceTargetViewDataService : EntityViewDataServiceBase<SelectTargetDialogReferenceTargetViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectTargetDialogReferenceTargetViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }

    /// <summary>
    /// Exposes an element's current state id, its owner and the state machine that the current
    /// state belongs to.
    /// </summary>
    public class CurrentElementStateWithStateMachineViewDataService : EntityViewDataServiceBase<CurrentElementStateWithStateMachineViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, CurrentElementStateWithStateMachineViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            IStateMachine stateMachine = null;
            if (sourceEntity != null && sourceEntity.CurrentState != null)
            {
                // The state machine comes only from the current state; with no element or no
                // current state it stays null and StateMachine is left unset below.
                stateMachine = sourceEntity.CurrentState.StateMachine;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null; //By Default Grand child count calculation disabled for every childrenview apart from elementview
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                if (sourceEntity.CurrentState != null)
                {
                    // Only the id of the current state is stored; CopyToEntity reads it back to
                    // restore the state.
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (stateMachine != null)
            {
                // The state machine is queried one level shallower: depth 2 gives 1, while depth 0
                // and 1 both give 0 because of the clamp.
                resultViewData.StateMachine = ViewDataServiceFactory.QueryViewData<AvailableStateMachineViewData>(session, stateMachine, childrenDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, CurrentElementStateWithStateMachineViewData sourceViewData)
        {
            // The current state is looked up by CurrentStateId and assigned before saving; it is
            // the only value written back from the view data.
            targetEntity.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement newEntity = null;

            // An IElement parent gets the new element added to its owned elements; a wrapper is
            // unwrapped and the check repeated; any other parent yields null.
            if (parentEntity is IElement)
            {
                IElement container = (IElement)parentEntity;
                newEntity = new IElement();
                container.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }

    public class StateGroupAssociatedProjectUserDataService : EntityViewDataServiceBase<StateGroupAssociatedProjectUserData, object>
    {
        protected override void CopyFromEntity(RiaSession session, StateGroupAssociatedProjectUserData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The soft cast means a source that is not a ProjectUser leaves the view data
            // unchanged.
            ProjectUser entity = sourceEntity as ProjectUser;

            if (entity != null)
            {
                // Only the ProjectUser is null-checked; its User and that user's DatabaseUser are
                // expected to be set.
                resultViewData.Name = entity.User.DatabaseUser.FullName;
                resultViewData.UserLogIn = entity.User.DatabaseUser.Login;
            }
        }
    }

    public class StateGroupAssociatedProjectGroupDataService : EntityViewDataServiceBase<StateGroupAssociatedProjectGroupData, object>
    {
        protected override void CopyFromEntity(RiaSession session, StateGroupAssociatedProjectGroupData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Name and the three id values are copied only for a ProjectGroup; other sources leave
            // the view data as it was.
            ProjectGroup entity = sourceEntity as ProjectGroup;
            if (entity != null)
            {
                resultViewData.Name = entity.Name;
                resultViewData.Uuid = entity.Uuid;
                resultViewData.Cuid = entity.Cuid;
                resultViewData.Ouid = entity.Ouid;
            }
        }
    }

    public class LoggedInUserViewDataService : EntityViewDataServiceBase<LoggedInUserViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, LoggedInUserViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // this service is intentionally left blank.
        }
    }

    public class SelectTargetDialogVariationViewDataService : EntityViewDataServiceBase<SelectTargetDialogVariationViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectTargetDialogVariationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // this service is intentionally left blank.
        }
    }

    public class EntityNameViewDataService : EntityViewDataServiceBase<EntityNameViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, EntityNameViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // this service is intentionally left blank.
        }
    }

    public class SelectEntityNamesDialogDataService : EntityViewDataServiceBase<SelectEntityNamesDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectEntityNamesDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            // The list is created empty, so EntityNames is queried with no source entities at the
            // unchanged depth.
            IEnumerable<object> entityNamesList = new List<object>();

            resultViewData.EntityNames = ViewDataServiceFactory.QueryViewDataCollection<EntityNameViewData>(session, entityNamesList, depth, filter);
        }
    }

    /// <summary>
    /// Fills an element's owner id and its StateNotifications collection; saving writes nothing
    /// back beyond the element itself.
    /// </summary>
    public class CurrentElementNotificationViewDataService : EntityViewDataServiceBase<CurrentElementNotificationViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, CurrentElementNotificationViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            IEnumerable<IState> notifications = new List<IState>();

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null; //By Default Grand child count calculation disabled for every childrenview apart from elementview
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // This query runs whether or not an element or parent was given, using the empty
            // notifications list and the full depth.
            resultViewData.StateNotifications = ViewDataServiceFactory.QueryViewDataCollection<StateNotificationViewData>(session, notifications, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, CurrentElementNotificationViewData sourceViewData)
        {
            // No view-data field is copied back; the element is saved as it currently stands.
            session.SaveOrUpdate(targetEntity);
        }

        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement newEntity = null;

            // Same rules as the other element services: an IElement parent owns the new element, a
            // wrapper is unwrapped and retried, and any other parent yields null.
            if (parentEntity is IElement)
            {
                IElement container = (IElement)parentEntity;
                newEntity = new IElement();
                container.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
