/*
 * Static entry point that forwards view model lookup, creation, registration and removal to one
 * BaseViewModelFactory instance. SetViewModelFactoyInstance must be called before any other
 * member, because every forwarding path checks Instance and throws NullReferenceException while it
 * is unset. Besides forwarding, the class keeps its own set of force-visible view models, holding
 * strong references so those models stay reachable. The add and remove overloads with a
 * force-visible flag update that set and then delegate to the ordinary overloads. The removal
 * overloads are extension methods on ViewModel and can also remove a model's whole descendant
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.RiaFramework.RiaViewModel
{
  public static class ViewModelFactory
  {
    /// <summary>
    /// Null until SetViewModelFactoyInstance runs; every member reads it through Instance without
    /// locking.
    /// </summary>
    private static BaseViewModelFactory _instance;

    public static BaseViewModelFactory Instance
    {
      get
      {
        return _instance;
      }
    }

    /// <summary>
    /// Null is rejected, so once set the factory can be replaced but never cleared;
    /// Interlocked.Exchange swaps the reference atomically and the previous factory is dropped.
    /// </summary>
    public static void SetViewModelFactoyInstance(BaseViewModelFactory instance)
    {
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }
      Interlocked.Exchange(ref _instance, instance);
    }

    /// <summary>
    /// This and the following members share one pattern: verify that a factory is set, then
    /// delegate with the same arguments, including out parameters, and return its result unchanged.
    /// </summary>
    public static bool TryGetViewModelType(Type viewDataType, out Type viewModelType)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.TryGetViewModelType(viewDataType, out viewModelType);
    }

    public static bool TryGetViewModelType(string viewDataTypeId, out Type viewModelType)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.TryGetViewModelType(viewDataTypeId, out viewModelType);
    }

    /// <summary>
    /// Returns the ViewModel type for a given full name e.g. Ixtevo.RiaFramework.RiaViewData.MainForm_01.MainApplicationViewModel
    /// </summary>
    /// <param name="viewModelTypeFullName"></param>
    /// <param name="viewModelType"></param>
    /// <returns></returns>
    public static bool TryGetViewModelTypeByFullName(string viewModelTypeFullName, out Type viewModelType)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewModelType);
    }

    /// <summary>
    /// alwaysDispatchToUiThread is passed through as given; the two-argument overload below leaves
    /// that choice to the factory.
    /// </summary>
    public static ViewModelType GetOrCreate<ViewModelType>(ViewModel parentViewModel, ViewData viewData, bool alwaysDispatchToUiThread) where ViewModelType : ViewModel
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetOrCreate<ViewModelType>(parentViewModel, viewData, alwaysDispatchToUiThread);
    }

    public static ViewModelType GetOrCreate<ViewModelType>(ViewModel parentViewModel, ViewData viewData) where ViewModelType : ViewModel
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetOrCreate<ViewModelType>(parentViewModel, viewData);
    }

    public static ViewModel GetOrCreate(ViewModel parentViewModel, ViewData viewData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetOrCreate(parentViewModel, viewData);
    }

    public static bool TryGetViewModel<ViewModelType>(ViewModel parentViewModel, ViewDataId viewDataId, out ViewModelType instance) where ViewModelType : ViewModel
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.TryGetViewModel(parentViewModel, viewDataId, out instance);
    }

    /// <summary>
    /// Looks up by view data id and instance id instead of through a parent view model.
    /// </summary>
    public static bool TryGetViewModel<ViewModelType>(ViewDataId viewDataId, Int64 instanceId, out ViewModelType instance) where ViewModelType : ViewModel
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.TryGetViewModel(viewDataId, instanceId, out instance);
    }

    public static ViewModelType CreateViewModel<ViewModelType>(ViewModel parentViewModel, ViewData viewData) where ViewModelType : ViewModel
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.CreateViewModel<ViewModelType>(parentViewModel, viewData);
    }

    public static ViewModel CreateViewModel(ViewModel parentViewModel, EntityId ownerEntityId, string viewModelTypeFullName)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.CreateViewModel(parentViewModel, ownerEntityId, viewModelTypeFullName);
    }

    public static List<ViewModel> GetViewModels(Func<ViewModel, bool> predicate)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetViewModels(predicate);
    }

    /// <summary>
    /// Internal forwarding, reachable only inside this assembly, with the same unset-factory check
    /// as the public members.
    /// </summary>
    internal static List<ViewModel> GetObservingViewModelsToBeRefreshed(IEnumerable<EntityId> entityIds)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetObservingViewModelsToBeRefreshed(entityIds);
    }

    internal static List<ViewModel> GetViewModelsToUpdate(IEnumerable<EntityId> entityIds)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelSViewModelFactoryervice Instance not set.");
      }
      return Instance.GetViewModelsToUpdate(entityIds);
    }

    internal static List<ViewModel> GetParentViewModels(ViewModel viewModel)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetParentViewModels(viewModel);
    }

    internal static void AddViewModel(ViewModel parentViewModel, ViewModel viewModel)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      Instance.AddViewModel(parentViewModel, viewModel);
    }

    /// <summary>
    /// Registers without a force-visible hold; withChildren is passed to the factory as given.
    /// </summary>
    public static void AddViewModelInstanceToFactory(ViewModel viewModelInstanceToAdd, bool withChildren)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      Instance.AddViewModelInstanceToFactory(viewModelInstanceToAdd, withChildren);
    }

    /// <summary>
    /// Adds the view model; as a force-visible model it is also held strongly, so it stays in the
    /// factory (which holds its view models weakly) until it is removed with removeForceVisible.
    /// </summary>
    public static void AddViewModelInstanceToFactory(ViewModel viewModelInstanceToAdd, bool addAsForceVisibleModel, bool withChildren = true)
    {
      // Factory registration always happens first and also receives a null model; only the
      // force-visible set skips null.
      AddViewModelInstanceToFactory(viewModelInstanceToAdd, withChildren);
      if (addAsForceVisibleModel && viewModelInstanceToAdd != null)
      {
        // Add and remove lock the set itself, so concurrent calls from different threads do not
        // corrupt the HashSet.
        lock (_forceVisibleViewModels)
        {
          _forceVisibleViewModels.Add(viewModelInstanceToAdd);
        }
      }
    }

    /// <summary>
    /// Removes the view model; with removeForceVisible its force-visible hold is released too.
    /// </summary>
    public static void RemoveViewModelInstanceFromFactory(this ViewModel viewModelInstanceToRemove, bool removeForceVisible, bool withChildren = true)
    {
      // The hold is released before the factory removal; if no factory is set, the model has
      // already left the set when the following call throws.
      if (removeForceVisible && viewModelInstanceToRemove != null)
      {
        lock (_forceVisibleViewModels)
        {
          _forceVisibleViewModels.Remove(viewModelInstanceToRemove);
        }
      }
      RemoveViewModelInstanceFromFactory(viewModelInstanceToRemove, withChildren);
    }

    /// <summary>
    /// Holds strong references to keep force-visible models alive. Because it is a HashSet, adding
    /// the same model twice keeps one entry and a single removal releases it. Only the two
    /// force-visible overloads touch it, and ClearViewModelFactory does not empty it.
    /// </summary>
    private static readonly HashSet<ViewModel> _forceVisibleViewModels = new HashSet<ViewModel>();

    /// <summary>
    /// With removeEntireInheritance the view model is removed with all its descendants, observed or
    /// not; otherwise with its observed children as by default.
    /// </summary>
    public static void RemoveViewModelInstanceFromFactory(this ViewModel viewModelInstanceToRemove, bool? removeEntireInheritance)
    {
      // Overload resolution picks the (ViewModel, bool withChildren) overload here, so the model
      // is first removed together with its children as the factory defines them.
      RemoveViewModelInstanceFromFactory(viewModelInstanceToRemove, true);
      if (removeEntireInheritance == true && viewModelInstanceToRemove != null)
      {
        // Each model returned by GetAllChildren(true) is then removed on its own with withChildren
        // false, so each descendant is removed once and not recursively again.
        foreach (var descendant in viewModelInstanceToRemove.GetAllChildren(true))
        {
          RemoveViewModelInstanceFromFactory(descendant, false);
        }
      }
    }

    /// <summary>
    /// The Instance check runs before the null check, so a null model still throws while no factory
    /// is set; once a factory is set, null is ignored.
    /// </summary>
    public static void RemoveViewModelInstanceFromFactory(this ViewModel viewModelInstanceToRemove, bool withChildren = true)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      if (viewModelInstanceToRemove == null)
        return;

      Instance.RemoveViewModelInstanceFromFactory(viewModelInstanceToRemove, withChildren);
    }

    /// <summary>
    /// Calling with no arguments passes an empty array, which the factory receives as the list of
    /// models to keep.
    /// </summary>
    public static void ClearViewModelFactory(params ViewModel[] viewModelsToKeepInFactory)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      Instance.ClearViewModelFactory(viewModelsToKeepInFactory);
    }

    /// <summary>
    /// Merely used by Dev-Tools at the moment (RiA Navigator).
    /// There exists no 1:1 relation between ViewModelTypes and ViewDataTypeIds (one to many)!!! Use this method with care!
    /// </summary>
    /// <param name="viewDataTypeId">The ViewDataTypeId.</param>
    /// <returns>The ViewModelType registered for the ViewDataType, or null, if no type was registered.</returns>
    public static Type GetViewModelTypeByViewDataId(string viewDataTypeId)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetViewModelTypeByViewDataId(viewDataTypeId);
    }

    /// <summary>
    /// Forwarded unchanged; the predicate overload below lets the factory filter the types.
    /// </summary>
    public static IEnumerable<Type> GetKnownViewModelTypes()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetKnownViewModelTypes();
    }

    public static IEnumerable<Type> GetKnownViewModelTypes(Func<Type, bool> predicate)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelFactory Instance not set.");
      }
      return Instance.GetKnownViewModelTypes(predicate);
    }
  }
}
