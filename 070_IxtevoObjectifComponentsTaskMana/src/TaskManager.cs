using System.Collections.Concurrent;
using System.Threading;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using RiaServiceInterface = Ixtevo.RiaFramework.RiaServiceInterface;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    /// <summary>
    /// Thread affine wrapper class implementing <see cref="RiaViewModelService"/>
    /// References a thread affine <see cref="RiaViewModelService"/> for each thread that uses the same <see cref="TaskManagerViewModelService"/>
    ///</summary>
    public class TaskManagerViewModelService : RiaViewModelService
    {
        /// <summary>
        /// Looks up or creates the instance owned by the calling thread. Only the calling thread
        /// ever reads or adds under its own key, so two threads never contend for the same entry,
        /// and TryAdd cannot meet an existing key here.
        /// </summary>
        private static RiaViewModelService InstanceForThread
        {
            get
            {
                // Every member below reads this property twice, once for the check and once for
                // the call. The first read on a fresh thread creates and initialises the instance,
                // so the second read only looks it up.
                RiaViewModelService instanceForCurrentThread;
                if (!_instanceByThread.TryGetValue(Thread.CurrentThread, out instanceForCurrentThread))
                {
                    // The new instance starts with no session info, services or settings. Whatever
                    // was set on another thread's instance does not carry over.
                    instanceForCurrentThread = new RiaViewModelService();
                    // The instance is registered before Init runs. If Init throws, the entry stays
                    // in the map, and later calls on this thread get this instance back without
                    // Init being run again.
                    _instanceByThread.TryAdd(Thread.CurrentThread,instanceForCurrentThread);
                    instanceForCurrentThread.Init();
                }
                return instanceForCurrentThread;
            }
        }

        /// <summary>
        /// Static, so one map is shared by every TaskManagerViewModelService object in the process.
        /// Two wrapper objects used on the same thread reach the same inner instance. The Thread
        /// object is the key, so an entry and its instance stay referenced until Clear runs on that
        /// thread.
        /// </summary>
        private static readonly ConcurrentDictionary<Thread, RiaViewModelService> _instanceByThread = new ConcurrentDictionary<Thread, RiaViewModelService>();
    
        /// <summary>
        /// Drops only the calling thread's instance; another thread's entry cannot be removed from
        /// here. Nothing is called on the removed instance. The next member used on this thread
        /// creates and initialises a fresh one, which has to be given its session info again.
        /// </summary>
        public void Clear()
        {
            // The removed instance is discarded. If there is no entry for this thread, the call
            // does nothing.
            _instanceByThread.TryRemove(Thread.CurrentThread, out RiaViewModelService dummy);
        }

        #region RiaViewModelService

        /// <summary>
        /// Method to set source information (client id, client instance id, user name). This method must be executed before any service call! Otherwise the service call
        /// fails with a RiaServiceException.
        /// The method overrides the RiaSourceInfo of the host assembly with the content of the specified session info.
        /// </summary>
        /// <param name="sessionInfo">Specifies the new session information which was typically sent from the server to the client.</param>
        public override void SetSessionInfo(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.SetSessionInfo(sessionInfo);
        }

        /// <summary>
        /// Sets connected <see cref="RiaViewData.ConnectedApplicationClientInfo"/>.
        /// </summary>
        /// <param name="connectedApplicationClientInfo">Connected <see cref="RiaViewData.ConnectedApplicationClientInfo"/></param>
        public override void SetConnectedApplicationClientInfo(RiaViewData.ConnectedApplicationClientInfo connectedApplicationClientInfo)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.SetConnectedApplicationClientInfo(connectedApplicationClientInfo);
        }

        /// <summary>
        /// Provides source info for the current service host (including possibly set user names etc.).
        /// If <see cref="SetSessionInfo"/> has been called, the source user name from sessionInfo is returned.
        /// </summary>
        public override RiaViewData.SessionInfo SessionInfo
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.SessionInfo;
            }
        }

        /// <summary>
        /// Conversation data is handled by the calling thread's instance. A conversation begun here
        /// should be committed, rolled back or checked on the same thread, because another thread
        /// routes to a different instance.
        /// </summary>
        public override void BeginExecuteOperation(
            string modelServiceId,
            string operationId,
            ViewModel contextViewModel,
            System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
            RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.BeginExecuteOperation(modelServiceId, operationId, contextViewModel, inputViewModels, conversationData);
        }

        public override void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, ViewModel inputViewModel, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.BeginExecuteOperation(modelServiceId, operationId, contextViewModel, inputViewModel, conversationData);
        }

        /// <summary>
        /// The state is read from the calling thread's instance, so it answers for conversations
        /// that run through this thread.
        /// </summary>
        public override RiaServiceInterface.RiaConversationState CheckConversationState(RiaViewData.RiaConversation.ConversationData conversationData, out System.Exception riaConversationException)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.CheckConversationState(conversationData, out riaConversationException);
        }

        /// <summary>
        /// Commits the open conversation with the RIA service.
        /// </summary>
        public override void CommitConversation(RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.CommitConversation(conversationData);
        }

        public override void DeleteEntities(System.Collections.Generic.IEnumerable<RiaViewData.EntityId> entitiesToDelete, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.DeleteEntities(entitiesToDelete, executeAsync, conversationData);
        }

        public override void DeleteEntity(RiaViewData.EntityId entityToDelete, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.DeleteEntity(entityToDelete, executeAsync, conversationData);
        }

        public override void DeleteRelatedViewModels(RiaViewData.ViewData viewData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.DeleteRelatedViewModels(viewData);
        }

        public override void DeleteRelatedViewModels(ViewModel viewModel)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.DeleteRelatedViewModels(viewModel);
        }

        public override void DeleteViewModel(ViewModel viewModelToDelete, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.DeleteViewModel(viewModelToDelete, executeAsync, conversationData);
        }

        public override void DeleteViewModels(System.Collections.Generic.IEnumerable<ViewModel> viewModelsToDelete, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.DeleteViewModels(viewModelsToDelete, executeAsync, conversationData);
        }

        /// <summary>
        /// This service is used by ui components (e.g. ObjecTiF Workbench) to ensure a proper handling of drag and drop operations.
        /// </summary>
        public override IDragDropService DragDropService
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.DragDropService;
            }
        }

        /// <summary>
        /// Determines if new conversations always use the async execution model
        /// </summary>
        public override bool ExecuteAsyncByDefault
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.ExecuteAsyncByDefault;
            }
            set
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                InstanceForThread.ExecuteAsyncByDefault = value;
            }
        }

        public override void ExecuteLogOffClientOperation(string modelServiceId, string operationId)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.ExecuteLogOffClientOperation(modelServiceId, operationId);
        }

        public override ViewModel ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewModel inputViewModel, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter, bool executeAsync)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteLogOnClientOperation(modelServiceId, operationId, inputViewModel, filter, executeAsync);
        }

        /// <summary>
        /// Executes a service operation and does not return Cancelled 
        /// </summary>
        /// <param name="devianceContextEntity">The context of the exception to throw on error, if null contextViewModel is used</param>
        /// <param name="resultViewModels" >The result view models are typically passed by the UI to provide a consolidated resultViewModels</param >
        public override ViewModel ExecuteOperation(
                        string modelServiceId,
                        string operationId,
                        ViewModel contextViewModel,
                        RiaViewData.EntityId devianceContextEntity,
                        System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, resultViewModels, executeAsync, conversationData);
        }

        /// <summary>
        /// Every ExecuteOperation overload forwards its arguments unchanged to the same overload on
        /// the calling thread's instance.
        /// </summary>
        public override ViewModel ExecuteOperation(
                        string modelServiceId,
                        string operationId,
                        ViewModel contextViewModel,
                        RiaViewData.EntityId devianceContextEntity,
                        System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        bool registerResultInViewModelFactory,
                        RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData);
        }

        /// <summary>
        /// Executes a service operation and does not return Cancelled 
        /// </summary>
        /// <param name="devianceContextEntity">The context of the exception to throw on error, if null contextViewModel is used</param>
        /// <param name="resultViewModels" >The result view models are typically passed by the UI to provide a consolidated resultViewModels</param >
        /// <param name="checkAndSetBusyFlag"><see langword="true" /> to check and set the <see cref="RiaViewModelService.IsBusy"/> flag, otherwise, <see langword="false" />.</param>
        public override ViewModel ExecuteOperation(
                        string modelServiceId,
                        string operationId,
                        ViewModel contextViewModel,
                        RiaViewData.EntityId devianceContextEntity,
                        System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        bool registerResultInViewModelFactory,
                        RiaViewData.RiaConversation.ConversationData conversationData,
                        bool checkAndSetBusyFlag)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData, checkAndSetBusyFlag);
        }

        public override ViewModel ExecuteOperation(
                        string modelServiceId,
                        string operationId,
                        ViewModel contextViewModel,
                        RiaViewData.EntityId devianceContextEntity,
                        ViewModel inputViewModel,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModel, filter, resultViewModels, executeAsync, conversationData);
        }
        
        /// <summary>
        /// Executes a service operation and does not return Cancelled
        /// </summary>
        /// <param name="resultViewModels" >The result view models are typically passed by the UI to provide a consolidated resultViewModels</param >
        public override ViewModel ExecuteOperation(string modelServiceId,
                        string operationId,
                        ViewModel context,
                        System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, context, inputViewModels, filter, resultViewModels, executeAsync, conversationData);
        }

        public override ViewModel ExecuteOperation(string modelServiceId,
                        string operationId,
                        ViewModel context,
                        System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync, bool registerResultInViewModelFactory,
                        RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, context, inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData);
        }

        /// <summary>
        /// Executes a service operation and returns Cancelled if executed asynchronously and operation returns IsCancelled=true
        /// </summary>
        /// <param name="resultViewModels" >The result view models are typically passed by the UI to provide a consolidated resultViewModels</param >
        /// <param name="checkAndSetBusyFlag"><see langword="true" /> to check and set the <see cref="RiaViewModelService.IsBusy"/> flag, otherwise, <see langword="false" />.</param>
        public override ViewModel ExecuteOperation(string modelServiceId,
                        string operationId,
                        ViewModel contextViewModel,
                        RiaViewData.ViewDataId contextViewDataId,
                        System.Collections.Generic.IEnumerable<ViewModel> inputViewModels,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        bool registerResultInViewModelFactory,
                        RiaViewData.RiaConversation.ConversationData conversationData,
                        bool checkAndSetBusyFlag)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, contextViewModel, contextViewDataId, inputViewModels, filter, resultViewModels, executeAsync, registerResultInViewModelFactory, conversationData, checkAndSetBusyFlag);
        }
        public override ViewModel ExecuteOperation(string modelServiceId,
                        string operationId,
                        ViewModel context,
                        ViewModel inputViewModel,
                        System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
                        System.Collections.Generic.IEnumerable<ViewModel> resultViewModels,
                        bool executeAsync,
                        RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.ExecuteOperation(modelServiceId, operationId, context, inputViewModel, filter, resultViewModels, executeAsync, conversationData);
        }

        /// <summary>
        /// For processing Large Data requests. Stream of the streamIdentificator is downloaded.
        /// </summary>
        /// <param name="streamIdentificator">The streamIdentificator represents the Large Data request totally.</param>
        /// <param name="streamToWrite">The stream could be a temporary file which is zipped asynchronously.</param>
        public override long GetLargeData(RiaViewData.RiaConversation.ConversationData conversationData, RiaServiceInterface.StreamIdentificator streamIdentificator, System.IO.Stream streamToWrite)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.GetLargeData(conversationData, streamIdentificator, streamToWrite);
        }

        /// <summary>
        /// Gets large data, that could be transported in a single message to the service.
        /// If more data are available the chunkSequenceKind is not Single.
        /// If service data are completely transported the chunkSequenceKind is EOS (End of Same).
        /// Additional chunk requests return chunkSequenceKind EOT (End of Transport).
        /// </summary>
        /// <param name="streamIdentificator">The stream identificator, which references to a:  
        /// <list type="bullet">
        /// <item>
        /// <see cref="RiaServiceInterface.StreamId"/> in case of data transport from
        /// client to service; a client likes to transport data to the service.
        /// </item>
        /// <item>
        /// <see cref="RiaServiceInterface.StreamKey"/> in case of data transport from
        /// service to client; a client likes to get data from the service.
        /// </item>
        /// </list>
        /// </param>
        /// <param name="chunkSequenceKind">Returns the chunk sequence kind, which answers if more data exists (Single or EOS)
        /// or if no more data exists (EOT).</param>
        public override byte[] GetLargeData(RiaViewData.RiaConversation.ConversationData conversationData, 
            RiaServiceInterface.StreamIdentificator streamIdentificator, 
            out RiaServiceInterface.ChunkSequenceKind chunkSequenceKind)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.GetLargeData(conversationData, streamIdentificator, out chunkSequenceKind);
        }

        /// <summary>
        /// Queries a view model, that requires an explicit initialization with InitViewModel.
        /// Initializes or refreshes the root and all of its partitly non loaded children.
        /// </summary>
        /// <param name="viewModelToInit">Root view model to init.</param>
        public override void InitViewModel(ViewModel viewModelToInit, RiaViewData.EntityId ownerEntityId, int depth, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.InitViewModel(viewModelToInit, ownerEntityId, depth, filter, conversationData);
        }
        
        /// <summary>
        /// Queries a view model with an explicit generic type.
        /// </summary>
        /// <typeparam name="ViewModelType">Explicit the type of view model to query.</typeparam>
        /// <param name="ownerViewModel">The owner view model (context), for which the desired view model is expected.</param>
        public override ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel,
            RiaViewData.EntityId ownerEntityId, int depth,
            System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
            RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InitViewModel<ViewModelType>(ownerViewModel, ownerEntityId, depth, filter, conversationData);
        }

        /// <summary>
        /// Initializes a owner view model with respect to the navigation path defined by the owner. 
        /// The owner corresponds to an owner collection property within <see cref="ViewModel.CollectionChildren"/>.
        /// This method typically initializes  or refreshes the partially not loaded children of the owner, not its parents
        /// and its siblings.
        /// </summary>
        /// <typeparam name="ViewModelType">Explicit the type of view model to query.</typeparam>
        /// <param name="ownerViewModel">The owner view model.</param>
        public override ViewModelType InitViewModel<ViewModelType>(
            ViewModel ownerViewModel,
            int depth,
            System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter,
            RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InitViewModel<ViewModelType>(ownerViewModel, depth, filter, conversationData);
        }

        /// <summary>
        ///  Multiple initialization requests are sent to the service in one roundtrip 
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ViewModel> InitViewModels(System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModelInitRequest> viewModelInitRequests, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InitViewModels(viewModelInitRequests, conversationData);
        
        }

        /// <summary>
        /// Inserts a view model within an existing conversation. Note: Depending on the type of conversation the caller has to commit later.
        /// </summary>
        public override void InsertViewModel(Ixtevo.RiaFramework.RiaViewModel.ViewModel viewModelToInsert, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.InsertViewModel(viewModelToInsert, executeAsync, conversationData);
        }

        /// <summary>
        /// Inserts a view model within an existing conversation and returns the view model that results from the queried owner collection property.
        /// The context together with resultViewModelType and ownerCollectionPropertyName uniquely identifies a the query.
        /// If the context already has loaded the desired owner collection property, then the query result is resolved locally without roundtrip to the service.
        /// Note: Depending on the type of conversation the caller has to commit later.
        /// </summary>
        /// <param name="viewModelToInsert">The viewModelToInsert is the view model to insert and has to own (directly or indirectly) the new entity.</param>
        /// <param name="resultDepth">The resultDepth specifies the depth within the resulting view model.</param>
        public override ViewModel InsertViewModelAndQueryResult(ViewModel context, ViewModel viewModelToInsert, System.Type resultViewModelType, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InsertViewModelAndQueryResult(context, viewModelToInsert, resultViewModelType, ownerCollectionPropertyName, resultDepth, executeAsync, conversationData);
        }

        /// <summary>
        /// Inserts a view model within an existing conversation and returns the view model that results from the queried owner collection property.
        /// The context together with resultViewModelType and ownerCollectionPropertyName uniquely identifies a the query.
        /// If the context already has loaded the desired owner collection property, then the query result is resolved locally without roundtrip to the service.
        /// Note: Depending on the type of conversation the caller has to commit later.
        /// </summary>
        /// <param name="viewModelToInsert">The viewModelToInsert is the view model to insert and has to own (directly or indirectly) the new entity.</param>
        /// <param name="resultDepth">The resultDepth specifies the depth within the resulting view model.</param>
        public override TNewViewModelType InsertViewModelAndQueryResult<TNewViewModelType>(ViewModel context, ViewModel viewModelToInsert, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InsertViewModelAndQueryResult<TNewViewModelType>(context, viewModelToInsert,  ownerCollectionPropertyName, resultDepth, executeAsync, conversationData);
        }

        public override ViewModel InsertViewModelAndQueryResult(ViewModelInsertRequest viewModelInsertRequest, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InsertViewModelAndQueryResult(viewModelInsertRequest, executeAsync, conversationData);
        }

        public override System.Collections.Generic.IEnumerable<ViewModel> InsertViewModelsAndQueryResult(System.Collections.Generic.IEnumerable<ViewModelInsertRequest> viewModelInsertRequests, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.InsertViewModelsAndQueryResult(viewModelInsertRequests, executeAsync, conversationData);
        }

        /// <summary>
        /// Retrieves the asynchronous refresh status in order to check if the view model wasn't refreshed yet with the latest service data.
        /// Returns true, if the specified view model wasn't refreshed with the latest service data, otherwise, false.
        /// </summary>
        /// <param name="viewModel">The view model to check the asynchronous refresh status.</param>
        /// <returns>
        /// <see langword="true"/> if a refresh was scheduled because the service detected changes on the server for this view model instance,
        /// otherwise <see langword="false"/>.
        /// </returns>
        public override bool IsAsyncRefreshInProgress(ViewModel viewModel)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.IsAsyncRefreshInProgress(viewModel);
        }

        /// <summary>
        /// Reports only whether the calling thread's instance is busy. Another worker can be busy
        /// at the same time.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.IsBusy;
            }
        }

        /// <summary>
        /// Asked of the calling thread's instance, which is created and initialised by this call if
        /// the thread had none.
        /// </summary>
        public override bool IsServiceAvailable()
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.IsServiceAvailable();
        }

        public override bool IsRiaServiceConnected()
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.IsRiaServiceConnected();
        }

        public override void LoadChildViewModels(ViewModel viewModel, int childrenDepth, bool executeAsync)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.LoadChildViewModels(viewModel, childrenDepth, executeAsync);
        }

        public override void LoadChildViewModelsAndRefresh(ViewModel viewModel, int childrenDepth, bool executeAsync)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.LoadChildViewModelsAndRefresh(viewModel, childrenDepth, executeAsync);
        }

        /// <summary>
        /// For processing Large Data requests. Stream of the streamIdentificator is uploaded.
        /// </summary>
        /// <param name="streamIdentificator">The streamIdentificator represents the Large Data request totally.</param>
        /// <param name="streamToRead">The stream could be a temporary file which is unzipped asynchronously.</param>
        public override long PutLargeData(RiaViewData.RiaConversation.ConversationData conversationData, RiaServiceInterface.StreamIdentificator streamIdentificator, System.IO.Stream streamToRead)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.PutLargeData(conversationData, streamIdentificator, streamToRead);
        }

        /// <summary>
        /// Chunks of one upload have to come from the same thread, up to the chunk marked as the
        /// last.
        /// </summary>
        public override void PutLargeData(RiaViewData.RiaConversation.ConversationData conversationData,
            RiaServiceInterface.StreamIdentificator streamIdentificator, byte[] chuckToRead,
            RiaServiceInterface.ChunkSequenceKind chunkSequenceKind)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.PutLargeData(conversationData, streamIdentificator, chuckToRead, chunkSequenceKind);
        }

        public override ViewModel QueryViewModel(System.Type viewModelType, RiaViewData.EntityId viewModelEntityId, int depth, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.QueryViewModel(viewModelType, viewModelEntityId, depth, filter, conversationData);
        }

        public override void QueryViewModel(ViewModel viewModel, int depth, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.QueryViewModel(viewModel, depth, conversationData);
        }

        public override void QueryViewModel(ViewModel viewModel, int depth, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.QueryViewModel(viewModel, depth, executeAsync, conversationData);
        }

        public override ViewModel QueryViewModel(string modelServiceId, string operationId, ViewModel context, System.Collections.Generic.IEnumerable<ViewModel> inputViewModels, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter, bool registerViewModelInViewModelFactory)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.QueryViewModel(modelServiceId, operationId, context, inputViewModels, filter, registerViewModelInViewModelFactory);
        }

        public override ViewModelType QueryViewModel<ViewModelType>(RiaViewData.EntityId viewModelEntityId, int depth, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.QueryViewModel<ViewModelType>(viewModelEntityId, depth, filter, conversationData);
        }

        public override ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, int depth, System.Collections.Generic.IEnumerable<RiaFilter.Filter> filter, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.QueryViewModel<ViewModelType>(contextViewModel, depth, filter, conversationData);
        }

        public override System.Collections.Generic.IEnumerable<ViewModel> QueryViewModels(System.Collections.Generic.IEnumerable<ViewModelRequest> viewModelRequests, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.QueryViewModels(viewModelRequests, conversationData);
        }

        /// <summary>
        /// Re-authenticates only the calling thread's instance. Other workers keep their own
        /// session.
        /// </summary>
        public override void ReAuthenticate(Ixtevo.RiaFramework.RiaViewData.SessionInfo sessionInfo)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.ReAuthenticate(sessionInfo);
        }

        public override void RefreshViewModel(ViewModel viewModel, int depth, bool executeAsync)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.RefreshViewModel(viewModel, depth, executeAsync);
        }

        public override void RefreshViewModelsWithAllLoadedChildren(System.Collections.Generic.IEnumerable<ViewModel> viewModels, bool executeAsync, bool useCache = true)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.RefreshViewModelsWithAllLoadedChildren(viewModels, executeAsync, useCache);
        }

        /// <summary>
        /// Rolls back through the calling thread's instance, which should be the one that started
        /// the conversation.
        /// </summary>
        public override void RollbackConversation(RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.RollbackConversation(conversationData);
        }

        /// <summary>
        /// This service is used by ui components to ensure a proper handling of scrolling operations, if a custom <see cref="RiaFramework.RiaFilter.FilterProcessor"/> is used.
        /// </summary>
        public override IScrollService ScrollService
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.ScrollService;
            }
        }

        /// <summary>
        /// This service is used by ui components (e.g. ObjecTiF Workbench) to ensure a proper handling of drag and drop operations.
        /// </summary>
        /// <param name="dragDropService">Specified custom implementation for <see cref="IDragDropService"/>.</param>
        public override void SetDragDropService(IDragDropService dragDropService)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.SetDragDropService(dragDropService);
        }

        /// <summary>
        /// The inner instance is always given false for startAsyncRefreshThread, whatever the
        /// caller passes. The service is set on the calling thread's instance only.
        /// </summary>
        public override void SetRiaService(RiaServiceInterface.IRiaService riaService, bool startAsyncRefreshThread = false)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.SetRiaService(riaService, false);
        }

        /// <summary>
        /// This service is used by ui components to ensure a proper handling of scrolling operations.
        /// </summary>
        /// <param name="scrollService">Specified custom implementation for the <see cref="IScrollService"/>.</param>
        public override void SetScrollService(IScrollService scrollService)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.SetScrollService(scrollService);
        }

        /// <summary>
        /// Starts a new conversation with the RIA service.
        /// </summary>
        public override RiaViewData.RiaConversation.ConversationData StartConversation(RiaViewData.RiaConversation.ConversationMode conversationMode)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.StartConversation(conversationMode);
        }

        public override void UpdateAndQueryViewModels(System.Collections.Generic.IEnumerable<ViewModel> viewModelsToUpdate, System.Collections.Generic.IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.UpdateAndQueryViewModels(viewModelsToUpdate, viewModelsToRefresh, executeAsync, conversationData);
        }

        public override void UpdateViewModel(ViewModel viewModelToUpdate, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            InstanceForThread.UpdateViewModel(viewModelToUpdate, executeAsync, conversationData);
        }

        public override ViewModel UpdateViewModelAndQueryResult(ViewModel contextViewModel, ViewModel viewModelToUpdate, bool executeAsync, RiaViewData.RiaConversation.ConversationData conversationData)
        {
            if (InstanceForThread == null)
            {
                throw new System.NullReferenceException("InstanceForThread not set.");
            }
            return InstanceForThread.UpdateViewModelAndQueryResult(contextViewModel, viewModelToUpdate, executeAsync, conversationData);
        }

        /// <summary>
        /// A per-thread setting stored on the calling thread's instance.
        /// </summary>
        public override bool UseAutomaticAsyncRefresh
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.UseAutomaticAsyncRefresh;
            }
            set
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                InstanceForThread.UseAutomaticAsyncRefresh = value;
            }
        }

        /// <summary>
        /// A per-thread value. Each worker's instance keeps its own count.
        /// </summary>
        public override int ViewModelsToRefreshAtOnce
        {
            get
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                return InstanceForThread.ViewModelsToRefreshAtOnce;
            }
            set
            {
                if (InstanceForThread == null)
                {
                    throw new System.NullReferenceException("InstanceForThread not set.");
                }
                InstanceForThread.ViewModelsToRefreshAtOnce = value;
            }
        }

        #endregion RiaViewModelService  

    }
}
