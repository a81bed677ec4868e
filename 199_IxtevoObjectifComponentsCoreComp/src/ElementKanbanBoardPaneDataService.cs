namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
    using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Defines the <see cref="ElementKanbanBoardPaneDataService" />
    /// </summary>
    public class ElementKanbanBoardPaneDataService : EntityViewDataServiceBase<ElementKanbanBoardPaneData, ElementKanbanBoard>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardPaneData resultViewData, object parentEntity, ElementKanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Settings are queried one level shallower than the board, and never below zero. For
            // example, depth 1 gives 0 and depth 0 also gives 0.
            int elementTileQueryDepth = Math.Max(0, depth - 1);
            IEnumerable<object> stateGroups = new List<object>();
            ElementKanbanBoardInstanceSettings selectedInstanceSetting = null;
            IEnumerable<IElement> ownedElements = new List<IElement>();

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                IStereoType stereoType = ElementKanbanBoardService.GetElementStereoTypeFromElementKanbanBoard(session, sourceEntity);
                // Without an element stereotype the view data stays nearly empty. Only the name is
                // set, and no state groups, elements or settings are filled.
                if (stereoType == null)
                {
                    return;
                }

                IStateMachine stateMachine = stereoType.GetContextStateMachine(session, session.GetProject());
                if (stateMachine == null)
                {
                    // A stereotype without a context state machine has no states to build columns
                    // from, so this is treated as an error and not an empty board.
                    throw new Exception("_MESSAGE_|ElementKanbanBoardPane_ElementStereoType_NoStateMachine");
                }

                // Stored state group XML wins over the defaults. An empty or null StateGroups
                // gives one column per state machine state.
                stateGroups = !string.IsNullOrEmpty(sourceEntity.StateGroups) ? GetDefinedStateGroups(session, sourceEntity, stateMachine) : GetDefaultStateGroups(session, stateMachine);

                // get the instance settings for the current user and the current element
                var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
                var currentUser = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
                if (currentUser != null)
                {
                    // Settings belong to one board per user. The first setting whose board id
                    // matches is used, and if none matches, null is returned and no ViewSettings
                    // are sent.
                    selectedInstanceSetting = currentUser.GetElementKanbanBoardInstanceSettings(session).FirstOrDefault(s => s.ElementKanbanBoardId == sourceEntity.Id.ToString());

                    // consider defaults: if only element tiles are used, ignore showing of only associated users, as there is no associated user, and the setting cannot be changed in the ui
                    if (selectedInstanceSetting != null && string.IsNullOrEmpty(sourceEntity.TileUsersPropertyName))
                    {
                        selectedInstanceSetting.OnlyShowAssociatedElements = false;
                    }
                }

                // retrieve all element stereotypes and sub types which should be used to filter the queried child elements by
                var allElementStereoTypeIds = stereoType.GetAllSubStereoTypes(session).Select(st => st.Id.ToString()).ToList();
                allElementStereoTypeIds.Add(stereoType.Id.ToString());

                // get all elements including all information needed to show the tiles on the board
                switch (sourceEntity.ContextElement?.StereoType.Name)
                {
                    case null:
                        break;
                    case "HierarchicalQuery":
                        ownedElements = GetOwnedElementsOfHierarchicalQuery(session, sourceEntity.ContextElement, allElementStereoTypeIds);
                        break;
                    case "QueryInstance":
                        ownedElements = GetOwnedElementsOfQueryInstance(session, sourceEntity.ContextElement, allElementStereoTypeIds);
                        break;
                    default:
                        ownedElements = GetOwnedElements(session, sourceEntity.ContextElement, allElementStereoTypeIds, sourceEntity.IsHierarchical);

                        // special handling for IReferenceOfElements, check if the stereotype is the sub type of a IReferenceOfElements type: if yes, get all owned referenced elements instead of the owned elements
                        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType.GetObjectifType(), out var stereoTypeType)
                            && IsReferenceOfElementAttribute.TryGetRelatedReferenceOfElementType(stereoTypeType, out var referenceOfElementType))
                        {
                            var ownedReferencedElements = GetOwnedReferencedElements(session, sourceEntity.ContextElement, allElementStereoTypeIds, referenceOfElementType.FullName, sourceEntity.IsHierarchical);
                            // Union already drops duplicates, so an element that is both owned and
                            // referenced shows up only once on the board.
                            ownedElements = ownedElements.Union(ownedReferencedElements).Distinct();
                        }

                        break;
                }
            }

            // The name set earlier is overwritten here with the instance name, so the value shown
            // is Instance.Name.
            if (sourceEntity != null)
            {
                // for the top level object set task counts
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = EntityService.GetEntityId(session, sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                }

                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.StateGroups = ViewDataServiceFactory.QueryViewDataCollection<ElementKanbanBoardPaneStateGroupViewData>(session, stateGroups, depth, filter);

            if (selectedInstanceSetting != null)
            {
                resultViewData.ViewSettings = ViewDataServiceFactory.QueryViewData<ElementKanbanBoardInstanceSettingViewData>(session, selectedInstanceSetting, elementTileQueryDepth, filter);
            }

            // Elements must be filled here, because AfterCopyFromEntity throws when Elements is
            // null.
            resultViewData.Elements = ViewDataServiceFactory.QueryViewDataCollection<ElementKanbanBoardPaneElementViewData>(session, ownedElements, depth, filter);
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, ElementKanbanBoard targetEntity, ElementKanbanBoardPaneData sourceViewData)
        {
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            var currentUser = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
            ElementKanbanBoardInstanceSettings instanceSetting = null;
            if (currentUser != null)
            {
                // get the instance settings for the current user and the current element
                instanceSetting = currentUser.GetElementKanbanBoardInstanceSettings(session).FirstOrDefault(s => s.ElementKanbanBoardId == targetEntity.Id.ToString());
            }

            // if there are no instance always create a new one (even if only instance setting were changed)
            if (instanceSetting == null)
            {
                instanceSetting = new ElementKanbanBoardInstanceSettings(session);
                instanceSetting.Name = string.Empty;
                instanceSetting.StereoType = session.GetGlobalStereoTypeByType(typeof(ElementKanbanBoardInstanceSettings));
                // currentUser may be null here, and then the new setting is created without a
                // user.
                instanceSetting.User = currentUser;
            }

            // ViewSettings from the client must not be null, because both values are read from it
            // with no check.
            instanceSetting.OnlyShowAssociatedElements = sourceViewData.ViewSettings.OnlyShowAssociatedElements;
            instanceSetting.SortingKind = sourceViewData.ViewSettings.SortingKind;

            session.SaveOrUpdate(instanceSetting);

            // The board's name is stored on its instance, which matches what CopyFromEntity reads
            // back.
            targetEntity.Instance.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc/>
        protected override void AfterCopyFromEntity(RiaSession session, ElementKanbanBoardPaneData resultViewData, object parentEntity, ElementKanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            SetInfoPropertiesValues(session, resultViewData, sourceEntity);
        }

        /// <inheritdoc/>
        protected override ElementKanbanBoard CreateEntity(RiaSession session, object parentEntity)
        {
            ElementKanbanBoard elementKanbanBoard = null;

            // A board in a package is owned by the package. A board under an element is made a
            // child of that element's instance.
            if (parentEntity is IPackage)
            {
                IPackage sourcePackage = (IPackage)parentEntity;
                elementKanbanBoard = new ElementKanbanBoard(session);
                elementKanbanBoard.Package = sourcePackage;
            }
            else if (parentEntity is IElement)
            {
                IElement sourceElement = (IElement)parentEntity;
                elementKanbanBoard = new ElementKanbanBoard(session);
                elementKanbanBoard.Instance.Parent = sourceElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                elementKanbanBoard = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return elementKanbanBoard;
        }

        private static IEnumerable<IElement> GetOwnedElementsOfHierarchicalQuery(RiaSession session, IElement sourceElement, List<string> allowedOwnedElementStereoTypeIds)
        {
            const string serviceName = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService";
            const string methodName = "QueryTopLevelEntityIds";

            // The query grid service is looked up by name and method at run time. Its result ids
            // are parsed as long, and only elements whose stereotype is in the allowed list are
            // kept.
            return (ModelServiceFactory.ExecuteCommand(session, serviceName, methodName, sourceElement, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as ResultViewData)
                .StringListResult
                .Select(id => EntityService.QueryEntity<IElement>(session, long.Parse(id)))
                .ToList()
                .Where(e => allowedOwnedElementStereoTypeIds.Contains(e.StereoType.Id.ToString()))
                .ToList();
        }

        private static IEnumerable<IElement> GetOwnedElementsOfQueryInstance(RiaSession session, IElement sourceElement, List<string> allowedOwnedElementStereoTypeIds)
        {
            const string serviceName = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";
            const string methodName = "QueryTopLevelEntityIds";

            // This follows the same path as the hierarchical query, but uses the flat query grid
            // service.
            return (ModelServiceFactory.ExecuteCommand(session, serviceName, methodName, sourceElement, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as ResultViewData)
                .StringListResult
                .Select(id => EntityService.QueryEntity<IElement>(session, long.Parse(id)))
                .ToList()
                .Where(e => allowedOwnedElementStereoTypeIds.Contains(e.StereoType.Id.ToString()))
                .ToList();
        }

        private static IEnumerable<IElement> GetOwnedElements(RiaSession session, IElement sourceElement, List<string> allowedOwnedElementStereoTypeIds, bool isHierarchical)
        {
            var ownedElements = new List<IElement>();

            // group the criteria in blocks of 1000 elements so that no sql server related problem occurs
            // as a result there must be as many requests as blocks exist (again not perfect solution because too much queries. Better solution would be to create this Query manually via HQl but because performance reasons
            // with this solution it is not possible to integrate ICanUseCombinationQueryStereoTypeFamilies, because this dependencies are not known at this point.
            var allowedOwnedElementStereoTypeIdsToWorkOn = allowedOwnedElementStereoTypeIds.ToList();

            var nhSession = session.GetNHibernateSession();
            // Without an NHibernate session no query can run, so the board shows no elements and
            // no exception is raised.
            if (nhSession == null)
            {
                return ownedElements;
            }

            while (allowedOwnedElementStereoTypeIdsToWorkOn.Count > 0)
            {
                // Ids are taken in blocks of at most 1000 per query. For example, 2500 ids give
                // three queries of 1000, 1000 and 500. An empty id list gives no query and an
                // empty result.
                var itemsInCurrentBlock = Math.Min(1000, allowedOwnedElementStereoTypeIdsToWorkOn.Count);
                var stereoTypeIdBlocksToQueryAtOnce = allowedOwnedElementStereoTypeIdsToWorkOn.GetRange(0, itemsInCurrentBlock);
                // The block is removed from the working copy so the loop ends once every id has
                // been queried. The working list is a copy, so the caller's list stays unchanged.
                allowedOwnedElementStereoTypeIdsToWorkOn.RemoveRange(0, itemsInCurrentBlock);

                ownedElements.AddRange(GetOwnedElements(nhSession, sourceElement, stereoTypeIdBlocksToQueryAtOnce, isHierarchical));
            }

            return ownedElements;
        }

        private static IEnumerable<IElement> GetOwnedReferencedElements(RiaSession session, IElement sourceElement, List<string> allowedOwnedElementStereoTypeIds, string subTypeName, bool isHierarchical)
        {
            var ownedElements = new List<IElement>();

            // group the criteria in blocks of 1000 elements so that no sql server related problem occurs
            // as a result there must be as many requests as blocks exist (again not perfect solution because too much queries. Better solution would be to create this Query manually via HQl but because performance reasons
            // with this solution it is not possible to integrate ICanUseCombinationQueryStereoTypeFamilies, because this dependencies are not known at this point.
            var allowedOwnedElementStereoTypeIdsToWorkOn = allowedOwnedElementStereoTypeIds.ToList();

            var nhSession = session.GetNHibernateSession();
            if (nhSession == null)
            {
                return ownedElements;
            }

            while (allowedOwnedElementStereoTypeIdsToWorkOn.Count > 0)
            {
                // The same 1000-id block split as in GetOwnedElements. For example, 1001 ids give
                // one query of 1000 and one of 1.
                var itemsInCurrentBlock = Math.Min(1000, allowedOwnedElementStereoTypeIdsToWorkOn.Count);
                var stereoTypeIdBlocksToQueryAtOnce = allowedOwnedElementStereoTypeIdsToWorkOn.GetRange(0, itemsInCurrentBlock);
                allowedOwnedElementStereoTypeIdsToWorkOn.RemoveRange(0, itemsInCurrentBlock);

                ownedElements.AddRange(GetOwnedReferencedElements(nhSession, sourceElement, stereoTypeIdBlocksToQueryAtOnce, subTypeName, isHierarchical));
            }

            return ownedElements;
        }

        private static IEnumerable<IElement> GetOwnedElements(ISession nhSession, IElement sourceElement, List<string> stereoTypeIdBlocksToQueryAtOnce, bool isHierarchical)
        {
            // Each call handles one block of at most 1000 stereotype ids, so the IN list is never
            // longer than that.
            var queryBlock = nhSession.CreateCriteria<IElement>()
                .Add(Restrictions.In("StereoType.Id", stereoTypeIdBlocksToQueryAtOnce));

            if (isHierarchical)
            {
                // This is a prefix match on the hierarchical owner id. It takes in every element
                // whose id starts with the context element's id, so it covers the whole subtree
                // and not only direct children.
                queryBlock = queryBlock.Add(Restrictions.Like("HierarchicalOwnerId", sourceElement.HierarchicalOwnerId + "%"));
            }
            else
            {
                queryBlock = queryBlock.Add(Restrictions.Like("Owner", sourceElement));
            }

            return queryBlock.List<IElement>().ToList();
        }

        private static IEnumerable<IElement> GetOwnedReferencedElements(ISession nhSession, IElement sourceElement, List<string> stereoTypeIdBlocksToQueryAtOnce, string subTypeName, bool isHierarchical)
        {
            var queryBlock = nhSession.CreateCriteria<IDomainDependency>()
                .CreateAlias("ServerElement", "se")
                .Add(Restrictions.Eq("SubtypeName", subTypeName))
                .Add(Restrictions.In("se.StereoType.Id", stereoTypeIdBlocksToQueryAtOnce));

            if (isHierarchical)
            {
                // This is a prefix match on the dependency's HierarchicalOwnerId, so it covers
                // dependencies anywhere below the context element.
                queryBlock = queryBlock.Add(Restrictions.Like("HierarchicalOwnerId", sourceElement.HierarchicalOwnerId + "%"));
            }
            else
            {
                queryBlock = queryBlock.Add(Restrictions.Like("Owner", sourceElement));
            }

            // The dependency rows are only used to reach the referenced server elements. The
            // caller combines these with the directly owned elements.
            return queryBlock.List<IDomainDependency>().Select(dd => dd.ServerElement).ToList();
        }

        /// <summary>
        /// Get the <see cref="ElementKanbanBoardStateGroup"/> from the xml in the targetEntity,
        /// if the state names of the state group doesn't exist anymore in the state machine it gets removed, because it is useless
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <param name="elementKanbanBoard">The <see cref="ElementKanbanBoard"/> instance</param>
        /// <param name="stateMachine">The <see cref="IStateMachine"/> instance</param>
        /// <returns>Returns a list of the <see cref="ElementKanbanBoardStateGroup"/> which are available</returns>
        private static IEnumerable<ElementKanbanBoardStateGroup> GetDefinedStateGroups(RiaSession session, ElementKanbanBoard elementKanbanBoard, IStateMachine stateMachine)
        {
            var elementKanbanBoardStateGroupList = ElementKanbanBoardStateGroup.FromXml(elementKanbanBoard.StateGroups);

            // Groups that name no state cannot map to any column, so they are dropped before their
            // target states are resolved.
            elementKanbanBoardStateGroupList.ElementKanbanBoardStateGroups.RemoveAll(s => s.StateNames.Any() == false);

            foreach (var elementKanbanBoardStateGroup in elementKanbanBoardStateGroupList.ElementKanbanBoardStateGroups)
            {
                var targetState = GetTargetStateOfStateGroup(stateMachine, elementKanbanBoardStateGroup);
                if (targetState == null)
                {
                    // If none of a group's state names exists in the state machine any more, the
                    // group is still returned but its TargetStateId is left as it was.
                    continue;
                }

                elementKanbanBoardStateGroup.TargetStateId = EntityService.GetEntityId(session, targetState);
            }

            return elementKanbanBoardStateGroupList.ElementKanbanBoardStateGroups;
        }

        /// <summary>
        /// Get the target state (the state with the smallest position value) of the state group
        /// </summary>
        /// <param name="stateMachine">The <see cref="IStateMachine"/> instance</param>
        /// <param name="targetStateGroup">The <see cref="ElementKanbanBoardStateGroup"/> and which the target state shoud be returned</param>
        /// <returns>Returns the target <see cref="IState"/></returns>
        private static IState GetTargetStateOfStateGroup(IStateMachine stateMachine, ElementKanbanBoardStateGroup targetStateGroup)
        {
            // The target state is the named state with the lowest Position. For example, for
            // states A with position 3 and B with position 1, the target is B.
            var states = stateMachine.States.ToList().Where(s => s is IState);

            return states?
                .Where(state => targetStateGroup.StateNames.Contains(state.Name))
                .OrderBy(s => (s as IState).Position)
                .FirstOrDefault() as IState;
        }

        /// <summary>
        /// Get the default used kanban board state groups from the into the session completion state machine
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <param name="stateMachine">The target state machine</param>
        /// <returns>Returns a list of the <see cref="ElementKanbanBoardStateGroup"/> which are available</returns>
        private static IEnumerable<ElementKanbanBoardStateGroup> GetDefaultStateGroups(RiaSession session, IStateMachine stateMachine)
        {
            var result = new List<ElementKanbanBoardStateGroup>();

            if (stateMachine == null || stateMachine.States == null || !stateMachine.States.Any())
            {
                return new List<ElementKanbanBoardStateGroup>(); // In case of an empty state machine return nothing
            }

            // State names are made unique by keeping the first state of each name. Columns are
            // ordered by Position, and equal positions are ordered by name.
            var states = stateMachine.States.OfType<IState>().GroupBy(s => s.Name).Select(s => s.First())
                .OrderBy(state => state.Position).ThenBy(state => state.Name);

            // iterate through the state machine states
            foreach (var state in states)
            {
                // Each default column holds exactly one state and has no group or user
                // restrictions.
                ElementKanbanBoardStateGroup elementKanbanBoardStateGroup = new ElementKanbanBoardStateGroup
                {
                    Name = state.Name,
                    Position = state.Position,
                    ProjectGroupIds = new List<string>(),
                    UserLogIns = new List<string>(),
                    TargetStateId = EntityService.GetEntityId(session, state),
                    StateNames = new List<string>
                    {
                        state.Name,
                    },
                };

                result.Add(elementKanbanBoardStateGroup);
            }

            return result;
        }

        /// <summary>
        /// Set the shortinfo and tooltip property value on the result viewdata (if these are defined)
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <param name="resultViewData">The <see cref="ElementKanbanBoardPaneData"/> which should be mapped to the sourceDomainEntity</param>
        /// <param name="sourceEntity">The <see cref="ElementKanbanBoard"/> (parent of the currently handled element) with the information about the shortinfo and tooltip property</param>
        private static void SetInfoPropertiesValues(RiaSession session, ElementKanbanBoardPaneData resultViewData, ElementKanbanBoard sourceEntity)
        {
            // Elements are filled in CopyFromEntity. A missing collection means the board data is
            // invalid.
            if (resultViewData.Elements == null)
            {
                throw new Exception("_MESSAGE_|ElementKanbanBoard_InValid");
            }

            var shortInfoPropertyInfo = new KanbanBoardPropertyInfo(sourceEntity.TileShortInfoPropertyName);
            // Only the tooltip asks for rich text values as plain text.
            var toolTipPropertyInfo = new KanbanBoardPropertyInfo(sourceEntity.TileToolTipPropertyName, true);
            var userInfoPropertyInfo = new KanbanBoardPropertyInfo(sourceEntity.TileUsersPropertyName);
            var resolvers = GetAvailablePropertyResolver(session);

            // set infoe property values
            foreach (var viewData in resultViewData.Elements.Items)
            {
                // get the element
                var element = EntityService.QueryEntity(session, viewData.EntityId);
                Type relatedUnitType;

                // set the shortinfo property value
                if (shortInfoPropertyInfo.IsDefined)
                {
                    var shortInfoPropertyValue = GetPropertyValue(session, element, shortInfoPropertyInfo, resolvers, out relatedUnitType);
                    viewData.TileShortInfoPropertyValue = Convert.ToString(shortInfoPropertyValue);
                    viewData.TileShortInfoPropertyRelatedUnitType = relatedUnitType?.Name;
                }

                // set the tooltip property value
                if (toolTipPropertyInfo.IsDefined)
                {
                    var toolTipPropertyValue = GetPropertyValue(session, element, toolTipPropertyInfo, resolvers, out relatedUnitType);
                    viewData.TileToolTipPropertyValue = Convert.ToString(toolTipPropertyValue);
                    viewData.TileToolTipPropertyRelatedUnitType = relatedUnitType?.Name;
                }

                // This value is the same for every element. It is set inside the loop, so it stays
                // false when the board has no elements.
                resultViewData.HasUserPropertyInfoSet = userInfoPropertyInfo.IsDefined;

                // set the user information
                if (userInfoPropertyInfo.IsDefined)
                {
                    viewData.ElementUsers.Items.AddRange(GetPropertyValueFromProjectUserProperty(session, element, userInfoPropertyInfo, resolvers));
                }
            }
        }

        /// <summary>
        /// Gets the value of the property of the given element defined by the properyInfo
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <param name="element">The element which property value should be set on the view data</param>
        /// <param name="propertyInfo">The <see cref="KanbanBoardPropertyInfo"/> with the path to the property</param>
        /// <param name="propertyResolvers">The available property resolvers</param>
        /// <param name="relatedUnitType">Sets the unit <see cref="Type"/> if the property is an IUnitResolver or if the property is of type <see cref="PropertyTypeType"/> Unit</param>
        /// <returns>Returns the property value as string</returns>
        private static object GetPropertyValue(RiaSession session, object element, KanbanBoardPropertyInfo propertyInfo, IPropertyResolver[] propertyResolvers, out Type relatedUnitType)
        {
            relatedUnitType = null;

            if (!propertyInfo.IsDefined)
            {
                return string.Empty;
            }

            var propertyValue = element;
            foreach (var propertyPartName in propertyInfo.PropertyNameParts)
            {
                // The first resolver in the order from GetAvailablePropertyResolver that accepts
                // the part is used, so that order decides priority.
                var propertyResolver = propertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(propertyValue, propertyPartName));

                if (propertyResolver == null)
                {
                    // element or property not available, always return empty string
                    return string.Empty;
                }

                // get the property value
                propertyValue = propertyResolver.GetPropertyValue(propertyValue, propertyPartName, propertyInfo.GetRtfValueAsPlainText, out relatedUnitType);
                if (propertyValue == null)
                {
                    return string.Empty;
                }

                // convert values
                if (relatedUnitType != null && UnitConverterFactory.TryGetConverter(relatedUnitType, out var unitConverter))
                {
                    unitConverter.Init(session);
                    return unitConverter.ConvertToString(session, propertyValue);
                }
            }

            var elementPrivate = element.CastToIElement();
            if (elementPrivate?.StereoType == null)
            {
                return propertyValue;
            }

            var propertyType = elementPrivate.StereoType.GetPropertyTypeByName(propertyInfo.PropertyName, session.GetContext());

            // For DateTimeOrLoV values, only the text before the first space is kept. For example,
            // "01.02.2024 10:00" becomes "01.02.2024".
            if (propertyType != null && propertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
            {
                propertyValue = propertyValue.ToString().Split(' ')[0];
            }

            if (propertyValue is DateTime dateTime)
            {
                // The TimeStamp value is converted from UTC to local time. StartDate and EndDate
                // show only the date, and other dates stay as they are.
                switch (propertyInfo.PropertyNameParts.Last())
                {
                    case nameof(IElement.TimeStamp):
                        return dateTime.ConvertUtcTimeToLocalTime();
                    case nameof(Activity.StartDate):
                    case nameof(Activity.EndDate):
                        return dateTime.Date.ToShortDateString();
                    default:
                        return dateTime;
                }
            }

            return propertyValue;
        }

        /// <summary>
        /// Get the property value as a collection of <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/> which are related to the defined property which must be a <see cref="ProjectUser"/>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        /// <param name="element">The element which contains the information</param>
        /// <param name="propertyInfo">The <see cref="KanbanBoardPropertyInfo"/> with the property definition</param>
        /// <param name="propertyResolvers">The <see cref="IPropertyResolver"/> used to resolve the property value</param>
        /// <returns>Returns a collection of the property value as <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/></returns>
        private static IEnumerable<ElementKanbanBoardPaneElementProjectUserViewData> GetPropertyValueFromProjectUserProperty(RiaSession session, object element, KanbanBoardPropertyInfo propertyInfo, IPropertyResolver[] propertyResolvers)
        {
            if (!propertyInfo.IsDefined)
            {
                // The caller checks IsDefined first. A null return here would make the AddRange
                // call fail.
                return null;
            }

            // if the property path only contains one part, the part must be defined on the element itself
            if (propertyInfo.PropertyNameParts.Length == 1)
            {
                return GetProjectUserPropertyValue(session, element, propertyInfo.PropertyNameParts[0], propertyResolvers);
            }

            // For a path of two or more parts, the first two parts joined by "|" form the key for
            // an artifact relationship. For example, "Rel.User" becomes "Rel|User". Any further
            // parts are ignored.
            var artifactPropertyKey = propertyInfo.PropertyNameParts[0] + "|" + propertyInfo.PropertyNameParts[1];
            var artifactRshpResolver = propertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(element, artifactPropertyKey));

            // the first property name part is an artifact rshp name, the second the property name of the related project user object
            if (artifactRshpResolver != null)
            {
                return GetProjectUserPropertyValueFromArtifactRshp(session, artifactRshpResolver, element, artifactPropertyKey);
            }

            return GetProjectUserValueFromRship(session, element, propertyInfo.PropertyNameParts, propertyResolvers);
        }

        /// <summary>
        /// Get the value of a defined project user property as a collection of <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        /// <param name="element">The <see cref="object"/> where the property is defined</param>
        /// <param name="projectUserPropertyName">The name of the project user property name</param>
        /// <param name="propertyResolvers">The <see cref="IPropertyResolver"/> which might be used to resolved the property</param>
        /// <returns>Returns a collection of the value as <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/></returns>
        private static IEnumerable<ElementKanbanBoardPaneElementProjectUserViewData> GetProjectUserPropertyValue(
            RiaSession session,
            object element,
            string projectUserPropertyName,
            IPropertyResolver[] propertyResolvers)
        {
            var result = new List<ElementKanbanBoardPaneElementProjectUserViewData>();

            // get the resolver which can handle the property
            var filterResolver = propertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(element, projectUserPropertyName));

            // if there is no resolver (is this possible? maybe only if no datasource is available for artifact rshps) return an empty result
            if (filterResolver == null)
            {
                return new List<ElementKanbanBoardPaneElementProjectUserViewData>();
            }

            if (!(filterResolver.GetPropertyValue(element, projectUserPropertyName) is ProjectUser projectUser))
            {
                return result;
            }

            result.Add(new ElementKanbanBoardPaneElementProjectUserViewData
            {
                FullName = projectUser.User.DatabaseUser.FullName,
                ProjectUserEntityId = EntityService.GetEntityId(session, projectUser.User),
                MemberProjectGroupUuids = projectUser.MemberOfGroup.Select(pgm => pgm.ProjectGroup.Uuid).ToList(),
                Login = projectUser.User.DatabaseUser.Login,
                Initials = projectUser.User.DatabaseUser.Initials,
            });

            return result;
        }

        /// <summary>
        /// Get the value of a project user property which is an artifact rship (many assocation) also as a collection of <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        /// <param name="propertyResolver">The <see cref="IPropertyResolver"/> which might be used to resolved the property</param>
        /// <param name="element">The <see cref="object"/> where the property is defined</param>
        /// <param name="artifactPropertyKey">The artifact rship property name which contains the </param>
        /// <returns>Returns a collection of the value as <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/></returns>
        private static IEnumerable<ElementKanbanBoardPaneElementProjectUserViewData> GetProjectUserPropertyValueFromArtifactRshp(
            RiaSession session,
            IPropertyResolver propertyResolver,
            object element,
            string artifactPropertyKey)
        {
            // resolver for artifacts with rshps is able to handle the property always return an IEnumerable<object>
            if (!(propertyResolver.GetPropertyValue(element, artifactPropertyKey) is IEnumerable<object> artifactPropertyValue))
            {
                return new List<ElementKanbanBoardPaneElementProjectUserViewData>();
            }

            var result = new List<ElementKanbanBoardPaneElementProjectUserViewData>();

            foreach (var entry in artifactPropertyValue)
            {
                if (!(entry is ArtifactRelationship artifactRship))
                {
                    continue;
                }

                // The project user can sit on either end of the artifact relationship. The client
                // end is checked first.
                var projectUserObject = (artifactRship.ArtifactRshipClient is ProjectUser)
                    ? artifactRship.ArtifactRshipClient as ProjectUser
                    : artifactRship.ArtifactRshipServer as ProjectUser;

                if (projectUserObject == null)
                {
                    continue;
                }

                result.Add(new ElementKanbanBoardPaneElementProjectUserViewData
                {
                    FullName = projectUserObject.User.DatabaseUser.FullName,
                    ProjectUserEntityId = EntityService.GetEntityId(session, projectUserObject.User),
                    MemberProjectGroupUuids = projectUserObject.MemberOfGroup.Select(pgm => pgm.ProjectGroup.Uuid).ToList(),
                    Login = projectUserObject.User.DatabaseUser.Login,
                    Initials = projectUserObject.User.DatabaseUser.Initials,
                });
            }

            return result;
        }

        /// <summary>
        /// Get the value of a project user property which is an relationship (not an artifact rship) but where the pre-condition is met that the relationship only has one match
        /// also as a collection of <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        /// <param name="element">The <see cref="object"/> where the property is defined</param>
        /// <param name="propertyNames">The full property path of the user info property</param>
        /// <param name="propertyResolvers">The <see cref="IPropertyResolver"/> which might be used to resolved the property</param>
        /// <returns>Returns a collection of the value as <see cref="ElementKanbanBoardPaneElementProjectUserViewData"/></returns>
        private static IEnumerable<ElementKanbanBoardPaneElementProjectUserViewData> GetProjectUserValueFromRship(RiaSession session, object element, string[] propertyNames, IPropertyResolver[] propertyResolvers)
        {
            var rshpName = propertyNames[0];
            var projectUserPropertyName = propertyNames[1];

            // try to get the resolver for the defined relationship
            var filterResolver = propertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(element, rshpName));

            // if there is no resolver (is this possible? maybe only if no datasource is available for artifact rshps) return an empty result
            if (filterResolver == null)
            {
                return new List<ElementKanbanBoardPaneElementProjectUserViewData>();
            }

            var result = new List<ElementKanbanBoardPaneElementProjectUserViewData>();

            // The resolver must return a list for the relationship name. A non-list value gives
            // null, and the foreach then throws.
            foreach (var rship in filterResolver.GetPropertyValue(element, rshpName) as IEnumerable<object>)
            {
                // The same resolver that resolved the relationship also reads the user property on
                // each relationship entry.
                var projectUser = filterResolver.GetPropertyValue(rship, projectUserPropertyName) as ProjectUser;
                if (projectUser == null)
                {
                    continue;
                }

                result.Add(new ElementKanbanBoardPaneElementProjectUserViewData
                {
                    FullName = projectUser.User.DatabaseUser.FullName,
                    ProjectUserEntityId = EntityService.GetEntityId(session, projectUser.User),
                    MemberProjectGroupUuids = projectUser.MemberOfGroup.Select(pgm => pgm.ProjectGroup.Uuid).ToList(),
                    Login = projectUser.User.DatabaseUser.Login,
                    Initials = projectUser.User.DatabaseUser.Initials,
                });
            }

            return result;
        }

        /// <summary>
        /// Get the available property resolver which may be used to resolve property values
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <returns>Returns a collection of instances of <see cref="IPropertyResolver"/></returns>
        private static IPropertyResolver[] GetAvailablePropertyResolver(RiaSession session)
        {
            return new IPropertyResolver[]
            {
                new ClassPropertyResolver(),
                new WrapperInstanceClassPropertyResolver(),
                new UserDefinedPropertyResolver(session),
                new ArtifactPropertyResolver(session),
            };
        }

        /// <summary>
        /// Defines the <see cref="KanbanBoardPropertyInfo" />
        /// </summary>
        private class KanbanBoardPropertyInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="KanbanBoardPropertyInfo"/> class.
            /// </summary>
            /// <param name="propertyName">Sets the <see cref="PropertyName"/></param>
            /// <param name="getRtfValueAsPlainText">Sets the <see cref="GetRtfValueAsPlainText"/></param>
            public KanbanBoardPropertyInfo(string propertyName, bool getRtfValueAsPlainText = false)
            {
                this.GetRtfValueAsPlainText = getRtfValueAsPlainText;
                this.PropertyName = propertyName;
                // An empty or null name gives no parts, which makes IsDefined false. A name with
                // dots is split into its path parts, for example "A.B" becomes ["A", "B"].
                this.PropertyNameParts = string.IsNullOrEmpty(propertyName) ? Array.Empty<string>() : propertyName.Split('.');
            }

            public bool GetRtfValueAsPlainText { get; }

            public string PropertyName { get; }

            public string[] PropertyNameParts { get; }

            /// <summary>
            /// Gets a value indicating whether whether the <see cref="PropertyName"/> and the <see cref="PropertyNameParts"/> are defined or not
            /// </summary>
            public bool IsDefined => this.PropertyNameParts.Length > 0;
        }
    }
}
