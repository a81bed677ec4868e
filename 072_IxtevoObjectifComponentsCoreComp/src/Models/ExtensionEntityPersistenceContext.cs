/*
 * Holds the state of one entity while extension JSON is parsed and persisted: its id or temporary
 * id, the entity once known, and revision and persistence flags. Callbacks that must run once
 * another entity is available are collected per dependency id, split into mandatory and optional
 * sets, and a single action can be kept for entering the target state.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models
{
    /// <summary>
    /// Represents the context of parsing extension json
    /// </summary>
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ExtensionEntityPersistenceContext'
    public class ExtensionEntityPersistenceContext
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ExtensionEntityPersistenceContext'
    {
        /// <summary>
        /// Entity stays null until it is set later.
        /// </summary>
        public ExtensionEntityPersistenceContext(string entityIdOrTempId) : this(entityIdOrTempId, null)
        {
        }

        public ExtensionEntityPersistenceContext(string entityIdOrTempId, object entity)
        {
            EntityIdOrTempId = entityIdOrTempId;
            Entity = entity;
            MandatoryDependencyResolveActions = new Dictionary<string, List<Action>>();
            OptionalDependencyResolveActions = new Dictionary<string, List<Action>>();
        }

        public bool CreateRevision { get; set; }
        public Dictionary<string, List<Action>> MandatoryDependencyResolveActions { get; }
        public Dictionary<string, List<Action>> OptionalDependencyResolveActions { get; }
        public Action TargetStateEnterAction { get;private set; }
        public string EntityIdOrTempId { get; }
        public object Entity { get; set; }
        public bool IsEntityPersistent { get; set; }

        public void RegisterDependencyResolveAction(string dependencyIdOrTempId, Action dependencyResolveAction, bool isMandatoryResolveAction)
        {
            // An entity depending on itself registers nothing, since the dependency is already
            // this entity.
            if (EntityIdOrTempId == dependencyIdOrTempId)
                return;

            Dictionary<string, List<Action>> dependencyResolveActions = null;
            if (isMandatoryResolveAction)
            {
                dependencyResolveActions = MandatoryDependencyResolveActions;
            }
            else
            {
                dependencyResolveActions = OptionalDependencyResolveActions;
            }

            // The list for a dependency id is created on first registration; later actions for the
            // same id are appended in the order they arrive.
            if (!dependencyResolveActions.TryGetValue(dependencyIdOrTempId, out var registeredDependencyResolveActions))
            {
                registeredDependencyResolveActions = new List<Action>();
                dependencyResolveActions[dependencyIdOrTempId] = registeredDependencyResolveActions;
            }
            registeredDependencyResolveActions.Add(dependencyResolveAction);    //We allow for multiple resolve actions
        }

        /// <summary>
        /// Only one action is kept; a later call replaces the earlier one, and passing null clears
        /// it.
        /// </summary>
        public void RegisterTargetStateEnterAction(Action targetStateEnterAction)
        {
            TargetStateEnterAction = targetStateEnterAction;
        }
    }
}
