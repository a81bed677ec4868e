using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// This class manages all view models of the current client.
    /// </summary>
    public class RiaViewModelFactory : Ixtevo.RiaFramework.RiaViewModel.BaseViewModelFactory
    {
        /// <summary>
        /// Every read and write of _viewModels takes this lock, since lookups, adds and cleanups
        /// can run on different threads.
        /// </summary>
        private readonly object _viewModelsLockObject = new object();
        /// <summary>
        /// Several live view models can share one view data id, so each key maps to a list. Weak
        /// references let the garbage collector reclaim unused view models; dead entries are pruned
        /// lazily during lookups.
        /// </summary>
        private readonly Dictionary<ViewDataId, List<WeakReference>> _viewModels = new Dictionary<ViewDataId, List<WeakReference>>();

        /// <summary>
        /// Creates or returns a view model using the type of the view data during registration. The view model will be a sub instance of the type parameter.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the view model to create.</typeparam>
        /// <param name="viewData">The view data, type of the view data has to be known and or registered for lookup.</param>
        /// <returns>The new view model instance.</returns>
        public override TViewModelType GetOrCreate<TViewModelType>(ViewModel parentViewModel, ViewData viewData)
        {
            // Defaults to dispatching creation to the UI thread.
            return GetOrCreate<TViewModelType>(parentViewModel, viewData, true);
        }


        /// <summary>
        /// Creates or returns a view model using the type of the view data during registration. The view model will be a sub instance of the type parameter.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the view model to create.</typeparam>
        /// <param name="viewData">The view data, type of the view data has to be known and or registered for lookup.</param>
        /// <param name="alwaysDispatchToUiThread">In case of async creation of viewmodels it's necessary to set this 
        /// flag to false, because if the dispatch wait's on the UI-thread and the UI thread wait's on the viewmodel-creation
        /// this will force deadlocks and performance bottlenecks.</param>
        /// <returns>The new view model instance.</returns>
        public override TViewModelType GetOrCreate<TViewModelType>(ViewModel parentViewModel, ViewData viewData, bool alwaysDispatchToUiThread)
        {
            if (viewData == null)
            {
                throw new ArgumentNullException("viewData");
            }

            Type viewModelType;

            // The lookup goes by the runtime type of the view data, so a subclass needs its own
            // registration.
            if (!TryGetViewModelType(viewData.GetType(), out viewModelType))
            {
                throw new InvalidOperationException(string.Format("No view model type registered for view data type id {0}", viewData.ViewDataId.ViewDataTypeId));
            }

            // Checked before any lookup or creation so a wrong type parameter fails fast rather
            // than at the cast inside CreateViewModel.
            if (!typeof(TViewModelType).IsAssignableFrom(viewModelType))
            {
                throw new InvalidOperationException(string.Format("The registered view model {0} type can not be casted to {1}.", viewModelType.FullName, typeof(TViewModelType).FullName));
            }

            TViewModelType result = default(TViewModelType);

            // Only view data with a valid id can be shared through the registry; otherwise a
            // fresh, unregistered view model is created each time.
            if (viewData.ViewDataId.IsValid)
            {
                TViewModelType foundViewModel;
                var modelFound = TryGetViewModel(viewData.ViewDataId, vm =>
                                                {
                                                    // A match needs the same parent; with no parent,
                                                    // both must be root models with equal filters. After
                                                    // that the query must match and the view model must
                                                    // accept merging this view data.
                                                    if ((parentViewModel != null && vm.ParentViewModel == parentViewModel) || (parentViewModel == null && vm.ParentViewModel == null && Filter.AreEqual(vm.Filter, viewData.Filter)))
                                                    {
                                                        if ((vm.QueryId == null && viewData.QueryId == null) || vm.IsSameQuery(viewData))
                                                        {
                                                            return vm.IsViewDataToMergeOnRefresh(viewData);
                                                        }
                                                    }
                                                    return false;
                                                }, out foundViewModel);


                if (!modelFound)
                {
                    if (alwaysDispatchToUiThread)
                    {
                        Action createViewModelAndAddToFactory = () =>
                                                                {
                                                                    // The out variable is captured by the lambda, so the
                                                                    // created instance reaches result only after
                                                                    // Dispatch has run the action.
                                                                    foundViewModel = CreateViewModel<TViewModelType>(parentViewModel, viewData);
                                                                    AddViewModel(parentViewModel, foundViewModel);
                                                                };

                        // If Dispatch returns before the action runs, foundViewModel and result
                        // can still be default at return.
                        ViewModelService.ViewService.Dispatch(createViewModelAndAddToFactory);
                    }
                    else
                    {
                        foundViewModel = CreateViewModel<TViewModelType>(parentViewModel, viewData);
                        // Without dispatch, creation and registration happen on the calling
                        // thread, which must then be allowed to touch the view model.
                        AddViewModel(parentViewModel, foundViewModel);
                    }
                }

                if (modelFound)
                {
                    Action updateViewModel = () =>
                                             {
                                                 // An existing view model is refreshed from the new
                                                 // view data on the UI thread rather than replaced.
                                                 foundViewModel.InternalCopyFromViewData(viewData);
                                             };

                    ViewModelService.ViewService.Dispatch(updateViewModel);
                }

                result = foundViewModel;
            }
            else
            {
                // View models built from invalid ids are never added to the registry, so later
                // lookups cannot find them.
                if (alwaysDispatchToUiThread)
                {
                    Action createViewModelAndAddToFactory = () =>
                                                            {
                                                                result = CreateViewModel<TViewModelType>(parentViewModel, viewData);
                                                            };

                    ViewModelService.ViewService.Dispatch(createViewModelAndAddToFactory);
                }
                else
                {
                    result = CreateViewModel<TViewModelType>(parentViewModel, viewData);
                }
            }


            return result;
        }


        /// <summary>
        /// Gets all view models currently present
        /// </summary>
        /// <param name="predicate">This predicate will be evaluated and only view models where the predicate is true will be returned.</param>
        /// <returns>A readonly collection of all view models which are currently present and alive.</returns>
        public override List<ViewModel> GetViewModels(Func<ViewModel, bool> predicate)
        {
            var result = new List<ViewModel>();
            // Besides collecting matches, this pass also prunes dead references and deleted
            // entries.
            lock (_viewModelsLockObject)
            {
                var keysToDelete = new List<ViewDataId>();

                foreach (var keyValuePair in _viewModels)
                {
                    bool removeDeadInstances = false;

                    foreach (var weakReference in keyValuePair.Value)
                    {
                        var viewModel = (ViewModel)weakReference.Target;
                        // Deleted view models are skipped even though their reference is still
                        // alive.
                        if (viewModel != null && viewModel.ViewModelState != ViewModelState.Deleted)
                        {
                            if (predicate == null || predicate(viewModel))
                            {
                                result.Add(viewModel);
                            }
                        }
                        else if (viewModel == null)
                        {
                            removeDeadInstances = true;
                        }
                        else if (viewModel.ViewModelState == ViewModelState.Deleted)
                        {
                            // One deleted instance drops the whole key, including any live
                            // siblings in the same list. The same key can be added twice here;
                            // Remove on the second pass does nothing.
                            keysToDelete.Add(keyValuePair.Key);
                        }
                    }

                    if (removeDeadInstances == true)
                    {
                        // Pruning waits until the inner loop ends, because changing the list while
                        // enumerating it would throw.
                        keyValuePair.Value.RemoveAll(wr => wr.Target == null);

                        if (keyValuePair.Value.Count == 0 && !keysToDelete.Contains(keyValuePair.Key))
                        {
                            keysToDelete.Add(keyValuePair.Key);
                        }
                    }
                }
                // Keys are removed after the outer loop for the same reason: the dictionary cannot
                // change during enumeration.
                foreach (var keyToDelete in keysToDelete)
                {
                    _viewModels.Remove(keyToDelete);
                }


            }
            return result;
        }

        /// <summary>
        /// Gets all view models which are currently present and have observed entities identified by the entityIds
        /// </summary>
        /// <param name="entityIds">Only view models observing at least one of these entities will be returned.</param>
        /// <returns>A readonly collection of all view models which are currently present and alive.</returns>
        public override List<ViewModel> GetObservingViewModels(IEnumerable<EntityId> entityIds)
        {
            // Null entityIds is passed straight into the predicate; handling that is left to
            // GetObservedEntitiesFromList.
            return GetViewModels(vm => vm.GetObservedEntitiesFromList(entityIds).Any());
        }


        public override List<ViewModel> GetObservingViewModelsToBeRefreshed(IEnumerable<EntityId> modifiedEntityIds)
        {
            // An empty set returns early, so no view model is queued and no cleanup pass runs.
            if (!modifiedEntityIds.Any())
                return new List<ViewModel>();

            // The predicate has a side effect: every live view model it is called on may be put
            // into the auto refresh queue.
            return GetViewModels(vm => vm.InsertViewModelIntoAutoRefreshQueue(modifiedEntityIds));
        }


        /// <summary>
        /// Gets all view models which are flagged to update.
        /// </summary>
        /// <returns>List<ViewModel> which will be declared for a cache update.</returns>
        public override List<ViewModel> GetViewModelsToUpdate(IEnumerable<EntityId> entityIds)
        {
            // The entityIds argument is not used; selection depends only on ForceUpdate.
            return GetViewModels(v => v.ForceUpdate);
        }

        /// <summary>
        /// Gets all view models which are currently present and have the specificed viewmodel as direct child
        /// </summary>
        /// <param name="viewModel">The view model whose view data id is looked up.</param>
        /// <returns>A readonly collection of all view models which are currently present and alive.</returns>
        public override List<ViewModel> GetParentViewModels(ViewModel viewModel)
        {
            var result = new List<ViewModel>();
            lock (_viewModelsLockObject)
            {
                List<WeakReference> list;
                // The lookup uses the given model's own view data id and returns every live,
                // non-deleted entry under that id, which can include viewModel itself.
                var found = _viewModels.TryGetValue(viewModel.ViewDataId, out list);
                if (found)
                {
                    foreach (var weakReference in list)
                    {
                        var listViewModel = (ViewModel)weakReference.Target;
                        if (listViewModel != null && listViewModel.ViewModelState != ViewModelState.Deleted)
                        {
                            result.Add(listViewModel);
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Trys to find a view model instance in the factory with the specific view data id.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the view model to search in.</typeparam>
        /// <param name="viewDataId">The view data id, the id is checked by value equality.</param>
        /// <param name="instance">Out variable which will haven the view model instance if one was found.</param>
        /// <returns>True in case of a hit, false otherwise. In all other cases instance is null.</returns>
        public override bool TryGetViewModel<TViewModelType>(ViewModel parentViewModel, ViewDataId viewDataId, out TViewModelType instance)
        {
            // Reference comparison of parents; a null parent only matches root view models.
            return TryGetViewModel(viewDataId, viewModel => viewModel.ParentViewModel == parentViewModel, out instance);
        }


        /// <summary>
        /// Trys to find a view model instance in the factory with the specific view data id.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the view model to search in.</typeparam>
        /// <param name="viewDataId">The view data id, the id is checked by value equality.</param>
        /// <param name="instance">Out variable which will haven the view model instance if one was found.</param>
        /// <returns>True in case of a hit, false otherwise. In all other cases instance is null.</returns>
        public override bool TryGetViewModel<TViewModelType>(ViewDataId viewDataId, long instanceId, out TViewModelType instance)
        {
            return TryGetViewModel(viewDataId, viewModel => viewModel.InstanceId == instanceId, out instance);
        }

        /// <summary>
        /// Trys to find a view model instance in the factory with the specific view data id.
        /// </summary>
        /// <typeparam name="TViewModelType">The type of the view model to search in.</typeparam>
        /// <param name="viewDataId">The view data id, the id is checked by value equality.</param>
        /// <param name="instance">Out variable which will haven the view model instance if one was found.</param>
        /// <returns>True in case of a hit, false otherwise. In all other cases instance is null.</returns>
        protected virtual bool TryGetViewModel<TViewModelType>(ViewDataId viewDataId, Func<ViewModel, bool> predicate, out TViewModelType instance) where TViewModelType : ViewModel
        {
            if (viewDataId == null)
            {
                throw new ArgumentNullException("viewDataId");
            }

            TypeInfo viewModelTypeInfo;

            // Resolved by the type id in the view data id rather than a runtime type, so an
            // unregistered id throws before the lock is taken.
            if (!_viewModelTypeInfosByViewDataTypeId.TryGetValue(viewDataId.ViewDataTypeId, out viewModelTypeInfo))
            {
                throw new InvalidOperationException(string.Format("No view model type registered for view data type id {0}", viewDataId.ViewDataTypeId));
            }

            if (!typeof(TViewModelType).IsAssignableFrom(viewModelTypeInfo.Type))
            {
                throw new InvalidOperationException(string.Format("The registered view model {0} type can not be casted to {1}.", viewModelTypeInfo.Type.FullName, typeof(TViewModelType).FullName));
            }

            instance = default(TViewModelType);

            lock (_viewModelsLockObject)
            {
                List<WeakReference> list;
                if (_viewModels.TryGetValue(viewDataId, out list))
                {
                    // Iterates over a copy because dead or deleted entries are removed from the
                    // list during the loop.
                    foreach (var weakReference in list.ToList())
                    {
                        var target = weakReference.Target;
                        var viewModel = target as TViewModelType;

                        // A live entry of an unrelated type means the registry is inconsistent, so
                        // this throws instead of skipping it.
                        if (target != null && viewModel == null)
                        {
                            throw new InvalidOperationException(string.Format("The registered view model {0} type can not be casted to {1}.", target.GetType().FullName, typeof(TViewModelType).FullName));
                        }

                        if (viewModel == null)
                        {
                            list.Remove(weakReference);
                            if (!list.Any())
                            {
                                _viewModels.Remove(viewDataId);
                            }
                        }
                        else if (viewModel.ViewModelState == ViewModelState.Deleted)
                        {
                            // The whole key is removed, but the loop goes on over the copy and can
                            // still return a live sibling from the detached list.
                            _viewModels.Remove(viewDataId);
                        }
                        else if (predicate(viewModel))
                        {
                            instance = viewModel;
                            break;
                        }
                    }
                }
            }

            // The result is true only if the predicate matched a live, non-deleted entry.
            return instance != null;
        }

        /// <summary>
        /// Adds a viewmodel instance to an view model list.
        /// </summary>
        /// <param name="viewModel">The view model instance to add.</param>
        public override void AddViewModel(ViewModel parentViewModel, ViewModel viewModel)
        {
            var viewDataId = viewModel.ViewDataId;

            lock (_viewModelsLockObject)
            {
                // The first instance for an id is always stored without comparison.
                if (!_viewModels.ContainsKey(viewDataId))
                {
                    _viewModels.Add(viewDataId, new List<WeakReference>());
                    _viewModels[viewDataId].Add(new WeakReference(viewModel));
                    return;
                }
                foreach (var instance in _viewModels[viewDataId])
                {
                    var instanceVM = instance.Target as ViewModel;

                    // An equivalent entry (same merge rule, query and parent or root filter) means
                    // the new instance is not stored, so callers keep the existing one.
                    if (instanceVM != null && viewModel.IsViewModelToMergeOnRefresh(instanceVM))
                    {
                        if ((viewModel.QueryId == null && instanceVM.QueryId == null) || viewModel.IsSameQuery(instanceVM))
                        {
                            if ((parentViewModel != null && instanceVM.ParentViewModel == parentViewModel) ||
                                (parentViewModel == null && instanceVM.ParentViewModel == null && Filter.AreEqual(viewModel.Filter, instanceVM.Filter)))
                            {
                                return;
                            }
                        }
                    }
                }

                // This keeps the rule that each list holds at most one equivalent view model.
                _viewModels[viewDataId].Add(new WeakReference(viewModel));
            }


        }

        /// <summary>
        /// Add the specified view model instance to the internal view model factory. This should be considered
        /// by internal framework mechansims only. 
        /// </summary>
        /// <param name="viewModelInstanceToAdd">The view model instance to add including (!) its sub view models.</param>
        public override void AddViewModelInstanceToFactory(ViewModel viewModelInstanceToAdd, bool withChildren)
        {
            IEnumerable<ViewModel> viewModelInstancesToAdd;
            if (!withChildren)
            {
                viewModelInstancesToAdd = new[] { viewModelInstanceToAdd };
            }
            else
            {
                // Walks the whole observed child tree, so the full subtree is registered.
                viewModelInstancesToAdd = viewModelInstanceToAdd.WithChildren(vm => vm.InternalAllObservedChildren);
            }
            AddViewModelInstanceToFactory(viewModelInstancesToAdd);
        }

        private void AddViewModelInstanceToFactory(IEnumerable<ViewModel> viewModelInstancesToAdd)
        {
            // The lock is taken once for the whole batch; AddViewModel takes it again on the same
            // thread, which Monitor allows.
            lock (_viewModelsLockObject)
            {
                foreach (var viewModelInstanceToAdd in viewModelInstancesToAdd)
                {
                    // Null, id-less, uninitialized and deleted view models are skipped, so only
                    // usable instances enter the registry.
                    if (viewModelInstanceToAdd != null && viewModelInstanceToAdd.EntityId != null && viewModelInstanceToAdd.ViewModelState != ViewModelState.UnInitialized && viewModelInstanceToAdd.ViewModelState != ViewModelState.Deleted)
                    {
                        AddViewModel(viewModelInstanceToAdd.ParentViewModel, viewModelInstanceToAdd);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the specified view model instance from the internal view model factory. This should be considered
        /// by internal framework mechansims only. 
        /// </summary>
        /// <param name="viewModelInstanceToRemove">The view model instance to remove including (!) its sub view models.</param>
        public override void RemoveViewModelInstanceFromFactory(ViewModel viewModelInstanceToRemove, bool withChildren)
        {
            // Protected instances and everything below them are never removed, even with
            // withChildren set.
            if (viewModelInstanceToRemove == null || viewModelInstanceToRemove.IsUnremoveableFromFactory)
            {
                return;
            }

            IEnumerable<ViewModel> viewModelInstancesToRemove;
            if (!withChildren)
            {
                viewModelInstancesToRemove = new[] { viewModelInstanceToRemove };
            }
            else
            {
                viewModelInstancesToRemove = viewModelInstanceToRemove.WithChildren(vm => vm.InternalAllObservedChildren);
            }
            RemoveViewModelInstanceFromFactory(viewModelInstancesToRemove);
        }

        /// <summary>
        /// Removes the specified view model instance from the internal view model factory. This should be considered
        /// by internal framework mechansims only. 
        /// </summary>
        /// <param name="viewModelInstancesToRemove">The view model instances to remove including (!) their sub view models.</param>
        protected virtual void RemoveViewModelInstanceFromFactory(IEnumerable<ViewModel> viewModelInstancesToRemove)
        {
            lock (_viewModelsLockObject)
            {
                foreach (var viewModelInstanceToRemove in viewModelInstancesToRemove)
                {
                    // Uninitialized instances are skipped because their ViewDataId may not yet be
                    // set.
                    if (viewModelInstanceToRemove.ViewModelState != ViewModelState.UnInitialized)
                    {
                        List<WeakReference> list = null;
                        var exists = _viewModels.TryGetValue(viewModelInstanceToRemove.ViewDataId, out list);
                        if (exists == true)
                        {
                            foreach (var weakReference in list.ToList())
                            {
                                var viewModel = (ViewModel)weakReference.Target;
                                // The entry is matched by view data id plus InstanceId, not by
                                // reference, so an equivalent registered copy is removed as well.
                                if (viewModel != null && viewModel.ViewModelState != ViewModelState.UnInitialized && viewModel.ViewDataId == viewModelInstanceToRemove.ViewDataId && viewModel.InstanceId == viewModelInstanceToRemove.InstanceId && (viewModel.ViewModelState != ViewModelState.Deleted))
                                {
                                    list.Remove(weakReference);
                                    // Empty lists are dropped so that keys never outlive their
                                    // instances.
                                    if (!list.Any())
                                    {
                                        _viewModels.Remove(viewModelInstanceToRemove.ViewDataId);
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Removes all framework provided view models from the specified parents including (!) their subviewmodes.
        /// After this call only framework user provided view models which have been allocated by normal Activator.CreateInstance-Calls (or
        /// any other way of instantiating a non-framework managed object) will be present in the factory. All view-model instances
        /// provided through the framework instantiation (GetOrCreate etc.) are removed.
        /// </summary>
        public override void ClearViewModelFactory(params ViewModel[] viewModelsToKeepInFactory)
        {
            // The keep set includes every observed descendant of the given models.
            var viewModelsToKeep = viewModelsToKeepInFactory.WithChildren(vm => vm.InternalAllObservedChildren);

            lock (_viewModelsLockObject)
            {
                foreach (var keyValuePair in _viewModels.ToList())
                {
                    // A key is kept only if some initialized model to keep has that view data id;
                    // any other key is dropped whole.
                    if (
                        !viewModelsToKeep.Any(
                            vm => vm.ViewModelState != ViewModelState.UnInitialized && vm.ViewDataId == keyValuePair.Key))
                    {
                        _viewModels.Remove(keyValuePair.Key);
                        continue;
                    }

                    foreach (var weakReference in keyValuePair.Value.ToList())
                    {
                        var viewModel = (ViewModel)weakReference.Target;
                        // Within kept keys, only live, non-deleted entries whose InstanceId is in
                        // the keep set remain. A list emptied here stays in the dictionary until a
                        // later pass prunes it.
                        if (viewModel == null || viewModel.ViewDataId != keyValuePair.Key ||
                            viewModel.ViewModelState == ViewModelState.Deleted ||
                            !viewModelsToKeep.Any(vm => vm.InstanceId == viewModel.InstanceId))
                        {
                            _viewModels[keyValuePair.Key].Remove(weakReference);
                        }
                    }
                }
            }
        }
    }
}
