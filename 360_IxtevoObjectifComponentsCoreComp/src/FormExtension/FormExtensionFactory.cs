/*
 * Finds form extensions by scanning assemblies once, then answers form queries by asking those
 * extensions whose direct base type is generic over the requested template type. The static
 * constructor fills the type list, and the list is only read afterwards. Each query walks the list
 * in scan order, builds a fresh instance of every matching type through TryGetExtension, and
 * returns the first non-null answer; AfterQueryFormDialog instead lets every match act on the view
 * data. RequestedProperty carries one property name with an optional relationship type and
 * ContextIsSource flag for the property lists.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension
{
  public static class FormExtensionFactory
  {
    /// <summary>
    /// Filled only during type initialization, in scan order, and that order decides which
    /// extension wins when several match the same template type.
    /// </summary>
    private static readonly List<TypeInfo> _knownFormExtensions = new List<TypeInfo>();

    static FormExtensionFactory()
    {
      Init();
    }

    /// <summary>
    /// Touching any static member runs the static constructor, so calling this moves the assembly
    /// scan to a moment the caller picks rather than the first query.
    /// </summary>
    public static void ForceInitialize()
    {
      // An empty method to force a call to the static constructor.
    }

    private static void Init()
    {
      var availableTypes = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IFormExtension) }, default(AssemblySearchOption), AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ThirdPartyDirectories);
      foreach (var availableType in availableTypes)
      {
        // Types without a public parameterless constructor are dropped here because
        // TryGetExtension creates instances only through InvokeDefaultConstructor.
        if (!typeof(IFormExtension).IsAssignableFrom(availableType.Type) ||
            availableType.Type.GetConstructor(Type.EmptyTypes) == null)
        {
          continue;
        }
        _knownFormExtensions.Add(availableType);
      }
    }

    public static object GetTemplateForCreateElement(RiaSession session, Type templateType, object contextEntity, string contextTag)
    {
      // Nothing is cached: every call builds a new extension object for each matching type, so
      // extensions cannot rely on state kept between calls.
      foreach (TypeInfo typeInfo in _knownFormExtensions)
      {
        if (!TryGetExtension(typeInfo, templateType, out IFormExtension extension)) { continue; }
        object template = extension.GetTemplateForCreateElement(session, contextEntity, contextTag);
        // A null template means this extension has no answer, and the loop moves on to the next
        // match; a null result overall means no extension answered.
        if (template != null) { return template; }
      }
      return null;
    }

    public static IStereoType GetStereoTypeRestriction(RiaSession session, Type templateType, object contextEntity, string contextTag)
    {
      foreach (TypeInfo typeInfo in _knownFormExtensions)
      {
        if (!TryGetExtension(typeInfo, templateType, out IFormExtension extension)) { continue; }
        IStereoType st = extension.GetStereoTypeRestriction(session, contextEntity, contextTag);
        if (st != null) { return st; }
      }
      return null;
    }

    public static IEnumerable<RequestedProperty> GetAlwaysRequestedProperties(RiaSession session, Type templateType, object contextEntity, string contextTag)
    {
      foreach (TypeInfo typeInfo in _knownFormExtensions)
      {
        if (!TryGetExtension(typeInfo, templateType, out IFormExtension extension)) { continue; }
        var requestedProperties = extension.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
        if (requestedProperties != null) { return requestedProperties; }
      }
      return null;
    }

    public static IEnumerable<RequestedProperty> GetAlwaysRequestedPropertiesForEdit(RiaSession session, Type templateType, object contextEntity, string contextTag)
    {
      foreach (TypeInfo typeInfo in _knownFormExtensions)
      {
        if (!TryGetExtension(typeInfo, templateType, out IFormExtension extension)) { continue; }
        var requestedProperties = extension.GetAlwaysRequestedPropertiesForEdit(session, contextEntity, contextTag);
        if (requestedProperties != null) { return requestedProperties; }
      }
      return null;
    }

    public static void AfterQueryFormDialog(RiaSession session, Type templateType, object contextEntity, string contextTag, ViewData queryPropertiesViewData)
    {
      foreach (TypeInfo typeInfo in _knownFormExtensions)
      {
        if (!TryGetExtension(typeInfo, templateType, out IFormExtension extension)) { continue; }
        // Every matching extension runs, not just the first, so several extensions may each change
        // queryPropertiesViewData, in scan order.
        extension.AfterQueryFormDialog(session, contextEntity, contextTag, queryPropertiesViewData);
      }
    }

    private static bool TryGetExtension(TypeInfo typeInfo, Type templateType, out IFormExtension formExtension)
    {
      // The instance is created only after the type checks pass, because the || chain stops at the
      // first true test; a null from the constructor call also counts as no match.
      formExtension = null;
      // Match rule: the direct base type's first generic argument must equal templateType. A type
      // with a non-generic base has no generic arguments and is skipped.
      if (typeInfo.Type.BaseType == null ||
          !typeInfo.Type.BaseType.IsGenericType ||
          typeInfo.Type.BaseType.GetGenericArguments()[0] != templateType ||
          (formExtension = (IFormExtension)typeInfo.InvokeDefaultConstructor()) == null)
      {
        return false;
      }

      return true;
    }
  }

  /// <summary>
  /// Struct representing single Requested Property in GetAlwaysRequestedProperties*
  /// </summary>
  public struct RequestedProperty
  {
    private readonly string _propertyName;

    private readonly bool? _contextIsSource;

    private readonly RelationshipType? _relationshipType;

    /// <summary>
    /// A property built this way has neither a relationship type nor ContextIsSource set, so both
    /// read as null.
    /// </summary>
    public RequestedProperty(string propertyName)
    {
      _propertyName = propertyName;
      _relationshipType = null;
      _contextIsSource = null;
    }

    /// <summary>
    /// This constructor always sets relationshipType, while contextIsSource may still be null.
    /// </summary>
    public RequestedProperty(
      string propertyName,
      RelationshipType relationshipType,
      bool? contextIsSource)
    {
      _propertyName = propertyName;
      _relationshipType = relationshipType;
      _contextIsSource = contextIsSource;
    }

    public string PropertyName => _propertyName;
    public bool? ContextIsSource => _contextIsSource;
    public RelationshipType? RelationshipType => _relationshipType;
  }
}
