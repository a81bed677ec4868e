/*
 * Builds the per-property metadata that a query service needs. For each query property it finds
 * the property's TableInfo and creates the matching property info object, stored in PropertyInfos
 * under the property's Uuid. CreatePropertyInfosForQueryProperties drives this: it resolves the
 * table through TryGetTableInfoForProperty and then hands the property to one Add method chosen by
 * its kind. Built-in properties also write identifier, version, entity type name and hierarchical
 * owner aliases and fields back onto the shared TableInfo. User query conditions go through a
 * separate path that tries a relationship collection first, then a calculated property, then a
 * project-user reference property, and records the result in UserQueryConditionPropertyInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using PropertyInfo = System.Reflection.PropertyInfo;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
  internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
  {
    /// <summary>
    /// Reads TableInfos, so tables must already be registered under their query type or join Uuid.
    /// An unresolved table or an unknown kind stops the whole loop with an exception. The Add
    /// methods instead return quietly when they cannot resolve a property, which leaves that
    /// property without an entry.
    /// </summary>
    protected void CreatePropertyInfosForQueryProperties()
    {
      foreach (var queryProperty in QueryInstance.QueryProperties)
      {
        // Properties reached through a join whose target is the IDescription entity are skipped
        // before any table lookup, so they never get a property info.
        if (queryProperty.QueryJoin != null && queryProperty.QueryJoin.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IDescription") continue;

        TableInfo tableInfo;
        // Because of the short-circuit, ContextType is only checked once a table was found; a
        // found table with a null ContextType fails the same way as a missing one.
        if (!TryGetTableInfoForProperty(queryProperty, TableInfos, out tableInfo)
            || tableInfo.ContextType == null)
        {
          throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_TableMetadataNotFound|{0}", queryProperty.Name));
        }

        switch (queryProperty.PropertyKind)
        {
          case QueryPropertyKind.BUILD_IN_PROPERTY:
            AddBuildInPropertyInfo(tableInfo, queryProperty);
            break;
          case QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY:
            AddDomainEntityPropertyInfo(tableInfo, queryProperty);
            break;
          case QueryPropertyKind.USER_DEFINED_PROPERTY:
            AddUserDefinedPropertyInfo(tableInfo, queryProperty);
            break;
          case QueryPropertyKind.CALCULATED_PROPERTY:
            AddCalculatedPropertyInfo(tableInfo, queryProperty);
            break;
          case QueryPropertyKind.COLLECTION_PROPERTY:
            AddCollectionPropertyInfo(tableInfo, queryProperty);
            break;
          default:
            throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyTypeNotSupportedInGrid|{0}|{1}", queryProperty.PropertyKind, queryProperty.Name));
        }
      }
    }


    /// <summary>
    /// Resolves the CLR property by reflection and takes its column and alias from the table's
    /// EntityPersister. It then fills the TableInfo's special slots and adds a BuildInPropertyInfo,
    /// or a BuildInStatePropertyInfo for a state's Name.
    /// </summary>
    private void AddBuildInPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty)
    {
      if (tableInfo == null)
      {
        throw new ArgumentNullException("tableInfo");
      }
      if (queryProperty == null)
      {
        throw new ArgumentNullException("queryProperty");
      }

      Type entityType = null;
      // Wrapper context types are unwrapped to the entity type named by their
      // DomainEntityWrapperAttribute. A wrapper without that attribute is rejected with an
      // exception instead of being skipped.
      if (typeof(IDomainEntityWrapper).IsAssignableFrom(tableInfo.ContextType))
      {
        var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(tableInfo.ContextType);
        if (domainEntityWrapperAttribute == null)
        {
          throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_RevisionPropertiesAreNotSupported|{0}|{1}", tableInfo.ContextType.FullName, queryProperty.Name));
        }

        entityType = domainEntityWrapperAttribute.EntityType;
      }
      else
      {
        entityType = tableInfo.ContextType;
      }

      // A missing entity type or a name with no matching public property gives no entry and no
      // error.
      if (entityType == null) return;

      var propertyInfo = entityType.GetProperty(queryProperty.Name);
      if (propertyInfo == null) return;

      var queryAccessRestrictionAttribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
      // NoAccess hides the property from the query entirely; any other restriction only affects
      // the read-only flag further down.
      if (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.NoAccess) return;

      var tableNumber = tableInfo.EntityPersister.GetSubclassPropertyTableNumber(queryProperty.Name);

      // Only the first column name and the first alias are used, so a property mapped to several
      // columns is represented by its first one.
      var columnName = tableInfo.EntityPersister.TryGetPropertyColumnNames(queryProperty.Name).FirstOrDefault();
      var columnAlias = tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(queryProperty.Name, tableInfo.Alias).FirstOrDefault();
      var tableAlias = tableInfo.EntityPersister.GenerateTableAlias(tableInfo.Alias, tableNumber);

      // The select field is the table alias and the column joined by a dot; table alias "t" with
      // column "c" gives "t.c".
      var field = string.Format("{0}.{1}", tableAlias, columnName);

      // The identifier is matched by property name, the other slots by column name. The else-if
      // chain puts a property into at most one slot, and it still gets an ordinary property info
      // afterwards.
      if (queryProperty.Name == tableInfo.EntityPersister.IdentifierPropertyName)
      {
        tableInfo.IdentifierAlias = columnAlias;
        tableInfo.IdentifierField = field;
      }
      else if (columnName == tableInfo.EntityPersister.VersionColumnName)
      {
        tableInfo.VersionAlias = columnAlias;
        tableInfo.VersionField = field;
        tableInfo.VersionPropertyName = queryProperty.Name;
      }
      else if (columnName == ENTITY_TYPE_NAME_PROPERTY)
      {
        tableInfo.EntityTypeNameAlias = columnAlias;
        tableInfo.EntityTypeNameField = field;
        tableInfo.EntityTypeNamePropertyName = queryProperty.Name;
      }
      else if (columnName == HIERARCHICAL_OWNER_ID_PROPERTY)
      {
        tableInfo.HierarchicalOwnerIdAlias = columnAlias;
        tableInfo.HierarchicalOwnerIdField = field;
        tableInfo.HierarchicalOwnerIdPropertyName = queryProperty.Name;
      }

      // A property is read-only when it has no setter or when a restriction other than ReadWrite
      // is present. NoAccess never reaches this line because it returned above.
      bool isReadOnly = !propertyInfo.CanWrite || (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite);
      BuildInPropertyInfo buildInPropertyInfo;

      // A state's Name also carries its hierarchical owner table. The owner key is the join's
      // QueryType Uuid, else its parent join's Uuid, else Guid.Empty. A failed lookup leaves the
      // owner table null.
      if (tableInfo.ContextEntityType == typeof(IState) && queryProperty.Name == "Name")
      {
        TableInfo hierarchicalOwnerTable = null;
        if (queryProperty.QueryJoin != null)
        {
          var hierarchicalOwnerId = queryProperty.QueryJoin.QueryType != null ? queryProperty.QueryJoin.QueryType.Uuid :
            queryProperty.QueryJoin.Parent != null ? queryProperty.QueryJoin.Parent.Uuid : Guid.Empty;
          TableInfos.TryGetValue(hierarchicalOwnerId, out hierarchicalOwnerTable);
        }

        buildInPropertyInfo = new BuildInStatePropertyInfo(tableInfo, hierarchicalOwnerTable, queryProperty, field, columnAlias, isReadOnly);
      }
      else
      {
        buildInPropertyInfo = new BuildInPropertyInfo(tableInfo, queryProperty, field, columnAlias, isReadOnly);
      }

      Type relatedUnitType;
      // The unit type is set only when the property carries a RelatedUnitAttribute; otherwise it
      // keeps its default.
      if (RelatedUnitAttribute.GetFromType(propertyInfo, out relatedUnitType))
        buildInPropertyInfo.RelatedUnitType = relatedUnitType;

      PropertyInfos.Add(queryProperty.Uuid, buildInPropertyInfo);
    }

    /// <summary>
    /// No reflection or access checks happen here. Resolving the property is left to
    /// UserDefinedPropertyInfo, which receives the session, element context, all context ids and
    /// the stereotype cache.
    /// </summary>
    private void AddUserDefinedPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty)
    {
      if (tableInfo == null)
      {
        throw new ArgumentNullException("tableInfo");
      }
      if (queryProperty == null)
      {
        throw new ArgumentNullException("queryProperty");
      }

      var userDefinedPropertyInfo = new UserDefinedPropertyInfo(Session, ElementContext, AllContextIds,
        tableInfo, queryProperty, this.ContextStereoTypeCache);

      PropertyInfos.Add(queryProperty.Uuid, userDefinedPropertyInfo);
    }

    /// <summary>
    /// Reads the property directly from ContextType without unwrapping domain entity wrappers. It
    /// uses the same NoAccess and read-only rules as built-in properties.
    /// </summary>
    private void AddDomainEntityPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty)
    {
      if (tableInfo == null)
      {
        throw new ArgumentNullException("tableInfo");
      }
      if (queryProperty == null)
      {
        throw new ArgumentNullException("queryProperty");
      }

      var propertyInfo = tableInfo.ContextType.GetProperty(queryProperty.Name);

      if (propertyInfo == null)
      {
        return;
      }

      var queryAccessRestrictionAttribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);

      if (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.NoAccess)
        return;

      bool isReadOnly = !propertyInfo.CanWrite || (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite);

      var buildInPropertyInfo = new DomainEntityPropertyInfo(tableInfo, queryProperty, isReadOnly);

      Type relatedUnitType;
      if (RelatedUnitAttribute.GetFromType(propertyInfo, out relatedUnitType))
        buildInPropertyInfo.RelatedUnitType = relatedUnitType;

      PropertyInfos.Add(queryProperty.Uuid, buildInPropertyInfo);
    }


    /// <summary>
    /// Takes the first calculated property registered for the context type with the same name. If
    /// none exists, the property gets no entry.
    /// </summary>
    private void AddCalculatedPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty)
    {
      if (tableInfo == null)
      {
        throw new ArgumentNullException("tableInfo");
      }
      if (queryProperty == null)
      {
        throw new ArgumentNullException("queryProperty");
      }

      var calculatedQueryProperty = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(tableInfo.ContextType)
                                                                  .FirstOrDefault(p => p.PropertyName == queryProperty.Name);

      if (calculatedQueryProperty == null)
      {
        return;
      }
      var calculatedPropertyInfo = new CalculatedPropertyInfo(tableInfo, queryProperty, calculatedQueryProperty);

      PropertyInfos.Add(queryProperty.Uuid, calculatedPropertyInfo);
    }


    /// <summary>
    /// Uses the table's own stereotype, or else the global stereotype for its context type. Without
    /// one, the collection cannot be resolved and the method returns.
    /// </summary>
    private void AddCollectionPropertyInfo(TableInfo tableInfo, QueryProperty queryProperty)
    {
      if (tableInfo == null)
      {
        throw new ArgumentNullException("tableInfo");
      }
      if (queryProperty == null)
      {
        throw new ArgumentNullException("queryProperty");
      }

      var contextStereoType = tableInfo.ContexStereoType ?? Session.GetGlobalStereoTypeByType(tableInfo.ContextType);

      if (contextStereoType == null)
      {
        return;
      }

      // Target stereotypes are searched first, and only ones valid in the current context are
      // accepted. The sourceTargetRelationshipStereoType flag is true only when the match came
      // from RshipTargetStereoTypes.
      var sourceTargetRelationshipStereoType = contextStereoType.RshipTargetStereoTypes.FirstOrDefault(s => s.Name == queryProperty.Name && IsValidStereoTypeInContext(s));
      var isSourceOfRelationship = sourceTargetRelationshipStereoType != null;

      if (sourceTargetRelationshipStereoType == null)
      {
        // Reached only when no target stereotype matched. A match here leaves
        // isSourceOfRelationship false.
        sourceTargetRelationshipStereoType = contextStereoType.RshipSourceStereoTypes.FirstOrDefault(s => s.Name == queryProperty.Name && IsValidStereoTypeInContext(s));
      }

      if (sourceTargetRelationshipStereoType == null)
      {
        return;
      }

      // The relationship type is always ArtifactRelationship; only the stereotype, context and
      // direction change between collections.
      var collectionProperty = new CollectionQueryProperty()
      {
        CollectionName = sourceTargetRelationshipStereoType.Name,
        ContextStereoType = contextStereoType,
        ContextType = tableInfo.ContextType,
        RshipStereoType = sourceTargetRelationshipStereoType,
        RshipType = typeof(ArtifactRelationship),
        IsSourceOfRship = isSourceOfRelationship
      };

      var collectionPropertyInfo = new CollectionPropertyInfo(tableInfo, queryProperty, collectionProperty);

      PropertyInfos.Add(queryProperty.Uuid, collectionPropertyInfo);
    }


    /// <summary>
    /// Tries candidates in a fixed order and records the first that fits: relationship collection,
    /// then calculated property, then user-defined property. It returns null and records nothing
    /// when none fits, or when the table has no stereotype at all.
    /// </summary>
    private QueryPropertyInfo AddUserConditionPropertyInfo(TableInfo tableInfo, UserQueryCondition userQueryCondition)
    {
      if (tableInfo == null)
      {
        throw new ArgumentNullException("tableInfo");
      }
      if (userQueryCondition == null)
      {
        throw new ArgumentNullException("userQueryCondition");
      }

      var contextStereoType = tableInfo.ContexStereoType ?? Session.GetGlobalStereoTypeByType(tableInfo.ContextType);

      if (contextStereoType == null)
      {
        return null;
      }

      var sourceTargetRelationshipStereoType = contextStereoType.RshipTargetStereoTypes.FirstOrDefault(s => s.Name == userQueryCondition.PropertyName && IsValidStereoTypeInContext(s));
      var isSourceOfRelationship = sourceTargetRelationshipStereoType != null;

      if (sourceTargetRelationshipStereoType == null)
      {
        sourceTargetRelationshipStereoType = contextStereoType.RshipSourceStereoTypes.FirstOrDefault(s => s.Name == userQueryCondition.PropertyName && IsValidStereoTypeInContext(s));
      }

      if (sourceTargetRelationshipStereoType != null)
      {
        var collectionProperty = new CollectionQueryProperty()
        {
          CollectionName = sourceTargetRelationshipStereoType.Name,
          ContextStereoType = contextStereoType,
          ContextType = tableInfo.ContextType,
          RshipStereoType = sourceTargetRelationshipStereoType,
          RshipType = typeof(ArtifactRelationship),
          IsSourceOfRship = isSourceOfRelationship
        };

        // This overload builds the info from the condition's property name, as no QueryProperty
        // exists for a condition.
        var collectionPropertyInfo = new CollectionPropertyInfo(tableInfo, userQueryCondition.PropertyName, collectionProperty);

        UserQueryConditionPropertyInfos.Add(userQueryCondition, collectionPropertyInfo);
        return collectionPropertyInfo;
      }

      var calculatedQueryProperty = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(tableInfo.ContextType).FirstOrDefault(p => p.PropertyName == userQueryCondition.PropertyName);

      if (calculatedQueryProperty != null)
      {
        var calculatedPropertyInfo = new CalculatedPropertyInfo(tableInfo, calculatedQueryProperty);
        UserQueryConditionPropertyInfos.Add(userQueryCondition, calculatedPropertyInfo);
        return calculatedPropertyInfo;
      }

      var stereoType = tableInfo.ContexStereoType ?? Session.GetGlobalStereoTypeByType(tableInfo.ContextType);
      if (stereoType != null)
      {
        var userDefinedPropertyInfo = new UserDefinedPropertyInfo(Session, ElementContext, AllContextIds,
          tableInfo, userQueryCondition.PropertyName, this.ContextStereoTypeCache);

        // Accepted only if every property type is an element reference whose accepted stereotype
        // is StereoTypeProjectUser. Any() is needed because All() on an empty sequence is true and
        // would accept a name with no property types.
        if (userDefinedPropertyInfo.PropertyTypes.Any() && userDefinedPropertyInfo.PropertyTypes.All(pt => pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pt.AcceptedStereoType == StereoTypeProjectUser))
        {
          UserQueryConditionPropertyInfos.Add(userQueryCondition, userDefinedPropertyInfo);

          return userDefinedPropertyInfo;
        }
      }

      return null;
    }

    /// <summary>
    /// A stereotype with neither a project nor an organization parent is always valid.
    /// </summary>
    private bool IsValidStereoTypeInContext(IStereoType stereoType)
    {
      // Multi-project queries accept a parent whose id appears in AllContextIds. Otherwise the
      // parent must be the ElementContext itself.
      if (IsMultiProjectQuery)
      {
        if (stereoType.ParentAsProject != null && !AllContextIds.Contains(stereoType.ParentAsProject.Id))
        {
          return false;
        }

        if (stereoType.ParentAsOrganization != null && !AllContextIds.Contains(stereoType.ParentAsOrganization.Id))
        {
          return false;
        }
      }
      else
      {
        if (stereoType.ParentAsProject != null && stereoType.ParentAsProject != ElementContext)
        {
          return false;
        }

        if (stereoType.ParentAsOrganization != null && stereoType.ParentAsOrganization != ElementContext)
        {
          return false;
        }
      }

      return true;
    }


    /// <summary>
    /// The query type takes precedence over the join; with neither set, the result is false and the
    /// out value is null.
    /// </summary>
    private static bool TryGetTableInfoForProperty(QueryProperty queryProperty, Dictionary<Guid, TableInfo> tableInfos, out TableInfo tableInfo)
    {
      if (queryProperty.QueryType != null)
      {
        tableInfos.TryGetValue(queryProperty.QueryType.Uuid, out tableInfo);
      }
      else if (queryProperty.QueryJoin != null)
      {
        tableInfos.TryGetValue(queryProperty.QueryJoin.Uuid, out tableInfo);
      }
      else
      {
        tableInfo = null;
      }

      return tableInfo != null;
    }
  }
}
