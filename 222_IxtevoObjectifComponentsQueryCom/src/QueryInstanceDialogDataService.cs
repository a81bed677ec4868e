/*
 * Maps a QueryInstance entity to the dialog view data that edits it, and maps the edited view data
 * back onto the entity. CopyFromEntity handles two cases. With no source entity it fills defaults
 * from the global QueryInstance stereotype and the parent element. With a source entity it copies
 * settings and works out the owning pattern, query type, SQL filter fragment builders and
 * candidate stereotypes, then has ViewDataServiceFactory build the child view-data collections.
 * CopyToEntity first reconciles the detail query instance, then copies fields, saves the entity
 * and then its owned child lists. The static helpers list the Organization and Project properties
 * that a query may filter on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using ContextFilterPropertyViewData = Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.ContextFilterPropertyViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
  /// <summary>
  /// Entity/view-data converter for the query instance dialog; the base class calls the overridden
  /// copy and create methods.
  /// </summary>
  public class QueryInstanceDialogDataService : EntityViewDataServiceBase<QueryInstanceDialogData, QueryInstance>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      QueryInstanceDialogData resultViewData,
      object parentEntity,
      QueryInstance sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // Depth for single nested views, clamped at zero: depth 2 gives 1, and depth 1 or 0 gives 0,
      // never -1. The child collections further down still receive depth itself, not this value.
      int childDepth = Math.Max(0, depth - 1);
      QueryInstance detailQueryInstance = null;
      QueryType queryType = null;
      // All collections start empty, so the collection calls at the end still receive empty input
      // when there is no source entity or no query type.
      IEnumerable<object> sqlFilterFragmentBuilders = new List<object>();
      IEnumerable<QueryCommandItem> commandItems = new List<QueryCommandItem>();
      // Child command items and pattern items are loaded only for an existing instance, through
      // GetItems with the property name and the caller's filter.
      if (sourceEntity != null)
        commandItems = GetItems<QueryCommandItem>(session, sourceEntity.GetChildQueryCommandItems(session), "ChildQueryCommandItems", filter);
      IEnumerable<QueryPatternItem> queryPatternItems = new List<QueryPatternItem>();
      if (sourceEntity != null)
        queryPatternItems = GetItems<QueryPatternItem>(session, sourceEntity.GetChildQueryPatternItems(session), "ChildQueryPatternItems", filter);
      IEnumerable<IStereoType> stereoTypes = new List<IStereoType>();
      IEnumerable<object> contextFilterProperties = new List<object>();
      // New instance: the stereotype defaults to the global one for QueryInstance, and the where
      // conditions start as an empty string.
      if (sourceEntity == null)
      {
        IStereoType stereoType = session.GetGlobalStereoTypeByType(typeof (QueryInstance));
        resultViewData.StereoTypeId = EntityService.GetEntityId(session, stereoType);
        resultViewData.StereoTypeName = stereoType.Name;
        resultViewData.WhereConditions = string.Empty;
        // When the parent is an element, the owning pattern is the parent itself if it is a
        // Pattern, otherwise the pattern found from the element. The context filter properties are
        // taken from the parent.
        if (parentEntity != null && parentEntity is IElement element)
        {
          Pattern owningPattern = parentEntity is Pattern pattern ? pattern : element.GetOwningPattern();
          resultViewData.OwningPatternId = owningPattern != null ? EntityService.GetEntityId(session, owningPattern) : null;
          resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
          contextFilterProperties = QueryInstanceDialogDataService.GetAvailableContextFilterProperties(session, element);
        }
      }
      else
      {
        // Existing instance: the owning pattern and context filter properties come from the
        // instance itself, and the stereotype hierarchy only when a stereotype is set.
        if (sourceEntity.StereoType != null)
          resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
        Pattern owningPattern = sourceEntity.GetOwningPattern();
        resultViewData.OwningPatternId = owningPattern != null ? EntityService.GetEntityId(session, owningPattern) : null;
        resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
        contextFilterProperties = QueryInstanceDialogDataService.GetAvailableContextFilterProperties(session, sourceEntity);
        queryType = sourceEntity.QueryType;
        // An existing detail query instance is converted later at childDepth. Without one, the
        // dialog gets a freshly initialised DetailQueryInstanceViewData built at depth 1 from this
        // instance.
        if (sourceEntity.DetailQueryInstance != null)
          detailQueryInstance = sourceEntity.DetailQueryInstance;
        else
          resultViewData.DetailQueryInstance = ViewDataServiceFactory.InitViewData<DetailQueryInstanceViewData>(session, sourceEntity, 1, filter);
        if (queryType != null)
        {
          // If the context element full name does not resolve to a known entity or wrapper type,
          // no SQL filter fragments are offered and this step leaves the domain dependency flag
          // untouched.
          if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryType.ContextElementFullName, out Type contextElementType))
          {
            // Keeps only the builders that report themselves available in the current session
            // context.
            sqlFilterFragmentBuilders = FilterService.GetSqlFilterFragmentBuildersForQueryInstance(contextElementType).Where<ISqlFilterFragmentBuilder>(f => f.IsAvailableInSessionContext(session));
            if (typeof (IDomainEntityWrapper).IsAssignableFrom(contextElementType))
            {
              DomainEntityWrapperAttribute wrapperAttribute = DomainEntityWrapperAttribute.GetFromType(contextElementType);
              // For a wrapper context type, the flag is true only when the wrapped entity type is
              // IDomainDependency. The flag can be set to false here, and the stereotype check
              // below can set it back to true.
              resultViewData.IsQueryTypeDomainDependency = wrapperAttribute.EntityType == typeof (IDomainDependency);
            }
          }
          // Takes the query type's own context stereotype if set, otherwise looks up a global
          // stereotype by the context element full name, which may yield null.
          IStereoType contextStereoType;
          if (queryType.ContextStereoType != null)
          {
            contextStereoType = queryType.ContextStereoType;
            // A context stereotype derived from ArtifactRelationship also marks the query type as
            // a domain dependency, in addition to the wrapper check above. A root stereotype
            // without a super stereotype does not.
            if (queryType.ContextStereoType.SuperStereotype?.Name == "ArtifactRelationship")
              resultViewData.IsQueryTypeDomainDependency = true;
          }
          else
            contextStereoType = session.TryGetGlobalStereoTypeByFullTypeName(queryType.ContextElementFullName);
          if (contextStereoType != null)
          {
            // Candidate stereotypes are every sub-stereotype valid in this instance's context,
            // with the context stereotype itself appended last.
            List<IStereoType> list = contextStereoType.GetAllSubStereoTypesForContext(session, session.GetContext(sourceEntity)).ToList<IStereoType>();
            list.Add(contextStereoType);
            stereoTypes = list;
          }
        }
      }
      DatabaseUser databaseUser = session.GetDatabaseUser();
      // Tab position settings are read for both new and existing instances, keyed by database user
      // and view data type.
      resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at depth 1; at other depths null is passed to the
        // collection builders.
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = this.GetGrandChildCounts(session, entityId);
        }
        // Overwrites any default with the stored where conditions; the remaining assignments copy
        // plain settings one to one.
        resultViewData.WhereConditions = sourceEntity.WhereConditions;
        resultViewData.Name = sourceEntity.Name;
        resultViewData.ContextMenuConfiguration = sourceEntity.ContextMenuConfiguration;
        resultViewData.ExecutionKind = sourceEntity.ExecutionKind;
        resultViewData.ToCreateEntityType = sourceEntity.ToCreateEntityType;
        resultViewData.ToCreateEntityStereotype = sourceEntity.ToCreateEntityStereotype;
        resultViewData.ShowToCreateEntityRow = sourceEntity.ShowToCreateEntityRow;
        resultViewData.ShowMultiLineRTF = sourceEntity.ShowMultiLineRTF;
        resultViewData.Icon = sourceEntity.Icon;
        resultViewData.ContextWhereConditions = sourceEntity.ContextWhereConditions;
        resultViewData.ShowRowNumbers = sourceEntity.ShowRowNumbers;
        resultViewData.GridPagingIsEnabled = sourceEntity.GridPagingIsEnabled;
        resultViewData.GridPagingDefaultSize = sourceEntity.GridPagingDefaultSize;
        resultViewData.ShowRTFAsPlainText = sourceEntity.ShowRTFAsPlainText;
        // The create target's id and name are shown only when a target is set; otherwise both view
        // fields keep their defaults.
        if (sourceEntity.ToCreateEntityTarget != null)
        {
          resultViewData.ToCreateEntityTargetId = EntityService.GetEntityId(session, sourceEntity.ToCreateEntityTarget);
          resultViewData.ToCreateEntityTargetName = sourceEntity.ToCreateEntityTarget.Name;
        }
        if (sourceEntity.QueryType != null)
        {
          resultViewData.QueryTypeId = EntityService.GetEntityId(session, sourceEntity.QueryType);
          resultViewData.QueryTypeName = sourceEntity.QueryType.Name;
        }
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        IEnumerable<QueryProperty> queryProperties = GetItems<QueryProperty>(session, sourceEntity.QueryProperties, "QueryProperties", filter);
        IEnumerable<QueryInstanceContextElement> contextElements = GetItems<QueryInstanceContextElement>(session, sourceEntity.ContextElements, "ContextElements", filter);
        // All four child collections share the same depth, filter and grandchild counts.
        resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryInstancePropertyViewData>(session, queryProperties, depth, filter, grandChildCounts);
        resultViewData.CommandItems = ViewDataServiceFactory.QueryViewDataCollection<QueryCommandItemViewData>(session, commandItems, depth, filter, grandChildCounts);
        resultViewData.PatternItems = ViewDataServiceFactory.QueryViewDataCollection<QueryPatternItemViewData>(session, queryPatternItems, depth, filter, grandChildCounts);
        resultViewData.ContextElements = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceContextElementViewData>(session, contextElements, depth, filter, grandChildCounts);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else if (parentEntity != null)
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      if (detailQueryInstance != null)
        resultViewData.DetailQueryInstance = ViewDataServiceFactory.QueryViewData<DetailQueryInstanceViewData>(session, detailQueryInstance, childDepth, filter);
      if (queryType != null)
        resultViewData.QueryTypePropertySelectionView = ViewDataServiceFactory.QueryViewData<QueryTypePropertySelectionViewData>(session, queryType, childDepth, filter);
      // These three collections are built in every case, and are empty when the branches above
      // filled nothing.
      resultViewData.SqlFilterFragments = ViewDataServiceFactory.QueryViewDataCollection<SqlFilterFragmentViewData>(session, sqlFilterFragmentBuilders, depth, filter);
      resultViewData.StereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<StereoTypeViewData>(session, stereoTypes, depth, filter);
      resultViewData.AvailableContextFilterProperties = ViewDataServiceFactory.QueryViewDataCollection<ContextFilterPropertyViewData>(session, contextFilterProperties, depth, filter);
    }

    /// <summary>
    /// Order matters: the detail query instance is handled first, then the fields, then
    /// SaveOrUpdate on the entity, and only after that are the owned child lists saved against it.
    /// </summary>
    protected override void CopyToEntity(
      RiaSession session,
      QueryInstance targetEntity,
      QueryInstanceDialogData sourceViewData)
    {
      // This is the query type chosen in the dialog, not a detail type; its DetailQueryType
      // decides whether the dialog's detail instance still fits.
      QueryType detailQueryType = EntityService.QueryEntity<QueryType>(session, sourceViewData.QueryTypeId);
      // The detail instance is deleted when the dialog has none, when it has no query type, or
      // when the chosen query type defines a detail query type whose id differs, ignoring version,
      // from the detail's query type. Otherwise it is inserted if the entity lacks one, or updated
      // if it has one.
      if (sourceViewData.DetailQueryInstance == null || sourceViewData.DetailQueryInstance.QueryTypeId == null || detailQueryType.DetailQueryType != null && !sourceViewData.DetailQueryInstance.QueryTypeId.EqualsIgnoreVersion(EntityService.GetEntityId(session, detailQueryType.DetailQueryType)))
      {
        if (targetEntity.DetailQueryInstance != null)
          session.Delete(targetEntity.DetailQueryInstance);
      }
      else if (targetEntity.DetailQueryInstance == null)
      {
        // A new detail instance without an owner is owned by this entity before insertion.
        if (sourceViewData.DetailQueryInstance.OwnerEntityId == null)
          sourceViewData.DetailQueryInstance.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
        ViewDataServiceFactory.InsertViewData(session, sourceViewData.DetailQueryInstance);
      }
      else
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.DetailQueryInstance);
      SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
      targetEntity.WhereConditions = sourceViewData.WhereConditions;
      targetEntity.Name = sourceViewData.Name;
      // Stereotype and query type are re-resolved from their ids on every save.
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      targetEntity.QueryType = EntityService.QueryEntity<QueryType>(session, sourceViewData.QueryTypeId);
      targetEntity.ContextMenuConfiguration = sourceViewData.ContextMenuConfiguration;
      targetEntity.ExecutionKind = sourceViewData.ExecutionKind;
      targetEntity.ToCreateEntityType = sourceViewData.ToCreateEntityType;
      targetEntity.ToCreateEntityStereotype = sourceViewData.ToCreateEntityStereotype;
      targetEntity.ShowToCreateEntityRow = sourceViewData.ShowToCreateEntityRow;
      targetEntity.ShowMultiLineRTF = sourceViewData.ShowMultiLineRTF;
      targetEntity.Icon = sourceViewData.Icon;
      targetEntity.ContextWhereConditions = sourceViewData.ContextWhereConditions;
      targetEntity.ShowRowNumbers = sourceViewData.ShowRowNumbers;
      targetEntity.GridPagingIsEnabled = sourceViewData.GridPagingIsEnabled;
      targetEntity.GridPagingDefaultSize = sourceViewData.GridPagingDefaultSize;
      targetEntity.ShowRTFAsPlainText = sourceViewData.ShowRTFAsPlainText;
      // Current create-target id, or null when there is no target.
      EntityId target = targetEntity.ToCreateEntityTarget == null ? null : EntityService.GetEntityId(session, targetEntity.ToCreateEntityTarget);
      // Four cases: a null id clears the target, and an id that differs ignoring version loads the
      // new element. An id equal under ==, so equal including version, renames the existing target
      // and saves it. An id equal ignoring version but unequal under == raises an
      // EntityVersionConflict.
      if (sourceViewData.ToCreateEntityTargetId == null)
        targetEntity.ToCreateEntityTarget = null;
      else if (!sourceViewData.ToCreateEntityTargetId.EqualsIgnoreVersion(target))
        targetEntity.ToCreateEntityTarget = EntityService.QueryEntity<IElement>(session, sourceViewData.ToCreateEntityTargetId);
      else if (target == sourceViewData.ToCreateEntityTargetId)
      {
        // The target keeps its identity; only its name is replaced by the dialog's value and
        // saved.
        targetEntity.ToCreateEntityTarget.Name = sourceViewData.ToCreateEntityTargetName;
        session.SaveOrUpdate(targetEntity.ToCreateEntityTarget);
      }
      else
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      session.SaveOrUpdate(targetEntity);
      // The owned lists sync the stored children with the dialog rows: query properties, command
      // items, pattern items and context elements, in that order.
      ViewDataServiceFactory.SaveOwnedEntityList<QueryProperty, QueryInstancePropertyViewData>(session, targetEntity, targetEntity.QueryProperties, sourceViewData.QueryProperties);
      ViewDataServiceFactory.SaveOwnedEntityList<QueryCommandItem, QueryCommandItemViewData>(session, targetEntity, targetEntity.GetChildQueryCommandItems(session), sourceViewData.CommandItems);
      ViewDataServiceFactory.SaveOwnedEntityList<QueryPatternItem, QueryPatternItemViewData>(session, targetEntity, targetEntity.GetChildQueryPatternItems(session), sourceViewData.PatternItems);
      ViewDataServiceFactory.SaveOwnedEntityList<QueryInstanceContextElement, QueryInstanceContextElementViewData>(session, targetEntity, targetEntity.ContextElements, sourceViewData.ContextElements);
    }

    /// <summary>
    /// Creates through the parent-based overload and copies only the where conditions, name,
    /// stereotype and query type before saving. The other settings are left to CopyToEntity.
    /// </summary>
    protected override QueryInstance CreateEntity(
      RiaSession session,
      object parentEntity,
      QueryInstanceDialogData sourceViewData)
    {
      QueryInstance entity = this.CreateEntity(session, parentEntity);
      entity.WhereConditions = sourceViewData.WhereConditions;
      entity.Name = sourceViewData.Name;
      entity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      entity.QueryType = EntityService.QueryEntity<QueryType>(session, sourceViewData.QueryTypeId);
      session.SaveOrUpdate(entity);
      return entity;
    }

    /// <summary>
    /// Picks the link to the parent by parent kind. QueryInstance is checked before IElement
    /// because a query instance is also passed around as an IElement, and would otherwise be added
    /// to owned elements instead of becoming the master. A domain entity wrapper is unwrapped and
    /// dispatched again. Any other parent yields null.
    /// </summary>
    protected override QueryInstance CreateEntity(RiaSession session, object parentEntity)
    {
      QueryInstance entity = null;
      if (parentEntity is IPackage)
        entity = new QueryInstance()
        {
          Package = ((IPackage) parentEntity)
        };
      else if (parentEntity is QueryInstance)
        entity = new QueryInstance()
        {
          MasterQueryInstance = ((QueryInstance) parentEntity)
        };
      else if (parentEntity is Pattern)
        entity = new QueryInstance()
        {
          ParentAsPattern = ((Pattern) parentEntity)
        };
      else if (parentEntity is IElement)
      {
        QueryInstance queryInstance = new QueryInstance();
        ((IElement) parentEntity).AddItemToOwnedElements(queryInstance);
        entity = queryInstance;
      }
      else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      return entity;
    }

    /// <summary>
    /// Returns an empty list unless the context's element context is an Organization. Otherwise it
    /// lists the Organization properties first and then the Project properties, both resolved
    /// against the organization and its project ids.
    /// </summary>
    internal static IList<ContextFilterPropertyInfo> GetAvailableContextFilterProperties(
      RiaSession session,
      IElement queryContext)
    {
      IList<ContextFilterPropertyInfo> filterPropertyInfos = new List<ContextFilterPropertyInfo>();
      if (queryContext == null || !(queryContext.GetElementContext(session) is Organization elementContext))
        return filterPropertyInfos;
      // The set collapses duplicate ids returned for the organization and its projects.
      HashSet<long> multiProjectContextIds = new HashSet<long>(elementContext.GetOrganizationAndProjectIds());
      QueryInstanceDialogDataService.AddPropertiesForContextEntityType(typeof (Organization), session, elementContext, multiProjectContextIds, filterPropertyInfos);
      QueryInstanceDialogDataService.AddPropertiesForContextEntityType(typeof (Project), session, elementContext, multiProjectContextIds, filterPropertyInfos);
      return filterPropertyInfos;
    }

    private static void AddPropertiesForContextEntityType(
      Type contextEntityType,
      RiaSession riaSession,
      Organization contextOrganization,
      HashSet<long> multiProjectContextIds,
      IList<ContextFilterPropertyInfo> contextFilterPropertyInfos)
    {
      // For each context type the list order is: built-in properties, stereotype name, current
      // state name, then the user-defined properties that pass the filter below.
      foreach (PropertyInfo builtInPropertyInfo in contextEntityType.GetBuildInPropertyInfos(riaSession))
        contextFilterPropertyInfos.Add(QueryInstanceDialogDataService.GetBuiltInPropertyInfo(contextEntityType, builtInPropertyInfo));
      contextFilterPropertyInfos.Add(QueryInstanceDialogDataService.GetStereoTypeNamePropertyInfo(contextEntityType));
      contextFilterPropertyInfos.Add(QueryInstanceDialogDataService.GetCurrentStateNamePropertyInfo(contextEntityType));
      foreach (IPropertyType userDefinedProperty in contextEntityType.GetUserDefinedProperties(riaSession, contextOrganization, multiProjectContextIds).Where<IPropertyType>(new Func<IPropertyType, bool>(QueryInstanceDialogDataService.IsUserDefinedPropertyValidContextFilterProperty)))
        contextFilterPropertyInfos.Add(QueryInstanceDialogDataService.GetUserDefinedPropertyInfo(contextEntityType, userDefinedProperty));
    }

    /// <summary>
    /// Excludes null and every attribute and structured property kind; any other kind is accepted
    /// as a context filter property.
    /// </summary>
    private static bool IsUserDefinedPropertyValidContextFilterProperty(
      IPropertyType propertyType)
    {
      if (propertyType == null)
        return false;
      switch (propertyType.Type)
      {
        case PropertyTypeType.Attribute:
        case PropertyTypeType.Attribute2:
        case PropertyTypeType.Attribute3:
        case PropertyTypeType.Structured:
        case PropertyTypeType.StructuredValue:
        case PropertyTypeType.StructuredList:
          return false;
        default:
          return true;
      }
    }

    /// <summary>
    /// Built-in property entry: for a property Name on Organization, the navigation path is
    /// "Organization" and the localization string is the type's full name followed by "|Name".
    /// Enum-typed properties list the enum's values from EnumToDictionary as accepted values; all
    /// others get an empty list.
    /// </summary>
    private static ContextFilterPropertyInfo GetBuiltInPropertyInfo(
      Type contextType,
      PropertyInfo propertyInfo)
    {
      ContextFilterPropertyInfo filterPropertyInfo = new ContextFilterPropertyInfo()
      {
        NavigationPath = contextType.Name,
        PropertyName = propertyInfo.Name,
        PropertyKind = QueryPropertyKind.BUILD_IN_PROPERTY,
        PropertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(propertyInfo),
        PropertyLocalizationString = contextType.FullName + "|" + propertyInfo.Name
      };
      filterPropertyInfo.NavigationPathLocalizationStrings.Add(contextType.FullName);
      filterPropertyInfo.AcceptedValues = filterPropertyInfo.PropertyTypeKind != PropertyTypeKind.Enum ? new List<string>() : EnumUtils.EnumToDictionary(propertyInfo.PropertyType).Values.ToList<string>();
      return filterPropertyInfo;
    }

    /// <summary>
    /// User-defined property entry: unlike built-in entries, no property localization string is
    /// set. For the enum kind, the accepted values are the enum property type's value names sorted
    /// by Position.
    /// </summary>
    private static ContextFilterPropertyInfo GetUserDefinedPropertyInfo(
      Type contextType,
      IPropertyType userDefinedProperty)
    {
      ContextFilterPropertyInfo filterPropertyInfo = new ContextFilterPropertyInfo()
      {
        NavigationPath = contextType.Name,
        PropertyName = userDefinedProperty.Name,
        PropertyKind = QueryPropertyKind.USER_DEFINED_PROPERTY,
        PropertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind(userDefinedProperty)
      };
      filterPropertyInfo.NavigationPathLocalizationStrings.Add(contextType.FullName);
      // The Enum kind is assumed to come from an IEnumPropertyType; the cast is what gives access
      // to the ordered values.
      filterPropertyInfo.AcceptedValues = filterPropertyInfo.PropertyTypeKind != PropertyTypeKind.Enum ? new List<string>() : ((IEnumPropertyType) userDefinedProperty).Values.OrderBy<IEnumPropertyTypeValue, long>(v => v.Position).Select<IEnumPropertyTypeValue, string>(v => v.Name).ToList<string>();
      return filterPropertyInfo;
    }

    /// <summary>
    /// Pseudo property for the stereotype name: for Project the navigation path is
    /// "Project.StereoType" with text property "Name". It carries two navigation localization
    /// strings, the context type and IElement's StereoType.
    /// </summary>
    private static ContextFilterPropertyInfo GetStereoTypeNamePropertyInfo(
      Type contextType)
    {
      return new ContextFilterPropertyInfo()
      {
        NavigationPath = contextType.Name + ".StereoType",
        PropertyName = "Name",
        PropertyKind = QueryPropertyKind.BUILD_IN_PROPERTY,
        PropertyTypeKind = PropertyTypeKind.Text,
        PropertyLocalizationString = typeof (IStereoType).FullName + "|Name",
        NavigationPathLocalizationStrings = {
          contextType.FullName,
          typeof (IElement).FullName + "|StereoType"
        }
      };
    }

    /// <summary>
    /// Same shape as the stereotype entry but navigating CurrentState; its property localization
    /// string uses IElement's Name rather than a state type.
    /// </summary>
    private static ContextFilterPropertyInfo GetCurrentStateNamePropertyInfo(
      Type contextType)
    {
      return new ContextFilterPropertyInfo()
      {
        NavigationPath = contextType.Name + ".CurrentState",
        PropertyName = "Name",
        PropertyKind = QueryPropertyKind.BUILD_IN_PROPERTY,
        PropertyTypeKind = PropertyTypeKind.Text,
        PropertyLocalizationString = typeof (IElement).FullName + "|Name",
        NavigationPathLocalizationStrings = {
          contextType.FullName,
          typeof (IElement).FullName + "|CurrentState"
        }
      };
    }
  }
}
