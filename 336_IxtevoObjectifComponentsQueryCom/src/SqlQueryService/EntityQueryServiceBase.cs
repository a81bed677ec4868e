/*
 * Builds the select, group-by and from parts of an SQL statement for a query instance, using
 * NHibernate persister metadata to turn entity properties into table aliases and column names. The
 * constructor records the query instance, its element context, extra filters and a list of context
 * elements. CreateFromFragmentAndGetTableInfos registers the root TableInfo under the query type's
 * Uuid and assembles the from fragment. CreateSelectAndGroupByFragments then walks TableInfos and
 * writes each column as "field as alias" into the select list and as the bare field into the
 * group-by list. Context ids are read from the session on first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
  internal abstract partial class EntityQueryServiceBase :
    QueryServiceBase<TableInfo, QueryPropertyInfo>
  {
    #region Fields

    /// <summary>
    /// The query being run; QueryType and the root TableInfo key are both taken from it.
    /// </summary>
    protected internal readonly QueryInstance QueryInstance;
    /// <summary>
    /// The query instance itself, seen as an element.
    /// </summary>
    protected readonly IElement ContextElement;
    /// <summary>
    /// Element context that the session resolves for the query instance; it is the fallback context
    /// element when the query names none.
    /// </summary>
    protected readonly IElement ElementContext;

    /// <summary>
    /// Lazy caches for the context properties below; null, empty or zero means "not yet read".
    /// </summary>
    private string _currentContextHierarchicalOwnerId;
    private long _currentContextId;
    private string _elementContextHierarchicalOwnerId;
    private HashSet<long> _multiProjectContextIds;

    private IStereoType _testStereoType;
    private bool _isTestStereoTypeInitialized;

    protected internal ContextStereoTypeCache ContextStereoTypeCache =
      new ContextStereoTypeCache();

    protected readonly List<IElement> QueryContextElements =
      new List<IElement>();

    protected readonly Dictionary<string, IStereoType>
      StereoTypesPerFullNameCache =
        new Dictionary<string, IStereoType>();

    #endregion

      #region Properties

      protected EntityQueryServiceBase MasterQueryService { get; set; }

    protected IEnumerable<Filter> AdditionalFilters { get; set; }

    /// <summary>
    /// Shortcut to the query instance's type, which supplies the context entity name, id, Uuid and
    /// joins used to build the from fragment.
    /// </summary>
    protected QueryType QueryType
    {
      get { return QueryInstance.QueryType; }
    }

    #endregion

    #region ctor

    /// <summary>
    /// Collects the query's context elements into QueryContextElements. A context element with no
    /// element of its own contributes the query instance's package instead. An element already in
    /// the list is not added again. If the instance has no context elements at all, the element
    /// context is used, so the list never ends up empty.
    /// </summary>
    internal EntityQueryServiceBase(
      RiaSession session,
      QueryInstance queryInstance,
      IEnumerable<Filter> additionalFilters = null)
      : base(session)
    {
      QueryInstance = queryInstance;
      ContextElement = queryInstance;
      ElementContext = queryInstance.GetElementContext(session);
      AdditionalFilters = additionalFilters;

      QueryContextElements = new List<IElement>();
      foreach (var contextElement in queryInstance.ContextElements)
      {
        if (!QueryContextElements.Any(
          e => e == contextElement.Element))
        {
          QueryContextElements.Add(
            contextElement.Element ??
            queryInstance.Package);
        }
      }
      // Reached when queryInstance.ContextElements is empty; a query always has at least one
      // context element.
      if (!QueryContextElements.Any())
      {
        QueryContextElements.Add(ElementContext);
      }
    }

    /// <summary>
    /// Builds the service from a reference by passing the referenced QueryInstance to the main
    /// constructor.
    /// </summary>
    internal EntityQueryServiceBase(
      RiaSession session,
      QueryInstanceReference queryInstanceReference,
      IEnumerable<Filter> additionalFilters = null)
      : this(
        session,
        queryInstanceReference.QueryInstance,
        additionalFilters)
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Read from the session context on first access. Because emptiness marks "not loaded", a
    /// context whose owner id is null or empty is read again on every access.
    /// </summary>
    protected override string CurrentContextHierarchicalOwnerId
    {
      get
      {
        if (string.IsNullOrEmpty(_currentContextHierarchicalOwnerId))
        {
          _currentContextHierarchicalOwnerId =
            Session.GetContext().HierarchicalOwnerId;
        }

        return _currentContextHierarchicalOwnerId;
      }
    }

    /// <summary>
    /// Zero stands for "not loaded", so a context whose id really is 0 is fetched from the session
    /// on every access.
    /// </summary>
    protected override long CurrentContextId
    {
      get
      {
        if (_currentContextId == 0)
        {
          _currentContextId = Session.GetContext().Id;
        }

        return _currentContextId;
      }
    }

    /// <summary>
    /// Taken from ElementContext on first access; as above, an empty value is fetched again each
    /// time.
    /// </summary>
    protected override string ElementContextHierarchicalOwnerId
    {
      get
      {
        if (string.IsNullOrEmpty(_elementContextHierarchicalOwnerId))
        {
          _elementContextHierarchicalOwnerId =
            ElementContext.HierarchicalOwnerId;
        }

        return _elementContextHierarchicalOwnerId;
      }
    }
    /// <summary>
    /// Assembles the select and group-by lists and stores them on SqlStatement joined by SEPERATOR.
    /// Each select entry "field as alias" is paired with the same field in the group-by list, so
    /// every selected column is also grouped. The TableInfos filled by
    /// CreateFromFragmentAndGetTableInfos must exist before this runs.
    /// </summary>
    protected void CreateSelectAndGroupByFragments()
    {
      var selectFragements = new List<string>();
      var groupByFragments = new List<string>();

      foreach (var propertyInfo in
        PropertyInfos.Values.OfType<BuildInPropertyInfo>())
      {
        // Built-in properties go first, each as "fragment as columnAlias"; the fragment alone goes
        // into the group-by.
        selectFragements.Add(
          string.Format(
            "{0} as {1}",
            propertyInfo.SelectFragment,
            propertyInfo.ColumnAlias));
        groupByFragments.Add(propertyInfo.SelectFragment);

        var buildInStatePropertyInfo =
          propertyInfo as BuildInStatePropertyInfo;
        // State properties also carry a position column, selected and grouped next to the state
        // value.
        if (buildInStatePropertyInfo != null)
        {
          selectFragements.Add(
            string.Format(
              "{0} as {1}",
              buildInStatePropertyInfo.PositionSelectFragment,
              buildInStatePropertyInfo.PositionColumnAlias));
          groupByFragments.Add(
            buildInStatePropertyInfo.PositionSelectFragment);
        }
      }
      // The "Missing" steps only visit tables whose alias for that column is still empty and set
      // the alias when they add the column. A column already filled in for a table is therefore
      // not added a second time.
      AddMissingIdsToSelectFragment(selectFragements, groupByFragments);
      AddMissingVersionToSelectFragment(
        selectFragements, groupByFragments);
      AddMissingEntityTypeNameToSelectFragment(
        selectFragements, groupByFragments);
      AddMissingOwnerIdToSelectFragment(
        selectFragements, groupByFragments);
      AddMissingHierarchicalOwnerIdToSelectFragment(
        selectFragements, groupByFragments);
      // Stereotype and current-state ids are added for every element table, not only those lacking
      // an alias.
      AddStereoTypeIdToSelectFragment(
        selectFragements, groupByFragments);
      AddCurrentStateIdToSelectFragment(
        selectFragements, groupByFragments);
      AddProjectSpecificColumnsToSelectFragment(
        selectFragements, groupByFragments);
      AddOrganizationSpecificColumnsToSelectFragment(
        selectFragements, groupByFragments);
      AddAdditionalColumnsToQuery(
        selectFragements, groupByFragments);
      // In id-only mode the select list is rebuilt from keys and hierarchy columns. The group-by
      // list is not cleared, so it keeps every column from the steps above and gets the key
      // columns appended once more.
      if (IsQueryWithIdColumnsOnly)
      {
        selectFragements.Clear();
        AddPrimaryKeyColumnToSelectFragment(
          selectFragements, groupByFragments);
        AddForeignKeyColumnToSelectFragment(
          selectFragements, groupByFragments);
        // Tables whose HierarchicalOwnerIdAlias was set by the earlier AddMissing step are
        // filtered out there. Because the select list was cleared, their hierarchy column is
        // selected again here; the group-by list still holds it.
        foreach (var tableInfo in TableInfos.Values.Where(
          ti => !string.IsNullOrEmpty(ti.HierarchicalOwnerIdAlias)))
        {
          selectFragements.Add(
            string.Format(
              "{0} as {1}",
              tableInfo.HierarchicalOwnerIdField,
              tableInfo.HierarchicalOwnerIdAlias));
        }
        // This override only visits tables whose hierarchy alias is still empty, and applies the
        // same mapping test as AddMissingHierarchicalOwnerIdToSelectFragment.
        AddHierarchicalOwnerIdColumnToSelectFragment(
          selectFragements, groupByFragments);
      }

      // Both lists are joined in insertion order; the n-th select entry is not always matched to
      // the n-th group-by entry, because in id-only mode the select list was cleared but the
      // group-by list was not.
      SqlStatement.SelectFragment =
        string.Join(SEPERATOR, selectFragements);
      SqlStatement.GroupByFragment =
        string.Join(SEPERATOR, groupByFragments);
    }

    /// <summary>
    /// Looks up the root table by the query type's Uuid, the key registered by
    /// CreateFromFragmentAndGetTableInfos, so that method must have run first. The identifier alias
    /// and field are recomputed and overwritten on each call.
    /// </summary>
    protected override void AddPrimaryKeyColumnToSelectFragment(
      List<string> selectFragments,
      List<string> groupByFragments)
    {
      var tableInfo = TableInfos[QueryInstance.QueryType.Uuid];
      AddIdToSelectFragment(tableInfo, selectFragments, groupByFragments);
    }

    /// <summary>
    /// Adds the hierarchical owner id column for element tables still lacking a hierarchy alias.
    /// The column is only added when the persister maps the property; a table whose entity does not
    /// map it is skipped and keeps an empty alias.
    /// </summary>
    protected override void AddHierarchicalOwnerIdColumnToSelectFragment(
      List<string> selectFragments,
      List<string> groupByFragments)
    {
      foreach (
        var tableInfo in
          TableInfos.Values.Where(
            ti => string.IsNullOrEmpty(ti.HierarchicalOwnerIdAlias)))
      {
        if (typeof (IElement).IsAssignableFrom(tableInfo.ContextEntityType))
        {
          // Test if property was mapped
          var hierarchicalOwnerIdPropertyColumn =
            tableInfo.EntityPersister.TryGetPropertyColumnNames(
              HIERARCHICAL_OWNER_ID_PROPERTY)
              .FirstOrDefault();
          // An unmapped property yields no column name here, and the table is left untouched.
          if (!string.IsNullOrEmpty(hierarchicalOwnerIdPropertyColumn))
          {
            var hierarchicalOwnerIdTableNumber =
              tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
                HIERARCHICAL_OWNER_ID_PROPERTY);
            var hierarchicalOwnerIdAlias =
              tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
                HIERARCHICAL_OWNER_ID_PROPERTY,
                tableInfo.Alias)
                .FirstOrDefault();
            var hierarchichalTableAlias =
              tableInfo.EntityPersister.GenerateTableAlias(
                tableInfo.Alias,
                hierarchicalOwnerIdTableNumber);

            // Storing the alias on the TableInfo marks this column as done for later calls.
            tableInfo.HierarchicalOwnerIdAlias = hierarchicalOwnerIdAlias;
            tableInfo.HierarchicalOwnerIdField =
              string.Format(
                "{0}.{1}",
                hierarchichalTableAlias,
                hierarchicalOwnerIdPropertyColumn);

            selectFragments.Add(
              string.Format(
                "{0} as {1}",
                tableInfo.HierarchicalOwnerIdField,
                tableInfo.HierarchicalOwnerIdAlias));
            groupByFragments.Add(tableInfo.HierarchicalOwnerIdField);
          }
        }
      }
    }

    /// <summary>
    /// Adds the identifier column for each table that has no identifier alias yet.
    /// </summary>
    private void AddMissingIdsToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values
        .Where(
          ti => string.IsNullOrEmpty(ti.IdentifierAlias)))
      {
        AddIdToSelectFragment(
          tableInfo, selectFragments, groupByFragments);
      }
    }

    /// <summary>
    /// Finds which joined subclass table holds the identifier property, derives that table's alias,
    /// and combines it with the persister's identifier column. For example, table alias t0 and
    /// column Id give the field t0.Id and the select entry "t0.Id as &lt;alias&gt;", where the
    /// alias comes from the persister's column alias for that property. The alias and field are
    /// written back to the TableInfo, so later steps can refer to them.
    /// </summary>
    private void AddIdToSelectFragment(
      TableInfo tableInfo,
      List<string> selectFragments,
      List<string> groupByFragments)
    {
      // Select identifier
      int identfierTableNumber =
        tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
          tableInfo.EntityPersister.IdentifierPropertyName);
      string identfierTableAlias =
        tableInfo.EntityPersister.GenerateTableAlias(
          tableInfo.Alias,
          identfierTableNumber);
      var identifierColumn = tableInfo.EntityPersister.TryGetPropertyColumnNames(
        tableInfo.EntityPersister.IdentifierPropertyName)
        .FirstOrDefault();

      tableInfo.IdentifierAlias =
        tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
          tableInfo.EntityPersister.IdentifierPropertyName,
          tableInfo.Alias)
          .FirstOrDefault();
      tableInfo.IdentifierField =
        string.Format("{0}.{1}", identfierTableAlias, identifierColumn);
      selectFragments.Add(
        string.Format(
          "{0} as {1}",
          tableInfo.IdentifierField,
          tableInfo.IdentifierAlias));
      groupByFragments.Add(tableInfo.IdentifierField);
    }

    /// <summary>
    /// Adds the version column for each table lacking a version alias. No mapping test is made
    /// here; the persister is asked for its version property directly.
    /// </summary>
    private void AddMissingVersionToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values
        .Where(
          ti => string.IsNullOrEmpty(ti.VersionAlias)))
      {
        // VersionProperty gives the version property's position, which is turned into a name for
        // the table-number lookup.
        string versionPropertyName =
          tableInfo.EntityPersister.GetSubclassPropertyName(
            tableInfo.EntityPersister.VersionProperty);
        var versionTableNumber =
          tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
            versionPropertyName);
        var versionTableAlias =
          tableInfo.EntityPersister.GenerateTableAlias(
            tableInfo.Alias,
            versionTableNumber);

        // The alias is built here rather than taken from the persister. For a table alias Task_12
        // it becomes Version_Task_12.
        tableInfo.VersionAlias = "Version_" + tableInfo.Alias;
        tableInfo.VersionField =
          string.Format(
            "{0}.{1}",
            versionTableAlias,
            tableInfo.EntityPersister.VersionColumnName);
        selectFragments.Add(
          string.Format(
            "{0} as {1}",
            tableInfo.VersionField,
            tableInfo.VersionAlias));
        groupByFragments.Add(tableInfo.VersionField);
      }
    }

    /// <summary>
    /// Adds the entity type name column only for tables whose persister maps that property. Tables
    /// without it keep an empty alias and are checked again on any later call.
    /// </summary>
    private void AddMissingEntityTypeNameToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values
        .Where(ti => string.IsNullOrEmpty(ti.EntityTypeNameAlias)))
      {
        // Test if property was mapped
        var entityTypeColumn =
          tableInfo.EntityPersister.TryGetPropertyColumnNames(
            ENTITY_TYPE_NAME_PROPERTY)
            .FirstOrDefault();
        if (!string.IsNullOrEmpty(entityTypeColumn))
        {
          int entityTypeTableNumber =
            tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
              ENTITY_TYPE_NAME_PROPERTY);
          var entityTypeAlias =
            tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
              ENTITY_TYPE_NAME_PROPERTY,
              tableInfo.Alias)
              .FirstOrDefault();
          var entityTypeTableAlias =
            tableInfo.EntityPersister.GenerateTableAlias(
              tableInfo.Alias,
              entityTypeTableNumber);

          tableInfo.EntityTypeNameAlias = entityTypeAlias;
          tableInfo.EntityTypeNameField =
            string.Format(
              "{0}.{1}",
              entityTypeTableAlias,
              entityTypeColumn);

          selectFragments.Add(
            string.Format(
              "{0} as {1}",
              tableInfo.EntityTypeNameField,
              tableInfo.EntityTypeNameAlias));
          groupByFragments.Add(tableInfo.EntityTypeNameField);
        }
      }
    }

    /// <summary>
    /// Each table whose context entity is a Project or a subclass of it gets three extra columns:
    /// CustomColor, ProjectKind and Uuid. Each follows the identifier pattern: find the subclass
    /// table holding the property, derive its alias, then store the alias and field on the
    /// TableInfo. These columns are not guarded by an alias check, so each call adds them again.
    /// </summary>
    private void AddProjectSpecificColumnsToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values
        .Where(
          ti => typeof (Project).IsAssignableFrom(ti.ContextEntityType)))
      {
        int customColorTableNumber =
          tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
            "CustomColor");
        string customColorTableAlias =
          tableInfo.EntityPersister.GenerateTableAlias(
            tableInfo.Alias,
            customColorTableNumber);
        var customColorColumn =
          tableInfo.EntityPersister.TryGetPropertyColumnNames("CustomColor")
          .FirstOrDefault();

        tableInfo.CustomColorAlias =
          tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
            "CustomColor", tableInfo.Alias)
            .FirstOrDefault();
        tableInfo.CustomColorField =
          string.Format(
            "{0}.{1}", customColorTableAlias, customColorColumn);
        selectFragments.Add(
          string.Format(
            "{0} as {1}",
            tableInfo.CustomColorField,
            tableInfo.CustomColorAlias));
        groupByFragments.Add(tableInfo.CustomColorField);

        int projectKindTableNumber =
          tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
            "ProjectKind");
        string projectKindTableAlias =
          tableInfo.EntityPersister.GenerateTableAlias(
            tableInfo.Alias,
            projectKindTableNumber);
        var projectKindColumn =
          tableInfo.EntityPersister.TryGetPropertyColumnNames("ProjectKind")
            .FirstOrDefault();

        tableInfo.ProjectKindAlias =
          tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
            "ProjectKind", tableInfo.Alias)
            .FirstOrDefault();
        tableInfo.ProjectKindField =
          string.Format(
            "{0}.{1}", projectKindTableAlias, projectKindColumn);
        selectFragments.Add(
          string.Format(
            "{0} as {1}",
            tableInfo.ProjectKindField,
            tableInfo.ProjectKindAlias));
        groupByFragments.Add(tableInfo.ProjectKindField);

        int uuidTableNumber =
          tableInfo.EntityPersister.GetSubclassPropertyTableNumber("Uuid");
        string uuidTableAlias =
          tableInfo.EntityPersister.GenerateTableAlias(
            tableInfo.Alias,
            uuidTableNumber);
        var uuidColumn =
          tableInfo.EntityPersister.TryGetPropertyColumnNames("Uuid")
            .FirstOrDefault();

        tableInfo.UuidAlias =
          tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
            "Uuid", tableInfo.Alias)
            .FirstOrDefault();
        tableInfo.UuidField =
          string.Format(
            "{0}.{1}", uuidTableAlias, uuidColumn);
        selectFragments.Add(
          string.Format(
            "{0} as {1}",
            tableInfo.UuidField,
            tableInfo.UuidAlias));
        groupByFragments.Add(tableInfo.UuidField);
      }
    }

    /// <summary>
    /// Organization tables get only the Uuid column, built the same way as for projects.
    /// </summary>
    private void AddOrganizationSpecificColumnsToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values
        .Where(
          ti =>
            typeof (Organization).IsAssignableFrom(ti.ContextEntityType)))
      {
        int uuidTableNumber =
          tableInfo.EntityPersister.GetSubclassPropertyTableNumber("Uuid");
        string uuidTableAlias =
          tableInfo.EntityPersister.GenerateTableAlias(
            tableInfo.Alias,
            uuidTableNumber);
        var uuidColumn =
          tableInfo.EntityPersister.TryGetPropertyColumnNames("Uuid")
            .FirstOrDefault();

        tableInfo.UuidAlias =
          tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
            "Uuid", tableInfo.Alias)
            .FirstOrDefault();
        tableInfo.UuidField =
          string.Format(
            "{0}.{1}", uuidTableAlias, uuidColumn);
        selectFragments.Add(
          string.Format(
            "{0} as {1}",
            tableInfo.UuidField,
            tableInfo.UuidAlias));
        groupByFragments.Add(tableInfo.UuidField);
      }
    }

    /// <summary>
    /// Adds the hierarchical owner id for element tables that lack it and whose persister maps the
    /// property. It sets HierarchicalOwnerIdAlias, so the later id-only pass of
    /// CreateSelectAndGroupByFragments treats these tables as already resolved and selects their
    /// stored field directly.
    /// </summary>
    private void AddMissingHierarchicalOwnerIdToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values
        .Where(
          ti => string.IsNullOrEmpty(ti.HierarchicalOwnerIdAlias)))
      {
        if (typeof (IElement).IsAssignableFrom(tableInfo.ContextEntityType))
        {
          // Test if property was mapped
          var hierarchicalOwnerIdPropertyColumn =
            tableInfo.EntityPersister.TryGetPropertyColumnNames(
              HIERARCHICAL_OWNER_ID_PROPERTY)
              .FirstOrDefault();
          if (!string.IsNullOrEmpty(hierarchicalOwnerIdPropertyColumn))
          {
            var hierarchicalOwnerIdTableNumber =
              tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
                HIERARCHICAL_OWNER_ID_PROPERTY);
            var hierarchicalOwnerIdAlias =
              tableInfo.EntityPersister.GetSubclassPropertyColumnAliases(
                HIERARCHICAL_OWNER_ID_PROPERTY,
                tableInfo.Alias)
                .FirstOrDefault();
            var hierarchichalTableAlias =
              tableInfo.EntityPersister.GenerateTableAlias(
                tableInfo.Alias,
                hierarchicalOwnerIdTableNumber);

            tableInfo.HierarchicalOwnerIdAlias = hierarchicalOwnerIdAlias;
            tableInfo.HierarchicalOwnerIdField =
              string.Format(
                "{0}.{1}",
                hierarchichalTableAlias,
                hierarchicalOwnerIdPropertyColumn);

            selectFragments.Add(
              string.Format(
                "{0} as {1}",
                tableInfo.HierarchicalOwnerIdField,
                tableInfo.HierarchicalOwnerIdAlias));
            groupByFragments.Add(tableInfo.HierarchicalOwnerIdField);
          }
        }
      }
    }

    /// <summary>
    /// Adds the owner id for element tables that have no owner alias yet; the field and alias come
    /// from SetOwnerField.
    /// </summary>
    private void AddMissingOwnerIdToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in TableInfos.Values.Where(
        ti => string.IsNullOrEmpty(ti.OwnerIdAlias)))
      {
        if (typeof(IElement).IsAssignableFrom(
          tableInfo.ContextEntityType))
        {
          SetOwnerField(tableInfo);
          selectFragments.Add(
            string.Format(
              "{0} as {1}",
              tableInfo.OwnerIdField,
              tableInfo.OwnerIdAlias));
          groupByFragments.Add(tableInfo.OwnerIdField);
        }
      }
    }

    /// <summary>
    /// The owner column name is fixed rather than read from the persister; only the table alias
    /// comes from metadata. For a derived table alias t1 the alias is t1OwnerID and the field is
    /// t1.OwnerID.
    /// </summary>
    protected static void SetOwnerField(TableInfo tableInfo)
    {
      int ownerTableNumber =
        tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
          "Owner");
      string ownerTableAlias =
        tableInfo.EntityPersister.GenerateTableAlias(
          tableInfo.Alias,
          ownerTableNumber);

      tableInfo.OwnerIdAlias = ownerTableAlias + "OwnerID";
      tableInfo.OwnerIdField = ownerTableAlias + ".OwnerID";
    }

    /// <summary>
    /// Records, for element tables only, the alias of the subclass table holding the Uuid property.
    /// It also records an element id column on that table, built by concatenation: t2 gives the
    /// alias t2IElementID and the field t2.IElementID. Tables whose entity is not an element are
    /// left unchanged.
    /// </summary>
    protected static void SetElementTableAliasAndIdentifierField(
      TableInfo tableInfo)
    {
      if (!typeof(IElement).IsAssignableFrom(
          tableInfo.ContextEntityType))
      {
        return;
      }

      int ownerTableNumber =
        tableInfo.EntityPersister.GetSubclassPropertyTableNumber(
          "Uuid");
      string ownerTableAlias =
        tableInfo.EntityPersister.GenerateTableAlias(
          tableInfo.Alias,
          ownerTableNumber);

      tableInfo.ElementTableAlias = ownerTableAlias;
      tableInfo.ElementIdAlias = ownerTableAlias + "IElementID";
      tableInfo.ElementIdField = ownerTableAlias + ".IElementID";
    }

    /// <summary>
    /// Every element table gets its stereotype id selected. SetStereoTypeField is only called when
    /// the alias or the field is still empty, so values set earlier are reused.
    /// </summary>
    private void AddStereoTypeIdToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in
        TableInfos.Values.Where(
          ti =>
          typeof(IElement).IsAssignableFrom(
            ti.ContextEntityType)))
      {
        if (string.IsNullOrEmpty(tableInfo.StereoTypeIdAlias) ||
          string.IsNullOrEmpty(tableInfo.StereoTypeIdField))
        {
          SetStereoTypeField(tableInfo);
        }
        selectFragments.Add(
          string.Format("{0} as {1}",
            tableInfo.StereoTypeIdField,
            tableInfo.StereoTypeIdAlias));
        groupByFragments.Add(tableInfo.StereoTypeIdField);
      }
    }

    /// <summary>
    /// Same pattern as the stereotype id, for the current state id of every element table.
    /// </summary>
    private void AddCurrentStateIdToSelectFragment(
      List<string> selectFragments, List<string> groupByFragments)
    {
      foreach (var tableInfo in
        TableInfos.Values.Where(
          ti =>
          typeof(IElement).IsAssignableFrom(
            ti.ContextEntityType)))
      {
        if (string.IsNullOrEmpty(tableInfo.CurrentStateIdAlias) ||
          string.IsNullOrEmpty(tableInfo.CurrentStateIdField))
        {
          SetCurrentStateField(tableInfo);
        }
        selectFragments.Add(
          string.Format("{0} as {1}",
            tableInfo.CurrentStateIdField,
            tableInfo.CurrentStateIdAlias));
        groupByFragments.Add(tableInfo.CurrentStateIdField);
      }
    }

    /// <summary>
    /// Resolves the query's context type by its full name and registers the root TableInfo under
    /// QueryType.Uuid, the key that AddPrimaryKeyColumnToSelectFragment reads. It then builds the
    /// from fragment in three parts: the base entity or wrapper source, the extra wrapper part when
    /// the type is a wrapper, and the joins from QueryType.QueryJoins. The result is stored on
    /// SqlStatement.
    /// </summary>
    protected void CreateFromFragmentAndGetTableInfos()
    {
      Type contextEntityType, entityOrWrapperType;
      EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
        QueryType.ContextElementFullName, out entityOrWrapperType);

      // A wrapper type has no mapping of its own, so the wrapped instance type is used for the
      // NHibernate metadata. The wrapper type itself is still kept in the TableInfo.
      var isEntityWrapperType =
        typeof (IDomainEntityWrapper).IsAssignableFrom(entityOrWrapperType);
      contextEntityType = isEntityWrapperType
        ? GetEntityWrapperInstanceType(entityOrWrapperType)
        : entityOrWrapperType;

      var classMetaData = SessionFactory.GetClassMetadata(contextEntityType);
      var abstractEntityPersister =
        (NHibernate.Persister.Entity.AbstractEntityPersister)
          classMetaData;

      // The root alias joins the entity type name and the query type id. For example, type Task
      // with id 12 gives Task_12; the other aliases in this class are derived from it through
      // GenerateTableAlias.
      string contextTableAlias =
        string.Format(
          "{0}_{1}", contextEntityType.Name, QueryType.Id);
      var tableInfo =
        new TableInfo(
          QueryType.Uuid,
          classMetaData,
          entityOrWrapperType,
          contextEntityType,
          QueryType.ContextStereoType,
          contextTableAlias);
      TableInfos.Add(QueryType.Uuid, tableInfo);

      var fromFragment =
        isEntityWrapperType
          ? GetFromFragmentForEntityWrapper(
              Session, tableInfo, abstractEntityPersister, contextTableAlias)
          : GetFromFragmentForEntity(
              Session, tableInfo, abstractEntityPersister, contextTableAlias);
      if (isEntityWrapperType)
      {
        fromFragment +=
          GetAdditionalFromFragmentForEntityWrapper(
            Session, tableInfo, abstractEntityPersister, contextTableAlias);
      }
      // Join fragments are appended after the root source; the method is handed TableInfos
      // together with the root alias and types.
      fromFragment += GetFromFragment(
        Session,
        SessionFactory,
        entityOrWrapperType,
        contextEntityType,
        contextTableAlias,
        QueryType.QueryJoins,
        TableInfos);

      SqlStatement.FromFragment = fromFragment;
    }
    #endregion
  }
}
