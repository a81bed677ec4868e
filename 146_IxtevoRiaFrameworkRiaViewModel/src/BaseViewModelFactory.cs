using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public class BaseViewModelFactory
    {
        protected static readonly object _viewModelTypeInfosByViewDataTypeIdLockObject = new object();
        protected static readonly Dictionary<string, TypeInfo> _viewModelTypeInfosByViewDataTypeId = new Dictionary<string, TypeInfo>();

        /// <summary>
        /// Static constructor, for initialization.
        /// </summary>
        static BaseViewModelFactory()
        {
            Init();
        }

        /// <summary>Forces the initialization of the <see cref="BaseViewModelFactory"/> class</summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Scans exported non-abstract classes deriving from ViewModel in the default search
        /// location plus the client and common component assemblies. Runs once, from the static
        /// constructor, so later-installed assemblies are not picked up.
        /// </summary>
        private static void Init()
        {
            AddViewModelTypes(AssemblyReader.GetExportedNonAbstractClasses(new Type[] { typeof(ViewModel) }, new AssemblySearchOption[] { default(AssemblySearchOption), AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.ApplicationSubDirectories }));
        }

        /// <summary>
        /// Adds the view model type to the viewModelTypeInfosByViewDataTypeId.
        /// </summary>
        private static void AddViewModelTypes(IEnumerable<TypeInfo> typeInfos)
        {
            lock (_viewModelTypeInfosByViewDataTypeIdLockObject)
            {
                foreach (TypeInfo typeInfo in typeInfos)
                {
                    if (typeof(ViewModel).IsAssignableFrom(typeInfo.Type))
                    {
                        ViewModelAttribute viewModelAttribute = ViewModelAttribute.GetFromType(typeInfo.Type);

                        // The default-constructor check comes first because every create path
                        // later calls GetConstructor(Type.EmptyTypes).Invoke without checking for
                        // null. A type skipped here is only traced, never registered.
                        if (typeInfo.Type.GetConstructor(Type.EmptyTypes) == null)
                        {
                            Trace.TraceError("The view model type {0} has no default constructor.", typeInfo.Type.FullName);
                            continue;
                        }

                        if (viewModelAttribute == null)
                        {
                            Trace.TraceError("The view model type {0} has no ViewModelAttribute.", typeInfo.Type.FullName);
                            continue;
                        }
                        // The key is the view data type's full name, so two view models for the
                        // same view data type overwrite each other and the last one scanned wins,
                        // with no error. Lookups by view data type id must use this same full-name
                        // form.
                        _viewModelTypeInfosByViewDataTypeId[viewModelAttribute.ViewDataType.FullName] = typeInfo;
                        Trace.TraceInformation("View model type {0} registered for view data type {1}.", typeInfo.Type.FullName, viewModelAttribute.ViewDataType.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> type registered for a view data type.
        /// </summary>
        /// <param name="viewDataType">View data type for which the view model should be returned.</param>
        /// <param name="viewModelType">Returned registered <see cref="ViewModel"/> type for the passed view data type id.</param>
        /// <returns>True when the view model type was found</returns>
        public bool TryGetViewModelType(Type viewDataType, out Type viewModelType)
        {
            // viewDataType must not be null. Its FullName must match the key form used at
            // registration.
            return TryGetViewModelType(viewDataType.FullName, out viewModelType);
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> type registered for a view data type.
        /// </summary>
        /// <param name="viewDataTypeId">View data type Id for which the view model should be returned.</param>
        /// <param name="viewModelType">Returned registered <see cref="ViewModel"/> type for the passed view data type id. Null if nothing found.</param>
        /// <returns>True when the view model type was found</returns>
        public virtual bool TryGetViewModelType(string viewDataTypeId, out Type viewModelType)
        {
            viewModelType = null;
            TypeInfo typeInfo = null;
            if (_viewModelTypeInfosByViewDataTypeId.TryGetValue(viewDataTypeId, out typeInfo))
            {
                // A registered type is returned only if it has no component path, belongs to a
                // core component, or its component is listed in the current session's component
                // registries. This makes a view model from a component the session has not loaded
                // act as unregistered. Before ViewModelService or its SessionInfo exists, only
                // core and path-less types resolve.
                if (string.IsNullOrEmpty(typeInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(typeInfo.ComponentRelativePath) || (ViewModelService.Instance != null && ViewModelService.SessionInfo != null && ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(typeInfo.ComponentRelativePath)))
                {
                    viewModelType = typeInfo.Type;
                }
            }
            return viewModelType != null;
        }

        /// <summary>
        /// Returns <see cref="Type"/> of the ViewModel with the specified name.
        /// </summary>
        /// <param name="viewModelTypeFullName">Name of the ViewModel to return.</param>
        /// <param name="viewModelType">Returned type of the viewModel. Null if nothign found.</param>
        /// <returns>True when the viewModel type was found</returns>
        public bool TryGetViewModelTypeByFullName(string viewModelTypeFullName, out Type viewModelType)
        {
            viewModelType = null;
            // Searches by view model type name across all registrations without the session
            // component filter TryGetViewModelType applies. A default pair, with a null Key, means
            // no match.
            KeyValuePair<string, TypeInfo> viewData = _viewModelTypeInfosByViewDataTypeId.FirstOrDefault(kv => kv.Value.Type.FullName == viewModelTypeFullName);
            if (!string.IsNullOrEmpty(viewData.Key))
            {
                viewModelType = viewData.Value.Type;
            }
            return viewModelType != null;
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>. The <see cref="ViewModel"/> instance will be created if it does not already exists.
        /// </summary>
        /// <typeparam name="TViewModelType">The ViewModel type to return</typeparam>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="viewData">The <see cref="ViewData"/> instance to use for creating a new <see cref="ViewModel"/>.</param>
        /// <returns>The new created <see cref="ViewModel"/>.</returns>
        public virtual TViewModelType GetOrCreate<TViewModelType>(ViewModel parentViewModel, ViewData viewData) where TViewModelType : ViewModel
        {
            return GetOrCreate<TViewModelType>(parentViewModel, viewData, true);
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>. The <see cref="ViewModel"/> instance will be created if it does not already exists.
        /// </summary>
        /// <typeparam name="TViewModelType">The ViewModel type to return</typeparam>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="viewData">The <see cref="ViewData"/> instance to use for creating a new <see cref="ViewModel"/>.</param>
        /// <param name="alwaysDispatchToUiThread">Determines whether the request in the derivered class will always be handled in the UI thread, or when possible in a background thread.</param>
        /// <returns>The new created <see cref="ViewModel"/>.</returns>
        public virtual TViewModelType GetOrCreate<TViewModelType>(ViewModel parentViewModel, ViewData viewData, bool alwaysDispatchToUiThread) where TViewModelType : ViewModel
        {
            if (viewData == null)
            {
                throw new ArgumentNullException(nameof(viewData));
            }

            Type viewModelType;
            if (!TryGetViewModelType(viewData.GetType(), out viewModelType))
            {
                throw new InvalidOperationException($"No view model type registered for view data type id {viewData.ViewDataId.ViewDataTypeId}");
            }
            if (!typeof(TViewModelType).IsAssignableFrom(viewModelType))
            {
                throw new InvalidOperationException($"The registered view model {viewModelType.FullName} type can not be casted to {typeof(TViewModelType).FullName}.");
            }

            // The lookup and cast checks here are repeated in CreateViewModel. This base class
            // keeps no instances, so it always creates a new view model; derived factories may
            // override it to reuse one.
            return CreateViewModel<TViewModelType>(parentViewModel, viewData);
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>. The <see cref="ViewModel"/> instance will be created if it does not already exists.
        /// </summary>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="viewData">The <see cref="ViewData"/> instance to use for creating a new <see cref="ViewModel"/>.</param>
        /// <returns>The new created <see cref="ViewModel"/>.</returns>
        public ViewModel GetOrCreate(ViewModel parentViewModel, ViewData viewData)
        {
            if (viewData == null)
            {
                throw new ArgumentNullException(nameof(viewData));
            }

            return CreateViewModel(parentViewModel, viewData);
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>.
        /// </summary>
        /// <typeparam name="TViewModelType">The ViewModel type to return</typeparam>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="viewDataId">The <see cref="ViewDataId"/> to use for finding a <see cref="ViewModel"/>.</param>
        /// <param name="instance">The found instance</param>
        /// <returns>True when a <see cref="ViewModel"/> was found.</returns>
        public virtual bool TryGetViewModel<TViewModelType>(ViewModel parentViewModel, ViewDataId viewDataId, out TViewModelType instance) where TViewModelType : ViewModel
        {
            // The base factory holds no instances, so it never finds one. Derived factories supply
            // the lookup.
            instance = default;
            return false;
        }

        /// <summary>
        /// Returns the <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>.
        /// </summary>
        /// <typeparam name="TViewModelType">The ViewModel type to return</typeparam>
        /// <param name="viewDataId">The <see cref="ViewDataId"/> to use for finding a <see cref="ViewModel"/>.</param>
        /// <param name="instanceId">Id to identify the ViewModel</param>
        /// <param name="instance">The found instance</param>
        /// <returns>True when a <see cref="ViewModel"/> was found.</returns>
        public virtual bool TryGetViewModel<TViewModelType>(ViewDataId viewDataId, long instanceId, out TViewModelType instance) where TViewModelType : ViewModel
        {
            instance = default;
            return false;
        }

        /// <summary>
        /// Creates a new <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>.
        /// </summary>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="viewData">The <see cref="ViewData"/> instance to use for creating a new <see cref="ViewModel"/>.</param>
        /// <returns>The new created <see cref="ViewModel"/>.</returns>
        public TViewModelType CreateViewModel<TViewModelType>(ViewModel parentViewModel, ViewData viewData) where TViewModelType : ViewModel
        {
            if (viewData == null)
            {
                throw new ArgumentNullException(nameof(viewData));
            }

            Type viewModelType;
            if (!TryGetViewModelType(viewData.GetType(), out viewModelType))
            {
                throw new InvalidOperationException($"No view model type registered for view data type id {viewData.ViewDataId.ViewDataTypeId}");
            }
            if (!typeof(TViewModelType).IsAssignableFrom(viewModelType))
            {
                throw new InvalidOperationException($"The registered view model {viewModelType.FullName} type can not be casted to {typeof(TViewModelType).FullName}.");
            }

            // The cast and the parameterless constructor are guaranteed by the assignability check
            // above and by the registration filter. Init must run before InternalCopyFromViewData
            // so the copied data lands on a view model that already has its ids and parent set.
            TViewModelType viewModel = (TViewModelType)viewModelType.GetConstructor(Type.EmptyTypes).Invoke(null);
            viewModel.Init(viewData.EntityId, viewData.OwnerEntityId, parentViewModel);
            viewModel.InternalCopyFromViewData(viewData);

            return viewModel;
        }

        /// <summary>
        /// Creates a new <see cref="ViewModel"/> instance with the specified <see cref="ViewDataId"/>.
        /// </summary>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="viewData">The <see cref="ViewData"/> instance to use for creating a new <see cref="ViewModel"/>.</param>
        /// <returns>The new created <see cref="ViewModel"/>.</returns>
        public ViewModel CreateViewModel(ViewModel parentViewModel, ViewData viewData)
        {
            if (viewData == null)
            {
                throw new ArgumentNullException(nameof(viewData));
            }

            Type viewModelType;
            if (!TryGetViewModelType(viewData.GetType(), out viewModelType))
            {
                throw new InvalidOperationException($"No view model type registered for view data type id {viewData.ViewDataId.ViewDataTypeId}");
            }
            if (!typeof(ViewModel).IsAssignableFrom(viewModelType))
            {
                throw new InvalidOperationException($"The registered view model {viewModelType.FullName} type can not be casted to {typeof(ViewModel).FullName}.");
            }

            ViewModel viewModel = (ViewModel)viewModelType.GetConstructor(Type.EmptyTypes).Invoke(null);
            viewModel.Init(viewData.EntityId, viewData.OwnerEntityId, parentViewModel);
            viewModel.InternalCopyFromViewData(viewData);

            return viewModel;
        }

        /// <summary>
        /// Creates a new <see cref="ViewModel"/>  of type <paramref name="viewModelTypeFullName"/> instance.
        /// </summary>
        /// <param name="parentViewModel">The parent ViewModel.</param>
        /// <param name="ownerEntityId">The OwnerId of the ViewModel to create.</param>
        /// <param name="viewModelTypeFullName">The typename of the ViewModel to create.</param>
        /// <returns>The newly created ViewModel.</returns>
        public virtual ViewModel CreateViewModel(ViewModel parentViewModel, EntityId ownerEntityId, string viewModelTypeFullName)
        {
            if (string.IsNullOrEmpty(viewModelTypeFullName))
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            // The lookup goes through GetKnownViewModelTypes, so a type whose component is not in
            // the session is reported as not found, the same as an unknown name.
            Type viewModelType = GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);

            if (viewModelType == null)
            {
                throw new Exception($"ViewModeltype {viewModelTypeFullName} not found in KnownViewModelTypes.");
            }

            if (!typeof(ViewModel).IsAssignableFrom(viewModelType))
            {
                throw new InvalidOperationException($"The registered view model {viewModelType.FullName} type can not be casted to {typeof(ViewModel).FullName}.");
            }

            ViewModel viewModel = (ViewModel)viewModelType.GetConstructor(Type.EmptyTypes).Invoke(null);
            // No view data is copied, and the entity id passed to Init is null; only the owner and
            // parent are set.
            viewModel.Init(null, ownerEntityId, parentViewModel);

            return viewModel;
        }

        /// <summary>
        /// returns all view models that fulfill a requirement defined in a predicate.
        /// </summary>
        /// <param name="predicate"> A function  to test each element for a condition</param>
        /// <returns> gives a list of all view models </returns>
        public virtual List<ViewModel> GetViewModels(Func<ViewModel, bool> predicate)
        {
            // The base factory tracks no instances, so this and the following queries always
            // return an empty list.
            return new List<ViewModel>();
        }

        /// <summary>
        /// Gets all ViewModels with a observing reference to the entity with <paramref name="entityId"/> assigned.
        /// </summary>
        /// <param name="entityIds"> The entityId to be observed.</param>
        /// <returns> gives a list of all view models </returns>
        public virtual List<ViewModel> GetObservingViewModels(IEnumerable<EntityId> entityIds)
        {
            return new List<ViewModel>();
        }

        /// <summary>
        /// Gets all ViewModels with a observing reference to the entity with <paramref name="entityId"/> assigned.
        /// </summary>
        /// <param name="entityIds"> The entityId to be observed.</param>
        /// <returns> gives a list of all view models </returns>
        public virtual List<ViewModel> GetObservingViewModelsToBeRefreshed(IEnumerable<EntityId> entityIds)
        {
            return new List<ViewModel>();
        }

        /// <summary>
        /// Gets all ViewModels with one of the given <paramref name="entityIds" /> (from parameter) as master data.
        /// </summary>
        /// <param name="entityIds"> The entity Ids.</param>
        /// <returns> ViewModels with one of the given <paramref name="entityIds" /> (from parameter) as master data </returns>
        public virtual List<ViewModel> GetViewModelsToUpdate(IEnumerable<EntityId> entityIds)
        {
            return new List<ViewModel>();
        }

        /// <summary>
        /// Adds the viewmodel to the viewmodelfactory with the given parent
        /// </summary>
        /// <param name="parentViewModel" type="Ixtevo.RiaFramework.RiaViewModel.ViewModel"> parent viewModel </param>
        /// <param name="viewModel" type="Ixtevo.RiaFramework.RiaViewModel.ViewModel"> viewModel that should be added </param>
        public virtual void AddViewModel(ViewModel parentViewModel, ViewModel viewModel)
        {
        }

        public virtual List<ViewModel> GetParentViewModels(ViewModel viewModel)
        {
            return new List<ViewModel>();
        }

        public virtual void AddViewModelInstanceToFactory(ViewModel viewModelInstanceToAdd, bool withChildren)
        {
        }
        /// <summary>
        /// Removes the viewModelInstanceToRemove from the viewmodelfactory
        /// </summary>
        /// <param name="viewModelInstanceToRemove">The viewModel to be removed</param>
        /// <param name="withChildren">true to remove with children</param>
        public virtual void RemoveViewModelInstanceFromFactory(ViewModel viewModelInstanceToRemove, bool withChildren)
        {
        }
        /// <summary>
        /// Clears all ViewModels from the viewModelfactory.
        /// </summary>
        /// <param name="viewModelsToKeepInFactory">ViewModels to keep in the factory when all other ViewModels get cleared.</param>
        public virtual void ClearViewModelFactory(params ViewModel[] viewModelsToKeepInFactory)
        {
        }

        /// <summary>
        /// Gets the type of the view model type by view data id.
        /// </summary>
        /// <param name="viewDataTypeId">The view data type id.</param>
        public virtual Type GetViewModelTypeByViewDataId(string viewDataTypeId)
        {
            Type viewModelType;
            if (!TryGetViewModelType(viewDataTypeId, out viewModelType))
            {
                throw new InvalidOperationException($"No view model type registered for view data type id {viewDataTypeId}");
            }
            return viewModelType;
        }

        /// <summary>
        /// Gets the known view model types.
        /// </summary>
        public virtual IEnumerable<Type> GetKnownViewModelTypes()
        {
            return GetKnownViewModelTypes(null);
        }

        /// <summary>
        /// Gets the known view model types.
        /// </summary>
        /// <param name="predicate">Condition to search view model types.</param>
        public virtual IEnumerable<Type> GetKnownViewModelTypes(Func<Type, bool> predicate)
        {
            IEnumerable<TypeInfo> allTypeInfos;
            // Only the reference to the live Values collection is taken under the lock;
            // enumeration happens after it is released. Because of the yield, it also runs only
            // when the caller iterates.
            lock (_viewModelTypeInfosByViewDataTypeIdLockObject)
            {
                allTypeInfos = _viewModelTypeInfosByViewDataTypeId.Values;
            }

            foreach (TypeInfo typeInfo in allTypeInfos)
            {
                if (predicate == null || predicate(typeInfo.Type))
                {
                    // Uses the same visibility rule as TryGetViewModelType, so the two stay
                    // consistent. A change to one must be made to both.
                    if (string.IsNullOrEmpty(typeInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(typeInfo.ComponentRelativePath) || (ViewModelService.Instance != null && ViewModelService.SessionInfo != null && ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(typeInfo.ComponentRelativePath)))
                    {
                        yield return typeInfo.Type;
                    }
                }
            }
        }
    }
}
