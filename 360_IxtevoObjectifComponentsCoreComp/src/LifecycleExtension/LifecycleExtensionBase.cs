/*
 * Gives lifecycle extensions a typed entry point. The untyped ILifecycleExtension calls convert
 * the context entity to TEntityType and forward it to virtual typed hooks that subclasses
 * override; when the conversion fails, they do nothing. IsValid uses the same conversion, so a
 * factory that checks IsValid before calling a hook gets the same outcome as the hook's own check.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension
{

  public delegate void LifecycleOperation(RiaSession session, object contextEntity, ViewData inputViewData);

  /// <summary>
  /// Base class for lifecycle extensions that handle a single entity or entity wrapper type.
  /// </summary>
  public abstract class LifecycleExtensionBase<TEntityType> : ILifecycleExtension
    where TEntityType : class
  {
    /// <summary>
    /// Reports the generic argument as the entity type that this extension handles.
    /// </summary>
    System.Type ILifecycleExtension.EntityType => typeof(TEntityType);

    /// <summary>
    /// Three routes are tried in turn. First a direct cast; then, for an IDomainEntityWrapper
    /// context, unwrapping it and casting its instance. Last, when TEntityType is itself a wrapper
    /// type and the context is a domain element or dependency, a TEntityType is queried by the
    /// context's entity id.
    /// </summary>
    internal bool TryGetEntityAsTEntityType(RiaSession session, object contextEntity, out TEntityType entityOrWrapper)
    {
      entityOrWrapper = contextEntity as TEntityType;
      if (entityOrWrapper == null
          && contextEntity is IDomainEntityWrapper)
      {
        // Once the context is a wrapper, the query route below is skipped, even if the unwrapped
        // instance is not a TEntityType.
        entityOrWrapper = ((IDomainEntityWrapper)contextEntity).GetInstance() as TEntityType;
      }
      else if (entityOrWrapper == null
          && typeof(IDomainEntityWrapper).IsAssignableFrom(typeof(TEntityType)))
      {
        if (contextEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency
              || contextEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement)
        {
          try
          {
            var id = EntityService.GetEntityId(session, contextEntity);
            entityOrWrapper = EntityService.QueryEntity<TEntityType>(session, id);
          }
          catch
          {
            // Any exception from the id lookup or the query is swallowed and reported as no match,
            // so the hooks do not run.
            return false;
          }
        }
      }
      return entityOrWrapper != null;
    }

    public bool IsValid(RiaSession session, object contextEntity)
    {
      TEntityType entityOrWrapper;
      return TryGetEntityAsTEntityType(session, contextEntity, out entityOrWrapper);
    }

    public void ExecutePreCreateOperation(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      TEntityType entityOrWrapper;
      if (!TryGetEntityAsTEntityType(session, contextEntity, out entityOrWrapper)) { return; }

      // Each public entry point runs the conversion again on its own, so the typed hooks receive
      // only a non-null TEntityType even when IsValid was not called first.
      this.ExecutePreCreateOperation(session, entityOrWrapper, inputViewData);
    }

    public virtual void ExecutePreCreateOperation(RiaSession session, TEntityType contextEntity, ViewData inputViewData)
    {
    }

    public void ExecutePostCreateOperation(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      TEntityType entityOrWrapper;
      if (!TryGetEntityAsTEntityType(session, contextEntity, out entityOrWrapper)) { return; }

      this.ExecutePostCreateOperation(session, entityOrWrapper, inputViewData);
    }

    public void ExecutePostUpdateOperation(RiaSession session, object contextEntity, ViewData inputViewData)
    {
      TEntityType entityOrWrapper;
      if (!TryGetEntityAsTEntityType(session, contextEntity, out entityOrWrapper)) { return; }

      this.ExecutePostUpdateOperation(session, entityOrWrapper, inputViewData);
    }

    public virtual void ExecutePostCreateOperation(RiaSession session, TEntityType contextEntity, ViewData inputViewData)
    {
    }

    public virtual void ExecutePostUpdateOperation(RiaSession session, TEntityType contextEntity, ViewData inputViewData)
    {
    }

    public virtual void ExecuteExtensionPostExecutionOperations(
      RiaSession session,
      ICollection<EntityId> insertedEntityIds,
      ICollection<EntityId> updatedEntityIds,
      ICollection<EntityId> deletedEntityIds
      )
    {
      // Do nothing since it is optional
    }

  }
}
