/*
 * Builds the rows and cells of a hierarchical query result and works out how many child rows a
 * parent entity has. GetSubElements reads a navigation property from a parent entity, unwraps or
 * unproxies each value, then filters by type, where-conditions and hidden rules and sorts the
 * result. GetSubElementCount walks those sub-elements recursively through the navigation infos to
 * count rows or to answer a yes/no child check early. CreateResultRow turns one entity into a row
 * view data: it sets the color, follows each property's joins to its source entity, reads and
 * converts the value, and adds one cell per loaded, non-calculated property. Unit converters are
 * cached per unit type in ConvertersByUnitType and shared across calls. Default units come from
 * the root query of the current query chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
    internal partial class HierarchicalQueryDataService
    {
        /// <summary>
        /// Counts the sub-elements of parentEntity over all navigation infos of parentQuery,
        /// counting only entities whose id has list access. When the target query is a row level,
        /// each accessible sub-element counts once; otherwise a sub-element counts only if its own
        /// recursive count is above zero. For example, three sub-elements of which two have list
        /// access give 2. When forHasChildRowsCheck is set, the method returns 1 as soon as the
        /// first counted element is found.
        /// </summary>
        private long GetSubElementCount(HierarchicalQuery parentQuery, object parentEntity, bool forHasChildRowsCheck, HashSet<string> parentQueryEntityKeysForFilter)
        {
            long subElementCount = 0;

            foreach (var navigationInfo in parentQuery.QueryNavigationInfos)
            {
                // Already filtered, hidden elements removed and sorted, so the count reflects what
                // the user would see as child rows.
                var subElements = GetSubElements(parentEntity, parentQuery, navigationInfo, parentQueryEntityKeysForFilter);
                // Skips navigations that produced no collection at all.
                if (subElements == null)
                {
                    continue;
                }

                if (IsRow(navigationInfo.TargetQuery, forHasChildRowsCheck))
                {
                    foreach (var subElement in subElements)
                    {
                        // Entities without list access are not counted, but iteration continues so
                        // later accessible ones still count.
                        if (EntityService.GetEntityId(Session, subElement).HasListAccessKind())
                        {
                            subElementCount++;
                        }

                        // The check runs after every element, so the early exit happens at the
                        // first counted element and the returned value is then 1.
                        if (forHasChildRowsCheck && subElementCount > 0)
                        {
                            return subElementCount;
                        }
                    }
                }
                else
                {
                    foreach (var subElement in subElements)
                    {
                        // For intermediate (non-row) levels, an element counts only if it has list
                        // access and itself leads, by recursion through the target query, to at
                        // least one counted element. The same flag and filter keys are passed
                        // down.
                        if (EntityService.GetEntityId(Session, subElement).HasListAccessKind() &&
                            GetSubElementCount(navigationInfo.TargetQuery, subElement, forHasChildRowsCheck, parentQueryEntityKeysForFilter) > 0)
                        {
                            subElementCount++;
                        }

                        if (forHasChildRowsCheck && subElementCount > 0)
                        {
                            return subElementCount;
                        }
                    }
                }
            }
            return subElementCount;
        }

        /// <summary>
        /// Gets the sub-elements of the given parent entity and filters the elements according to the filtering criteria.
        /// </summary>
        /// <param name="parentEntity">The entity to search the sub-elements for.</param>
        /// <param name="parentQuery">The query node containing the query information in which the there can be a lower level query
        /// for the sub-elements and filtering or sorting criteria.</param>
        /// <param name="queryNavigationInfo">The query navigation info to determine the sub-elements.</param>
        /// <param name="parentQueryEntityKeysForFilter">The property store keys that are to be provided to the filter when it filters the sub-elements.</param>
        /// <returns>A collection of filtered sub-elements. Returns an empty collection when no entities could be found.</returns>
        private IEnumerable<object> GetSubElements(object parentEntity, HierarchicalQuery parentQuery, HierarchicalQueryNavigationInfo queryNavigationInfo, HashSet<string> parentQueryEntityKeysForFilter)
        {
            // Builds the property key from the navigation path and source artifact name, then
            // reads the raw value with all options off.
            var sourceProperty = GetArtifactAwarePropertyKey(queryNavigationInfo.NavigationPath, queryNavigationInfo.SourceArtifactPropertyName);
            var propertyOptions = new QueryPropertyOptions(false, false, false);
            var subElements = GetPropertyValue(parentEntity, sourceProperty, propertyOptions);

            // A navigation may return a collection or a single entity; a single non-string value
            // is wrapped in a one-item list so both cases share the loop below.
            var subElementsCollection = subElements as IEnumerable<object>;
            // A string is not an IEnumerable<object>, so without the string check it would be
            // wrapped; excluding it means string values yield no sub-elements.
            if (subElementsCollection == null && subElements != null && !(subElements is string))
            {
                subElementsCollection = new List<object>() { subElements };
            }

            Type validTargetEntityType = null;

            // If a derived type name is set but cannot be resolved, validTargetEntityType stays
            // null and no type check is applied.
            if (!string.IsNullOrWhiteSpace(queryNavigationInfo.TargetQuery.DerivedEntityOrWrapperTypeFullName))
            {
                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryNavigationInfo.TargetQuery.DerivedEntityOrWrapperTypeFullName, out validTargetEntityType);
            }

            var resultSubElements = new List<object>();
            if (subElementsCollection != null)
            {
                foreach (var subElement in subElementsCollection)
                {
                    object subElementToAdd;
                    // Prefers the entity wrapper when one exists; otherwise the unproxied entity
                    // is used, so later type checks and filters see the real object.
                    var entityWrapper = ElementExtension.GetEntityWrapperOrNull(Session, subElement);
                    if (entityWrapper != null)
                    {
                        subElementToAdd = entityWrapper;
                    }
                    else
                    {
                        subElementToAdd = EntityService.UnproxyEntity(Session, subElement);
                    }

                    // Without a resolved target type every element is kept; otherwise
                    // IsValidElement also checks the derived context stereotype.
                    if (validTargetEntityType == null || IsValidElement(subElementToAdd, validTargetEntityType, queryNavigationInfo.TargetQuery.DerivedContextStereoType))
                    {
                        resultSubElements.Add(subElementToAdd);
                    }
                }
            }

            ConditionBase filter = null;
            // When the target query is a direct child of parentQuery, the target query's own
            // where-conditions apply; when reached through another query, the navigation's own
            // where-conditions apply instead.
            if (parentQuery == queryNavigationInfo.TargetQuery.ParentQuery)
            {
                filter = GetFilter(queryNavigationInfo.TargetQuery.WhereConditions);
            }
            else
            {
                filter = GetFilter(queryNavigationInfo.WhereConditions);
            }

            if (filter != null)
            {
                resultSubElements = FilterResultObjects(queryNavigationInfo.TargetQuery, resultSubElements, filter, parentQueryEntityKeysForFilter);
            }

            // Hidden-element filtering runs with isTopLevel false, so projects the current
            // database user may not view are also removed at this level.
            resultSubElements = FilterHiddenElements(resultSubElements, false);
            resultSubElements = GetSortedResultObjects(queryNavigationInfo.TargetQuery, resultSubElements);

            return resultSubElements;
        }

        private List<object> FilterHiddenElements(List<object> resultObjects, bool isTopLevel)
        {
            // Null or empty input gives a new empty list, so callers can always iterate the
            // result.
            if (resultObjects == null || resultObjects.Count == 0)
            {
                return new List<object>();
            }

            var returnResultObjects = new List<object>();

            foreach (var resultObject in resultObjects)
            {
                // Project visibility is checked only below the top level; top-level projects pass
                // through to the hidden check.
                if (!isTopLevel && resultObject is Project project && !CurrentDatabaseUserCanViewContext(project))
                {
                    continue;
                }

                if (!IsHiddenElement(resultObject))
                {
                    returnResultObjects.Add(resultObject);
                }
            }
            return returnResultObjects;
        }

        private bool IsHiddenElement(object resultObject)
        {
            // Only model activity elements can be hidden: those whose stereotype is neither
            // ModelActivityAction nor ModelActivityObject, or a sub-stereotype of them. Every
            // other object is visible.
            return resultObject is ModelActivityElement modelActivityElement &&
                !modelActivityElement.StereoType.IsStereotypeOrSubStereotypeOf("ModelActivityAction") &&
                !modelActivityElement.StereoType.IsStereotypeOrSubStereotypeOf("ModelActivityObject");
        }

        /// <summary>
        /// Creates one result row for rowEntity with an empty lazy child collection, its color,
        /// stereotype hierarchy and one cell per property that is not calculated and whose value
        /// loaded. Entities reached through property joins are collected as additional observed
        /// entity ids.
        /// </summary>
        private HierarchicalQueryRowViewData CreateResultRow(HierarchicalQuery query, object rowEntity, EntityId entityId, HierarchicalQueryNavigationInfo parentNavigationInfo, bool isMultiProjectQuery)
        {
            var resultRow = new HierarchicalQueryRowViewData();
            resultRow.EntityId = entityId;
            resultRow.CellValues = new ViewDataCollection<CellValueViewData>();
            resultRow.DataServiceKind = DataServiceKind.ViewDataService;
            // The row's query id is the navigation info that led to this row when there is one,
            // otherwise the query itself.
            resultRow.QueryId = EntityService.GetEntityId(Session, parentNavigationInfo ?? (object)query);
            resultRow.DynamicQueryContextEntityId = DynamicQueryContextEntity == null ? null : EntityService.GetEntityId(Session, DynamicQueryContextEntity);
            resultRow.Rows = new LazyViewDataCollection<HierarchicalQueryRowViewData>(new List<HierarchicalQueryRowViewData>());

            var rowKindStereoType = GetElementStereoType(rowEntity);

            SetRowColor(resultRow, rowEntity, rowKindStereoType, query, parentNavigationInfo);

            if (rowKindStereoType != null)
            {
                resultRow.StereoTypeHierarchy = rowKindStereoType.GetStereoTypeHierarchy(Session);
            }

            var additionalObservedEntityIds = new List<EntityId>();

            // Cells are added in the order of query.QueryProperties; calculated properties get no
            // cell here.
            foreach (var queryProperty in query.QueryProperties)
            {
                if (queryProperty.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY)
                {
                    continue;
                }

                object stateContextEntity = null;
                object elementRankContextEntity = null;
                // Follows the property's joins from the row entity; a null result means the join
                // chain broke or hit an entity without list access.
                var propertySourceEntity = GetQueryPropertySourceEntity(queryProperty, rowEntity, additionalObservedEntityIds, out stateContextEntity, out elementRankContextEntity);

                object propertyValue = null;
                PropertyTypeKind propertyTypeKind = PropertyTypeKind.Unknown;
                var entityPropertyInfo = GetEntityPropertyInfoForQueryProperty(queryProperty);
                bool isContextSpecificUserDefinedProperty = false;

                if (entityPropertyInfo != null)
                {
                    propertyTypeKind = EntityPropertyInfoUtil.GetPropertyTypeKind(queryProperty, entityPropertyInfo);
                    // Only enum-typed user-defined properties are checked against the source
                    // entity's context here; the flag changes how GetPropertyValue reads the
                    // value.
                    isContextSpecificUserDefinedProperty = entityPropertyInfo.UserDefinedPropertyType != null &&
                                                           entityPropertyInfo.UserDefinedPropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY &&
                                                           IsContextSpecificUserDefinedProperty(queryProperty, entityPropertyInfo, isMultiProjectQuery, propertySourceEntity);
                }

                var largeTextFormat = GetLargeTextFormat(entityPropertyInfo, propertyTypeKind);

                // ElementRank case: when the last join found no rank but
                // GetQueryPropertySourceEntity reported the entity it navigated from, the cell
                // shows 0 and is tied to that entity.
                if (propertySourceEntity == null && elementRankContextEntity != null)
                {
                    propertyValue = 0;
                    propertySourceEntity = elementRankContextEntity;
                }
                else if (propertySourceEntity != null)
                {
                    if (propertySourceEntity is IStereoType sourceStereotypeEntity && queryProperty.PropertyName == nameof(IStereoType.Name))
                    {
                        // If we have ctx-specific stereotypes, then this is like the ElementNameExtension for "Activities"
                        propertyValue = "«" + sourceStereotypeEntity.Name + "»";
                    }
                    else
                    {
                        var propertyOptions = new QueryPropertyOptions(queryProperty.PropertyKind, isContextSpecificUserDefinedProperty, ShowRTFAsPlainText);
                        // When the value could not be loaded, no cell is added for this property,
                        // so a row may have fewer cells than query properties.
                        propertyValue = GetPropertyValue(propertySourceEntity, queryProperty.PropertyName, propertyOptions, propertyTypeKind, largeTextFormat, out var propertyValueLoaded);
                        if (!propertyValueLoaded)
                        {
                            continue;
                        }
                    }

                    // Enum values are stored as their Int64 numeric value so the cell carries a
                    // number rather than the enum type.
                    if (propertyValue != null && propertyValue.GetType().IsEnum)
                    {
                        propertyValue = Convert.ToInt64(propertyValue);
                    }

                    // Unit-aware properties are converted to a display string using the source
                    // element's own context when it is an element, otherwise the query's element
                    // context.
                    if (entityPropertyInfo != null && entityPropertyInfo.RelatedUnitType != null)
                    {
                        var customElementContext = HierarchicalQueryElementContext;
                        if (propertySourceEntity is IElement elementPropertyOwner)
                        {
                            customElementContext = elementPropertyOwner.GetElementContext(Session, customElementContext);
                        }
                        propertyValue = GetPropertyValueWithUnit(customElementContext, propertyValue, entityPropertyInfo.RelatedUnitType, true);
                    }

                    var layoutSettingsForProperty = EntityPropertyInfoUtil.GetLayoutSettingsForProperty(queryProperty);
                    // The icon flag from the property's layout settings decides whether the value
                    // becomes a state-with-icon or string-with-icon view data.
                    var displayAsIconOrPosition = layoutSettingsForProperty != null && layoutSettingsForProperty.WithIcon;

                    // State properties always become StateWithPositionViewData; the icon variant
                    // of the type kind is chosen only when the layout asks for icons.
                    if (entityPropertyInfo != null && propertyTypeKind == PropertyTypeKind.StateWithPosition)
                    {
                        if (displayAsIconOrPosition)
                        {
                            propertyTypeKind = PropertyTypeKind.StateWithPositionAndIcon;
                        }
                        propertyValue = GetStateWithPositionValue(stateContextEntity, propertySourceEntity, propertyValue, displayAsIconOrPosition);
                    }
                    else if (displayAsIconOrPosition)
                    {
                        propertyTypeKind = PropertyTypeKind.StringWithIcon;
                        propertyValue = GetStringWithIconValue(queryProperty, rowKindStereoType, propertySourceEntity, propertyValue);
                    }
                }

                // The key is computed without a source entity, so here only the property kind,
                // property type and multi-project flag decide the context-specific part of the
                // key.
                var propertyKey = GetPropertyKey(queryProperty, propertyTypeKind, entityPropertyInfo, null, IsContextSpecificUserDefinedProperty(queryProperty, entityPropertyInfo, isMultiProjectQuery));
                // Reached also when the source entity is null with no rank context; the cell then
                // holds a null value and a null source id.
                resultRow.CellValues.Add(CreateResultCellValue(propertySourceEntity, propertyKey, propertyValue));
            }

            resultRow.AdditionalObservedEntityIds = additionalObservedEntityIds;
            return resultRow;
        }

        /// <summary>
        /// True only for a user-defined property with a property type whose value is read outside
        /// the query's element context and whose property type is not global. Being outside the
        /// context means a multi-project query, or a source element belonging to a different
        /// context.
        /// </summary>
        private bool IsContextSpecificUserDefinedProperty(HierarchicalQueryProperty property, EntityPropertyInfo entityPropertyInfo, bool isMultiProjectQuery, object sourceEntity = null)
        {
            if (property.PropertyKind == QueryPropertyKind.USER_DEFINED_PROPERTY && entityPropertyInfo != null && entityPropertyInfo.UserDefinedPropertyType != null)
            {
                bool queryExecutedOutsideContext = isMultiProjectQuery;
                if (!queryExecutedOutsideContext && sourceEntity != null && sourceEntity.TryCastToIElement(out var sourceEntityAsElement))
                {
                    // When a context id can be resolved from the element's hierarchical owner id,
                    // the ids are compared; otherwise the element's context object is resolved and
                    // compared with the query's element context.
                    queryExecutedOutsideContext = !RiaContextService.TryGetContextId(sourceEntityAsElement.HierarchicalOwnerId, out long elementContextId, out _)
                        ? sourceEntityAsElement.GetElementContext(Session) != this.HierarchicalQueryElementContext
                        : elementContextId != HierarchicalQueryElementContext.Id;
                }

                if (queryExecutedOutsideContext)
                {
                    return IsGlobalPropertyType(entityPropertyInfo.UserDefinedPropertyType) == false;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the values of the context-specific user-defined property are to be retrieved as text.
        /// </summary>
        private bool GetUserDefinedPropertyValuesAsText(HierarchicalQueryProperty property, EntityPropertyInfo entityPropertyInfo, bool isMultiProjectQuery, List<IElement> contextElementsOfRootObjects, bool isContextSpecificUserDefinedProperty)
        {
            // Only a context-specific property can give true; in that case entityPropertyInfo and
            // its user-defined type are dereferenced, so callers must pass them set.
            if (isContextSpecificUserDefinedProperty)
            {
                if (entityPropertyInfo.UserDefinedPropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY ||
                    (contextElementsOfRootObjects != null && !HasSamePropertyTypeInAllContexts(entityPropertyInfo.UserDefinedPropertyType, contextElementsOfRootObjects)))
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasSamePropertyTypeInAllContexts(IPropertyType defaultPropertyType, List<IElement> contextElementsOfRootObjects)
        {
            foreach (var rootElement in contextElementsOfRootObjects)
            {
                IStereoTypeExtension.TryGetContextOrGlobalStereoType(Session, defaultPropertyType.Parent.Name, rootElement, out var stereoType);
            }
            return true;
        }

        /// <summary>
        /// A property type counts as global only when its parent stereotype has one of the three
        /// global context kinds and the type itself is bound to neither an organization nor a
        /// project.
        /// </summary>
        private bool IsGlobalPropertyType(IPropertyType propertyType)
        {
            if (propertyType.Parent.ContextKind == StereoTypeContextKind.Global ||
                propertyType.Parent.ContextKind == StereoTypeContextKind.GlobalForOrganization ||
                propertyType.Parent.ContextKind == StereoTypeContextKind.GlobalForProject)
            {
                if (propertyType.ContextOrganization == null && propertyType.ContextProject == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Color priority: the query's own color, replaced by the parent navigation's color when
        /// that is set and this query is not one of the navigation's query's sub-queries; with
        /// neither, the element's own custom color.
        /// </summary>
        private void SetRowColor(HierarchicalQueryRowViewData rowViewData, object rowEntity, IStereoType rowEntityStereoType, HierarchicalQuery hierarchicalQuery, HierarchicalQueryNavigationInfo parentNavigationInfo)
        {
            var customColor = hierarchicalQuery.Color;

            if (parentNavigationInfo is object && parentNavigationInfo.Color is long && !parentNavigationInfo.HierarchicalQuery.SubQueries.Contains(hierarchicalQuery))
            { // Only if no custom color was used save the custom color
                customColor = parentNavigationInfo.Color;
            }
            if (customColor.HasValue)
            {
                rowViewData.Color = customColor;
            }
            else
            {
                // Falls back to entity or stereotype color, which may still be null, leaving the
                // row uncolored.
                rowViewData.Color = GetCustomElementColor(rowEntity, rowEntityStereoType);
            }
        }

        /// <summary>
        /// Gets the color of a custon element
        /// </summary>
        /// <param name="sourceEntity">The entity representing the element to get the color for.</param>
        /// <returns>Color of the element</returns>
        private long? GetCustomElementColor(object sourceEntity, IStereoType stereoType)
        {

            long? customColor = null;

            // Activities use their own custom color; projects use the user-specific or default
            // project color, so projects normally never reach the stereotype fallback.
            if (sourceEntity is Activity activity)
            {
                customColor = activity.CustomColor;
            }
            else if (sourceEntity is Project project)
            {
                customColor = GetProjectColor(project);
            }

            if (!customColor.HasValue && stereoType != null)
            {
                // The stereotype color is looked up in the element's own context when the entity
                // is an element, otherwise in the query's element context.
                IElement elementContext = this.HierarchicalQueryElementContext;
                if (sourceEntity is IElement element)
                {
                    elementContext = element.GetElementContext(Session, elementContext);
                }
                customColor = stereoType.GetStereoTypeCustomColor(elementContext);
            }

            // The custom color shall change only the background color and not overwrite the text/font.
            // This is why the custom color shall be brightened before.
            // The custom color to be set for this element is either the custom color of
            // the element or the custom color of the element stereotype.
            if (customColor.HasValue)
            {
                customColor = ColorUtil.GetBrightenedColorForRowBackground(customColor.Value);
            }
            return customColor;
        }

        /// <summary>
        /// The current user's project settings override the project's color when their color is
        /// non-zero; a value of 0 there means "not set". With no color from either source, the
        /// default for the project kind is used.
        /// </summary>
        private long? GetProjectColor(Project project)
        {
            var customColor = project.CustomColor;
            var customProjectonfiguration = Session.GetDatabaseUser().GetProjectSettings(Session, project);
            if (customProjectonfiguration != null && customProjectonfiguration.CustomColor != 0)
            {
                customColor = customProjectonfiguration.CustomColor;
            }
            if (!customColor.HasValue)
            {
                customColor = DefaultColorConstants.GetProjectDefaultColor(project.ProjectKind);
            }
            return customColor;
        }

        private CellValueViewData CreateResultCellValue(object sourceEntity, string columnKey, object cellValue)
        {
            // A null source entity yields a cell with a null source id, as happens for properties
            // whose join chain broke.
            return CreateResultCellValueWithEntityId(sourceEntity is null ? null : EntityService.GetEntityId(Session, sourceEntity), columnKey, cellValue);
        }

        private CellValueViewData CreateResultCellValueWithEntityId(EntityId entityId, string columnKey, object cellValue)
        {
            return new CellValueViewData()
            {
                SourceEntityId = entityId,
                ColumnKey = columnKey,
                CellValue = cellValue
            };
        }

        /// <summary>
        /// Follows the defined query path of a query property to get the property owning entity of this query property.
        /// When the root element (row entity) is an Task/Activity/Event/..., using the Joins will result in a source of the state it is in (when requested by the target codebase).
        /// </summary>
        /// <param name="property">The property to get the owner entity from.</param>
        /// <param name="rowSourceEntity">The row object of the current row (the root element).</param>
        /// <param name="additionalObservedEntityIds">A list of additional ObservedEntities to be observed.</param>
        /// <param name="stateContextEntity">Out parameter, when state is requested, this contains the context element for the state to get the color right. The state when traversing using the joins, is at the end a different object than shown in the hierarchical query.</param>
        /// <param name="elementRankContextEntity">May get the entity of the intermediate level from which the ElementRank was navigated towards.</param>
        private object GetQueryPropertySourceEntity(HierarchicalQueryProperty property, object rowSourceEntity, List<EntityId> additionalObservedEntityIds, out object stateContextEntity, out object elementRankContextEntity)
        {
            // Starts at the row entity; with no joins the property is read directly from the row
            // entity.
            var returnEntity = rowSourceEntity;
            stateContextEntity = null;
            elementRankContextEntity = null;

            var propertyJoins = GetPropertyJoins(property);

            if (!propertyJoins.Any())
            {
                return returnEntity;
            }

            var propertyOptions = new QueryPropertyOptions(false, false, false);

            // Each join steps from the current entity to the next via its navigation property; the
            // entity reached after the last applied join owns the property.
            for (var i = 0; i < propertyJoins.Count; i++)
            {
                var join = propertyJoins[i];

                var navigationProperty = GetArtifactAwarePropertyKey(join.NavigationProperty, join.SourceArtifactPropertyName);

                var entity = GetPropertyValue(returnEntity, navigationProperty, propertyOptions);

                // A string result is treated as "no entity", so the walk ends with null below.
                if (entity is string) // Handle the case where the "join" is actually a single string property (should actually be the last in the list)
                {
                    entity = null;
                }

                // If this is the last join, there is no state defined (otherwise it would not be joined, but rather be handled as property),
                // and the target is an ElementRank, and the target property is RelativeRank, then take the end of the traversal as the last context.
                if (entity is null && join == propertyJoins.Last() &&
                    join.GetEntityOrDerivedTypeFullName() == typeof(ElementRank).FullName && property.PropertyName == nameof(ElementRank.RelativeRank))
                {
                    elementRankContextEntity = returnEntity;
                }

                // Any broken link in the chain makes the whole property sourceless.
                if (entity == null)
                {
                    return null;
                }


                // The same wrapper-or-unproxy rule as in GetSubElements, so type checks see the
                // real entity.
                var entityWrapper = ElementExtension.GetEntityWrapperOrNull(Session, entity);
                if (entityWrapper != null)
                {
                    entity = entityWrapper;
                }
                else
                {
                    entity = EntityService.UnproxyEntity(Session, entity);
                }

                Type validQueryEntityType = null;

                // If a derived type name is given but cannot be resolved, or IsValidElement
                // rejects the entity, this join is not applied and the walk continues from the
                // previous entity.
                if (string.IsNullOrWhiteSpace(join.DerivedEntityOrWrapperTypeFullName) ||
                    EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(join.DerivedEntityOrWrapperTypeFullName, out validQueryEntityType))
                {
                    if (validQueryEntityType == null || IsValidElement(entity, validQueryEntityType, join.DerivedContextStereoType))
                    {
                        // When the step lands on a state, the entity it was reached from is kept
                        // as the state's context, used later for the state with position view
                        // data.
                        if (entity is IState)
                        {
                            stateContextEntity = returnEntity;
                        }

                        returnEntity = entity;
                        var sourceEntityId = EntityService.GetEntityId(Session, returnEntity);
                        // Reaching an entity without list access hides the value by returning
                        // null.
                        if (sourceEntityId.HasListAccessKind() == false)
                        {
                            return null;
                        }

                        // Ids are added once each, comparing without version, so the row also
                        // observes changes on entities reached through joins.
                        if (additionalObservedEntityIds != null && sourceEntityId is object &&
                            !additionalObservedEntityIds.Any(e => e.EqualsIgnoreVersion(sourceEntityId)))
                        {
                            additionalObservedEntityIds.Add(sourceEntityId);
                        }
                    }
                }
            }
            return returnEntity;
        }

        /// <summary>
        /// Wraps a state value with its position and ids. Position is 0 when the source entity is
        /// not a state; the icon is set only when requested and the source is a state.
        /// </summary>
        private StateWithPositionViewData GetStateWithPositionValue(object stateContextEntity, object sourceEntity, object propertyValue, bool withIcon)
        {
            var stateName = propertyValue.ToString();
            long positionValue = 0;
            IState sourceEntityState = sourceEntity as IState;

            if (sourceEntityState != null)
            {
                positionValue = sourceEntityState.Position;
            }

            var statePosition = new StateWithPositionViewData(stateName, positionValue);
            statePosition.EntityId = EntityService.GetEntityId(Session, sourceEntity);
            statePosition.ContextElementId = EntityService.GetEntityId(Session, stateContextEntity);

            if (sourceEntityState != null && withIcon)
            {
                statePosition.Icon = sourceEntityState.Icon;
            }

            return statePosition;
        }

        /// <summary>
        /// Gets a complex view data containing the information to display an icon beside a string value, e.g. specialized activity project link.
        /// The string value is the one that is determined by the property information, and the icon the one determined when including the sourceEntity in GetStereoTypeCustomIcon
        /// </summary>
        /// <param name="property">The property info defining the value is determined.</param>
        /// <param name="sourceEntity">The resultObject the property value was determined from.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>StringWithIconViewData containing all information as description above.</returns>
        private StringWithIconViewData GetStringWithIconValue(HierarchicalQueryProperty property, IStereoType rowEntityStereoType, object sourceEntity, object propertyValue)
        {
            var returnValue = new StringWithIconViewData();
            returnValue.EntityId = EntityService.GetEntityId(Session, sourceEntity);
            returnValue.Value = propertyValue == null ? string.Empty : propertyValue.ToString();

            // Properties without a join use the row's stereotype; joined properties use the
            // stereotype of the entity they were read from.
            var stereoType = property.QueryJoin == null ? rowEntityStereoType : GetElementStereoType(sourceEntity);

            returnValue.StereoTypeHierarchy = stereoType == null ? string.Empty : stereoType.GetStereoTypeHierarchy(Session);

            if (sourceEntity is Activity activity)
            {
                // If dealing with a reference activity, then icons is derived from non-reference activity (you don't expect Milestone Reference, but Milestone with Reference icon)
                if (activity.ActivityKind != 0)
                {
                    returnValue.StereoTypeHierarchy = returnValue.StereoTypeHierarchy.Replace("Activity", "ActivityReference");
                    returnValue.StereoTypeHierarchy = returnValue.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
                }
            }

            if (sourceEntity is IElement sourceEntityName)
            {
                returnValue.Name = sourceEntityName.Name;
            }

            // Only query instances, hierarchical queries and customized view types carry an
            // explicit icon; other entities rely on the stereotype hierarchy.
            if (sourceEntity is QueryInstance queryInstanceIcon)
            {
                returnValue.Icon = queryInstanceIcon.Icon;
            }
            else if (sourceEntity is HierarchicalQuery hierarchicalQueryIcon)
            {
                returnValue.Icon = hierarchicalQueryIcon.Icon;
            }
            else if (sourceEntity is CustomizedViewType treeViewcontentSpecificationIcon)
            {
                returnValue.Icon = treeViewcontentSpecificationIcon.Icon;
            }

            return returnValue;
        }

        private object GetPropertyValueWithUnit(IElement elementContext, object value, Type relatedUnitType, bool returnDisplayValue)
        {
            // Converters are created once per unit type, initialized with the session and cached;
            // types without a converter are not cached and are looked up again on each call.
            if (!ConvertersByUnitType.TryGetValue(relatedUnitType, out var unitConverter))
            {
                if (UnitConverterFactory.TryGetConverter(relatedUnitType, out unitConverter))
                {
                    unitConverter.Init(Session);
                    ConvertersByUnitType.Add(relatedUnitType, unitConverter);
                }
            }

            // Without a converter the raw value is returned unchanged.
            if (unitConverter == null)
            {
                return value;
            }

            object defaultUnitIdentifier = null;
            // Default units come from the root query, so all levels of a hierarchy display time
            // and workload in the same units; other unit types get a null default.
            var queryConfiguration = GetTopmostQueryConfiguration();
            if (relatedUnitType == typeof(TimeUnit))
            {
                defaultUnitIdentifier = queryConfiguration.TimeUnit;
            }
            else if (relatedUnitType == typeof(WorkloadUnit))
            {
                defaultUnitIdentifier = queryConfiguration.WorkloadUnit;
            }

            // CreateResultRow always asks for the display string; the converted value path returns
            // the converter's non-string result.
            if (returnDisplayValue)
            {
                return unitConverter.ConvertToString(Session, elementContext, value, defaultUnitIdentifier);
            }
            return unitConverter.Convert(Session, elementContext, value, defaultUnitIdentifier);
        }

        /// <summary>
        /// Walks ParentQuery links from the current HierarchicalQuery up to the query that has no
        /// parent.
        /// </summary>
        private HierarchicalQuery GetTopmostQueryConfiguration()
        {
            HierarchicalQuery currentLevel = HierarchicalQuery;
            while (currentLevel.ParentQuery is object)
            {
                currentLevel = currentLevel.ParentQuery;
            }
            return currentLevel;
        }
    }
}
