using System;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// This is an interface to the ViewModel cache container.
    /// </summary>
    public static class ViewModelCache
    {
        /// <summary>
        /// Null until a project calls SetViewModelCacheInstance; every static member below throws
        /// while it is unset.
        /// </summary>
        private static IViewModelCache _instance = null;

        /// <summary>
        /// Returns the instance of the current ViewModel container instance.
        /// </summary>
        public static IViewModelCache Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Sets the projects concrete implementation of a ViewCache into the RiA framework.
        /// The provided instance should use "thread static" variables.
        /// </summary>
        /// <param name="instance">The desired instance of the IViewCache.</param>
        public static void SetViewModelCacheInstance(IViewModelCache instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Replaces the instance atomically. Instance reads the field without a barrier, so
            // another thread may briefly see the old value.
            Interlocked.Exchange(ref _instance, instance);
        }

        /// <summary>
        /// Caches a new ViewModel that will be returned on the next ViewModel creation request
        /// with comparable arguments.
        /// </summary>
        /// <param name="viewModel">The desired input for cache.</param>
        public static void CacheViewModel(ViewModel viewModel)
        {
            // The null check and the call both read Instance, so a swap in between can route the
            // call to a different instance.
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            Instance.CacheViewModel(viewModel);
        }

        /// <summary>
        /// Caches a new ViewModel that will be returned on the next ViewModel creation request
        /// with comparable arguments.
        /// </summary>
        /// <param name="viewModel">The desired input for cache.</param>
        /// <param name="checkFactory">Determines the transfer of viewmodel cache into the current factory lineup.</param>
        public static void CacheViewModel(ViewModel viewModel, bool checkFactory)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            Instance.CacheViewModel(viewModel, checkFactory);
        }

        /// <summary>
        /// Gets all view models currently present
        /// </summary>
        public static IEnumerable<ViewModel> GetViewModels(Func<ViewModel, bool> predicate)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            return Instance.GetViewModels(predicate);
        }

        /// <summary>
        /// Gets the ViewModel instance with given id.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the desired ViewModel instance.</typeparam>
        /// <param name="instanceId">The target instance id regarding the ViewModels current instance id.</param>
        public static TViewModelType GetViewModel<TViewModelType>(long instanceId)
            where TViewModelType : ViewModel
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            return Instance.GetViewModel<TViewModelType>(instanceId);
        }

        /// <summary>
        /// Try gets the ViewModel instance with given id.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the desired ViewModel instance.</typeparam>
        /// <param name="instanceId">The target instance id regarding the ViewModels current instance id.</param>
        /// <param name="viewModel">On hit: Contains the desired ViewModel instance.</param>
        /// <returns>True on hit otherwise false.</returns>
        public static bool TryGetViewModel<TViewModelType>(long instanceId, out TViewModelType viewModel)
            where TViewModelType : ViewModel
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            return Instance.TryGetViewModel(instanceId, out viewModel);
        }

        /// <summary>
        /// Removes the ViewModel by given instanceId but the cache is given free in
        /// case of additional request for viewModel creation.
        /// </summary>
        /// <param name="instanceId">The instance id of the desired ViewModel.</param>
        public static void RemoveViewModelInstanceFromCache(long instanceId)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            Instance.RemoveViewModelInstanceFromCache(instanceId);
        }

        /// <summary>
        /// Removes the ViewModel by given parameters from the cache and the live context.
        /// </summary>
        /// <param name="instanceId">The viewmodel instanceid to identify the desired ViewModel.</param>
        /// <param name="viewDataId">The viewmodel viewdataid.</param>
        public static void RemoveViewModelInstanceFromCacheAndFactory(ViewDataId viewDataId, long instanceId)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            Instance.RemoveViewModelInstanceFromCacheAndFactory(viewDataId, instanceId);
        }

        /// <summary>
        /// Removes the ViewModel by given parameters from the cache and the live context.
        /// </summary>
        /// <param name="viewModel">The ViewModel to remove.</param>
        public static void RemoveViewModelInstanceFromCacheAndFactory(ViewModel viewModel)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IViewModelCache Instance not set.");
            }
            Instance.RemoveViewModelInstanceFromCacheAndFactory(viewModel);
        }
    }
}
