/*
 * Gathers the placeholders that a pattern's text can hold. It fills caller-supplied info objects
 * with two kinds of result. Text placeholders are found by running regular expressions over
 * element names and string property values, read through one generated SQL union query and through
 * reflection on each loaded element. Entity placeholders list, per stereotype, the date and
 * date-time properties an element exposes. The public entry points recurse through child pattern
 * compositions into the same dictionaries, so results build up across the whole pattern tree,
 * while reflection results are cached per type full name and entity property lists per stereotype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
  public static class PatternPlaceholderLoader
  {
    /// <summary>
    /// Values that begin with this RTF header are matched with the RTF placeholder expression
    /// instead of the plain one in CollectNameAndPropertyPlaceholders.
    /// </summary>
    private static readonly string RtfPrefix = @"{\rtf1";

    /// <summary>
    /// Never returns null: a null pattern, or stored configuration that deserializes to null, both
    /// yield a new empty PlaceholderConfiguration.
    /// </summary>
    public static PlaceholderConfiguration GetPlaceholderConfiguration(this Entities.Pattern sourceEntity)
    {
      if (sourceEntity == null)
      {
        return new PlaceholderConfiguration();
      }

      return PlaceholderConfiguration.Deserialize(sourceEntity.PlaceholderConfiguration) ?? new PlaceholderConfiguration();
    }

    #region SQL Statement Generation

    /// <summary>
    /// Builds a SQL Server batch returning rows of (kind, text): kind 0 for non-empty element names
    /// and kind 1 for non-empty property values, with the Identifier property of domain elements
    /// and dependencies left out. UNION drops duplicate rows, so a text found in many places comes
    /// back once per kind.
    /// </summary>
    public static string GetGenericTextQueryString(this Entities.Pattern contextPattern)
    {
      // Single quotes are doubled so the id can be embedded as a SQL literal. The '_' wildcard
      // needs at least one more character, so an id 'AB' gives 'AB_%', which matches 'ABx' or
      // 'AB.1.2' but not 'AB' itself.
      var hierarchicalOwnerIdQuery = "'" + (contextPattern.HierarchicalOwnerId + "_%").Replace("'", "''") + "'";
      // Only user-defined properties of char, string or text type contribute values; the enum
      // members are written as integers for the IN list.
      var normalAttributeTypes = string.Format("{0}, {1}, {2}", (int) EntityEnums.PropertyTypeType.PTT_CHARPROPERTY, (int) EntityEnums.PropertyTypeType.PTT_STRINGPROPERTY, (int) EntityEnums.PropertyTypeType.PTT_TEXTPROPERTY);
      var sb = new StringBuilder();
      // Get all the elements in the chosen pattern
      sb.AppendLine(";WITH elements (ID) AS (SELECT e.[IElementID] FROM [IElement] e WHERE e.[HierarchicalOwnerId] LIKE " + hierarchicalOwnerIdQuery + "),");
      sb.AppendLine("domainElements (ID) AS (SELECT e.[IDomainElementID] FROM [IDomainElement] e JOIN elements ON ID = e.[IDomainElementID]),");
      sb.AppendLine("domainDependencies (ID) AS (SELECT e.[IDomainDependencyID] FROM [IDomainDependency] e JOIN elements ON ID = e.[IDomainDependencyID])");
      // Get the relevant element fields in the pattern
      sb.AppendLine("SELECT 0, e.[Name] FROM [IElement] e JOIN elements ON e.[IElementID] = ID WHERE e.[Name] <> ''");
      sb.AppendLine("UNION");
      // Kind 1 rows: user-defined property values attached to the found elements, limited to the
      // property types listed above.
      sb.AppendLine("SELECT 1, p.[ValueAsString] FROM elements e JOIN [IProperty] p ON e.ID = p.[ParentID]");
      sb.AppendLine("JOIN [IPropertyType] pt ON pt.[IPropertyTypeID] = p.[PropertyTypeID] AND pt.[Type] IN (" + normalAttributeTypes + ")");
      sb.AppendLine("WHERE p.[ValueAsString] IS NOT NULL AND p.[ValueAsString] <> ''");
      // Get the relevant domain element fields in the pattern
      sb.AppendLine("UNION");
      sb.AppendLine("SELECT 1, p.[ValueAsString] FROM elements e JOIN [IDomainElementProperty] p ON p.[DomainElementID] = e.ID");
      sb.AppendLine("WHERE p.[ValueAsString] IS NOT NULL AND p.[ValueAsString] <> '' AND p.[PropertyName] <> 'Identifier'");
      sb.AppendLine("UNION");
      // The plain-text form of RTF values is selected here, so these rows get the plain expression
      // unless a value itself begins with the RTF header.
      sb.AppendLine("SELECT 1, p.[ValueAsRtfAsPlainText] FROM elements e JOIN [IDomainElementProperty] p ON p.[DomainElementID] = e.ID");
      sb.AppendLine("WHERE p.[ValueAsRtfAsPlainText] IS NOT NULL AND p.[ValueAsRtfAsPlainText] <> ''");

      // Get the relevant domain dependency fields in the pattern
      sb.AppendLine("UNION");
      sb.AppendLine("SELECT 1, p.[ValueAsString] FROM elements e JOIN [IDomainDependencyProperty] p ON p.[DomainDependencyID] = e.ID");
      sb.AppendLine("WHERE p.[ValueAsString] IS NOT NULL AND p.[ValueAsString] <> '' AND p.[PropertyName] <> 'Identifier'");
      sb.AppendLine("UNION");
      sb.AppendLine("SELECT 1, p.[ValueAsRtfAsPlainText] FROM elements e JOIN [IDomainDependencyProperty] p ON p.DomainDependencyID = e.ID");
      sb.AppendLine("WHERE p.[ValueAsRtfAsPlainText] IS NOT NULL AND p.[ValueAsRtfAsPlainText] <> ''");
      return sb.ToString();
    }

    #endregion SQL Statement Generation

    #region User Defined Placeholders Loader

    /// <summary>
    /// Keeps the three editable dynamic placeholders for context name, context parent name and
    /// target name; every other '{$' or '\{$' match is dropped in ProcessTextForPlaceholder.
    /// </summary>
    public static void GetPatternPlaceholdersWithEditableDynamicPlaceholders(this Entities.Pattern pattern,
                                                                             RiaSession session,
                                                                             PatternPlaceholderDefinitionInfo patternPlaceholders,
                                                                             PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders)
    {
      // Entries are compared with the whole regex match, delimiters included, so each must equal
      // the full matched text to be kept.
      var editableDynamicPlaceholdersToInclude = new HashSet<string>
      {
        ApplyPatternInfo.GeneratePlaceholder("$contextName"),
        ApplyPatternInfo.GeneratePlaceholder("$contextParentName"),
        ApplyPatternInfo.GeneratePlaceholder("$targetName")
      };
      pattern.GetPatternPlaceholders(session, patternPlaceholders, patternEntityPlaceholders, editableDynamicPlaceholdersToInclude);
    }

    #endregion User Defined Placeholders Loader

    #region Pattern Placeholders Collectors

    /// <summary>
    /// An empty set means every match starting with '{$' or '\{$' is skipped, leaving only
    /// user-defined placeholders.
    /// </summary>
    public static void GetPatternPlaceholdersWithoutEditableDynamicPlaceholders(this Entities.Pattern pattern,
                                                                                RiaSession session,
                                                                                PatternPlaceholderDefinitionInfo patternPlaceholders,
                                                                                PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders)
    {
      pattern.GetPatternPlaceholders(session, patternPlaceholders, patternEntityPlaceholders, new HashSet<string>());
    }

    /// <summary>
    /// Fills both info objects for this pattern, then for each child pattern depth first, reusing
    /// the same dictionaries so entries accumulate and repeated keys merge rather than duplicate.
    /// </summary>
    private static void GetPatternPlaceholders(this Entities.Pattern pattern,
                                               RiaSession session,
                                               PatternPlaceholderDefinitionInfo patternPlaceholders,
                                               PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders,
                                               HashSet<string> editableDynamicPlaceholdersToInclude)
    {
      var nhibernateSession = session.GetNHibernateSession();
      // SQL pass: reads names and property values in one query and registers text placeholders,
      // marking those found in names.
      CollectNameAndPropertyPlaceholders(nhibernateSession, pattern, patternPlaceholders.PlaceholdersDictionary, editableDynamicPlaceholdersToInclude);
      // Reflection pass: loads each element, scans its text fields for placeholders and builds the
      // per-stereotype entity placeholder lists.
      CollectTypesAndElementPlaceholders(session, pattern, patternEntityPlaceholders, editableDynamicPlaceholdersToInclude, patternPlaceholders);

      // ToList takes a snapshot of the composition collection before recursing into each child
      // pattern.
      foreach (PatternComposition childPatternComposition in pattern.ChildPatternCompositions.ToList())
      {
        childPatternComposition.ChildPattern.GetPatternPlaceholders(session, patternPlaceholders, patternEntityPlaceholders, editableDynamicPlaceholdersToInclude);
      }

      // Remove all placeholders that contain characters outside the Latin-1 encoding (names with Asian/Arabic which is unlikely to be used to denote user defined values)
      foreach (var placeholderPair in patternPlaceholders.PlaceholdersDictionary.ToList())
      {
        // Any char above 255 disqualifies the key. 'Größe' stays, since ö is 246 and ß is 223,
        // while a key containing 'Ā' (256) is removed. The filter runs at the end of every
        // recursive call, and the ToList snapshot lets entries be removed during the loop.
        var keyContainsOutsideCharacters = placeholderPair.Key.Any(character => character > 255);

        if (!keyContainsOutsideCharacters)
        {
          continue;
        }

        if (patternPlaceholders.PlaceholdersDictionary.ContainsKey(placeholderPair.Key))
        {
          patternPlaceholders.PlaceholdersDictionary.Remove(placeholderPair.Key);
        }
      }
    }

    /// <summary>
    /// Only fills the caches: the entity type is scanned with no instance and no placeholder
    /// dictionary, so no text is read. Identifier properties go to identifierFieldInfos under the
    /// type's full name.
    /// </summary>
    public static void CollectTypeTextFields(RiaSession session,
                                             Type entityType,
                                             Type wrapperType,
                                             IDictionary<string, IList<TextPropertyInfo>> typeProperties,
                                             IDictionary<string, TextPropertyInfo> identifierFieldInfos,
                                             HashSet<string> editableDynamicPlaceholdersToInclude)
    {
      CollectEntityTextFields(entityType, null, null, typeProperties, editableDynamicPlaceholdersToInclude, identifierFieldInfos);
      CollectWrapperTextFields(wrapperType, typeProperties, identifierFieldInfos);
    }

    /// <summary>
    /// Entity-placeholder-only variant: no PatternPlaceholderDefinitionInfo is passed, so no text
    /// placeholders are collected; child patterns are still visited recursively.
    /// </summary>
    public static void GetPatternEntityPlaceholders(this Entities.Pattern pattern,
                                                    RiaSession session,
                                                    PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders,
                                                    HashSet<string> editableDynamicPlaceholdersToInclude)
    {
      CollectTypesAndElementPlaceholders(session, pattern, patternEntityPlaceholders, editableDynamicPlaceholdersToInclude);

      foreach (var patternCompositionEntity in pattern.ChildPatternCompositions.ToList())
      {
        patternCompositionEntity.ChildPattern.GetPatternEntityPlaceholders(session, patternEntityPlaceholders, editableDynamicPlaceholdersToInclude);
      }
    }

    /// <summary>
    /// Loads the pattern's elements with the same owner-id prefix rule as the SQL query ('_%' needs
    /// at least one more character) and handles each in turn. Text placeholders are gathered only
    /// when patternPlaceholders is given.
    /// </summary>
    private static void CollectTypesAndElementPlaceholders(RiaSession session,
                                                           Entities.Pattern pattern,
                                                           PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders,
                                                           HashSet<string> editableDynamicPlaceholdersToInclude,
                                                           PatternPlaceholderDefinitionInfo patternPlaceholders = null)
    {
      var nhibernateSession = session.GetNHibernateSession();
      // Each result goes through UnproxyEntity before its GetType() is used, since that type's
      // FullName keys the reflection caches and its properties are read by reflection.
      var elements = (from elem in nhibernateSession.CreateCriteria<Entities.IElement>()
                                                    .Add(Restrictions.Like("HierarchicalOwnerId", pattern.HierarchicalOwnerId + "_%"))
                                                    .List<Entities.IElement>()
                      select EntityService.UnproxyEntity<Entities.IElement>(session, elem)).ToList();

      foreach (var patternElement in elements)
      {
        if (patternPlaceholders != null)
        {
          // Entity values are matched with the plain expression; RTF fields are read through their
          // AsPlainText counterpart.
          CollectEntityTextFields(patternElement.GetType(),
                                  patternElement,
                                  patternPlaceholders.PlaceholdersDictionary,
                                  patternPlaceholders.TypeProperties,
                                  editableDynamicPlaceholdersToInclude);
          // Wrapper types are only recorded in TypeProperties here; their property values are not
          // scanned.
          CollectWrapperTextFields(GetWrapperType(patternElement), patternPlaceholders.TypeProperties);
        }

        CollectEntityPlaceholders(session, pattern, patternElement, patternEntityPlaceholders);
      }
    }

    /// <summary>
    /// Adds an entry describing the element and its date placeholders to
    /// AvailableEntityPlaceholders, but only when the element has a stereotype and that stereotype
    /// yields at least one candidate property.
    /// </summary>
    private static void CollectEntityPlaceholders(RiaSession session,
                                                  Entities.Pattern pattern,
                                                  Entities.IElement patternElement,
                                                  PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders)
    {
      if (patternElement.StereoType == null)
      {
        return;
      }

      List<PlaceholderConfigurationEntityPropertyPlaceholder> entityPropertyPlaceholders;

      // The list is built once per stereotype, from the first element seen with it, and reused for
      // every later element of that stereotype. The Activity check in
      // TryGetEntityPropertyPlaceholder therefore sees only that first element.
      if (!patternEntityPlaceholders.StereoTypeToPlaceholderProperties.TryGetValue(patternElement.StereoType, out entityPropertyPlaceholders))
      {
        var entityPropertyInfoCollector = new EntityPropertyInfoCollector(patternElement.GetElementContext(session));
        entityPropertyInfoCollector.FindProperties(session, patternElement.StereoType.GetObjectifTypeType(), patternElement.StereoType, includeSubStereoTypes: false);
        // Retrieve only the Default properties, not the properties from included sub-stereotypes
        entityPropertyInfoCollector.FindDefaultPropertiesExcludingSubStereoTypes(session, patternElement.StereoType);

        entityPropertyPlaceholders = new List<PlaceholderConfigurationEntityPropertyPlaceholder>();
        // PublicGetters maps property names to their infos; anything that is not a date or
        // date-time candidate is dropped by TryGetEntityPropertyPlaceholder.
        foreach (var stereoTypePropertyKvp in entityPropertyInfoCollector.PublicGetters)
        {
          PlaceholderConfigurationEntityPropertyPlaceholder entityPropertyPlaceholderInfo;
          if (TryGetEntityPropertyPlaceholder(patternElement, stereoTypePropertyKvp.Key, stereoTypePropertyKvp.Value, out entityPropertyPlaceholderInfo))
          {
            entityPropertyPlaceholders.Add(entityPropertyPlaceholderInfo);
          }
        }
        // An empty list is cached too, so later elements of this stereotype stop at the count
        // check below without rebuilding.
        patternEntityPlaceholders.StereoTypeToPlaceholderProperties.Add(patternElement.StereoType, entityPropertyPlaceholders);
      }

      if (entityPropertyPlaceholders.Count == 0)
      {
        return;
      }

      var entityWithPlaceholders = new PlaceholderConfigurationEntityWithPlaceholders
      {
        UniqueIdentifier = patternElement.GetPatternEntityUniqueIdentifier(),
        EntityId = patternElement.Id.ToString(),
        Name = patternElement.Name,
        StereoTypeName = patternElement.StereoType.Name,
        QualifiedPath = patternElement.GetPatternElementQualifiedName(),
        StereoTypeHierarchy = patternElement.StereoType.GetStereoTypeHierarchy(session),
        Properties = entityPropertyPlaceholders
      };
      // The same element may be reached through two compositions; its entry is then stored once
      // under its unique identifier.
      patternEntityPlaceholders.AvailableEntityPlaceholders[entityWithPlaceholders.UniqueIdentifier] = entityWithPlaceholders;
    }

    /// <summary>
    /// Accepts only date and date-time properties and reports them with PropertyTypeKind.DateTime.
    /// For anything else, including null infos and entity or wrapper references, it returns false
    /// with a null out value.
    /// </summary>
    private static bool TryGetEntityPropertyPlaceholder(Entities.IElement patternElement, string propertyKey, EntityPropertyInfo patternElementProperty,
                                                        out PlaceholderConfigurationEntityPropertyPlaceholder entityPropertyPlaceholderInfo)
    {
      entityPropertyPlaceholderInfo = null;

      if (patternElementProperty == null || patternElementProperty.IsEntityOrWrapperType)
      {
        return false;
      }

      var isRequestedByActivity = false;
      PropertyTypeKind propertyTypeKind = PropertyTypeKind.DateTime;

      bool isDateTime;

      // User-defined properties: PTT_DATEPROPERTY gives IsDateTime false, PTT_DATETIMEPROPERTY
      // gives true, and any other type is rejected. No setter or access check applies to them.
      if (patternElementProperty.IsUserDefinedProperty)
      {
        isDateTime = false;

        switch (patternElementProperty.UserDefinedPropertyType.Type)
        {
          case EntityEnums.PropertyTypeType.PTT_DATEPROPERTY:
            break;
          case EntityEnums.PropertyTypeType.PTT_DATETIMEPROPERTY:
            isDateTime = true;
            break;

          default:
            return false;
        }
      }
      else if (patternElementProperty.ContextPropertyInfo == null || !patternElementProperty.HasSetter)
      {
        // Built-in properties need a CLR property with a setter.
        return false;
      }
      else if (!typeof (DateTime).IsAssignableFrom(patternElementProperty.ContextPropertyInfo.PropertyType) &&
               !typeof (DateTime?).IsAssignableFrom(patternElementProperty.ContextPropertyInfo.PropertyType))
      {
        // Only DateTime and DateTime? property types pass; IsAssignableFrom on a struct matches
        // just that exact type, so DateTimeOffset fails.
        return false;
      }
      else
      {
        isDateTime = true;

        // A property whose access is not ReadWrite is kept only on an Activity, and only for
        // StartDate, EndDate or RestrictionDate, flagged IsRequestedByActivity. On any other
        // element it is rejected.
        if (patternElementProperty.QueryAccessRestriction != QueryAccessRestrictionKind.ReadWrite)
        {
          var activity = patternElement as Entities.Activity;
          if (activity != null)
          {
            isRequestedByActivity = true;

            if (!(propertyKey == "StartDate" || propertyKey == "EndDate" || propertyKey == "RestrictionDate"))
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
      }

      // LocalizationKey is an empty string when no localization names this property.
      entityPropertyPlaceholderInfo = new PlaceholderConfigurationEntityPropertyPlaceholder
      {
        PropertyName = propertyKey,
        PropertyTypeKind = propertyTypeKind,
        PlaceholderName = null,
        IsDateTime = isDateTime,
        IsRequestedByActivity = isRequestedByActivity,
        LocalizationKey = GetLocalizationKey(patternElementProperty, propertyKey)
      };
      return true;
    }

    /// <summary>
    /// Returns the key of the first localization whose PropertyName equals propertyName by ordinal,
    /// case-sensitive comparison. It returns an empty string when the list is null, is empty or has
    /// no such entry.
    /// </summary>
    private static string GetLocalizationKey(EntityPropertyInfo entityPropertyInfo, string propertyName)
    {
      if (entityPropertyInfo.Localizations == null || entityPropertyInfo.Localizations.Count == 0)
      {
        return string.Empty;
      }

      var localization = entityPropertyInfo.Localizations.FirstOrDefault(l => l.PropertyName.Equals(propertyName));

      if (localization == null)
      {
        return string.Empty;
      }
      return localization.LocalizationKey;
    }

    /// <summary>
    /// Builds, once per entity type full name, the list of text fields that may hold placeholders.
    /// When an instance and a dictionary are given, it then reads each field and records the
    /// placeholders found. Fields kept are public writable string properties other than Name and
    /// Identifier whose attribute-declared query access, if any, is ReadWrite.
    /// </summary>
    private static void CollectEntityTextFields(Type entityType,
                                                object insertedEntity,
                                                IDictionary<string, TextPlaceholderInfo> placeholderDictionary,
                                                IDictionary<string, IList<TextPropertyInfo>> textFieldInfos,
                                                HashSet<string> editableDynamicPlaceholdersToInclude,
                                                IDictionary<string, TextPropertyInfo> identifierPropertyInfos = null)
    {
      // On a cache hit the whole list-building step, including the Identifier entry, is skipped
      // and the cached list is reused as is.
      if (!textFieldInfos.TryGetValue(entityType.FullName, out var fieldInfos))
      {
        var virtualProperties = GetVirtualTypeProperties(entityType);

        fieldInfos = new List<TextPropertyInfo>();
        foreach (var propertyInfo in GetPublicTypeProperties(entityType))
        {
          // The name should not be replaced.
          if (propertyInfo.Name == "Name")
          {
            continue;
          }

          // Identifier goes to identifierPropertyInfos keyed by the type's full name, never into
          // the text field list.
          if (propertyInfo.Name == "Identifier")
          {
            // 'Identifier' must be handled separately
            if (identifierPropertyInfos != null && !identifierPropertyInfos.ContainsKey(propertyInfo.Name))
            {
              identifierPropertyInfos.Add(entityType.FullName,
                                          new TextPropertyInfo
                                          {
                                            PropertyName = propertyInfo.Name,
                                            IsWrapperProperty = false,
                                            PropertyInfo = propertyInfo,
                                            IsRtf = false
                                          });
            }
            continue;
          }

          // A property without the attribute counts as unrestricted and is kept.
          var accessRestrictionAttribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
          if (accessRestrictionAttribute != null && accessRestrictionAttribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
          {
            continue;
          }

          // For an RTF property, a non-public sibling named with 'AsPlainText' appended
          // (Description pairs with DescriptionAsPlainText) is stored as the field to search; it
          // stays null when GetVirtualTypeProperties found none.
          var isRtf = IsRtfProperty(propertyInfo);
          PropertyInfo propertyForSearching = null;
          if (isRtf)
          {
            // also search for corresponding AsPlainText property
            var plainTextPropertyName = propertyInfo.Name + "AsPlainText";
            propertyForSearching = virtualProperties.FirstOrDefault(p => p.Name == plainTextPropertyName);
          }

          fieldInfos.Add(new TextPropertyInfo
                         {
                           PropertyName = propertyInfo.Name,
                           IsWrapperProperty = false,
                           PropertyInfo = propertyInfo,
                           PlainTextPropertyInfo = propertyForSearching,
                           IsRtf = isRtf
                         });
        }
        textFieldInfos.Add(entityType.FullName, fieldInfos);
      }

      foreach (var fieldInfo in fieldInfos)
      {
        // The name was handled separately.
        if (fieldInfo.PropertyName == "Name")
        {
          continue;
        }

        var propertyForSearching = fieldInfo.PropertyInfo;
        if (fieldInfo.IsRtf)
        {
          // RTF fields without a plain-text sibling are skipped, so raw RTF markup is never
          // matched here.
          if (fieldInfo.PlainTextPropertyInfo == null)
          {
            continue;
          }
          propertyForSearching = fieldInfo.PlainTextPropertyInfo;
        }

        // With a null instance, as from CollectTypeTextFields, only the cache is filled.
        if (insertedEntity != null)
        {
          if (placeholderDictionary != null)
          {
            // A null property value is ignored by ProcessTextForPlaceholder; matches from these
            // fields are never marked as name placeholders.
            ProcessTextForPlaceholder(propertyForSearching.GetValue(insertedEntity, null) as string,
                                      ApplyPatternInfo.PlaceholderNameExpression, placeholderDictionary, false, editableDynamicPlaceholdersToInclude);
          }
        }
      }
    }

    /// <summary>
    /// Records, once per wrapper type full name, its public writable string properties carrying
    /// exactly one DomainElementPropertyAttribute, looked up without inheritance. Identifier is
    /// diverted to identifierPropertyInfos. Unlike entity fields, no access restriction or
    /// AsPlainText pairing is applied and no values are read.
    /// </summary>
    private static void CollectWrapperTextFields(Type wrapperType,
                                                 IDictionary<string, IList<TextPropertyInfo>> textFieldInfos,
                                                 IDictionary<string, TextPropertyInfo> identifierPropertyInfos = null)
    {
      // A null type or one without a full name (such as a generic type parameter) is ignored, and
      // a type already in the cache is not rebuilt.
      if (wrapperType == null || wrapperType.FullName == null || textFieldInfos.ContainsKey(wrapperType.FullName))
      {
        return;
      }

      IList<TextPropertyInfo> fieldInfos = new List<TextPropertyInfo>();
      foreach (
        var propertyInfo in
          GetPublicTypeProperties(wrapperType).Where(pi => pi.GetCustomAttributes(typeof (DomainElementPropertyAttribute), false).Count() == 1))
      {
        if (propertyInfo.Name == "Identifier")
        {
          // 'Identifier' must be handled separately
          if (identifierPropertyInfos != null && !identifierPropertyInfos.ContainsKey(propertyInfo.Name))
          {
            identifierPropertyInfos.Add(wrapperType.FullName,
                                        new TextPropertyInfo
                                        {
                                          PropertyName = propertyInfo.Name,
                                          IsWrapperProperty = true,
                                          PropertyInfo = propertyInfo,
                                          IsRtf = false
                                        });
          }
          continue;
        }

        fieldInfos.Add(new TextPropertyInfo
        {
          PropertyName = propertyInfo.Name,
          IsWrapperProperty = true,
          PropertyInfo = propertyInfo,
          IsRtf = IsRtfProperty(propertyInfo)
        });
      }
      textFieldInfos.Add(wrapperType.FullName, fieldInfos);
    }

    /// <summary>
    /// Runs the generated SQL for the pattern and feeds each returned text to
    /// ProcessTextForPlaceholder, marking placeholders from element names as name placeholders.
    /// </summary>
    private static void CollectNameAndPropertyPlaceholders(global::NHibernate.ISession session,
                                                           Entities.Pattern pattern,
                                                           IDictionary<string, TextPlaceholderInfo> placeholdersDictionary,
                                                           HashSet<string> editableDynamicPlaceholdersToInclude)
    {
      var startPatternAllValuesQuery = pattern.GetGenericTextQueryString();
      var query = session.CreateSQLQuery(startPatternAllValuesQuery);
      var allValues = query.List();

      foreach (var queryResult in allValues.OfType<object[]>())
      {
        // Kind column: 0 for element names, 1 for property values, as set in
        // GetGenericTextQueryString.
        var propertyType = (int) queryResult[0];
        // The query's WHERE clauses drop NULL and empty texts, so every row carries a value here.
        var nameField = queryResult[1].ToString();
        // A value beginning with the RTF header is matched with the RTF expression; every other
        // value uses the plain one.
        var validExpression = nameField.StartsWith(RtfPrefix) ? ApplyPatternInfo.RtfPlaceholderNameExpression : ApplyPatternInfo.PlaceholderNameExpression;

        ProcessTextForPlaceholder(nameField, validExpression, placeholdersDictionary,
                                  propertyType == 0, editableDynamicPlaceholdersToInclude);
      }
    }

    #endregion Pattern Placeholders Collectors

    #region Collector Helper Methods

    /// <summary>
    /// Adds each successful regex match, stripped of its delimiters, to the dictionary keyed by the
    /// inner text. Dynamic '{$' matches are kept only when listed in
    /// editableDynamicPlaceholdersToInclude.
    /// </summary>
    private static void ProcessTextForPlaceholder(string text,
                                                  Regex regex,
                                                  IDictionary<string, TextPlaceholderInfo> placeholdersDictionary,
                                                  bool isNamePlaceholder,
                                                  HashSet<string> editableDynamicPlaceholdersToInclude)
    {
      if (text == null)
      {
        return;
      }

      var stringBuilder = new StringBuilder();
      // Each Match is treated as a Group whose Value is the whole match; capture groups inside it
      // are not read.
      foreach (var group in regex.Matches(text).OfType<Group>().Where(g => g.Success))
      {
        // Set membership is tested on the full match, delimiters included, before any stripping.
        if ((group.Value.StartsWith("{$") || group.Value.StartsWith(@"\{$")) && !editableDynamicPlaceholdersToInclude.Contains(group.Value))
        {
          continue;
        }

        // Delimiter width is taken from the start and removed from both ends. '{Colour}' loses one
        // character on each side and '\{Colour\}' loses two, both giving 'Colour'.
        var startLength = group.Value.StartsWith(@"\{") ? 2 : 1;

        stringBuilder.Clear();
        stringBuilder.Append(group.Value);
        stringBuilder.Remove(stringBuilder.Length - startLength, startLength);
        stringBuilder.Remove(0, startLength);
        var valueCapture = stringBuilder.ToString();

        // A repeated key is not added again, and its IsNamePlaceholder flag can only be raised.
        // For example, '{Colour}' seen first in a property value and later in a name ends as a
        // name placeholder.
        if (placeholdersDictionary.TryGetValue(valueCapture, out var existingPlaceholder))
        {
          if (isNamePlaceholder && !existingPlaceholder.IsNamePlaceholder)
          {
            existingPlaceholder.IsNamePlaceholder = true;
          }
        }
        else
        {
          placeholdersDictionary.Add(valueCapture, new TextPlaceholderInfo(valueCapture, isNamePlaceholder));
        }
      }
    }

    /// <summary>
    /// Returns non-public instance properties whose names end in AsPlainText and whose getter and
    /// setter are both exactly protected; IsFamily excludes private and protected internal. An
    /// accessor lookup that throws is treated as a missing accessor.
    /// </summary>
    private static IList<PropertyInfo> GetVirtualTypeProperties(Type type)
    {
      IList<PropertyInfo> virtualProperties = new List<PropertyInfo>();
      foreach (var propertyInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic).Where(pi => pi.Name.EndsWith("AsPlainText")))
      {
        System.Reflection.MethodInfo propertyGetter = null;
        System.Reflection.MethodInfo propertySetter = null;
        try
        {
          propertyGetter = propertyInfo.GetGetMethod(true);
          propertySetter = propertyInfo.GetSetMethod(true);
        }
        catch
        {
        }

        if (propertyGetter == null || !propertyGetter.IsFamily || propertySetter == null || !propertySetter.IsFamily)
        {
          continue;
        }

        virtualProperties.Add(propertyInfo);
      }

      return virtualProperties;
    }

    /// <summary>
    /// Public instance string properties with a set accessor; CanWrite is true even when that
    /// setter is private.
    /// </summary>
    private static IList<PropertyInfo> GetPublicTypeProperties(Type type)
    {
      return type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.PropertyType == typeof(string) && p.CanWrite).ToList();
    }

    /// <summary>
    /// Case-sensitive: only a LargeTextFormatAttribute whose Format is exactly 'RTF' counts.
    /// </summary>
    private static bool IsRtfProperty(PropertyInfo property)
    {
      var attribute = LargeTextFormatAttribute.GetFromType(property);
      return attribute != null && attribute.Format == "RTF";
    }

    /// <summary>
    /// Checks IDomainElement, then IDomainDependency, then IDiagramElement, and resolves the first
    /// non-null SubtypeName to a known entity or wrapper type. It returns null when no name is
    /// found or the name does not resolve.
    /// </summary>
    private static Type GetWrapperType(Entities.IElement instance)
    {
      string subTypeName = null;
      var asDomainEntity = instance as Entities.IDomainElement;
      if (asDomainEntity != null)
      {
        subTypeName = asDomainEntity.SubtypeName;
      }
      var asDomainDependency = instance as Entities.IDomainDependency;
      if (subTypeName == null && asDomainDependency != null)
      {
        subTypeName = asDomainDependency.SubtypeName;
      }
      var asDiagramEntity = instance as Entities.IDiagramElement;
      if (subTypeName == null && asDiagramEntity != null)
      {
        subTypeName = asDiagramEntity.SubtypeName;
      }

      Type asWrapperType;
      if (subTypeName != null && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(subTypeName, out asWrapperType))
      {
        return asWrapperType;
      }

      return null;
    }

    /// <summary>
    /// Uses the element's Uuid in string form rather than its database Id, which
    /// CollectEntityPlaceholders stores separately as EntityId.
    /// </summary>
    public static string GetPatternEntityUniqueIdentifier(this Entities.IElement entity)
    {
      return entity.Uuid.ToString();
    }

    #endregion Collector Helper Methods
  }
}
