/*
 * Orders result lists, writes edited grid cells back to their entities, fills the grid's settings
 * and command and pattern items, and drops result elements that sit under pattern hierarchies.
 * Update loads the row entity and rejects deleted rows and activity references. UpdateRow then
 * walks every query property, finds the matching cell by column key, checks the cell's source
 * entity id, converts the value and writes it through the user-defined, calculated or plain
 * property path. After that the row is saved and an auto revision is scheduled for transaction
 * commit. FilterPatternElements collects the context owner ids of the root elements, fetches
 * pattern ids for them and removes every element whose owner id starts with one of those ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryServices
{
    internal partial class HierarchicalQueryDataService
    {
        #region Sorts

        /// <summary>
        /// A missing ElementPosition counts as position 0, and ties are broken by name, so
        /// positions null/B, 2/A, 1/C come out as B, C, A. Results are boxed to object so lists of
        /// different entity types share one return type.
        /// </summary>
        private List<object> SortResultTests(IEnumerable<ArtifactRelationship> resultTests)
        {
            return resultTests
                .OrderBy(t => t.ElementPosition?.Position ?? 0)
                .ThenBy(t => t.Name)
                .Cast<object>()
                .ToList();
        }

        private List<object> SortResultActivities(IEnumerable<Activity> resultActivities)
        {
            // OrderBy is a stable sort, so activities with equal Position keep their input order.
            return resultActivities.OrderBy(a => a.Position).Cast<object>().ToList();
        }

        /// <summary>
        /// Orders projects by the current database user's last access date, newest first; without a
        /// database user the input order is returned unchanged.
        /// </summary>
        private List<object> SortResultProjects(IEnumerable<Project> resultProjects)
        {
            var databaseUser = Session.GetDatabaseUserOrDefault();
            if (databaseUser == null)
            {
                return resultProjects.Cast<object>().ToList();
            }

            // Settings are keyed by the Uuid string, the same form used for the TryGetValue lookup
            // below.
            var uids = resultProjects.Select(p => p.Uuid.ToString()).ToList();
            var projectSettingsList = databaseUser.GetProjectSettings(Session, uids);
            // Every project starts at DateTime.MinValue, so projects with no settings or no last
            // access date sort after all accessed ones. ToDictionary throws if the input holds the
            // same project twice.
            var resultProjectDic = resultProjects.ToDictionary(p => p, p => DateTime.MinValue);
            foreach (var resultProject in resultProjects)
            {
                // A null settings list leaves every project at MinValue, so all of them tie.
                if (projectSettingsList != null)
                {
                    ProjectSettings projectSettings;
                    if (projectSettingsList.TryGetValue(resultProject.Uuid.ToString(), out projectSettings))
                    {
                        if (projectSettings.LastAccessDate != null)
                        {
                            resultProjectDic[resultProject] = (DateTime)projectSettings.LastAccessDate;
                        }
                    }
                }
            }

            // Example: A accessed at 10:00, B at 12:00, C never; descending order gives B, A, C.
            var sortedList = resultProjectDic.OrderByDescending(kp => kp.Value).Select(kp => kp.Key).ToList();
            return sortedList.Cast<object>().ToList();
        }

        /// <summary>
        /// Same scheme as SortResultProjects, using the user's organization settings: newest last
        /// access first, unaccessed organizations last, input order when there is no database user.
        /// </summary>
        private List<object> SortResultOrganizations(IEnumerable<Organization> resultOrganizations)
        {
            var databaseUser = Session.GetDatabaseUserOrDefault();
            if (databaseUser == null)
            {
                return resultOrganizations.Cast<object>().ToList();
            }

            var uids = resultOrganizations.Select(p => p.Uuid.ToString()).ToList();
            var organizationSettingsList = databaseUser.GetOrganizationSettings(Session, uids);
            var resultOrganizationDic = resultOrganizations.ToDictionary(o => o, o => DateTime.MinValue);
            foreach (var resultOrganization in resultOrganizations)
            {
                if (organizationSettingsList != null)
                {
                    OrganizationSettings organizationSettings;
                    if (organizationSettingsList.TryGetValue(resultOrganization.Uuid.ToString(), out organizationSettings))
                    {
                        if (organizationSettings.LastAccessDate != null)
                        {
                            resultOrganizationDic[resultOrganization] = (DateTime)organizationSettings.LastAccessDate;
                        }
                    }
                }
            }

            // Organizations without a recorded access keep MinValue and therefore come after all
            // accessed ones.
            var sortedList = resultOrganizationDic.OrderByDescending(kp => kp.Value).Select(kp => kp.Key).ToList();
            return sortedList.Cast<object>().ToList();
        }
        #endregion
        #region Update

        /// <summary>
        /// Strips the session proxy from the entity and, when the requested type is a wrapper,
        /// returns a wrapper instance of the named type around the plain domain entity.
        /// </summary>
        private object UnproxyEntity(object resultEntity, bool isEntityWrapperType, string entityOrWrapperTypeFullName)
        {
            var domainEntity = EntityService.UnproxyEntity(Session, resultEntity);

            if (isEntityWrapperType)
            {
                domainEntity = EntityService.GetWrapperInstance(Session, entityOrWrapperTypeFullName, domainEntity);
            }

            return domainEntity;
        }

        public void Update(HierarchicalQueryRowViewData rowViewData)
        {
            // it is not allowed to update activity references, the id-check would fail below
            var rowEntity = Session.QueryEntity(rowViewData.EntityId);
            // A row whose entity can no longer be loaded has been deleted by another user; this is
            // reported as a multi-user conflict rather than a plain failure.
            if (rowEntity == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // Only plain activities may be edited here; any other ActivityKind throws with a
            // message key instead of text.
            if (rowEntity is Activity activity && activity.ActivityKind != ActivityKind.Activity)
            {
                throw new Exception("_MESSAGE_|QueryComponent_Exceptions_NoUpdateActivityReference");
            }

            // Cell values are written into the entities before SaveOrUpdate, so the save includes
            // them.
            UpdateRow(rowEntity, rowViewData);
            Session.SaveOrUpdate(rowEntity);

            // The revision needs the underlying IElement, so wrappers are unwrapped first; if
            // neither path yields an IElement, null is passed on.
            IElement rowIElementEntity;
            var wrapper = rowEntity as IDomainEntityWrapper;
            if (wrapper != null)
            {
                rowIElementEntity = wrapper.GetInstance() as IElement;
            }
            else
            {
                rowIElementEntity = rowEntity as IElement;
            }

            // The revision is not created now but on transaction commit, so it reflects every
            // change saved in this transaction.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(Session, rowIElementEntity, false, true);
        }

        /// <summary>
        /// Writes each editable cell of the row to the entity that owns the column's value; columns
        /// that cannot be written are skipped one by one instead of failing the whole row.
        /// </summary>
        private void UpdateRow(object rowEntity, HierarchicalQueryRowViewData rowViewData)
        {
            foreach (var queryProperty in HierarchicalQuery.QueryProperties)
            {
                object domainObjectDefinition = null;
                object fallbackEntity = null;
                // fallbackEntity is the row's leading object, used when the property itself
                // resolves to no source entity.
                var sourceEntity = GetQueryPropertySourceEntity(queryProperty, rowEntity, null, out domainObjectDefinition, out fallbackEntity);

                if (sourceEntity == null && fallbackEntity != null)
                {
                    sourceEntity = fallbackEntity;
                }

                // Stereotypes and states are never written from the grid.
                if (sourceEntity == null || sourceEntity is IStereoType || sourceEntity is IState)
                {
                    continue;
                }

                var propertyTypeKind = PropertyTypeKind.Unknown;

                var entityPropertyInfo = GetEntityPropertyInfoForQueryProperty(queryProperty);
                if (entityPropertyInfo != null)
                {
                    propertyTypeKind = EntityPropertyInfoUtil.GetPropertyTypeKind(queryProperty, entityPropertyInfo);
                }

                // Properties without a setter, with a related unit type, or whose query access is
                // not ReadWrite are read-only in the grid.
                if (entityPropertyInfo != null && (!entityPropertyInfo.HasSetter || entityPropertyInfo.RelatedUnitType != null || entityPropertyInfo.QueryAccessRestriction != QueryAccessRestrictionKind.ReadWrite))
                {
                    continue;
                }

                // Text and StringWithIcon columns are skipped entirely.
                switch (propertyTypeKind)
                {
                    case PropertyTypeKind.Text:
                    case PropertyTypeKind.StringWithIcon:
                        continue;
                }

                // The icon layout setting turns a non-text kind into Icon, which changes the
                // column key computed below and so which cell is matched.
                var layoutSettings = EntityPropertyInfoUtil.GetLayoutSettingsForProperty(queryProperty);
                var withIcon = layoutSettings != null && layoutSettings.WithIcon;

                if (entityPropertyInfo != null && propertyTypeKind == PropertyTypeKind.Text)
                {
                    if (withIcon)
                    {
                        propertyTypeKind = PropertyTypeKind.StringWithIcon;
                    }
                }
                else
                {
                    if (withIcon)
                    {
                        propertyTypeKind = PropertyTypeKind.Icon;
                    }
                }

                ICalculatedQueryProperty calculatedQueryProperty = null;
                string propertyKey;
                // A calculated property is resolved from the context type name and its own type
                // name; if it cannot be found, the column is skipped.
                if (queryProperty.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY)
                {
                    calculatedQueryProperty = EntityPropertyInfoUtil.GetCalculatedColumnProperty(EntityPropertyInfoUtil.GetContextEntityOrWrapperFullTypeName(queryProperty), queryProperty.CalculatedPropertyFullTypeName);
                    if (calculatedQueryProperty == null)
                    {
                        continue;
                    }
                    propertyKey = GetPropertyKey(queryProperty, calculatedQueryProperty.PropertyTypeKind, null, calculatedQueryProperty, false);
                }
                else
                {
                    // Whether the property is a context-specific user-defined one feeds into the
                    // key, so both flags must match the ones used when the cells were keyed.
                    var isContextSpecificUserDefinedProperty = IsContextSpecificUserDefinedProperty(queryProperty, entityPropertyInfo, IsMultiProjectQuery, null);
                    propertyKey = GetPropertyKey(queryProperty, propertyTypeKind, entityPropertyInfo, null, isContextSpecificUserDefinedProperty);
                }

                // The first cell with a matching key is used; a cell that is absent, not marked
                // DoUpdate, or lacking a source entity id is left alone.
                var cellValue = rowViewData.CellValues.Items.FirstOrDefault(c => c.ColumnKey == propertyKey);
                if (cellValue == null || !cellValue.DoUpdate || cellValue.SourceEntityId == null)
                {
                    continue;
                }

                // The source entity id the client sent must still equal the current one; if the
                // row now resolves to another entity, the write is refused as a version conflict.
                if (!EntityService.GetEntityId(Session, sourceEntity).CompletelyEquals(cellValue.SourceEntityId))
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }

                var newValue = cellValue.CellValue;
                // Cells that show an icon carry the real value in Value, and only that value is
                // written.
                var stringWithIconViewData = newValue as StringWithIconViewData;
                if (stringWithIconViewData != null)
                {
                    newValue = stringWithIconViewData.Value;
                }

                // if it is a result not defined by a query property, it is the leading object in this row, create an element-rank as container 
                // for all user-defined properties
                if (sourceEntity == fallbackEntity)
                {
                    // A leading object that is not an IElement cannot hold a rank, so its
                    // user-defined values are not written.
                    var iElement = sourceEntity.CastToIElement();
                    if (iElement == null)
                    {
                        continue;
                    }

                    // An element that already has an ElementRank here is treated as changed by
                    // someone else, so this path creates at most one rank per element.
                    if (iElement.ElementRank != null)
                    {
                        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                    }

                    // The new rank gets relative rank 0 and is linked both ways before the element
                    // is saved; the rank then becomes the target of the write below.
                    var elementRank = new ElementRank();
                    elementRank.Element = iElement;
                    elementRank.RelativeRank = 0;
                    iElement.ElementRank = elementRank;

                    Session.SaveOrUpdate(iElement);
                    sourceEntity = elementRank;
                }

                if (queryProperty.PropertyKind == QueryPropertyKind.USER_DEFINED_PROPERTY)
                {
                    // User-defined values go through the shared row-update helper on the resolved
                    // source entity.
                    RowUpdateServiceHelper.UpdateUserDefinedProperty(Session, sourceEntity, queryProperty.PropertyName, newValue, false);
                }
                else if (queryProperty.PropertyKind == QueryPropertyKind.CALCULATED_PROPERTY)
                {
                    UpdateCalculatedProperty(Session, sourceEntity, calculatedQueryProperty, newValue);
                }
                else
                {
                    if (propertyTypeKind == PropertyTypeKind.Enum)
                    {
                        // Grid enums arrive as numbers and are stored by name; a number with no
                        // matching name leaves the property unchanged.
                        newValue = GetEnumValueAsString(entityPropertyInfo, newValue);
                        if (newValue == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (entityPropertyInfo != null && entityPropertyInfo.ContextPropertyInfo != null)
                        {
                            // Other values are parsed to the CLR type of the context property, so
                            // text from the grid becomes bool, long, double or DateTime.
                            newValue = GetParsedValue(entityPropertyInfo.ContextPropertyInfo, newValue);
                        }
                    }

                    // The write goes to the property by name on the resolved source entity.
                    SetPropertyValue(sourceEntity, queryProperty.PropertyName, newValue);
                }
            }
        }

        /// <summary>
        /// Ignores the write silently when the property is missing, read-only, or not defined for
        /// the entity's type.
        /// </summary>
        private static void UpdateCalculatedProperty(RiaSession session, object rowEntity, ICalculatedQueryProperty calculatedQueryProperty, object newValue)
        {
            if (calculatedQueryProperty == null || calculatedQueryProperty.IsReadonly || !calculatedQueryProperty.ContextType.IsInstanceOfType(rowEntity))
            {
                return;
            }

            calculatedQueryProperty.SetPropertyValue(session, rowEntity, newValue);
        }

        /// <summary>
        /// Empty or null input becomes null for the bool, long, double and DateTime families,
        /// including non-nullable properties, since typeof(bool?) is assignable from bool. Example:
        /// "42" for a long property gives 42L, and "" gives null. Text that cannot be parsed throws
        /// and aborts the update. double and DateTime parse with the current culture, and other
        /// types pass through unchanged.
        /// </summary>
        private static object GetParsedValue(PropertyInfo propertyInfo, object value)
        {
            var type = propertyInfo.PropertyType;
            var strValue = value == null ? string.Empty : value.ToString();
            if (typeof(bool?).IsAssignableFrom(type))
            {
                return string.IsNullOrEmpty(strValue) ? (bool?)null : bool.Parse(value.ToString());
            }
            else if (typeof(long?).IsAssignableFrom(type))
            {
                return string.IsNullOrEmpty(strValue) ? (long?)null : long.Parse(value.ToString());
            }
            else if (typeof(double?).IsAssignableFrom(type))
            {
                return string.IsNullOrEmpty(strValue) ? (double?)null : double.Parse(value.ToString());
            }
            else if (typeof(DateTime?).IsAssignableFrom(type))
            {
                return string.IsNullOrEmpty(strValue) ? (DateTime?)null : DateTime.Parse(value.ToString());
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Maps a numeric enum cell to the name that is stored; returns null whenever no name can
        /// be found, and the caller then skips the cell.
        /// </summary>
        private string GetEnumValueAsString(EntityPropertyInfo entityPropertyInfo, object value)
        {
            if (entityPropertyInfo == null)
            {
                return null;
            }

            // Convert.ToInt64 throws for values that are not numeric.
            var enumLongValue = Convert.ToInt64(value);

            if (entityPropertyInfo.IsUserDefinedProperty)
            {
                // enums are value types in xml 
                // enum values need an extra query because important properties are not loaded and state values are not assigned like the values need
                if (entityPropertyInfo.UserDefinedPropertyType != null && entityPropertyInfo.UserDefinedPropertyType is IEnumPropertyType)
                {
                    // For user-defined enums the number is the id of an IEnumPropertyTypeValue
                    // entity, whose Name is the stored value.
                    var enumPropertyTypeValue = Session.QueryEntity<IEnumPropertyTypeValue>(enumLongValue);
                    if (enumPropertyTypeValue != null)
                    {
                        return enumPropertyTypeValue.Name;
                    }
                }
            }
            else
            {
                // For built-in enums, EnumUtils.EnumToDictionary maps each numeric value to its
                // string, and the lookup uses the converted long.
                if (entityPropertyInfo.ContextPropertyInfo != null)
                {
                    var enumType = entityPropertyInfo.ContextPropertyInfo.PropertyType;
                    string str;
                    if (enumType != null && enumType.IsEnum && EnumUtils.EnumToDictionary(enumType).TryGetValue(enumLongValue, out str))
                    {
                        return str;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fills the grid's saved settings for the current user and its command and pattern items.
        /// </summary>
        private void SetGridSettings(HierarchicalQueryGridViewData gridViewData, HierarchicalQuery hierarchicalQuery)
        {
            // When no session user is set, the project user's user is used; with neither,
            // HierarchicalQuerySettings is left untouched.
            var user = Session.GetSessionUserOrDefault();
            if (user == null)
            {
                var projectUser = Session.GetSessionProjectUserOrDefault();
                if (projectUser != null)
                {
                    user = projectUser.User;
                }
            }

            if (user != null)
            {
                // Stored settings are found by their HierarchicalQueryUuid value matching this
                // query's Uuid.
                var hierarchicalQuerySettings = user.GetInstanceOfSetting<HierarchicalQuerySettings>(Session, "HierarchicalQueryUuid", hierarchicalQuery.Uuid.ToString());
                if (hierarchicalQuerySettings != null)
                {
                    // The stored settings are copied into a new settings object before being
                    // turned into view data.
                    var settings = new HierarchicalQuerySettings(Session, hierarchicalQuerySettings);
                    gridViewData.HierarchicalQuerySettings = ViewDataServiceFactory.QueryViewData<HierarchicalQuerySettingsViewData>(Session, settings, 0);
                }
                else
                {
                    // Without stored settings, fresh view data is created for the user and tied to
                    // this query through its uuid.
                    gridViewData.HierarchicalQuerySettings = ViewDataServiceFactory.InitViewData<HierarchicalQuerySettingsViewData>(Session, user, 0, Enumerable.Empty<Filter>());
                    gridViewData.HierarchicalQuerySettings.HierarchicalQueryUuid = hierarchicalQuery.Uuid.ToString();
                }
            }

            // Command and pattern items are loaded only in the hierarchical query element context;
            // other contexts get empty collections.
            if (Session.GetContext() == HierarchicalQueryElementContext)
            {
                gridViewData.CommandItems = ViewDataServiceFactory.QueryViewDataCollection<QueryCommandItemViewData>(Session, hierarchicalQuery.GetChildQueryCommandItems(Session), 32767);
                gridViewData.PatternItems = ViewDataServiceFactory.QueryViewDataCollection<QueryPatternItemViewData>(Session, hierarchicalQuery.GetChildQueryPatternItems(Session), 32767);
            }
            else
            {
                gridViewData.CommandItems = new ViewDataCollection<QueryCommandItemViewData>();
                gridViewData.PatternItems = new ViewDataCollection<QueryPatternItemViewData>();
            }
        }
        #endregion

        #region Filter Patterns

        /// <summary>
        /// Lists the execution kinds for which pattern elements are removed from the results.
        /// </summary>
        private bool DoFilterPatternElements(HierarchicalQuery query)
        {
            return query.ExecutionKind == ExecutionKind.ManualAndContext
                   || query.ExecutionKind == ExecutionKind.Filter
                   || query.ExecutionKind == ExecutionKind.Highlight
                   || query.ExecutionKind == ExecutionKind.RecursivelyHideContext;
        }

        /// <summary>
        /// Returns the same list instance when no root element has a context or no pattern ids are
        /// found; otherwise it returns a new, filtered list.
        /// </summary>
        private List<object> FilterPatternElements(List<object> rootObjects)
        {
            var contextHierarchicalOwnerIds = GetRootObjectContextHierarchicalOwnerIdList(rootObjects);
            if (!contextHierarchicalOwnerIds.Any())
            {
                return rootObjects;
            }
            var patternHids = GetPatternHierarchicalIds(contextHierarchicalOwnerIds.ToList());
            if (!patternHids.Any())
            {
                return rootObjects;
            }
            return rootObjects.Where(o => !IsInPattern(o, patternHids)).ToList();
        }

        /// <summary>
        /// The HashSet removes duplicate owner ids; roots that are not IElements or have no element
        /// context add nothing.
        /// </summary>
        private HashSet<string> GetRootObjectContextHierarchicalOwnerIdList(List<object> rootObjects)
        {
            var respondedHierarchicalOwnerIds = new HashSet<string>();
            foreach (var iElement in rootObjects.OfType<IElement>())
            {
                var contextOfRow = iElement.GetElementContext();
                if (contextOfRow != null)
                {
                    respondedHierarchicalOwnerIds.Add(contextOfRow.HierarchicalOwnerId);
                }
            }
            return respondedHierarchicalOwnerIds;
        }

        /// <summary>
        /// Matches by prefix, so a pattern id "A1" covers an element with owner id "A1B7"; objects
        /// that are not IElements are never removed.
        /// </summary>
        private bool IsInPattern(object resultObject, List<string> patternHids)
        {
            var element = resultObject as IElement;
            if (element == null)
            {
                return false;
            }

            return patternHids.Any(hid => element.HierarchicalOwnerId.StartsWith(hid));
        }
        #endregion

        #region Helper
        /// <summary>
        /// Resolves a known entity or wrapper type by full name and throws with the name when none
        /// is registered.
        /// </summary>
        private Type GetContextEntityOrWrapperType(string entityOrWrapperTypeFullName)
        {
            Type entityType;
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(entityOrWrapperTypeFullName, out entityType))
            {
                throw new Exception(string.Format("Entity type {0} not found", entityOrWrapperTypeFullName));
            }

            return entityType;
        }
        #endregion
    }
}
