/*
 * Reads a JSON schema, works out its target entity or wrapper type and stereotype, and collects
 * the metamodel properties the schema mentions. They go into a tree keyed by navigation path and
 * exposed as FoundPropertyInfos. Each public Find method runs the same walk with a different
 * filter: everything, class properties, user-defined properties or wrapper extensions.
 * FindRelevantPropertyNodes recurses through matching schema object and array properties and
 * yields the nodes the filter accepts. MergePropertyHierarchiesIntoHierarchy then grafts each
 * yielded node, with its ancestor chain, into the shared dictionary, so repeated Find calls on one
 * instance add to the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
  public class JsonSchemaPropertyInfoCollector
  {
    /// <summary>
    /// Top-level entries are keyed by NavigationPath, and each entry's SubProperties holds the next
    /// level down.
    /// </summary>
    private readonly Dictionary<string,HierarchicalEntityPropertyInfo> _foundPropertyInfos = new Dictionary<string,HierarchicalEntityPropertyInfo>();
    public Dictionary<string,HierarchicalEntityPropertyInfo> FoundPropertyInfos { get { return _foundPropertyInfos; } }

    /// <summary>
    /// A filter gets the parent's type and stereotype plus the candidate node, and returns true to
    /// keep the candidate.
    /// </summary>
    private delegate bool PropertyFilterDelegate( RiaSession session, Type contextEntityType, IStereoType contextStereoType, HierarchicalEntityPropertyInfo propertyToFilter );

    public void FindAllProperties(RiaSession session, string jsonSchema)
    {
      FindAndFilterPropertiesHierarchical(session, jsonSchema, delegate { return true; } );
    }

    public void FindClassProperties(RiaSession session, string jsonSchema)
    {
      FindAndFilterPropertiesHierarchical(session, jsonSchema, FilterClassProperties);
    }

    public void FindUserDefinedProperties(RiaSession session, string jsonSchema)
    {
      FindAndFilterPropertiesHierarchical(session, jsonSchema, FilterUserDefinedProperties);
    }

    public void FindWrapperExtensions(RiaSession session, string jsonSchema)
    {
      FindAndFilterPropertiesHierarchical(session, jsonSchema, FilterWrapperExtensions);
    }

    /// <summary>
    /// Gathers class properties, user-defined properties of the stereotype, and wrapper extensions
    /// of the type and its base types into one collector. It then flattens public getters and
    /// collections into one dictionary. ToDictionary throws if a key occurs in both.
    /// </summary>
    private Dictionary<string,EntityPropertyInfo> GetAllPropertyInfos( RiaSession session, Type contextEntityType, IStereoType contextStereoType )
    {
      EntityPropertyInfoCollector entityPropertyInfoCollector = new EntityPropertyInfoCollector( session.GetContextOrDefault() );
      entityPropertyInfoCollector.FindProperties( session, contextEntityType, contextStereoType, true );
      entityPropertyInfoCollector.FindUserDefinedProperties( session, null, contextStereoType );
      entityPropertyInfoCollector.FindWrapperExtensionsOfTypeAndBaseTypes( session, contextEntityType );

      return entityPropertyInfoCollector.PublicGetters.Concat( entityPropertyInfoCollector.PublicCollections ).ToDictionary( kvp => kvp.Key, kvp => kvp.Value );
    }

    /// <summary>
    /// Keeps the candidate only if its NavigationPath is among the parent type's class properties.
    /// A new collector is built for every candidate, so this metamodel lookup repeats per property.
    /// </summary>
    private bool FilterClassProperties( RiaSession session, Type contextEntityType, IStereoType contextStereoType, HierarchicalEntityPropertyInfo propertyToFilter )
    {
      EntityPropertyInfoCollector entityPropertyInfoCollector = new EntityPropertyInfoCollector( session.GetContextOrDefault() );
      entityPropertyInfoCollector.FindProperties( session, contextEntityType, contextStereoType, true );

      return entityPropertyInfoCollector.PublicGetters.Concat( entityPropertyInfoCollector.PublicCollections ).ToDictionary( kvp => kvp.Key, kvp => kvp.Value ).Any( prop => prop.Key == propertyToFilter.Property.NavigationPath );
    }

    /// <summary>
    /// Passes null as the type, so only the stereotype's user-defined properties are considered.
    /// </summary>
    private bool FilterUserDefinedProperties( RiaSession session, Type contextEntityType, IStereoType contextStereoType, HierarchicalEntityPropertyInfo propertyToFilter )
    {
      EntityPropertyInfoCollector entityPropertyInfoCollector = new EntityPropertyInfoCollector( session.GetContextOrDefault() );
      entityPropertyInfoCollector.FindUserDefinedProperties( session, null, contextStereoType );

      return entityPropertyInfoCollector.PublicGetters.Concat( entityPropertyInfoCollector.PublicCollections ).ToDictionary( kvp => kvp.Key, kvp => kvp.Value ).Any( prop => prop.Key == propertyToFilter.Property.NavigationPath );
    }

    /// <summary>
    /// Looks at wrapper extensions declared on the parent type and its base types.
    /// </summary>
    private bool FilterWrapperExtensions( RiaSession session, Type contextEntityType, IStereoType contextStereoType, HierarchicalEntityPropertyInfo propertyToFilter )
    {
      EntityPropertyInfoCollector entityPropertyInfoCollector = new EntityPropertyInfoCollector( session.GetContextOrDefault() );
      entityPropertyInfoCollector.FindWrapperExtensionsOfTypeAndBaseTypes( session, contextEntityType );

      return entityPropertyInfoCollector.PublicGetters.Concat( entityPropertyInfoCollector.PublicCollections ).ToDictionary( kvp => kvp.Key, kvp => kvp.Value ).Any( prop => prop.Key == propertyToFilter.Property.NavigationPath );
    }

    private void FindAndFilterPropertiesHierarchical(RiaSession session, string jsonSchema, PropertyFilterDelegate filter)
    {
      JsonSchemaV7Reader jsonSchemaReader = new JsonSchemaV7Reader();
      jsonSchemaReader.ReadSchema( jsonSchema );

      // Both the target type and the stereotype come from the schema itself, not from the caller.
      Type contextEntityOrWrapperType = jsonSchemaReader.GetTargetEntityOrWrapperTypeOfJsonSchema();
      IStereoType contextStereoType = jsonSchemaReader.GetTargetStereoTypeOfJsonSchema( session, contextEntityOrWrapperType );

      var allPropertyInfos = GetAllPropertyInfos( session, contextEntityOrWrapperType, contextStereoType );
      var schemaProperties = jsonSchemaReader.GetProperties();

      // The pseudo root stands for the schema's root entity. It has an empty navigation path, and
      // its info is built from the type's full name and the stereotype name joined by '|'.
      var pseudoRoot = new HierarchicalEntityPropertyInfo
      {
        Property = new EntityPropertyInfo( string.Empty, $"{contextEntityOrWrapperType.FullName}|{contextStereoType.Name}" )
      };

      // ToList runs the whole recursive walk before merging. The merge then replaces SubProperties
      // on the ancestors it inserts, dropping their walk-time children so that only accepted nodes
      // and their ancestors remain there.
      var leafPropertiesToMerge = FindRelevantPropertyNodes( session, schemaProperties, allPropertyInfos, pseudoRoot, filter ).ToList();

      MergePropertyHierarchiesIntoHierarchy( leafPropertiesToMerge, _foundPropertyInfos, pseudoRoot );
    }

    private void MergePropertyHierarchiesIntoHierarchy(
        IEnumerable<HierarchicalEntityPropertyInfo> leafPropertiesToMerge,
        Dictionary<string, HierarchicalEntityPropertyInfo> targetHierarchy,
        HierarchicalEntityPropertyInfo pseudoRoot )
    {
      foreach ( var leafPropertyToMerge in leafPropertiesToMerge )
      {
        var currentLevel = targetHierarchy;
        // Ancestors come from the root downward. The pseudo root is skipped, so top-level
        // properties land directly in the target dictionary.
        var parentProperties = leafPropertyToMerge.GetParentsTopDown();

        foreach ( var parentProperty in parentProperties )
        {
          if( parentProperty == pseudoRoot ) continue;

          // An ancestor that is already present, from an earlier leaf or an earlier Find call, is
          // reused, and the walk descends into its existing children instead of adding a duplicate
          // key.
          if ( currentLevel.TryGetValue( parentProperty.Property.NavigationPath, out var existentProperty ) )
          {
            currentLevel = existentProperty.SubProperties;
            continue;
          }

          // A new ancestor is inserted as the same object and given a fresh, empty children
          // dictionary.
          currentLevel.Add( parentProperty.Property.NavigationPath, parentProperty );
          parentProperty.SubProperties = new Dictionary<string, HierarchicalEntityPropertyInfo>();
          currentLevel = parentProperty.SubProperties;
        }

        // Say leaf Customer.Address is merged first: Customer is inserted as its ancestor. When
        // leaf Customer comes next, it is found by key and skipped, so Customer keeps its
        // children.
        if ( !currentLevel.ContainsKey( leafPropertyToMerge.Property.NavigationPath ) )
          currentLevel.Add( leafPropertyToMerge.Property.NavigationPath, leafPropertyToMerge );
      }
    }

    private IEnumerable<HierarchicalEntityPropertyInfo> FindRelevantPropertyNodes(
        RiaSession session,
        ICollection<JsonSchemaProperty> schemaProperties,
        Dictionary<string, EntityPropertyInfo> propertyInfos,
        HierarchicalEntityPropertyInfo parentProperty,
        PropertyFilterDelegate filter )
    {
      foreach ( var entityPropertyInfo in propertyInfos )
      {
        // Metamodel properties drive the loop, and each one is matched by key against the schema.
        // Schema properties without a metamodel counterpart are never visited.
        var matchingSchemaProperty = schemaProperties.FirstOrDefault( prop => prop.GetPropertyKey() == entityPropertyInfo.Key );

        if ( matchingSchemaProperty == null )
          continue;

        HierarchicalEntityPropertyInfo hierarchicalPropertyInfo = new HierarchicalEntityPropertyInfo
        {
          Property = entityPropertyInfo.Value,
          ParentProperty = parentProperty
        };

        // The node is attached before filtering, so the walk-time tree holds every matched
        // property whether or not it is accepted. Keys come from a dictionary, so they are unique
        // at each level of one walk.
        parentProperty.SubProperties.Add( entityPropertyInfo.Key, hierarchicalPropertyInfo );

        // The filter is given the parent's resolved type and stereotype, not the candidate's own.
        // For top-level properties that is the pseudo root's.
        Type parentPropertyType = parentProperty.Property.GetEntityOrWrapperType();
        IStereoType parentPropertyStereoType = parentProperty.Property.GetStereoType( session );
        bool hierarchiesNeedsToBeTraversedFurther = filter( session, parentPropertyType, parentPropertyStereoType, hierarchicalPropertyInfo );

        // The walk continues into children whether or not this node was accepted, so a rejected
        // object property can still yield accepted descendants.
        if ( hierarchiesNeedsToBeTraversedFurther )
          yield return hierarchicalPropertyInfo;

        // Let's try to find sub-properties for all property types we can actually recurse into.
        if ( matchingSchemaProperty.ReferencedSchema != null || (matchingSchemaProperty.ItemDefinition != null && matchingSchemaProperty.ItemDefinition.ReferencedSchema != null) ) continue;

        // Properties that point at a referenced schema, directly or through an item definition,
        // were skipped just above, so recursion only follows inline definitions. Object recursion
        // also needs the metamodel property to be an entity or wrapper type.
        if ( matchingSchemaProperty.IsOfObjectType() && entityPropertyInfo.Value.IsEntityOrWrapperType )
        {
          Type entityType = entityPropertyInfo.Value.GetEntityOrWrapperType();
          IStereoType propertyStereoType = entityPropertyInfo.Value.GetStereoType( session );
          var subPropertyInfos = GetAllPropertyInfos( session, entityType, propertyStereoType );

          foreach ( var property in FindRelevantPropertyNodes( session, matchingSchemaProperty.SubProperties, subPropertyInfos, hierarchicalPropertyInfo, filter ) )
          {
            yield return property;
          }
        }
        else if ( matchingSchemaProperty.IsOfEnumerableType() )
        {
          // This branch does not check IsEntityOrWrapperType, and it reads
          // ItemDefinition.SubProperties, so it assumes the array schema has an item definition.
          // The element type is resolved through GetEntityOrWrapperType.
          Type entityType = entityPropertyInfo.Value.GetEntityOrWrapperType();
          IStereoType propertyStereoType = entityPropertyInfo.Value.GetStereoType( session );
          var subPropertyInfos = GetAllPropertyInfos( session, entityType, propertyStereoType );

          foreach ( var property in FindRelevantPropertyNodes( session, matchingSchemaProperty.ItemDefinition.SubProperties, subPropertyInfos, hierarchicalPropertyInfo, filter ) )
          {
            yield return property;
          }
        }
      }
    }
  }
}
