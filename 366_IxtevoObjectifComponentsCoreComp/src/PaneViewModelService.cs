/*
 * Gives static access to one shared IPaneViewModelService. A host installs it through
 * SetPaneViewModelServiceInstance, and every other method forwards its call and arguments to that
 * instance unchanged. Until an instance is set, Instance returns null, and each forwarding method
 * throws NullReferenceException with a message instead of calling through.
 */
using System;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public static class PaneViewModelService
    {
        /// <summary>
        /// Shared by all callers and read afresh on each call, so installing a new instance
        /// redirects every later call.
        /// </summary>
        private static IPaneViewModelService _instance;

        public static IPaneViewModelService Instance
        {
            get { return _instance; }
        }

        public static void SetPaneViewModelServiceInstance(IPaneViewModelService instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            // Interlocked.Exchange replaces the reference atomically, and the previous instance is
            // simply let go. Null is rejected above, so once set, the field never returns to null.
            Interlocked.Exchange(ref _instance, instance);
        }

        public static void StorePaneViewModelForActiveContext(ViewModel paneViewModel)
        {
            // Each method checks first, so an unset service fails with a message naming it rather
            // than with a bare null dereference.
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.StorePaneViewModelForActiveContext(paneViewModel);
        }

        public static ViewModel GetPaneViewModelForActiveContext(long instanceId)
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            return _instance.GetPaneViewModelForActiveContext(instanceId);
        }

        public static void RemovePaneViewModelFromActiveContext(long instanceId)
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.RemovePaneViewModelFromActiveContext(instanceId);
        }

        public static void ClearPaneViewModelsForActiveContext()
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.ClearPaneViewModelsForActiveContext();
        }

        public static void ClearPaneViewModels(EntityId contextEntityId)
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.ClearPaneViewModels(contextEntityId);
        }

        public static void ClearAllPaneViewModels()
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.ClearAllPaneViewModels();
        }

        public static void AddPaneViewModelsToViewModelFactoryForActiveContext()
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.AddPaneViewModelsToViewModelFactoryForActiveContext();
        }

        public static void RemovePaneViewModelsFromViewModelFactoryForActiveContext()
        {
            if (_instance == null)
                throw new NullReferenceException("PaneViewModelService Instance not set.");

            _instance.RemovePaneViewModelsFromViewModelFactoryForActiveContext();
        }
    }
}
