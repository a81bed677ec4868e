/*
 * Implements the view-model service contract with almost no behaviour. A few setters store a view
 * service, a cursor service, session info and connected client info in instance state, and
 * matching getters hand these back; IsAsyncRefreshInProgress answers false, and the remaining
 * members throw NotSupportedException as soon as they are reached. The link to the view layer runs
 * through SetViewService, which substitutes a RiaViewServiceDummy when given null, so code that
 * later reads ViewService and dispatches through it gets inline, same-thread execution. No setter
 * depends on another, so they can be called in any order, but each getter returns null until its
 * matching setter has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService
{
	/// <summary>
	/// Because the unsupported members throw instead of returning defaults, a caller that reaches
	/// querying, updating, conversation or large-data members fails at the call site with
	/// NotSupportedException rather than carrying on with empty results.
	/// </summary>
	public class RiaViewModelServiceDummy : IViewModelService, INotifyPropertyChanged
	{
		/// <summary>
		/// Holds whatever SetSessionInfo last received, null included; nothing else in the class
		/// writes it, so the SessionInfo getter reports null until that setter runs.
		/// </summary>
		private SessionInfo sessionInfo;

		/// <summary>
		/// Follows the same pattern as sessionInfo: it is written only by
		/// SetConnectedApplicationClientInfo and read only by the ConnectedApplicationClientInfo
		/// getter.
		/// </summary>
		private ConnectedApplicationClientInfo connectedApplicationClientInfo;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Null until SetViewService is first called; after that it is never null, because that
		/// setter replaces a null argument with a RiaViewServiceDummy.
		/// </summary>
		public IViewService ViewService { get; private set; }

		/// <summary>
		/// Even reading this property throws, so code that reads every property of this object,
		/// such as a serializer or a binding, hits the exception here; the same holds for
		/// ScrollService, LocalizationManager, IsBusy and the other throwing getters.
		/// </summary>
		public IDragDropService DragDropService
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Unlike ViewService there is no fallback here: SetCursorService(null) leaves this
		/// property null, so callers must check it before use.
		/// </summary>
		public ICursorService CursorService { get; private set; }

		public IScrollService ScrollService
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Both accessors throw, so even assigning a value during setup fails; setup code must not
		/// touch this property, UseAutomaticAsyncRefresh or ExecuteAsyncByDefault.
		/// </summary>
		public int ViewModelsToRefreshAtOnce
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Returns the field reference as stored, without copying or validation.
		/// </summary>
		public SessionInfo SessionInfo
		{
			get
			{
				return sessionInfo;
			}
		}

		public ConnectedApplicationClientInfo ConnectedApplicationClientInfo
		{
			get
			{
				return connectedApplicationClientInfo;
			}
		}

		/// <summary>
		/// Because this throws, no remote service can be attached, and the query, update, insert,
		/// delete and operation members below throw independently of it.
		/// </summary>
		public void SetRiaService(IRiaService riaService, bool startAsyncRefreshThread = false)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Null-coalescing fallback: SetViewService(null) stores a new RiaViewServiceDummy, whose
		/// Dispatch invokes delegates directly and whose CheckAccess returns true, while a real
		/// view service is stored unchanged. Each null call creates a fresh instance, replacing any
		/// previously stored service.
		/// </summary>
		public void SetViewService(IViewService viewService)
		{
			ViewService = viewService ?? new RiaViewServiceDummy();
		}

		public void SetDragDropService(IDragDropService dragDropService)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Stores the argument as given, null included, replacing any earlier cursor service.
		/// </summary>
		public void SetCursorService(ICursorService cursorService)
		{
			CursorService = cursorService;
		}

		public void SetScrollService(IScrollService scrollService)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws before storing anything, so LocalizationManager stays unreadable no matter what
		/// is passed here.
		/// </summary>
		public void SetLocalizationManager(ILocalizationManager localizationManagerInstance)
		{
			throw new NotSupportedException();
		}

		public ILocalizationManager LocalizationManager
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// The parameter shadows the field, hence the explicit this qualifier; without it the
		/// assignment would write the parameter to itself and the field would stay null.
		/// </summary>
		public void SetSessionInfo(SessionInfo sessionInfo)
		{
			this.sessionInfo = sessionInfo;
		}

		/// <summary>
		/// Uses the same shadowing as SetSessionInfo and overwrites any earlier value, null
		/// included.
		/// </summary>
		public void SetConnectedApplicationClientInfo(ConnectedApplicationClientInfo connectedApplicationClientInfo)
		{
			this.connectedApplicationClientInfo = connectedApplicationClientInfo;
		}

		public bool IsBusy
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public bool UseAutomaticAsyncRefresh
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool ExecuteAsyncByDefault
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Conversations cannot be started, committed, rolled back or checked, so no
		/// ConversationData originates from this service; members that accept one throw whether it
		/// is null or not.
		/// </summary>
		public ConversationData StartConversation(ConversationMode conversationMode)
		{
			throw new NotSupportedException();
		}

		public void CommitConversation(ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void RollbackConversation(ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws before the out parameter is assigned, so the caller's variable passed as
		/// riaConversationException receives no value from this call.
		/// </summary>
		public RiaConversationState CheckConversationState(ConversationData conversationData, out Exception riaConversationException)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Each QueryViewModel, QueryViewData and InitViewModel overload throws on entry, so the
		/// depth and filter arguments are never validated; a negative depth or a null filter
		/// produces NotSupportedException, not an argument exception.
		/// </summary>
		public ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
		{
			throw new NotSupportedException();
		}

		public ViewModelType QueryViewModel<ViewModelType>(EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
		{
			throw new NotSupportedException();
		}

		public TViewDataType QueryViewData<TViewDataType>(EntityId viewDataEntityId, int depth, IEnumerable<Filter> filter) where TViewDataType : ViewData, new()
		{
			throw new NotSupportedException();
		}

		public void QueryViewModel(ViewModel viewModel, int depth, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel QueryViewModel(Type viewModelType, EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void QueryViewModel(ViewModel viewModel, int depth, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public IEnumerable<ViewModel> QueryViewModels(IEnumerable<ViewModelRequest> viewModelRequests, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel QueryViewModel(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, bool registerViewModelInViewModelFactory)
		{
			throw new NotSupportedException();
		}

		public TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter) where TViewData : ViewData
		{
			throw new NotSupportedException();
		}

		public ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
		{
			throw new NotSupportedException();
		}

		public ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
		{
			throw new NotSupportedException();
		}

		public ViewModelType InitViewModel<ViewModelType>(EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData) where ViewModelType : ViewModel, new()
		{
			throw new NotSupportedException();
		}

		public void InitViewModel(ViewModel viewModelToInit, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public IEnumerable<ViewModel> InitViewModels(IEnumerable<ViewModelInitRequest> viewModelInitRequests, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The update, insert and delete members throw before looking at executeAsync, so even
		/// asynchronous requests fail synchronously on the calling thread.
		/// </summary>
		public void UpdateViewModel(ViewModel viewModelToUpdate, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel UpdateViewModelAndQueryResult(ViewModel contextViewModel, ViewModel viewModelToUpdate, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void UpdateAndQueryViewModels(IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void InsertViewModel(ViewModel viewModelToInsert, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public TNewViewModelType InsertViewModelAndQueryResult<TNewViewModelType>(ViewModel context, ViewModel viewModelToInsert, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, ConversationData conversationData) where TNewViewModelType : ViewModel, new()
		{
			throw new NotSupportedException();
		}

		public ViewModel InsertViewModelAndQueryResult(ViewModel context, ViewModel viewModelToInsert, Type resultViewModelType, string ownerCollectionPropertyName, int resultDepth, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel InsertViewModelAndQueryResult(ViewModelInsertRequest viewModelInsertRequest, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public IEnumerable<ViewModel> InsertViewModelsAndQueryResult(IEnumerable<ViewModelInsertRequest> viewModelInsertRequests, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void DeleteViewModel(ViewModel viewModelToDelete, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void DeleteViewModels(IEnumerable<ViewModel> viewModelsToDelete, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void DeleteEntity(EntityId entityToDelete, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void DeleteEntities(IEnumerable<EntityId> entitiesToDelete, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// All ExecuteOperation and BeginExecuteOperation overloads throw, leaving any
		/// resultViewModels collection passed in untouched.
		/// </summary>
		public ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, ViewModel inputViewModel, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, ViewModel inputViewModel, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, IEnumerable<ViewModel> resultViewModels, bool executeAsync, bool registerResultInViewModelFactory, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel context, ViewModel inputViewModel, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
		{
			throw new NotSupportedException();
		}

		public TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
		{
			throw new NotSupportedException();
		}

		public TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, ViewModel inputViewModel, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
		{
			throw new NotSupportedException();
		}

		public TViewData ExecuteOperation<TViewData>(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, ConversationData conversationData) where TViewData : ViewData
		{
			throw new NotSupportedException();
		}

		public void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, ViewModel inputViewModel, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		public void BeginExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, IEnumerable<ViewModel> inputViewModels, ConversationData conversationData)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Log-on, re-authentication and log-off also throw, so SetSessionInfo is the only way
		/// session data enters this service.
		/// </summary>
		public ViewModel ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewModel inputData, IEnumerable<Filter> filter, bool executeAsync)
		{
			throw new NotSupportedException();
		}

		public void ReAuthenticate(SessionInfo sessionInfo)
		{
			throw new NotSupportedException();
		}

		public void ExecuteLogOffClientOperation(string modelServiceId, string operationId)
		{
			throw new NotSupportedException();
		}

		public void RefreshViewModel(ViewModel viewModel, int depth, bool executeAsync)
		{
			throw new NotSupportedException();
		}

		public void RefreshViewModelsWithAllLoadedChildren(IEnumerable<ViewModel> viewModels, bool executeAsync, bool useCache = true)
		{
			throw new NotSupportedException();
		}

		public void RemoveViewModel(ViewModel viewModel)
		{
			throw new NotSupportedException();
		}

		public void LoadChildViewModels(ViewModel viewModel, int childrenDepth, bool executeAsync)
		{
			throw new NotSupportedException();
		}

		public void LoadChildViewModelsAndRefresh(ViewModel viewModel, int childrenDepth, bool executeAsync)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// This query does not throw: it answers false for any argument, including null, so code
		/// that polls for pending refreshes before acting proceeds straight away.
		/// </summary>
		public bool IsAsyncRefreshInProgress(ViewModel viewModel)
		{
			return false;
		}

		/// <summary>
		/// Large-data transfer in both directions throws before the stream or chunk is touched, so
		/// the contents and position of a passed stream stay as they were.
		/// </summary>
		public void PutLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chuckToRead, ChunkSequenceKind chunkSequenceKind)
		{
			throw new NotSupportedException();
		}

		public long GetLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, System.IO.Stream streamToWrite)
		{
			throw new NotSupportedException();
		}

		public long PutLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, System.IO.Stream streamToRead)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The availability checks throw rather than report false, so a caller probing connectivity
		/// must catch NotSupportedException to tell this service apart from a disconnected one.
		/// </summary>
		public bool IsServiceAvailable()
		{
			throw new NotSupportedException();
		}

		public bool IsRiaServiceConnected()
		{
			throw new NotSupportedException();
		}

		public byte[] GetLargeData(ConversationData conversationData, StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind)
		{
			throw new NotSupportedException();
		}

		public void AddViewModelsToElementAccessHistory(TypeOfElementAccess typeOfElementAccess, params ViewModel[] viewModels)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws whatever forceOpeningAssessmentOutput is, so quality assessment infos handed here
		/// are neither shown nor kept.
		/// </summary>
		public void HandleQualityAssementInfos(IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos, bool forceOpeningAssessmentOutput = false)
		{
			throw new NotSupportedException();
		}
	}
}
