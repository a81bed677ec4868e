/*
 * Caches pane view models per context, keyed by the active context's entity id together with the
 * view model's instance id. Store, remove and get all resolve the context from PaneHelper at call
 * time, so one instance id can map to different view models in different contexts. The
 * ViewModelFactory methods add or remove every cached pane of the active context in the factory.
 * The Clear methods drop the entries of one context or of all contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml
{
    public class WpfPaneViewModelService : IPaneViewModelService
    {
        /// <summary>
        /// Composite dictionary key. Equals and GetHashCode both use the wrapped context and the
        /// instance id, so two keys built separately for the same context and instance find the
        /// same entry.
        /// </summary>
        private class PaneViewModelIdentifier
        {
            public PaneHelper.ActiveContextIdentifier ContextEntityId { get; private set; }
            public long InstanceId { get; private set; }


            public PaneViewModelIdentifier(EntityId entityId, long instanceId)
            {
                if (entityId == null)
                {
                    throw new ArgumentNullException("entityId");
                }
                // The entity id is wrapped with a null second argument, the same construction that
                // ClearPaneViewModels and GetPaneViewModelsOfContext use for their comparisons.
                ContextEntityId = new PaneHelper.ActiveContextIdentifier(entityId, null);
                InstanceId = instanceId;
            }

            public override int GetHashCode()
            {
                // Combines both fields that Equals compares, so keys that are equal hash alike.
                return ContextEntityId.GetHashCode() ^ InstanceId.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                PaneViewModelIdentifier otherIdentifier = obj as PaneViewModelIdentifier;
                return otherIdentifier != null &&
                       otherIdentifier.ContextEntityId == ContextEntityId &&
                       otherIdentifier.InstanceId == InstanceId;
            }
        }

        /// <summary>
        /// Entries stay until they are removed or cleared explicitly; changing the active context
        /// does not evict anything.
        /// </summary>
        private readonly Dictionary<PaneViewModelIdentifier, ViewModel> _paneViewModels =
            new Dictionary<PaneViewModelIdentifier, ViewModel>();

        private static readonly ILog _logger = LogManager.GetLogger(typeof(WpfPaneViewModelService));

        public void StorePaneViewModelForActiveContext(ViewModel paneViewModel)
        {
            // Nothing is stored when PaneHelper reports no active context or when the view model
            // is null.
            EntityId entityId = PaneHelper.GetActiveContextEntityId(true);
            if (entityId != null && (paneViewModel != null))
            {
                PaneViewModelIdentifier key = new PaneViewModelIdentifier(entityId, paneViewModel.InstanceId);
                // A second store for the same context and instance id keeps the first view model
                // and ignores the new one.
                if (!_paneViewModels.ContainsKey(key))
                {
                    _paneViewModels.Add(key, paneViewModel);
                }
            }
        }

        public void RemovePaneViewModelFromActiveContext(long instanceId)
        {
            EntityId entityId = PaneHelper.GetActiveContextEntityId(true);
            // An instance id of 0 is ignored. Removing a key that is not present does nothing.
            if (entityId != null && (instanceId != 0))
            {
                PaneViewModelIdentifier key = new PaneViewModelIdentifier(entityId, instanceId);
                if (_paneViewModels.ContainsKey(key))
                {
                    _paneViewModels.Remove(key);
                }
            }
        }

        public ViewModel GetPaneViewModelForActiveContext(long instanceId)
        {
            EntityId entityId = PaneHelper.GetActiveContextEntityId(true);
            // Returns null when no context is active or when nothing is cached for this instance
            // id in the active context.
            if (entityId != null)
            {
                PaneViewModelIdentifier key = new PaneViewModelIdentifier(entityId, instanceId);
                if (_paneViewModels.ContainsKey(key))
                {
                    return _paneViewModels[key];
                }
            }
            return null;
        }

        public void ClearPaneViewModelsForActiveContext()
        {
            EntityId entityId = PaneHelper.GetActiveContextEntityId(true);
            ClearPaneViewModels(entityId);
        }

        public void ClearPaneViewModels(EntityId contextEntityId)
        {
            // A null context id clears nothing.
            if (contextEntityId != null)
            {
                var activeContextIdentifier = new PaneHelper.ActiveContextIdentifier(contextEntityId, null);
                // The matching keys are copied into a list first, because removing entries while
                // enumerating the dictionary itself would throw.
                foreach (PaneViewModelIdentifier key in
                    _paneViewModels
                        .Select(kvp => kvp.Key)
                        .Where(key => key.ContextEntityId == activeContextIdentifier)
                        .ToList())
                {
                    _paneViewModels.Remove(key);
                }
            }
        }

        public void ClearAllPaneViewModels()
        {
            _paneViewModels.Clear();
        }

        public void AddPaneViewModelsToViewModelFactoryForActiveContext()
        {
            EntityId contextEntityId = PaneHelper.GetActiveContextEntityId(true);
            if (contextEntityId == null)
            {
                return;
            }

            // Each cached pane of the active context is handed to the factory.
            // GetPaneViewModelsOfContext enumerates the dictionary live, so the cache must not
            // change during this loop.
            foreach (ViewModel paneViewModel in GetPaneViewModelsOfContext(contextEntityId))
            {
                ViewModelFactory.AddViewModelInstanceToFactory(paneViewModel, true);
            }
        }

        public void RemovePaneViewModelsFromViewModelFactoryForActiveContext()
        {
            // Unlike the other methods, this one calls the two-argument overload of
            // GetActiveContextEntityId.
            EntityId contextEntityId = PaneHelper.GetActiveContextEntityId(true, false);
            if (contextEntityId == null)
            {
                return;
            }

            foreach (ViewModel paneViewModel in GetPaneViewModelsOfContext(contextEntityId))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(paneViewModel, true);
            }
        }

        /// <summary>
        /// As an iterator, the body runs lazily: the log line and the lookups happen only when the
        /// caller enumerates the result, and the dictionary must stay unchanged until enumeration
        /// ends.
        /// </summary>
        private IEnumerable<ViewModel> GetPaneViewModelsOfContext(EntityId contextEntityId)
        {
            _logger.InfoFormat("GetPaneViewModelsOfContext({0})", contextEntityId);

            if (contextEntityId == null) yield break;

            var activeContextIdentifier = new PaneHelper.ActiveContextIdentifier(contextEntityId, null);

            foreach (var key in _paneViewModels.Select(kvp => kvp.Key).Where(key => key.ContextEntityId == activeContextIdentifier))
            {
                var paneViewModel = _paneViewModels[key];
                _logger.InfoFormat("Pane found: {0}", paneViewModel);
                yield return paneViewModel;
            }
        }
    }
}
