using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Cursor shown while a view model works or a diagram tool is active; the view looks up a
    /// cursor resource per state (and view model type).
    /// </summary>
    public enum CursorState
    {
        None,
        Unknown,
        Normal,
        Arrow,
        Wait,
        Busy,
        NotIdle,
        New,
        Cross,
        Move,
        MoveNotAvailable,
        ResizeMove,
        ResizeMoveInvalid,
        NoModification,
        NotEnabled,
        DoNotExecute,
        SelectLink,
        DoNotSelectLink,
        ExtendLink,
        StopLink,
        DragConnectionNew,
        DragConnectionInvalid,
        CreateRegionAllowed,
        CreateRegionForbidden,
        SplitAllowed,
        SplitForbidden,
        ToolOverlapDiagramNode,
        ToolOverlapDiagramNodeConstraint,
        DiagramBackgroundAddMode
    }

    /// <summary>
    /// Overrides the mouse cursor. A strong override holds until ResetOverrideCursor; a weak one
    /// only changes the shown cursor.
    /// </summary>
    public interface ICursorService
    {
        /// <summary>
        /// fallbackViewModelType names the cursors used where viewModelType has none; null uses the
        /// shared default. Without a state the wait cursor is shown.
        /// </summary>
        void StronglyOverrideCursor(CursorState state = CursorState.Wait, Type viewModelType = null, Type fallbackViewModelType = null);
        void WeaklyOverrideCursor(CursorState state, Type viewModelType = null);
        void ResetOverrideCursor();
        void DeleteOverrideCursor();
    }

    public interface IDragDropService
    {
        void AdjustDragCursor(bool canBeAdded, bool copy, bool link, object dragDropContext);
        void UpdateDragHelper(object containerElement, object targetElement, object dropLocation);
        void StartDragDropOperation(IEnumerable<ViewModel> dragViewModels, object containerElement);
    }

    public interface IScrollService
    {
        void SetVerticalScrollOffset(object scrollViewerObject, double deltaY);
        void BeginScrollAnimation(object scrollViewerObject, double deltaY, double deltaTime);
    }

    public interface ILocalizationManager
    {
        string LocalizeString(string localizationKey, bool returnPlaceholder = true, bool returnUntranslatedValue = false, bool removeUnderscoreFromResource = false);
        string LocalizeTime(DateTime dateTime);
    }

    /// <summary>
    /// An error shown to the user through the ErrorProvider and OutputProvider.
    /// </summary>
    public interface IViewControllerError
    {
        string Message { get; }
        GeneralError InnerError { get; }
        List<string> DetailErrorFragments { get; }
    }

    /// <summary>
    /// Removes commands a view model must not offer (profiles, product configuration).
    /// </summary>
    public interface ICommandFilter
    {
        Dictionary<string, IViewModelCommand> GetFilteredCommands(Dictionary<string, IViewModelCommand> commands, ViewModel contextViewModel);
        IEnumerable<IViewModelCommand> GetFilteredCommands(IEnumerable<IViewModelCommand> commands, ViewModel contextViewModel);
    }

    /// <summary>
    /// Entities for which a dialog is open, so a second dialog for the same context is refused.
    /// </summary>
    public interface IDialogContextCache
    {
        void AddDialogContext(EntityId contextEntityId);
        bool ContainsDialogContext(EntityId contextEntityId);
        void RemoveDialogContext(EntityId contextEntityId);
    }

    /// <summary>
    /// Start-up step of a client component; every implementer is run by ViewModelService.ForceInitialize.
    /// </summary>
    public interface IComponentInitializer
    {
        void Initialize();
    }

    /// <summary>
    /// Keeps view models that live outside the view model factory (panes, outputs) by instance id.
    /// </summary>
    public interface IViewModelCache
    {
        void CacheViewModel(ViewModel viewModel);
        void CacheViewModel(ViewModel viewModel, bool checkFactory);
        IEnumerable<ViewModel> GetViewModels(Func<ViewModel, bool> predicate);
        TViewModelType GetViewModel<TViewModelType>(long instanceId) where TViewModelType : ViewModel;
        bool TryGetViewModel<TViewModelType>(long instanceId, out TViewModelType viewModel) where TViewModelType : ViewModel;
        void RemoveViewModelInstanceFromCache(long instanceId);
        void RemoveViewModelInstanceFromCacheAndFactory(ViewDataId viewDataId, long instanceId);
        void RemoveViewModelInstanceFromCacheAndFactory(ViewModel viewModel);
    }

    /// <summary>
    /// The plain view model cache the client uses: an in-memory table by instance id.
    /// </summary>
    public class ViewModelCacheDummy : IViewModelCache
    {
        private readonly ConcurrentDictionary<long, ViewModel> _viewModelsByInstanceId = new ConcurrentDictionary<long, ViewModel>();

        public void CacheViewModel(ViewModel viewModel)
        {
            CacheViewModel(viewModel, false);
        }

        /// <summary>
        /// With checkFactory a view model the factory already holds is not cached twice.
        /// </summary>
        public void CacheViewModel(ViewModel viewModel, bool checkFactory)
        {
            if (viewModel == null)
                return;
            if (checkFactory && ViewModelFactory.GetViewModels(vm => ReferenceEquals(vm, viewModel)).Any())
                return;
            _viewModelsByInstanceId[viewModel.InstanceId] = viewModel;
        }

        public IEnumerable<ViewModel> GetViewModels(Func<ViewModel, bool> predicate)
        {
            return _viewModelsByInstanceId.Values.Where(vm => predicate == null || predicate(vm)).ToList();
        }

        public TViewModelType GetViewModel<TViewModelType>(long instanceId) where TViewModelType : ViewModel
        {
            TryGetViewModel(instanceId, out TViewModelType viewModel);
            return viewModel;
        }

        public bool TryGetViewModel<TViewModelType>(long instanceId, out TViewModelType viewModel) where TViewModelType : ViewModel
        {
            _viewModelsByInstanceId.TryGetValue(instanceId, out ViewModel cached);
            viewModel = cached as TViewModelType;
            return viewModel != null;
        }

        public void RemoveViewModelInstanceFromCache(long instanceId)
        {
            _viewModelsByInstanceId.TryRemove(instanceId, out _);
        }

        public void RemoveViewModelInstanceFromCacheAndFactory(ViewDataId viewDataId, long instanceId)
        {
            _viewModelsByInstanceId.TryRemove(instanceId, out ViewModel viewModel);
            if (viewModel != null || ViewModelFactory.TryGetViewModel(viewDataId, instanceId, out viewModel))
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
        }

        public void RemoveViewModelInstanceFromCacheAndFactory(ViewModel viewModel)
        {
            if (viewModel == null)
                return;
            _viewModelsByInstanceId.TryRemove(viewModel.InstanceId, out _);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
        }
    }
}
