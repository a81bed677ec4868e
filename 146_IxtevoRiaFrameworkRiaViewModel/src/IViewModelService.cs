/*
 * Declares the service through which view models reach the backing service set by SetRiaService.
 * It holds the UI helper services, opens and ends conversations, and queries, initialises,
 * inserts, updates, deletes and refreshes view models. Most data methods take the ConversationData
 * that StartConversation returns, and many also take an executeAsync flag. Each helper service is
 * read through a getter-only property and supplied through a matching Set method. Because the
 * interface extends INotifyPropertyChanged, bindings can listen for changes through
 * PropertyChanged.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public interface IViewModelService : INotifyPropertyChanged
    {
        IViewService ViewService { get; }
        IDragDropService DragDropService { get; }
        ICursorService CursorService { get; }
        IScrollService ScrollService { get; }
        ILocalizationManager LocalizationManager { get; }
        int ViewModelsToRefreshAtOnce { get; set; }
        SessionInfo SessionInfo { get; }
        ConnectedApplicationClientInfo ConnectedApplicationClientInfo { get; }

        /// <summary>
        /// The default of true for startAsyncRefreshThread is taken from this declaration at every
        /// call made through the interface type, so leaving the argument out passes true whatever
        /// default an implementing class declares.
        /// </summary>
        void SetRiaService(IRiaService riaService, bool startAsyncRefreshThread = true);
        void SetViewService(IViewService viewService);
        void SetDragDropService(IDragDropService dragDropService);
        void SetCursorService(ICursorService cursorService);
        void SetScrollService(IScrollService scrollService);
        void SetLocalizationManager(ILocalizationManager localizationManagerInstance);
        void SetSessionInfo(SessionInfo sessionInfo);
        void SetConnectedApplicationClientInfo(ConnectedApplicationClientInfo connectedApplicationClientInfo);

        bool IsBusy { get; }
        bool UseAutomaticAsyncRefresh { get; set; }
        /// <summary>
        /// ExecuteAsyncByDefault can be set, but none of the executeAsync parameters below has a
        /// default, so callers still pass that flag explicitly.
        /// </summary>
        bool ExecuteAsyncByDefault { get; set; }

        bool IsServiceAvailable();
        bool IsRiaServiceConnected();
        /// <summary>
        /// The ConversationData returned here is the handle the data methods take. A conversation
        /// ends when that same object is passed to CommitConversation or RollbackConversation, and
        /// CheckConversationState reads its state.
        /// </summary>
        ConversationData StartConversation(ConversationMode conversationMode);
        void CommitConversation(ConversationData conversationData);
        void RollbackConversation(ConversationData conversationData);
        /// <summary>
        /// C# requires an implementation to assign the out parameter before a normal return, so
        /// callers always receive a value for riaConversationException, which may be null.
        /// </summary>
        RiaConversationState CheckConversationState(ConversationData conversationData, out Exception riaConversationException);
        /// <summary>
        /// The generic overloads need a ViewModel subtype with a public parameterless constructor,
        /// so an implementation can create the result itself. The overload that takes a Type covers
        /// types known only at run time and returns the base ViewModel.
        /// </summary>
        ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new();
        ViewModelType QueryViewModel<ViewModelType>(EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new();
        /// <summary>
        /// Unlike the view model queries, this returns ViewData and takes no ConversationData.
        /// </summary>
        TViewDataType QueryViewData<TViewDataType>(EntityId viewDataEntityId, int depth, IEnumerable<Filter> filter) where TViewDataType : ViewData, new();
        /// <summary>
        /// The void overloads fill an existing view model instead of returning a new one; the
        /// second of them adds an explicit executeAsync flag.
        /// </summary>
        void QueryViewModel(ViewModel viewModel, int depth, ConversationData conversationData);
        ViewModel QueryViewModel(Type viewModelType, EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData);
        void QueryViewModel(ViewModel viewModel, int depth, bool executeAsync, ConversationData conversationData);
        IEnumerable<ViewModel> QueryViewModels(IEnumerable<ViewModelRequest> viewModelRequests, ConversationData conversationData);
        /// <summary>
        /// Addresses a service operation by string ids; the flag decides whether the resulting view
        /// model is registered in the view model factory.
        /// </summary>
        ViewModel QueryViewModel(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, bool registerViewModelInViewModelFactory);
        /// <summary>
        /// TViewData lacks the new() constraint of the QueryViewData above, so an implementation
        /// cannot build it with new TViewData().
        /// </summary>
        TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter) where TViewData : ViewData;
        /// <summary>
        /// The InitViewModel overloads differ in how the owner is given: an owner view model, an
        /// owner view model with an owner entity id, an entity id alone, or an existing instance to
        /// initialise in place.
        /// </summary>
        ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new();
        ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new();
        ViewModelType InitViewModel<ViewModelType>(EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new();
        void InitViewModel(ViewModel viewModelToInit, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData);
        /// <summary>
        /// Batch forms such as this one, QueryViewModels and InsertViewModelsAndQueryResult take
        /// request objects and return one sequence for the whole batch.
        /// </summary>
        IEnumerable<ViewModel> InitViewModels(IEnumerable<ViewModelInitRequest> viewModelInitRequests, ConversationData conversationData);
        void UpdateViewModel(ViewModel viewModelToUpdate, bool executeAsync, ConversationData conversationData);
        /// <summary>
        /// Returns a view model, while UpdateViewModel returns nothing; UpdateAndQueryViewModels
        /// takes one list of models to write and another of models to re-read.
        /// </summary>
        ViewModel UpdateViewModelAndQueryResult(ViewModel contextViewModel, ViewModel viewModelToUpdate, bool executeAsync, ConversationData conversationData);
        void UpdateAndQueryViewModels(IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync, ConversationData conversationData);
        void InsertViewModel(ViewModel viewModelToInsert, bool executeAsync, ConversationData conversationData);
        /// <summary>
        /// ownerCollectionPropertyName is a plain string, so the compiler does not track a rename
        /// of that property; passing nameof keeps the two in step.
        /// </summary>
        TNewViewModelType InsertViewModelAndQueryResult<TNewViewModelType>(ViewModel context, ViewModel viewModelToInsert, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, ConversationData conversationData) where TNewViewModelType : ViewModel, new();
		ViewModel InsertViewModelAndQueryResult(ViewModel context, ViewModel viewModelToInsert, Type resultViewModelType, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, ConversationData conversationData);
        ViewModel InsertViewModelAndQueryResult(ViewModelInsertRequest viewModelInsertRequest, bool executeAsync, ConversationData conversationData);
        IEnumerable<ViewModel> InsertViewModelsAndQueryResult(IEnumerable<ViewModelInsertRequest> viewModelInsertRequests, bool executeAsync, ConversationData conversationData);
        void DeleteViewModel(ViewModel viewModelToDelete, bool executeAsync, ConversationData conversationData);
        void DeleteViewModels(IEnumerable<ViewModel> viewModelsToDelete, bool executeAsync, ConversationData conversationData);
        void DeleteEntity(EntityId entityToDelete, bool executeAsync, ConversationData conversationData);
        void DeleteEntities(IEnumerable<EntityId> entitiesToDelete, bool executeAsync, ConversationData conversationData);

        /// <summary>
        /// The ExecuteOperation overloads vary along three axes: one input view model or a
        /// sequence, an optional devianceContextEntity, and an optional
        /// registerResultInViewModelFactory flag. The non-generic forms return a ViewModel and take
        /// resultViewModels and executeAsync; the generic forms return ViewData and take neither.
        /// </summary>
        ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, ViewModel inputViewModel, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData);
        ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData);
        ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData);
        ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, ViewModel inputViewModel, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData);
        ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData);
        ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData);
        TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel context, ViewModel inputViewModel, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData;
        TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData;
        TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, ViewModel inputViewModel, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData;
        TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData;
        /// <summary>
        /// BeginExecuteOperation returns nothing and takes no filter, result list or executeAsync
        /// flag.
        /// </summary>
        void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, ViewModel inputViewModel, ConversationData conversationData);
        void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, ConversationData conversationData);
        /// <summary>
        /// Log-on and log-off take no ConversationData; ReAuthenticate takes a SessionInfo, the
        /// same type SetSessionInfo stores.
        /// </summary>
        ViewModel ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewModel inputData, IEnumerable<Filter> filter, bool executeAsync);
        void ReAuthenticate(SessionInfo sessionInfo);
        void ExecuteLogOffClientOperation(string modelServiceId, string operationId);

        /// <summary>
        /// None of the refresh members takes ConversationData; IsAsyncRefreshInProgress asks about
        /// a single view model.
        /// </summary>
        void RefreshViewModel(ViewModel viewModel, int depth, bool executeAsync);
        /// <summary>
        /// Like startAsyncRefreshThread, useCache defaults to true at calls made through this
        /// interface.
        /// </summary>
        void RefreshViewModelsWithAllLoadedChildren(IEnumerable<ViewModel> viewModels, bool executeAsync, bool useCache = true);
        void RemoveViewModel(ViewModel viewModel);
        void LoadChildViewModels(ViewModel viewModel, int childrenDepth, bool executeAsync);
        void LoadChildViewModelsAndRefresh(ViewModel viewModel, int childrenDepth, bool executeAsync);
        bool IsAsyncRefreshInProgress(ViewModel viewModel);

        /// <summary>
        /// Large data moves either whole through a Stream, with a long return value, or chunk by
        /// chunk as byte arrays tagged with a ChunkSequenceKind; the chunk form of GetLargeData
        /// returns that kind through its out parameter.
        /// </summary>
        long PutLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, Stream streamToRead);
        void PutLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chuckToRead, ChunkSequenceKind chunkSequenceKind);
        long GetLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, Stream streamToWrite);
        byte[] GetLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind);

        /// <summary>
        /// As a params array it accepts any number of view models; calling it with none passes an
        /// empty array.
        /// </summary>
        void AddViewModelsToElementAccessHistory(TypeOfElementAccess typeOfElementAccess, params ViewModel[] viewModels);

        /// <summary>
        /// forceOpeningAssessmentOutput defaults to false at calls made through this interface.
        /// </summary>
        void HandleQualityAssementInfos(IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos, bool forceOpeningAssessmentOutput = false);
    }
}
