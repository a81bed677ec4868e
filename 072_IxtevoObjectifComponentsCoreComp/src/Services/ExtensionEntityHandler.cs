/*
 * Collects the entities created while deserializing, each keyed by an id string, and saves them
 * later in dependency order. A caller enters a scope for each entity as persistent, new or
 * temp-id; this pushes the entity's context onto a stack, so that target-state actions attach to
 * the innermost entity. RegisterDependency records resolve actions on a context, keyed by the id
 * depended on. FinalizeProcessing sorts the contexts by their mandatory dependencies, runs the
 * actions and saves each entity, validates, runs target-state actions and revision requests, and
 * then clears the per-run contexts and stack.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationRevisors;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate.Classic;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services
{
   /// <summary>
   /// One instance carries state from the scope calls through to FinalizeProcessing. Its type
   /// caches and new-entity counter outlive each run.
   /// </summary>
   public class ExtensionEntityHandler
   {
      #region Private Fields

      private const string IdPropertyName = "Id";
      /// <summary>
      /// Distinct prefixes keep ids of new, temp-id and persistent entities apart, so a temp id can
      /// never equal a generated new-entity id.
      /// </summary>
      private const string NewEntityPrefix = "_new_entity_";
      private const string TempIdEntityPrefix = "_temp_entity_";

      /// <summary>
      /// Keyed by type full name. FinalizeProcessing does not clear these caches.
      /// </summary>
      private readonly ConcurrentDictionary<string, string> _topmostLifeCycleEntityTypeCache = new ConcurrentDictionary<string, string>();
      private readonly ConcurrentDictionary<string, PropertyInfo> _idPropertyInfoCache = new ConcurrentDictionary<string, PropertyInfo>();

      /// <summary>
      /// All contexts of the current run, keyed by id; every call with the same id reaches the same
      /// context object.
      /// </summary>
      private readonly IDictionary<string, ExtensionEntityPersistenceContext> _entityPersistanceContexts =
         new Dictionary<string, ExtensionEntityPersistenceContext>();

      /// <summary>
      /// Stack of entered scopes. Its top is the entity that currently receives target-state
      /// actions.
      /// </summary>
      private Stack<ExtensionEntityPersistenceContext> _activeEntityPersistanceContexts = new Stack<ExtensionEntityPersistenceContext>();

      #endregion Private Fields

      #region LIFECYCLE

      /// <summary>
      /// The sort comes first so that every entity is saved after the entities it mandatorily
      /// depends on. Validation runs only after all saves and optional resolutions, and
      /// target-state and revision steps run last. Clearing the contexts and the stack lets the
      /// handler be reused for another run.
      /// </summary>
      internal void FinalizeProcessing(RiaSession session)
      {
         var orderedEntityPersistanceContexts = GetOrderedEntityPersistanceContexts();

         ResolveDependencies(session, orderedEntityPersistanceContexts);
         ValidateEntities(orderedEntityPersistanceContexts);
         ResolveStateAndRevisionRequests(session, orderedEntityPersistanceContexts);

         _entityPersistanceContexts.Clear();
         _activeEntityPersistanceContexts.Clear();
      }

      #endregion LIFECYCLE

      #region EXPOSED METHODS

      /// <summary>
      /// For example, an IElement or wrapper with Id 42 gets "_IElement_42", so entering the same
      /// stored entity twice reaches one context.
      /// </summary>
      public ExtensionEntityPersistenceContext EnterPersistentEntityScope(object entity)
      {
         entity.AssertEntityType();
         // Uses a fresh new-entity id when the type has no long Id or when Id is 0.
         var entityId = CreatePersistentEntityId(entity) ?? CreateNewEntityId();
         return InternalEnterEntityScope(entityId, entity, isEntityPersistent: true);
      }

      public ExtensionEntityPersistenceContext EnterNewEntityScope(object entity)
      {
         //we create a new entity if there is no Id or if Id was set to 0
         return EnterNewOrTempIdEntityScope(null, entity);
      }

      /// <summary>
      /// A blank or whitespace tempId gets a generated new-entity id; any other value becomes
      /// "_temp_entity_" plus tempId. Two calls with the same tempId share one context, and the
      /// later entity replaces the earlier one.
      /// </summary>
      public ExtensionEntityPersistenceContext EnterNewOrTempIdEntityScope(string tempId, object entity)
      {
         entity.AssertEntityType();
         string entityId;
         if (string.IsNullOrWhiteSpace(tempId))
         {
            entityId = CreateNewEntityId();
         }
         else
         {
            entityId = CreateTempIdEntityId(tempId);
         }
         return InternalEnterEntityScope(entityId, entity, isEntityPersistent: false);
      }

      /// <summary>
      /// The context may already exist because of an earlier RegisterDependency or scope; Entity
      /// and IsEntityPersistent are overwritten, and any actions registered earlier are kept.
      /// </summary>
      private ExtensionEntityPersistenceContext InternalEnterEntityScope(string entityIdOrTempId, object entity, bool isEntityPersistent)
      {
         var extensionEntityPersistenceContext = EnsureEntityContext(entityIdOrTempId);
         extensionEntityPersistenceContext.Entity = entity;
         extensionEntityPersistenceContext.IsEntityPersistent = isEntityPersistent;
         _activeEntityPersistanceContexts.Push(extensionEntityPersistenceContext);
         return extensionEntityPersistenceContext;
      }

      /// <summary>
      /// Pops without returning the context. An extra call on an empty stack does nothing.
      /// </summary>
      public void EndEntityScope()
      {
         if (_activeEntityPersistanceContexts.Count == 0)
         {
            return;
         }

         _activeEntityPersistanceContexts.Pop();
      }

      public ExtensionEntityPersistenceContext GetActiveEntityContext()
      {
         if (_activeEntityPersistanceContexts.Count == 0)
         {
            return null;
         }

         return _activeEntityPersistanceContexts.Peek();
      }

      public bool TryGetEntityInstance(string entityIdOrTempId, out object entity)
      {
         if (_entityPersistanceContexts.TryGetValue(entityIdOrTempId, out ExtensionEntityPersistenceContext extensionEntityPersistenceContext))
         {
            entity = extensionEntityPersistenceContext.Entity;
            return true;
         }

         entity = null;

         return false;
      }

      /// <summary>
      /// Creates the context if needed, so a dependency can be registered before that entity's
      /// scope is entered. Each mandatory target id must also have a context by finalize time;
      /// otherwise the sort below cannot place the dependent entity and throws.
      /// </summary>
      public void RegisterDependency(string contextEntityIdOrTempId, string dependentOnEntityIdOrTempId, Action dependencyResolutionAction, bool isMandatory)
      {
         var extensionEntityPersistenceContext = EnsureEntityContext(contextEntityIdOrTempId);
         extensionEntityPersistenceContext.RegisterDependencyResolveAction(dependentOnEntityIdOrTempId, dependencyResolutionAction, isMandatory);
      }

      /// <summary>
      /// Requires an entered scope, since the action goes to the context on top of the stack.
      /// </summary>
      public void RegisterTargetStateEnterAction(Action targetStateEnterAction)
      {
         GetActiveEntityContext().RegisterTargetStateEnterAction(targetStateEnterAction);
      }

      #endregion EXPOSED METHODS

      #region INTERNAL IMPLEMENTATION

      private ExtensionEntityPersistenceContext EnsureEntityContext(string contextEntityIdOrTempId)
      {
         if (!_entityPersistanceContexts.TryGetValue(contextEntityIdOrTempId, out var entityPersistanceContext))
         {
            entityPersistanceContext = new ExtensionEntityPersistenceContext(contextEntityIdOrTempId);
            _entityPersistanceContexts[contextEntityIdOrTempId] = entityPersistanceContext;
         }

         return entityPersistanceContext;
      }

      /// <summary>
      /// Kahn's topological sort over mandatory dependencies. For example, if A mandatorily depends
      /// on B, the counts are A=1 and B=0, so B is queued. Dequeuing B lowers A to 0 and queues A,
      /// which gives the order [B, A], and B is saved first.
      /// </summary>
      public List<ExtensionEntityPersistenceContext> GetOrderedEntityPersistanceContexts()
      {
         var result = new List<ExtensionEntityPersistenceContext>();
         // In-degree counts the number of incoming edges for each entity
         var inDegree = _entityPersistanceContexts.ToDictionary(n => n.Key, n => n.Value.MandatoryDependencyResolveActions.Count);
         // Queue for entities with zero in-degree
         var queue = new Queue<ExtensionEntityPersistenceContext>();

         // Enqueue all entities with zero in-degree
         foreach (var entityPersitanceContext in _entityPersistanceContexts.Values)
         {
            if (inDegree[entityPersitanceContext.EntityIdOrTempId] == 0)
            {
               queue.Enqueue(entityPersitanceContext);
            }
         }

         // Perform topological sort
         while (queue.Count > 0)
         {
            var currentEntityPersitanceContext = queue.Dequeue();
            result.Add(currentEntityPersitanceContext);

            // Iterate through dependencies
            foreach (var entityPersistanceContext in _entityPersistanceContexts.Values)
            {
               // Every context is scanned for each dequeued one, so the cost grows with the square
               // of the context count.
               if (entityPersistanceContext.MandatoryDependencyResolveActions.ContainsKey(currentEntityPersitanceContext.EntityIdOrTempId))
               {
                  inDegree[entityPersistanceContext.EntityIdOrTempId]--;
                  if (inDegree[entityPersistanceContext.EntityIdOrTempId] == 0)
                  {
                     queue.Enqueue(entityPersistanceContext);
                  }
               }
            }
         }

         // Circular dependency detected
         if (result.Count < _entityPersistanceContexts.Count)
         {
            var entitiesInvolved = _entityPersistanceContexts.Keys.Except(result.Select(e => e.EntityIdOrTempId)).ToList();
            throw new InvalidOperationException($"Circular dependency detected among: {string.Join(", ", entitiesInvolved)}.");
         }

         return result;
      }

      /// <summary>
      /// Resolves the dependencies by resolving all subsets, owners of the main entities and then finally resolving all owned subsets.
      /// </summary>
      private void ResolveDependencies(RiaSession session, List<ExtensionEntityPersistenceContext> orderedEntityPersistanceContexts)
      {
         var previousMode = session.Mode;
         // The optimistic offline lock flag is removed only for the save loop; the finally block
         // restores the caller's mode even when a save throws.
         session.Mode &= ~RiaSessionMode.OptimisticOfflineLock;
         try
         {
            foreach (var extensionPersistenceContext in orderedEntityPersistanceContexts)
            {
               // Mandatory resolutions run before the revisors, the pre-create operation and the
               // save. Entities they depend on were saved in earlier iterations.
               InvokeDependencyResolutions(extensionPersistenceContext.MandatoryDependencyResolveActions);
               ExecutePreSaveOrUpdateActions(session, extensionPersistenceContext);
               session.SaveOrUpdate(extensionPersistenceContext.Entity);
            }
         }
         finally
         {
            session.Mode = previousMode;
         }

         // Optional resolutions run only after every entity has been saved, so their targets exist
         // no matter where they fall in the order.
         foreach (var extensionPersistenceContext in orderedEntityPersistanceContexts)
         {
            InvokeDependencyResolutions(extensionPersistenceContext.OptionalDependencyResolveActions);
         }
      }

      private void ExecutePreSaveOrUpdateActions(RiaSession session, ExtensionEntityPersistenceContext extensionEntityPersistenceContext)
      {
         PostDeserializationRevisorService.Revise(session, extensionEntityPersistenceContext.Entity);
         LifecycleExtensionFactory.ExecutePreCreateOperation(session, extensionEntityPersistenceContext.Entity, null);
      }

      private void ValidateEntities(List<ExtensionEntityPersistenceContext> orderedEntityPersistanceContexts)
      {
         foreach (var entityTempIdPersistenceContext in orderedEntityPersistanceContexts)
         {
            IValidatable validatable;
            // For wrappers the wrapped instance is validated; entities that are not IValidatable
            // are skipped.
            if (entityTempIdPersistenceContext.Entity is IDomainEntityWrapper wrapper)
            {
               validatable = wrapper.GetInstance() as IValidatable;
            }
            else
            {
               validatable = entityTempIdPersistenceContext.Entity as IValidatable;
            }

            validatable?.Validate();
         }
      }

      private void ResolveStateAndRevisionRequests(RiaSession session, List<ExtensionEntityPersistenceContext> orderedEntityPersistanceContexts)
      {
         foreach (var entityTempIdPersistenceContext in orderedEntityPersistanceContexts)
         {
            // For each entity, its target-state action runs before its revision request.
            entityTempIdPersistenceContext.TargetStateEnterAction?.Invoke();

            if (entityTempIdPersistenceContext.CreateRevision)
            {
               CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entityTempIdPersistenceContext.Entity);
            }
         }
      }

      private void InvokeDependencyResolutions(Dictionary<string, List<Action>> dependencyResolutionContexts)
      {
         foreach (var entityWithDependencyResolutionContexts in dependencyResolutionContexts)
         {
            foreach (var entityTempIdPersistenceContexts in entityWithDependencyResolutionContexts.Value)
            {
               // Null actions are skipped. Actions run in the dictionary's enumeration order and,
               // within a target id, in list order.
               entityTempIdPersistenceContexts?.Invoke();
            }
         }
      }

      /// <summary>
      /// Creates the identifier of the persistent entity.
      /// </summary>
      /// <param name="entity">The persistent entity.</param>
      private string CreatePersistentEntityId(object entity)
      {
         var entityType = entity.GetType();
         if (!_idPropertyInfoCache.TryGetValue(entityType.FullName, out var idPropertyInfo))
         {
            idPropertyInfo = entityType.GetProperty(IdPropertyName, BindingFlags.Instance | BindingFlags.Public);

            //this is needed because GetProperty would search up the hierarchy and would return ID of some IIdentifiable base class
            if (idPropertyInfo?.PropertyType != typeof(long))
            {
               idPropertyInfo = null;
            }

            // A null result is cached too, so a type without a long Id is reflected only once.
            _idPropertyInfoCache[entityType.FullName] = idPropertyInfo;
         }

         if (idPropertyInfo == null)
         {
            //PropertyInfo not found
            return null;
         }
         // The earlier type check makes the property value a long here.
         var id = (long)idPropertyInfo.GetValue(entity);
         if (id == default(long))
         {
            //id has default value
            return CreateNewEntityId();
         }

         var idType = GetEntityTypePrefix(entity);

         // For example, an IElement with Id 42 yields "_IElement_42".
         return $"_{idType}_{id}";
      }

      internal string CreateTempIdEntityId(string tempId)
      {
         return TempIdEntityPrefix + tempId;
      }

      internal string CreateNewEntityId()
      {
         // Post-increment, so the first id is "_new_entity_0". The counter belongs to the instance
         // and FinalizeProcessing does not reset it, so ids stay unique across runs.
         return $"{NewEntityPrefix}{_newEntityCounter++}";
      }

      private int _newEntityCounter = 0;

      private string GetEntityTypePrefix(object entity)
      {
         // Wrappers share the "IElement" prefix with elements, and this check comes before the
         // ILifecycle check.
         if (entity is IElement || entity is IDomainEntityWrapper)
         {
            return "IElement";
         }

         if (entity is ILifecycle lifeCycleEntity)
         {
            var entityType = GetTopMostLifecycleEntityType(lifeCycleEntity);
            // The type name is wrapped in underscores, so a lifecycle entity whose topmost base
            // class is named X, with Id 7, yields "__X__7".
            return $"_{entityType}_";
         }

         throw new ArgumentException(@"Parameter entity does not represent a valid entity type.", nameof(entity));
      }

      /// <summary>
      /// Gets the top most base class of the given entity
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <returns>Top most base class - i.e. Artifact-subclass</returns>
      private string GetTopMostLifecycleEntityType(ILifecycle entity)
      {
         var entityType = entity.GetType();

         if (_topmostLifeCycleEntityTypeCache.TryGetValue(entityType.FullName, out var topmostLifeCycleEntityType))
         {
            return topmostLifeCycleEntityType;
         }

         // Stops at the class directly below object; the result is cached under the runtime type's
         // full name.
         var topMostBaseClass = entityType.GetTopMostBaseClass();

         _topmostLifeCycleEntityTypeCache[entityType.FullName] = topMostBaseClass.Name;

         return topMostBaseClass.Name;
      }

      #endregion INTERNAL IMPLEMENTATION
   }
}
