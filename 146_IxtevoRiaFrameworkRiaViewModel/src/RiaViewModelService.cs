/*
 * Wraps a remote RIA service so that client view models can be queried, initialised, inserted,
 * updated, deleted and given server operations. Every call builds requests from the view models'
 * current view data, runs them through a busy-counting wrapper (synchronously, or on a worker
 * thread whose errors go to the error provider), and copies the returned view data back into
 * matching view models. After each write, the server's messages and quality assessments are handed
 * on, and the view models that observe a modified entity are refreshed, either at once or through
 * a queue drained by a background thread. The services and the session must be set before any call
 * that reaches RiaService, which throws while no RIA service is set.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// The view model service of the client: turns view model calls into requests to the RIA
    /// service (IRiaService), builds or updates view models from the view data it returns, shows
    /// the server messages and refreshes the view models that observe modified entities.
    /// </summary>
    public class RiaViewModelService : IViewModelService
    {
        /// <summary>
        /// 64 * 1024 = 65536 bytes per chunk when a stream is uploaded.
        /// </summary>
        private const int LargeDataChunkSize = 64 * 1024;

        private IRiaService _riaService;
        private IViewService _viewService;
        private IDragDropService _dragDropService;
        private ICursorService _cursorService;
        private IScrollService _scrollService;
        private ILocalizationManager _localizationManager;
        private SessionInfo _sessionInfo;
        private ConnectedApplicationClientInfo _connectedApplicationClientInfo;
        /// <summary>
        /// Counts the server calls in progress, so nested or parallel calls keep IsBusy true until
        /// the last one ends. It is changed only through Interlocked.
        /// </summary>
        private int _busyCount;
        /// <summary>
        /// Filled by RefreshObservingViewModels only when automatic async refresh is on and the
        /// refresh thread exists, and drained by RefreshLoop.
        /// </summary>
        private readonly RefreshQueue _refreshQueue = new RefreshQueue();
        /// <summary>
        /// Holds the view models RefreshLoop has taken from the queue and is querying now. It is
        /// locked on every access because the UI thread reads it in IsAsyncRefreshInProgress.
        /// </summary>
        private readonly HashSet<ViewModel> _refreshingViewModels = new HashSet<ViewModel>();
        /// <summary>
        /// Created at most once by SetRiaService and never stopped; RefreshLoop runs forever on it.
        /// </summary>
        private Thread _refreshThread;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the defaults; the services and the RIA service are set afterwards.
        /// </summary>
        public virtual void Init()
        {
            // Defaults: ten view models per background refresh call, synchronous execution, and
            // observers refreshed inline rather than queued.
            ViewModelsToRefreshAtOnce = 10;
            ExecuteAsyncByDefault = false;
            UseAutomaticAsyncRefresh = false;
        }

        #region Services and settings

        public virtual IViewService ViewService => _viewService;
        public virtual IDragDropService DragDropService => _dragDropService;
        public virtual ICursorService CursorService => _cursorService;
        public virtual IScrollService ScrollService => _scrollService;
        public virtual ILocalizationManager LocalizationManager => _localizationManager;
        public virtual int ViewModelsToRefreshAtOnce { get; set; }
        public virtual SessionInfo SessionInfo => _sessionInfo;
        public virtual ConnectedApplicationClientInfo ConnectedApplicationClientInfo => _connectedApplicationClientInfo;
        public virtual bool UseAutomaticAsyncRefresh { get; set; }
        public virtual bool ExecuteAsyncByDefault { get; set; }
        public virtual bool IsBusy => _busyCount > 0;

        /// <summary>
        /// The refresh thread is started even when UseAutomaticAsyncRefresh is false; it simply
        /// stays idle because nothing is enqueued. Calling this again swaps the RIA service but
        /// never starts a second thread, and as a background thread it does not keep the process
        /// alive.
        /// </summary>
        public virtual void SetRiaService(IRiaService riaService, bool startAsyncRefreshThread = true)
        {
            _riaService = riaService;
            if (startAsyncRefreshThread && _refreshThread == null)
            {
                _refreshThread = new Thread(RefreshLoop) { IsBackground = true, Name = "ViewModel refresh" };
                _refreshThread.Start();
            }
        }

        public virtual void SetViewService(IViewService viewService) { _viewService = viewService; }
        public virtual void SetDragDropService(IDragDropService dragDropService) { _dragDropService = dragDropService; }
        public virtual void SetCursorService(ICursorService cursorService) { _cursorService = cursorService; }
        public virtual void SetScrollService(IScrollService scrollService) { _scrollService = scrollService; }
        public virtual void SetLocalizationManager(ILocalizationManager localizationManagerInstance) { _localizationManager = localizationManagerInstance; }
        public virtual void SetSessionInfo(SessionInfo sessionInfo) { _sessionInfo = sessionInfo; }
        public virtual void SetConnectedApplicationClientInfo(ConnectedApplicationClientInfo connectedApplicationClientInfo) { _connectedApplicationClientInfo = connectedApplicationClientInfo; }

        /// <summary>
        /// Unlike the RiaService property, this returns false instead of throwing while no RIA
        /// service is set.
        /// </summary>
        public virtual bool IsServiceAvailable()
        {
            return _riaService != null && _riaService.CheckForService();
        }

        public virtual bool IsRiaServiceConnected()
        {
            return _riaService != null && _riaService.IsServiceConnected();
        }

        #endregion

        #region Conversations

        public virtual ConversationData StartConversation(ConversationMode conversationMode)
        {
            return Run(() => RiaService.StartConversation(SessionInfo, conversationMode));
        }

        /// <summary>
        /// The modified entities reported by the commit are used to refresh every observing view
        /// model; none is skipped, since the commit itself returns no view data.
        /// </summary>
        public virtual void CommitConversation(ConversationData conversationData)
        {
            Run(() =>
            {
                RiaService.CommitConversation(SessionInfo, conversationData, out IList<EntityId> modifiedEntities);
                RefreshObservingViewModels(modifiedEntities);
            });
        }

        public virtual void RollbackConversation(ConversationData conversationData)
        {
            Run(() => RiaService.RollbackConversation(SessionInfo, conversationData));
        }

        /// <summary>
        /// This call bypasses Run, so checking the state never changes IsBusy or raises
        /// PropertyChanged.
        /// </summary>
        public virtual RiaConversationState CheckConversationState(ConversationData conversationData, out Exception riaConversationException)
        {
            return RiaService.CheckConversationState(SessionInfo, conversationData, out riaConversationException);
        }

        #endregion

        #region Query

        public virtual ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
        {
            // The single request goes through QueryViewModels, whose list is index-aligned with
            // the requests; FirstOrDefault therefore yields null both for an empty answer and for
            // a null view data.
            return (ViewModelType)QueryViewModels(new[] { new ViewModelRequest(typeof(ViewModelType), contextViewModel, depth, filter ?? new List<Filter>()) }, conversationData).FirstOrDefault();
        }

        public virtual ViewModelType QueryViewModel<ViewModelType>(EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
        {
            return (ViewModelType)QueryViewModel(typeof(ViewModelType), viewModelEntityId, depth, filter, conversationData);
        }

        public virtual ViewModel QueryViewModel(Type viewModelType, EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData)
        {
            return QueryViewModels(new[] { new ViewModelRequest(viewModelType, viewModelEntityId, depth, filter ?? new List<Filter>()) }, conversationData).FirstOrDefault();
        }

        public virtual TViewDataType QueryViewData<TViewDataType>(EntityId viewDataEntityId, int depth, IEnumerable<Filter> filter) where TViewDataType : ViewData, new()
        {
            // The filters are serialised to XML here. No conversation is passed, and the result is
            // not turned into a view model or registered in the factory.
            var request = new ViewDataServiceRequest(new ViewDataId(typeof(TViewDataType), viewDataEntityId), depth, (filter ?? Enumerable.Empty<Filter>()).Select(f => f.ToXml()).ToList());
            return (TViewDataType)QueryViewDatas(new QueryRequest[] { request }, null).Select(r => r.ResultViewData).FirstOrDefault();
        }

        public virtual void QueryViewModel(ViewModel viewModel, int depth, ConversationData conversationData)
        {
            // Whether the reload runs on a worker thread is decided by ExecuteAsyncByDefault.
            QueryViewModel(viewModel, depth, ExecuteAsyncByDefault, conversationData);
        }

        /// <summary>
        /// Reloads the view model itself (its refresh request) and copies the result into it.
        /// </summary>
        public virtual void QueryViewModel(ViewModel viewModel, int depth, bool executeAsync, ConversationData conversationData)
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");
            // The view model's own refresh request is used with withLoadedChildren false, so only
            // the given depth is reloaded.
            RefreshViewModels(new[] { viewModel }, depth, false, executeAsync, conversationData);
        }

        public virtual IEnumerable<ViewModel> QueryViewModels(IEnumerable<ViewModelRequest> viewModelRequests, ConversationData conversationData)
        {
            // The requests are materialised once so that the query and the loop below see the same
            // order.
            var requests = viewModelRequests.ToList();
            var results = QueryViewDatas(requests.Select(r => r.QueryRequest), conversationData);
            var viewModels = new List<ViewModel>();
            for (int i = 0; i < results.Count; i++)
            {
                var viewData = results[i].ResultViewData;
                // A null view data keeps a null entry, so result i still belongs to request i;
                // other results are looked up in or added to the factory with no parent.
                viewModels.Add(viewData == null ? null : ViewModelFactory.GetOrCreate(null, viewData));
            }
            return viewModels;
        }

        public virtual ViewModel QueryViewModel(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, bool registerViewModelInViewModelFactory)
        {
            // This always runs synchronously with no result view models to update, so it returns
            // the operation's view model directly.
            return ExecuteOperation(modelServiceId, operationId, context, null, inputViewModels, filter, Enumerable.Empty<ViewModel>(), false, registerViewModelInViewModelFactory, null);
        }

        public virtual TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter) where TViewData : ViewData
        {
            return ExecuteOperation<TViewData>(modelServiceId, operationId, context, null, inputViewModels, filter, null);
        }

        #endregion

        #region Init

        public virtual ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
        {
            // The owner's own entity id becomes the owner entity; with a null owner it is null as
            // well.
            return InitViewModel<ViewModelType>(ownerViewModel, ownerViewModel?.EntityId, depth, filter, conversationData);
        }

        public virtual ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
        {
            return (ViewModelType)InitViewModels(new[] { new ViewModelInitRequest(typeof(ViewModelType), ownerViewModel, ownerEntityId, depth, filter ?? new List<Filter>()) }, conversationData).FirstOrDefault();
        }

        public virtual ViewModelType InitViewModel<ViewModelType>(EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
        {
            return InitViewModel<ViewModelType>(null, ownerEntityId, depth, filter, conversationData);
        }

        /// <summary>
        /// Unlike InitViewModels, this fills an existing instance: its type and parent form the
        /// request, and the result is copied into it without going through the factory. A null
        /// result leaves it untouched.
        /// </summary>
        public virtual void InitViewModel(ViewModel viewModelToInit, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData)
        {
            var request = new ViewModelInitRequest(viewModelToInit.GetType(), viewModelToInit.ParentViewModel, ownerEntityId, depth, filter ?? new List<Filter>());
            var viewData = Run(() =>
            {
                var result = RiaService.InitViewDatas(SessionInfo, conversationData, new[] { request.InitRequest }, out IList<ServerMessageInfo> messages);
                ShowServerMessages(messages);
                return result;
            }).FirstOrDefault();
            if (viewData != null)
                viewModelToInit.InternalCopyFromViewData(viewData);
        }

        /// <summary>
        /// New view models are not registered in the factory: they are not saved yet.
        /// </summary>
        public virtual IEnumerable<ViewModel> InitViewModels(IEnumerable<ViewModelInitRequest> viewModelInitRequests, ConversationData conversationData)
        {
            var requests = viewModelInitRequests.ToList();
            var viewDatas = Run(() =>
            {
                var result = RiaService.InitViewDatas(SessionInfo, conversationData, requests.Select(r => r.InitRequest).ToList(), out IList<ServerMessageInfo> messages);
                ShowServerMessages(messages);
                return result;
            });
            var viewModels = new List<ViewModel>();
            for (int i = 0; i < viewDatas.Count; i++)
            {
                // Owner i is taken from request i, relying on the server to answer in request
                // order; extra results get no owner.
                var owner = i < requests.Count ? requests[i].OwnerViewModel : null;
                viewModels.Add(ViewModelFactory.Instance.CreateViewModel(owner, viewDatas[i]));
            }
            return viewModels;
        }

        #endregion

        #region Update, insert, delete

        public virtual void UpdateViewModel(ViewModel viewModelToUpdate, bool executeAsync, ConversationData conversationData)
        {
            UpdateAndQueryViewModels(new[] { viewModelToUpdate }, new[] { viewModelToUpdate }, executeAsync, conversationData);
        }

        public virtual ViewModel UpdateViewModelAndQueryResult(ViewModel contextViewModel, ViewModel viewModelToUpdate, bool executeAsync, ConversationData conversationData)
        {
            // Without a context the updated view model itself is reloaded and returned, for
            // example UpdateViewModelAndQueryResult(null, vm, ...) refreshes and returns vm.
            UpdateAndQueryViewModels(new[] { viewModelToUpdate }, new[] { contextViewModel ?? viewModelToUpdate }, executeAsync, conversationData);
            return contextViewModel ?? viewModelToUpdate;
        }

        /// <summary>
        /// Sends the changed view data; the view models to refresh get the server's result copied in.
        /// </summary>
        public virtual void UpdateAndQueryViewModels(IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync, ConversationData conversationData)
        {
            // Null entries are dropped, and the view data is read now, so an asynchronous run
            // still sends the state the caller saw.
            var toUpdate = viewModelsToUpdate.Where(vm => vm != null).ToList();
            var viewDatas = toUpdate.Select(vm => vm.InternalGetViewData()).ToList();
            // The refresh requests use depth 0 without loaded children; each pair's key is the
            // view model that receives the copied result.
            var refreshPairs = RefreshRequests(viewModelsToRefresh.Where(vm => vm != null), 0, false);
            Execute(executeAsync, () =>
            {
                var results = RiaService.UpdateViewDatasAndQueryResult(SessionInfo, conversationData, viewDatas, refreshPairs.Select(p => p.Value).ToList(),
                    out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> messages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);
                // The results are copied before AfterServerCall, so the refreshed view models can
                // be passed as already answered and are not queried a second time as observers.
                CopyResults(refreshPairs.Select(p => p.Key).ToList(), results);
                AfterServerCall(modifiedEntities, messages, qualityAssessmentInfos, refreshPairs.Select(p => p.Key));
            });
        }

        public virtual void InsertViewModel(ViewModel viewModelToInsert, bool executeAsync, ConversationData conversationData)
        {
            // Depth 0: the inserted view model receives only its own level back from the server.
            var request = new ViewModelInsertRequest(viewModelToInsert, viewModelToInsert.GetType(), 0);
            Execute(executeAsync, () =>
            {
                // Insert is not wrapped in Run itself; Execute supplies the busy counting around
                // it.
                var result = Insert(new[] { request }, conversationData).FirstOrDefault();
                if (result != null)
                    viewModelToInsert.InternalCopyFromViewData(result);
            });
        }

        public virtual TNewViewModelType InsertViewModelAndQueryResult<TNewViewModelType>(ViewModel context, ViewModel viewModelToInsert, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, ConversationData conversationData) where TNewViewModelType : ViewModel, new()
        {
            return (TNewViewModelType)InsertViewModelAndQueryResult(context, viewModelToInsert, typeof(TNewViewModelType), ownerCollectionPropertyName, resultDepth, executeAsync, conversationData);
        }

        public virtual ViewModel InsertViewModelAndQueryResult(ViewModel context, ViewModel viewModelToInsert, Type resultViewModelType, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, ConversationData conversationData)
        {
            return InsertViewModelAndQueryResult(new ViewModelInsertRequest(context, viewModelToInsert, resultViewModelType, ownerCollectionPropertyName, resultDepth), executeAsync, conversationData);
        }

        /// <summary>
        /// The inserted result comes back as a view model of the request's result type; executed
        /// asynchronously, the call returns null and the observers are refreshed later.
        /// </summary>
        public virtual ViewModel InsertViewModelAndQueryResult(ViewModelInsertRequest viewModelInsertRequest, bool executeAsync, ConversationData conversationData)
        {
            return InsertViewModelsAndQueryResult(new[] { viewModelInsertRequest }, executeAsync, conversationData)?.FirstOrDefault();
        }

        public virtual IEnumerable<ViewModel> InsertViewModelsAndQueryResult(IEnumerable<ViewModelInsertRequest> viewModelInsertRequests, bool executeAsync, ConversationData conversationData)
        {
            // With executeAsync true, viewModels is still null when the method returns, because
            // the lambda assigns it later on the worker thread.
            var requests = viewModelInsertRequests.ToList();
            List<ViewModel> viewModels = null;
            Execute(executeAsync, () =>
            {
                var results = Insert(requests, conversationData);
                viewModels = new List<ViewModel>();
                for (int i = 0; i < results.Count; i++)
                {
                    // Request i supplies the context of result i; a result beyond the request
                    // count gets no context and is not added to any collection.
                    var context = i < requests.Count ? requests[i].ContextViewModel : null;
                    var viewModel = ViewModelFactory.GetOrCreate(context, results[i]);
                    // The new item goes into the context's collection the request names.
                    if (context != null && viewModel != null)
                        context.InternalAddChild(viewModel, requests[i].OwnerCollectionPropertyName);
                    viewModels.Add(viewModel);
                }
            });
            return viewModels;
        }

        public virtual void DeleteViewModel(ViewModel viewModelToDelete, bool executeAsync, ConversationData conversationData)
        {
            DeleteViewModels(new[] { viewModelToDelete }, executeAsync, conversationData);
        }

        public virtual void DeleteViewModels(IEnumerable<ViewModel> viewModelsToDelete, bool executeAsync, ConversationData conversationData)
        {
            var viewModels = viewModelsToDelete.Where(vm => vm != null).ToList();
            // The ids are taken before Execute, so the delete targets the view models passed now
            // even if they change before an asynchronous run.
            var ids = viewModels.Select(vm => vm.ViewDataId).ToList();
            Execute(executeAsync, () =>
            {
                Delete(ids, conversationData);
                // The local clean-up runs only after the server delete returned; if it throws, the
                // view models remain in their parents and in the factory.
                foreach (var viewModel in viewModels)
                    DeleteRelatedViewModels(viewModel);
            });
        }

        public virtual void DeleteEntity(EntityId entityToDelete, bool executeAsync, ConversationData conversationData)
        {
            DeleteEntities(new[] { entityToDelete }, executeAsync, conversationData);
        }

        public virtual void DeleteEntities(IEnumerable<EntityId> entitiesToDelete, bool executeAsync, ConversationData conversationData)
        {
            // Null ids are dropped before the server call, and the same list later selects the
            // local view models to clean up.
            var entityIds = entitiesToDelete.Where(e => e != null).ToList();
            Execute(executeAsync, () =>
            {
                // Each entity is addressed by a view data id with the base ViewData type id.
                Delete(entityIds.Select(e => new ViewDataId(typeof(ViewData), e)).ToList(), conversationData);
                // The version-independent comparer matches view models that hold any version of a
                // deleted entity, and view models still UnInitialized are left alone.
                foreach (var viewModel in ViewModelFactory.GetViewModels(vm => vm.ViewModelState != ViewModelState.UnInitialized && entityIds.Contains(vm.EntityId, EntityId.VersionIndependentComparer)))
                    DeleteRelatedViewModels(viewModel);
            });
        }

        /// <summary>
        /// Takes the deleted view model out of its parent, marks it deleted and removes it and its
        /// children from the factory.
        /// </summary>
        public virtual void DeleteRelatedViewModels(ViewModel viewModel)
        {
            // The child is detached from its parent before the view model is marked deleted and
            // removed from the factory.
            viewModel.ParentViewModel?.InternalRemoveChild(viewModel);
            viewModel.InternalSetDeleted();
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
        }

        public virtual void DeleteRelatedViewModels(ViewData viewData)
        {
            // Every initialised view model showing the same view data id is cleaned up, so several
            // instances of one view data all disappear.
            foreach (var viewModel in ViewModelFactory.GetViewModels(vm => vm.ViewModelState != ViewModelState.UnInitialized && vm.ViewDataId == viewData.ViewDataId))
                DeleteRelatedViewModels(viewModel);
        }

        #endregion

        #region Operations

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, ViewModel inputViewModel, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
        {
            // Single turns a null input into an empty sequence, so the server receives no input
            // view data rather than a null entry.
            return ExecuteOperation(modelServiceId, operationId, context, null, Single(inputViewModel), filter, resultViewModels, executeAsync, true, conversationData);
        }

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
        {
            return ExecuteOperation(modelServiceId, operationId, context, null, inputViewModels, filter, resultViewModels, executeAsync, true, conversationData);
        }

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData)
        {
            return ExecuteOperation(modelServiceId, operationId, context, null, inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData);
        }

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, ViewModel inputViewModel, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
        {
            return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, Single(inputViewModel), filter, resultViewModels, executeAsync, true, conversationData);
        }

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
        {
            return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, resultViewModels, executeAsync, true, conversationData);
        }

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData)
        {
            // This overload fixes checkAndSetBusyFlag to true; every ExecuteOperation overload
            // without that parameter ends here.
            return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData, true);
        }

        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData, bool checkAndSetBusyFlag)
        {
            // ContextViewDataId keeps the context's view data type but, when devianceContextEntity
            // is given, points it at that other entity.
            return ExecuteOperation(modelServiceId, operationId, contextViewModel, ContextViewDataId(contextViewModel, devianceContextEntity), inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData, checkAndSetBusyFlag);
        }

        /// <summary>
        /// Runs the operation on the server. The result view data becomes a view model (registered
        /// in the factory when asked); the sub trees of the result view models are copied into them.
        /// Executed asynchronously, the call returns null. Without checkAndSetBusyFlag the call
        /// leaves IsBusy alone.
        /// </summary>
        public virtual ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, ViewDataId contextViewDataId, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData, bool checkAndSetBusyFlag)
        {
            ViewModel result = null;
            // Null result view models are dropped, and a null sequence becomes an empty list that
            // PrepareOperation can use.
            var resultModels = (resultViewModels ?? Enumerable.Empty<ViewModel>()).Where(vm => vm != null).ToList();
            // Inputs, filters and sub tree requests are captured now, before any asynchronous run,
            // and only the server call itself waits in the returned delegate.
            var call = PrepareOperation(modelServiceId, operationId, contextViewDataId, inputViewModels, filter, resultModels, conversationData);
            Action operation = () =>
            {
                var viewData = call();
                if (viewData != null)
                    result = registerResultInViewModelFactory ? ViewModelFactory.GetOrCreate(null, viewData) : ViewModelFactory.Instance.CreateViewModel(null, viewData);
            };
            if (checkAndSetBusyFlag)
                Execute(executeAsync, operation);
            else if (executeAsync)
                Task.Run(() => { try { operation(); } catch (Exception ex) { AddErrorToErrorProvider(ex); } });
            else
                operation();
            return result;
        }

        public virtual TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel context, ViewModel inputViewModel, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
        {
            return ExecuteOperation<TViewData>(modelServiceId, operationId, context, null, Single(inputViewModel), filter, conversationData);
        }

        public virtual TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
        {
            return ExecuteOperation<TViewData>(modelServiceId, operationId, context, null, inputViewModels, filter, conversationData);
        }

        public virtual TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, ViewModel inputViewModel, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
        {
            return ExecuteOperation<TViewData>(modelServiceId, operationId, contextViewModel, devianceContextEntity, Single(inputViewModel), filter, conversationData);
        }

        public virtual TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
        {
            // No result view models are passed, so the server gets no sub tree requests and
            // nothing is copied back.
            var call = PrepareOperation(modelServiceId, operationId, ContextViewDataId(contextViewModel, devianceContextEntity), inputViewModels, filter, new List<ViewModel>(), conversationData);
            // Always synchronous. The cast throws InvalidCastException when the server returns
            // another view data type, while a null result stays null.
            return (TViewData)Run(call);
        }

        public virtual void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, ViewModel inputViewModel, ConversationData conversationData)
        {
            BeginExecuteOperation(modelServiceId, operationId, contextViewModel, Single(inputViewModel), conversationData);
        }

        public virtual void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, ConversationData conversationData)
        {
            var contextId = contextViewModel?.ViewDataId;
            // Null inputs are dropped and the view data is read before the call.
            var inputs = (inputViewModels ?? Enumerable.Empty<ViewModel>()).Where(vm => vm != null).Select(vm => vm.InternalGetViewData()).ToList();
            Run(() =>
            {
                RiaService.BeginExecuteOperation(SessionInfo, conversationData, modelServiceId, operationId, contextId, inputs,
                    out IList<ServerMessageInfo> messages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);
                // No modified entities are passed, so AfterServerCall only shows the messages and
                // hands on the quality assessments; nothing is refreshed.
                AfterServerCall(null, messages, qualityAssessmentInfos, null);
            });
        }

        /// <summary>
        /// Logs the client on: the session info the server hands back becomes this service's session.
        /// </summary>
        public virtual ViewModel ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewModel inputViewModel, IEnumerable<Filter> filter, bool executeAsync)
        {
            ViewModel result = null;
            var input = inputViewModel?.InternalGetViewData();
            var filterXml = (filter ?? Enumerable.Empty<Filter>()).Select(f => f.ToXml()).ToList();
            Execute(executeAsync, () =>
            {
                // No session is sent with this call, because the server issues the session through
                // the out parameter.
                var viewData = RiaService.ExecuteLogOnClientOperation(modelServiceId, operationId, input, filterXml, out SessionInfo sessionInfo, out IList<ServerMessageInfo> messages);
                ShowServerMessages(messages);
                // The session is replaced only when the server returns one; otherwise the previous
                // session stays.
                if (sessionInfo != null)
                    SetSessionInfo(sessionInfo);
                if (viewData != null)
                    result = ViewModelFactory.GetOrCreate(null, viewData);
            });
            return result;
        }

        public virtual void ReAuthenticate(SessionInfo sessionInfo)
        {
            var newSessionInfo = Run(() => RiaService.ReAuthenticate(sessionInfo));
            // A null answer keeps the session passed in, so SessionInfo is still set afterwards.
            SetSessionInfo(newSessionInfo ?? sessionInfo);
        }

        public virtual void ExecuteLogOffClientOperation(string modelServiceId, string operationId)
        {
            Run(() => RiaService.ExecuteLogOffClientOperation(SessionInfo, modelServiceId, operationId));
        }

        #endregion

        #region Refresh

        public virtual void RefreshViewModel(ViewModel viewModel, int depth, bool executeAsync)
        {
            // No conversation is passed, so the reload reads outside any conversation.
            RefreshViewModels(new[] { viewModel }, depth, false, executeAsync, null);
        }

        public virtual void RefreshViewModelsWithAllLoadedChildren(IEnumerable<ViewModel> viewModels, bool executeAsync, bool useCache = true)
        {
            // The flag is inverted: useCache true sends refreshViews false, and useCache false
            // asks the server to refresh its views.
            RefreshViewModels(viewModels, 0, true, executeAsync, null, !useCache);
        }

        public virtual void RemoveViewModel(ViewModel viewModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
        }

        public virtual void LoadChildViewModels(ViewModel viewModel, int childrenDepth, bool executeAsync)
        {
            // LoadChildViewModels and LoadChildViewModelsAndRefresh differ only in
            // withLoadedChildren: false here, true there.
            RefreshViewModels(new[] { viewModel }, childrenDepth, false, executeAsync, null);
        }

        public virtual void LoadChildViewModelsAndRefresh(ViewModel viewModel, int childrenDepth, bool executeAsync)
        {
            RefreshViewModels(new[] { viewModel }, childrenDepth, true, executeAsync, null);
        }

        public virtual bool IsAsyncRefreshInProgress(ViewModel viewModel)
        {
            // The in-flight set is checked first and under its lock; the queue is asked
            // afterwards.
            lock (_refreshingViewModels)
            {
                if (_refreshingViewModels.Contains(viewModel))
                    return true;
            }
            return _refreshQueue.Contains(viewModel);
        }

        #endregion

        #region Large data

        /// <summary>
        /// Reads one chunk ahead so that the kind of the current chunk is known before it is sent.
        /// Example: a 100 KB stream whose reads fill the buffer gives 65536 bytes sent as Start,
        /// then 36864 bytes as End, returning 102400. An empty stream sends one empty StartEnd
        /// chunk and returns 0.
        /// </summary>
        public virtual long PutLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, Stream streamToRead)
        {
            long total = 0;
            var buffer = new byte[LargeDataChunkSize];
            int read = streamToRead.Read(buffer, 0, buffer.Length);
            bool first = true;
            while (true)
            {
                // Only the bytes actually read are sent, because Read may return fewer than the
                // buffer holds.
                var chunk = buffer.Take(read).ToArray();
                var nextBuffer = new byte[LargeDataChunkSize];
                // Once a read returned 0 the stream is not read again, so the next read counts as
                // 0 and the current chunk is the last.
                int nextRead = read > 0 ? streamToRead.Read(nextBuffer, 0, nextBuffer.Length) : 0;
                bool last = nextRead <= 0;
                // first and last together choose the kind: a single chunk is StartEnd, then Start,
                // any number of Middle, and End.
                var kind = first ? (last ? ChunkSequenceKind.StartEnd : ChunkSequenceKind.Start) : (last ? ChunkSequenceKind.End : ChunkSequenceKind.Middle);
                PutLargeData(conversationData, streamIdentificator, chunk, kind);
                total += read;
                if (last)
                    return total;
                first = false;
                // The look-ahead buffer becomes the current one; a fresh array is allocated on
                // each pass, so the array already sent is not overwritten.
                buffer = nextBuffer;
                read = nextRead;
            }
        }

        public virtual void PutLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chuckToRead, ChunkSequenceKind chunkSequenceKind)
        {
            Run(() => RiaService.PutLargeData(SessionInfo, conversationData, streamIdentificator, chuckToRead, chunkSequenceKind));
        }

        public virtual long GetLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, Stream streamToWrite)
        {
            long total = 0;
            // Chunks are fetched until the server marks one End or StartEnd, so a sequence without
            // such a marker keeps this loop calling the server.
            ChunkSequenceKind kind;
            do
            {
                // A null chunk is written as zero bytes and adds nothing to the total.
                var chunk = GetLargeData(conversationData, streamIdentificator, out kind) ?? new byte[0];
                streamToWrite.Write(chunk, 0, chunk.Length);
                total += chunk.Length;
            }
            while (kind != ChunkSequenceKind.End && kind != ChunkSequenceKind.StartEnd);
            return total;
        }

        public virtual byte[] GetLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind)
        {
            // The initial StartEnd only satisfies definite assignment, since an out argument
            // assigned inside the lambda does not count for the compiler; the server call
            // overwrites it.
            ChunkSequenceKind kind = ChunkSequenceKind.StartEnd;
            var chunk = Run(() => RiaService.GetLargeData(SessionInfo, conversationData, streamIdentificator, out kind));
            chunkSequenceKind = kind;
            return chunk;
        }

        #endregion

        #region Notifications

        public virtual void AddViewModelsToElementAccessHistory(TypeOfElementAccess typeOfElementAccess, params ViewModel[] viewModels)
        {
            // Nothing happens while no handler is set on ViewModelService.
            ViewModelService.OnViewModelAccessedAction?.Invoke(typeOfElementAccess, viewModels);
        }

        public virtual void HandleQualityAssementInfos(IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos, bool forceOpeningAssessmentOutput = false)
        {
            var infos = qualityAssessmentInfos?.ToList();
            // A null list always returns; an empty list goes on only when
            // forceOpeningAssessmentOutput is true, for example to open the output without new
            // entries.
            if (infos == null || (infos.Count == 0 && !forceOpeningAssessmentOutput))
                return;
            // The vector database entries are updated before the quality assessment output
            // changes.
            ViewModelService.OnUpdateVectorDataBaseEntriesAction?.Invoke(infos);
            ViewModelService.OnChangeQualityAssessmentOutputAction?.Invoke(infos, forceOpeningAssessmentOutput);
        }

        /// <summary>
        /// Hands an exception of an asynchronous call to the error provider.
        /// </summary>
        public static void AddErrorToErrorProvider(Exception exception)
        {
            ErrorProvider.Instance.AddError(exception);
        }

        /// <summary>
        /// The sub tree requests (with the loaded children) the server needs to send back the
        /// current state of the given view models.
        /// </summary>
        public static IEnumerable<SubTreeRequest> GetSubTreeRequests(IEnumerable<ViewModel> viewModels)
        {
            return (viewModels ?? Enumerable.Empty<ViewModel>()).Select(vm => GetSubTreeRequest(vm, null)).Where(r => r != null).ToList();
        }

        /// <summary>
        /// A view model that is null, UnInitialized, Deleted or without an entity id yields null,
        /// and its whole sub tree is then left out because the children are visited only from
        /// inside this method. Each child request carries the id of its parent request.
        /// </summary>
        private static SubTreeRequest GetSubTreeRequest(ViewModel viewModel, ViewDataInstanceId parentId)
        {
            if (viewModel == null || viewModel.ViewModelState == ViewModelState.UnInitialized || viewModel.ViewModelState == ViewModelState.Deleted || viewModel.EntityId == null)
                return null;
            var id = new ViewDataInstanceId(viewModel.ViewDataId, viewModel.InstanceId);
            // The observed entity ids, version, lazy-load state and filters tell the server what
            // this instance currently holds.
            var request = new SubTreeRequest(id, viewModel.ObservedEntityIds, viewModel.Version, viewModel.AreLazyChildrenLoaded, parentId, viewModel.Filter.Select(f => f.ToXml()).ToList())
            {
                QueryId = viewModel.QueryId,
                DataServiceKind = viewModel.DataServiceKind
            };
            request.SubTreeSubRequests.AddRange(viewModel.InternalAllChildren.Select(child => GetSubTreeRequest(child, id)).Where(r => r != null));
            return request;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Every server call goes through this property, so a missing RIA service shows up as an
        /// InvalidOperationException at the first call.
        /// </summary>
        protected IRiaService RiaService
        {
            get
            {
                if (_riaService == null)
                    throw new InvalidOperationException("No RIA service set.");
                return _riaService;
            }
        }

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static IEnumerable<ViewModel> Single(ViewModel viewModel)
        {
            return viewModel == null ? Enumerable.Empty<ViewModel>() : new[] { viewModel };
        }

        /// <summary>
        /// Runs a server call while IsBusy is set.
        /// </summary>
        protected T Run<T>(Func<T> call)
        {
            // Only the 0-to-1 and 1-to-0 transitions raise PropertyChanged. For example, Execute
            // wraps a call that runs QueryViewDatas: the count goes 1, 2, 1, 0, and IsBusy changes
            // twice. On a worker thread the event is raised on that thread.
            if (Interlocked.Increment(ref _busyCount) == 1)
                FirePropertyChanged("IsBusy");
            try
            {
                return call();
            }
            finally
            {
                // The finally block decrements even when the call throws, so a failed call still
                // leaves IsBusy false once nothing else is running.
                if (Interlocked.Decrement(ref _busyCount) == 0)
                    FirePropertyChanged("IsBusy");
            }
        }

        protected void Run(Action call)
        {
            Run<object>(() => { call(); return null; });
        }

        /// <summary>
        /// Synchronous calls throw; an asynchronous call runs on a worker thread and hands its
        /// exception to the error provider.
        /// </summary>
        protected void Execute(bool executeAsync, Action call)
        {
            // The synchronous path lets exceptions reach the caller.
            if (!executeAsync)
            {
                Run(call);
                return;
            }
            // Task.Run returns at once, and the caller is not told when the call ends or whether
            // it failed.
            Task.Run(() =>
            {
                try
                {
                    Run(call);
                }
                catch (Exception ex)
                {
                    AddErrorToErrorProvider(ex);
                }
            });
        }

        /// <summary>
        /// The results are expected in request order; QueryViewModels and QueryAndCopy both pair
        /// them by index.
        /// </summary>
        private IList<QueryRequestResult> QueryViewDatas(IEnumerable<QueryRequest> requests, ConversationData conversationData, bool refreshViews = false)
        {
            var requestList = requests.ToList();
            return Run(() =>
            {
                var results = RiaService.QueryViewDatas(SessionInfo, conversationData, requestList, refreshViews, out IList<ServerMessageInfo> messages);
                ShowServerMessages(messages);
                return results;
            });
        }

        private IList<ViewData> Insert(IEnumerable<ViewModelInsertRequest> requests, ConversationData conversationData)
        {
            var requestList = requests.ToList();
            // Additional results come back for the view models listed in the requests'
            // AdditionalSubTreeRequests and are copied into them before the observers are
            // refreshed, so those view models are skipped as already refreshed.
            var results = RiaService.InsertViewDatasAndQueryResult(SessionInfo, conversationData, requestList.Select(r => r.InsertRequest).ToList(),
                out IList<ViewData> additionalResults, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> messages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);
            var additionalViewModels = requestList.SelectMany(r => r.AdditionalSubTreeRequests).ToList();
            CopyResults(additionalViewModels, additionalResults);
            AfterServerCall(modifiedEntities, messages, qualityAssessmentInfos, additionalViewModels);
            return results;
        }

        private void Delete(IList<ViewDataId> ids, ConversationData conversationData)
        {
            // No view data is returned, so every observer of a modified entity is refreshed.
            RiaService.DeleteViewDatas(SessionInfo, conversationData, ids, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> messages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);
            AfterServerCall(modifiedEntities, messages, qualityAssessmentInfos, null);
        }

        /// <summary>
        /// Builds the server call of an operation from the current state of the view models, so an
        /// asynchronous run sends what the caller saw.
        /// </summary>
        private static ViewDataId ContextViewDataId(ViewModel contextViewModel, EntityId devianceContextEntity)
        {
            // No context gives no context id. Example: a context of view data type T showing
            // entity A with devianceContextEntity B yields T for entity B.
            if (contextViewModel == null)
                return null;
            return devianceContextEntity != null ? new ViewDataId(contextViewModel.ViewDataId.ViewDataTypeId, devianceContextEntity) : contextViewModel.ViewDataId;
        }

        /// <summary>
        /// Inputs and filters default to empty, and the sub tree requests come from the result view
        /// models that are still valid.
        /// </summary>
        private Func<ViewData> PrepareOperation(string modelServiceId, string operationId, ViewDataId contextId, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, List<ViewModel> resultViewModels, ConversationData conversationData)
        {
            var inputs = (inputViewModels ?? Enumerable.Empty<ViewModel>()).Where(vm => vm != null).Select(vm => vm.InternalGetViewData()).ToList();
            var filterXml = (filter ?? Enumerable.Empty<Filter>()).Select(f => f.ToXml()).ToList();
            var subTreeRequests = GetSubTreeRequests(resultViewModels).ToList();
            return () =>
            {
                var viewData = RiaService.ExecuteOperation(SessionInfo, conversationData, modelServiceId, operationId, contextId, inputs, filterXml, subTreeRequests,
                    out IList<ViewData> resultSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemoved,
                    out IList<ServerMessageInfo> messages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);
                // The order matters: the result trees are copied first, then parents of moved or
                // removed items reload, and finally observers are refreshed while skipping the
                // result view models just filled.
                CopyResults(resultViewModels, resultSubTrees);
                RefreshParentsOfMovedViewModels(movedAndRemoved);
                AfterServerCall(modifiedEntities, messages, qualityAssessmentInfos, resultViewModels);
                return viewData;
            };
        }

        /// <summary>
        /// Copies each returned view data into the view model with the same view data id.
        /// </summary>
        private static void CopyResults(IList<ViewModel> viewModels, IEnumerable<ViewData> viewDatas)
        {
            // A null list copies nothing. Null entries are skipped, and a view data matching no
            // view model is dropped.
            if (viewDatas == null)
                return;
            foreach (var viewData in viewDatas.Where(vd => vd != null))
            {
                // An exact instance match wins; otherwise the first view model with the same view
                // data id receives the data. For example, of two views showing one view data, the
                // one whose instance id came back is updated.
                var viewModel = viewModels.FirstOrDefault(vm => vm.InstanceId == viewData.InstanceId && vm.ViewDataId == viewData.ViewDataId)
                    ?? viewModels.FirstOrDefault(vm => vm.ViewDataId == viewData.ViewDataId);
                // The view model itself decides whether the incoming view data is merged.
                if (viewModel != null && viewModel.IsViewDataToMergeOnRefresh(viewData))
                    viewModel.InternalCopyFromViewData(viewData);
            }
        }

        private void RefreshParentsOfMovedViewModels(IEnumerable<ViewDataInstanceId> movedAndRemoved)
        {
            if (movedAndRemoved == null)
                return;
            var parents = new List<ViewModel>();
            foreach (var id in movedAndRemoved.Where(i => i != null))
            {
                // Ids of view models the factory does not know are ignored.
                if (ViewModelFactory.TryGetViewModel(id.ViewDataId, id.InstanceId, out ViewModel moved))
                    parents.AddRange(ViewModelFactory.GetParentViewModels(moved));
            }
            if (parents.Count > 0)
                RefreshViewModels(parents.Distinct(), 0, true, UseAutomaticAsyncRefresh, null);
        }

        private void ShowServerMessages(IEnumerable<ServerMessageInfo> messages)
        {
            if (messages == null || OutputProvider.Instance == null)
                return;
            // Only messages flagged PrintInOutputprovider appear; nothing is shown while no output
            // provider instance exists.
            foreach (var message in messages.Where(m => m != null && m.PrintInOutputprovider))
                OutputProvider.Instance.AddMessage(message.Type, message.Message);
        }

        /// <summary>
        /// After a write: server messages are shown, quality assessments handed on and the view
        /// models that observe a modified entity (other than those already answered) refreshed.
        /// </summary>
        private void AfterServerCall(IEnumerable<EntityId> modifiedEntities, IEnumerable<ServerMessageInfo> messages, IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos, IEnumerable<ViewModel> alreadyRefreshed)
        {
            ShowServerMessages(messages);
            HandleQualityAssementInfos(qualityAssessmentInfos);
            RefreshObservingViewModels(modifiedEntities, alreadyRefreshed);
        }

        private void RefreshObservingViewModels(IEnumerable<EntityId> modifiedEntities, IEnumerable<ViewModel> alreadyRefreshed = null)
        {
            var modified = modifiedEntities?.ToList();
            if (modified == null || modified.Count == 0)
                return;
            // View models that just received their own result are skipped, and each remaining
            // observer decides through InsertViewModelIntoAutoRefreshQueue whether this change
            // concerns it.
            var skip = new HashSet<ViewModel>(alreadyRefreshed ?? Enumerable.Empty<ViewModel>());
            var toRefresh = ViewModelFactory.GetObservingViewModelsToBeRefreshed(modified)
                .Where(vm => !skip.Contains(vm) && vm.InsertViewModelIntoAutoRefreshQueue(modified)).ToList();
            if (toRefresh.Count == 0)
                return;
            // Queued refreshes need both the setting and a started refresh thread; otherwise the
            // observers reload synchronously on the current thread with their loaded children.
            if (UseAutomaticAsyncRefresh && _refreshThread != null)
            {
                foreach (var viewModel in toRefresh)
                    _refreshQueue.Enqueue(viewModel, 0);
            }
            else
            {
                RefreshViewModels(toRefresh, 0, true, false, null);
            }
        }

        private static List<KeyValuePair<ViewModel, QueryRequest>> RefreshRequests(IEnumerable<ViewModel> viewModels, int depth, bool withLoadedChildren)
        {
            var pairs = new List<KeyValuePair<ViewModel, QueryRequest>>();
            // Duplicates are removed, so a view model passed twice is queried once.
            foreach (var viewModel in viewModels.Where(vm => vm != null).Distinct())
            {
                // A view model may name another view model as the refresh target; the result is
                // then copied into that target, and a false return or null request skips it.
                if (viewModel.GetRefreshQueryRequest(depth, withLoadedChildren, out QueryRequest request, out ViewModel target) && request != null)
                    pairs.Add(new KeyValuePair<ViewModel, QueryRequest>(target ?? viewModel, request));
            }
            return pairs;
        }

        private void RefreshViewModels(IEnumerable<ViewModel> viewModels, int depth, bool withLoadedChildren, bool executeAsync, ConversationData conversationData, bool refreshViews = false)
        {
            var pairs = RefreshRequests(viewModels, depth, withLoadedChildren);
            // With no valid request the server is not called at all.
            if (pairs.Count == 0)
                return;
            Execute(executeAsync, () => QueryAndCopy(pairs, conversationData, refreshViews));
        }

        private void QueryAndCopy(List<KeyValuePair<ViewModel, QueryRequest>> pairs, ConversationData conversationData, bool refreshViews = false)
        {
            var results = QueryViewDatas(pairs.Select(p => p.Value), conversationData, refreshViews);
            // Result i belongs to pair i, and the loop stops at the shorter list, so missing
            // results leave their view models unchanged.
            for (int i = 0; i < results.Count && i < pairs.Count; i++)
            {
                var viewData = results[i]?.ResultViewData;
                if (viewData != null && pairs[i].Key.IsViewDataToMergeOnRefresh(viewData))
                    pairs[i].Key.InternalCopyFromViewData(viewData);
            }
        }

        /// <summary>
        /// Works off the refresh queue: up to ViewModelsToRefreshAtOnce view models per server call.
        /// </summary>
        private void RefreshLoop()
        {
            while (true)
            {
                _refreshQueue.WaitOne();
                // Math.Max guarantees at least one item per call, so a setting of 0 or less still
                // makes progress, one view model per call.
                var items = _refreshQueue.Dequeue(Math.Max(1, ViewModelsToRefreshAtOnce));
                var viewModels = items.Select(i => i.ViewModel).ToList();
                // The taken view models are marked in progress before querying, so
                // IsAsyncRefreshInProgress stays true for them while their request runs.
                lock (_refreshingViewModels)
                    _refreshingViewModels.UnionWith(viewModels);
                try
                {
                    var pairs = new List<KeyValuePair<ViewModel, QueryRequest>>();
                    foreach (var item in items)
                        pairs.AddRange(RefreshRequests(new[] { item.ViewModel }, item.Depth, true));
                    if (pairs.Count > 0)
                        Run(() => QueryAndCopy(pairs, null));
                }
                catch (Exception ex)
                {
                    // Catching here keeps the loop, and with it the thread, alive after a failed
                    // refresh.
                    AddErrorToErrorProvider(ex);
                }
                finally
                {
                    // The in-progress marks are cleared in finally, so a failed refresh does not
                    // leave view models reported as refreshing.
                    lock (_refreshingViewModels)
                        _refreshingViewModels.ExceptWith(viewModels);
                }
            }
        }

        #endregion
    }
}
