/*
 * Discovers lifecycle extensions by an assembly scan in the static constructor and runs their
 * hooks around entity creation and update. Every call builds a fresh instance of each known type.
 * Except in ExecuteExtensionPostExecutionOperations, it skips any extension whose IsValid rejects
 * the context entity. The plural Post…Operations methods first flush the session and read the
 * inserted, updated and deleted entity ids, and fire hooks only when the context entity appears
 * among them; the singular PreCreate and PostCreate methods fire without that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension
{
  public static class LifecycleExtensionFactory
  {
    private static readonly List<TypeInfo> _knownLifecycleExtensions = new List<TypeInfo>();

    static LifecycleExtensionFactory()
    {
      Init();
    }

    public static void ForceInitialize()
    {
      // An empty method to force a call to the static constructor.
    }
    private static void Init()
    {
      var availableTypes = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(ILifecycleExtension) }, default(AssemblySearchOption), AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ThirdPartyDirectories);
      foreach (var availableType in availableTypes)
      {
        if (!typeof(ILifecycleExtension).IsAssignableFrom(availableType.Type) ||
            availableType.Type.GetConstructor(Type.EmptyTypes) == null)
        {
          continue;
        }
        _knownLifecycleExtensions.Add(availableType);
      }
    }

    /// <summary>
    /// Returns without running any hook when the context entity is not in the inserted list, for
    /// example when it was only updated.
    /// </summary>
    public static void ExecutePostCreateOperations(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      if (contextEntity == null) return;

      IList<EntityId> insertedEntities = new List<EntityId>();
      IList<EntityId> updatedEntities = new List<EntityId>();
      IList<EntityId> deletedEntities = new List<EntityId>();

      // The flush comes before GetModifiedEntityIds so that the id lists include changes still
      // pending in the session.
      session.Flush();
      EntityService.GetModifiedEntityIds(session, insertedEntities, updatedEntities, deletedEntities);

      EntityId domainEntityId = EntityService.GetEntityId(session, contextEntity);
      if (!insertedEntities.Contains(domainEntityId, EntityId.VersionIndependentComparer)) return;

      foreach (var typeInfo in _knownLifecycleExtensions)
      {
        // Instances are not reused, so state kept on an extension object lasts only for this one
        // call.
        var extension = (ILifecycleExtension)typeInfo.InvokeDefaultConstructor();
        if (!extension.IsValid(session, contextEntity)) { continue; }
        extension.ExecutePostCreateOperation(session, contextEntity, inputViewData);
      }
    }

    public static void ExecutePostCreateOrUpdateOperations(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      if (contextEntity == null) return;

      IList<EntityId> insertedEntities = new List<EntityId>();
      IList<EntityId> updatedEntities = new List<EntityId>();
      IList<EntityId> deletedEntities = new List<EntityId>();

      session.Flush();
      bool isUpdateOperation = true;
      EntityService.GetModifiedEntityIds(session, insertedEntities, updatedEntities, deletedEntities);
      EntityId domainEntityId = EntityService.GetEntityId(session, contextEntity);
      // Inserted is checked first, so an id found in both lists counts as a create. An inserted id
      // gives PostCreate, an id that is only updated gives PostUpdate, and an id in neither list
      // returns early.
      if(insertedEntities.Contains(domainEntityId, EntityId.VersionIndependentComparer))
      {
        isUpdateOperation = false;
      }
      else if(!updatedEntities.Contains(domainEntityId, EntityId.VersionIndependentComparer))
      {
        return;
      }

      foreach (var typeInfo in _knownLifecycleExtensions)
      {
        var extension = (ILifecycleExtension)typeInfo.InvokeDefaultConstructor();
        if (!extension.IsValid(session, contextEntity)) { continue; }
        if (isUpdateOperation)
        {
          extension.ExecutePostUpdateOperation(session, contextEntity, inputViewData);
        }
        else
        {
          extension.ExecutePostCreateOperation(session, contextEntity, inputViewData);
        }
      }
    }

    /// <summary>
    /// There is no null check or modified-id check here; for extensions derived from
    /// LifecycleExtensionBase, a null context fails IsValid and is skipped.
    /// </summary>
    public static void ExecutePreCreateOperation(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      foreach (var typeInfo in _knownLifecycleExtensions)
      {
        var extension = (ILifecycleExtension)typeInfo.InvokeDefaultConstructor();
        if (!extension.IsValid(session, contextEntity)) { continue; }
        extension.ExecutePreCreateOperation(session, contextEntity, inputViewData);
      }
    }

    public static void ExecutePostCreateOperation(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      foreach (var typeInfo in _knownLifecycleExtensions)
      {
        var extension = (ILifecycleExtension)typeInfo.InvokeDefaultConstructor();
        if (!extension.IsValid(session, contextEntity)) { continue; }
        extension.ExecutePostCreateOperation(session, contextEntity, inputViewData);
      }
    }

    public static void ExecuteExtensionPostExecutionOperations(RiaSession session,ICollection<EntityId> insertedEntityIds, ICollection<EntityId> updatedEntityIds, ICollection<EntityId> deletedEntityIds)
    {
      // Every known extension receives the id collections with no IsValid filter, since this call
      // has no context entity to test.
      foreach (var typeInfo in _knownLifecycleExtensions)
      {
        var extension = (ILifecycleExtension)typeInfo.InvokeDefaultConstructor();
        extension.ExecuteExtensionPostExecutionOperations(session, insertedEntityIds, updatedEntityIds, deletedEntityIds);
      }
    }

    
  }
}
