/*
 * Gives static access to one IViewModelService held in the public Instance field. Most members
 * check that an instance has been set, throw NullReferenceException if not, and forward their
 * arguments to the same-named member of that instance. Overloads fill in what callers leave out: a
 * missing filter becomes an empty sequence, a null executeAsync becomes the instance's current
 * ExecuteAsyncByDefault, and a single input view model becomes a one-element list. They then chain
 * to a fuller overload that makes the call. A few members add logic on the way: a cache lookup
 * before a query, a walk up the parent chain, moving an inserted result to the front, updating
 * parents after an insert, appending context view models to refresh lists, timing an operation,
 * and handling quality assessment infos on a worker task. SetViewModelServiceInstance has to run
 * before any forwarding member, and the conversation extensions at the end let callers commit,
 * roll back, check or ping a ConversationData directly.
 */
using Ixtevo.RiaFramework.RiaFilter;
using log4net;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// Holds no service state of its own beyond the id, the logger and the delegate fields. Every
  /// service, session and setting read through it lives on Instance, so replacing Instance switches
  /// all of them at once for the next call.
  /// </summary>
  public static class ViewModelService
  {
    /// <summary>
    /// Used only by the ExecuteOperation overload that logs client time. Messages go through
    /// log4net under this class's full type name.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(ViewModelService));

    #region Fields

    /// <summary>
    /// Generated once when the class is first initialized and kept until Id is assigned. Nothing
    /// else in this class reads or changes it.
    /// </summary>
    private static Guid _id = Guid.NewGuid();
    /// <summary>
    /// Public and writable, so it can be assigned directly as well as through
    /// SetViewModelServiceInstance. Every forwarding member reads it afresh on each call instead of
    /// keeping its own copy.
    /// </summary>
    public static IViewModelService Instance;

    /// <summary>
    /// These four delegates are public static fields and are null until something assigns them, so
    /// code that invokes them must check for null first. A plain assignment replaces any handler
    /// set before, while += combines handlers.
    /// </summary>
    public static Action<TypeOfElementAccess, IEnumerable<ViewModel>> OnViewModelAccessedAction;
    public static Action<IEnumerable<QualityAssessmentInfo>> OnUpdateVectorDataBaseEntriesAction;
    public static Action<IEnumerable<QualityAssessmentInfo>, bool> OnChangeQualityAssessmentOutputAction;
    public static Action<IEnumerable<QualityAssessmentInfo>> OnChangeQualityAssessmentSimilarityAction;
    #endregion Fields

    #region Properties

    /// <summary>
    /// Reads and writes the same static field, so an assigned id is seen by every later reader.
    /// </summary>
    public static Guid Id { get => _id; set => _id = value; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Does not touch Instance and so has no null check of its own. The view model factory is
    /// initialized before the components.
    /// </summary>
    public static void ForceInitialize()
    {
      BaseViewModelFactory.ForceInitialize();
      ComponentInitializer.InitializeComponents();
    }

    public static void SetViewModelServiceInstance(IViewModelService instance)
    {
      // A null instance is refused here, so an Instance set through this method is never null. The
      // exception carries the parameter name.
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      // Replaces the reference atomically with a full memory barrier, so another thread reading
      // Instance afterwards sees the new object. The previous instance, returned by Exchange, is
      // discarded without being disposed or detached.
      Interlocked.Exchange(ref Instance, instance);
    }

    public static IViewService ViewService
    {
      get
      {
        // This check and message recur in nearly every member below. A call made before
        // SetViewModelServiceInstance fails here instead of reaching the instance, and since the
        // text is identical everywhere, only the stack trace shows which member was called.
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.ViewService;
      }
    }

    public static IDragDropService DragDropService
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.DragDropService;
      }
    }

    public static ICursorService CursorService
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.CursorService;
      }
    }

    public static IScrollService ScrollService
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.ScrollService;
      }
    }

    public static ILocalizationManager LocalizationManager
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }
        return Instance.LocalizationManager;
      }
    }

    /// <summary>
    /// Both accessors forward to the instance, so the value is stored there and does not carry over
    /// if Instance is replaced by another object.
    /// </summary>
    public static int ViewModelsToRefreshAtOnce
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.ViewModelsToRefreshAtOnce;
      }

      set
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        Instance.ViewModelsToRefreshAtOnce = value;
      }
    }

    /// <summary>
    /// Read-only here. SetSessionInfo, and ReAuthenticate further down, are the ways this class
    /// hands a session to the instance.
    /// </summary>
    public static SessionInfo SessionInfo
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.SessionInfo;
      }
    }

    public static ConnectedApplicationClientInfo ConnectedApplicationClientInfo
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.ConnectedApplicationClientInfo;
      }
    }

    /// <summary>
    /// Always passes true as the second argument of the instance's SetRiaService; this wrapper
    /// offers no way to pass another value.
    /// </summary>
    public static void SetRiaService(IRiaService riaService)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetRiaService(riaService, true);
    }

    /// <summary>
    /// Like the other Set methods that follow, only Instance is checked here. The argument itself
    /// is passed on unchecked, so whether a null service is accepted is decided by the instance.
    /// </summary>
    public static void SetViewService(IViewService viewService)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetViewService(viewService);
    }

    public static void SetDragDropService(IDragDropService dragDropService)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetDragDropService(dragDropService);
    }

    public static void SetCursorService(ICursorService cursorService)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetCursorService(cursorService);
    }

    public static void SetScrollService(IScrollService scrollService)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetScrollService(scrollService);
    }

    public static void SetSessionInfo(SessionInfo sessionInfo)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetSessionInfo(sessionInfo);
    }

    public static void SetConnectedApplicationClientInfo(ConnectedApplicationClientInfo connectedApplicationClientInfo)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetConnectedApplicationClientInfo(connectedApplicationClientInfo);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is busy.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance is busy; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsBusy()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.IsBusy;
    }

    /// <summary>
    /// Stored on the instance like ViewModelsToRefreshAtOnce, and both accessors throw when no
    /// instance is set.
    /// </summary>
    public static bool UseAutomaticAsyncRefresh
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }
        return Instance.UseAutomaticAsyncRefresh;
      }
      set
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }
        Instance.UseAutomaticAsyncRefresh = value;
      }
    }

    /// <summary>
    /// Throws instead of returning false when no instance is set, so an availability check still
    /// needs SetViewModelServiceInstance to have run first.
    /// </summary>
    public static bool IsServiceAvailable()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.IsServiceAvailable();
    }

    /// <summary>
    /// Uses ReadWrite when the caller gives no mode. The returned ConversationData is what
    /// CommitConversation, RollbackConversation and CheckConversationState take, and also what the
    /// Commit, Rollback, GetState and Ping extensions at the end of the class take.
    /// </summary>
    public static ConversationData StartConversation(ConversationMode conversationMode = ConversationMode.ReadWrite)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.StartConversation(conversationMode);
    }

    public static void CommitConversation(ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.CommitConversation(conversationData);
    }

    public static void RollbackConversation(ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.RollbackConversation(conversationData);
    }

    /// <summary>
    /// When Instance is null the throw happens first, so riaConversationException is never
    /// assigned. Otherwise the instance writes it.
    /// </summary>
    public static RiaConversationState CheckConversationState(ConversationData conversationData,
        out Exception riaConversationException)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }
      return Instance.CheckConversationState(conversationData, out riaConversationException);
    }

    /// <summary>
    /// As an extension on ViewModel this can be written as context.QueryViewModel&lt;T&gt;(). It
    /// passes an empty filter array, never null, together with the given depth. The cache,
    /// traversal and option overloads all fall back to this method.
    /// </summary>
    public static ViewModelType QueryViewModel<ViewModelType>(this ViewModel contextViewModel, int depth = 0, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModel<ViewModelType>(contextViewModel, depth, new Filter[0], conversationData);
    }

    /// <summary>
    /// Maps AlwaysAskForDistinctView to CreateNew and every other option value to PreferCache, then
    /// lets the QueryBehaviour overload decide.
    /// </summary>
    public static ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, QueryExistingViewOption existingViewOption, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      return QueryViewModel<ViewModelType>(contextViewModel,
        existingViewOption == QueryExistingViewOption.AlwaysAskForDistinctView ? QueryBehaviour.CreateNew : QueryBehaviour.PreferCache, conversationData);
    }

    public static ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, QueryBehaviour queryBehaviour, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      switch (queryBehaviour)
      {
        case QueryBehaviour.CreateNew:
          // CreateNew: every query goes to the server and yields a new view model.
          return QueryViewModel<ViewModelType>(contextViewModel, 0, conversationData);
        // PreferCache looks in ViewModelCache first and queries the server only when nothing in
        // the cache matches.
        case QueryBehaviour.PreferCache:
          // A candidate must be of ViewModelType, have a non-null EntityId, and match the
          // context's EntityId by EqualsIgnoreVersion. The first match in the order GetViewModels
          // yields wins. The predicate reads contextViewModel.EntityId, so a null context throws
          // as soon as a candidate of the type is tested.
          var cached = ViewModelCache.GetViewModels(viewModel => viewModel is ViewModelType && viewModel.EntityId != null && viewModel.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId)).FirstOrDefault();
          // The cast cannot fail because the predicate already checked the type, and a null passes
          // through it unchanged. On a miss the fallback query uses depth 0 and no filters. On a
          // hit the cached object is returned with no server call from here.
          return (ViewModelType)cached ?? QueryViewModel<ViewModelType>(contextViewModel, 0, conversationData);
        default:
          // Reached by any value outside the defined members, for example one produced by casting
          // an int.
          throw new ArgumentOutOfRangeException(nameof(queryBehaviour));
      }
    }

    public static ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel, TraversalStrategy traversalStrategy, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      switch (traversalStrategy)
      {
        case TraversalStrategy.TargetOrOwner:
          // The target is asked first, then each owner up the parent chain, until one yields a view model.
          for (var context = contextViewModel; context != null; context = context.ParentViewModel)
          {
            // Each level is queried with depth 0 and no filters, one server call per level. For
            // example, with target, parent and grandparent, where the target yields null and the
            // parent yields X, two queries run and X is returned. The literal 0 binds to the int
            // depth overload, not to an enum overload, because it matches int exactly.
            var viewModel = QueryViewModel<ViewModelType>(context, 0, conversationData);
            if (viewModel != null)
              return viewModel;
          }
          // Reached when every level returned null, or when contextViewModel itself was null so
          // the loop never ran.
          return null;
        default:
          throw new ArgumentOutOfRangeException(nameof(traversalStrategy));
      }
    }

    /// <summary>
    /// The context-based queries with filters end here. The filter is passed on as given, so a null
    /// reaches the instance unchanged.
    /// </summary>
    public static ViewModelType QueryViewModel<ViewModelType>(ViewModel contextViewModel,
        int depth,
        IEnumerable<Filter> filter,
        ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModel<ViewModelType>(contextViewModel, depth, filter, conversationData);
    }

    /// <summary>
    /// Non-generic form for a type known only at run time. It fills in an empty filter array and
    /// chains to the overload below.
    /// </summary>
    public static ViewModel QueryViewModel(Type viewModelType, EntityId viewModelEntityId, int depth = 0, ConversationData conversationData = null)
    {
      return QueryViewModel(viewModelType, viewModelEntityId, depth, new Filter[0], conversationData);
    }

    public static ViewModel QueryViewModel(Type viewModelType,
        EntityId viewModelEntityId,
        int depth,
        IEnumerable<Filter> filter,
        ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModel(viewModelType, viewModelEntityId, depth, filter, conversationData);
    }

    /// <summary>
    /// Queries by entity id alone, with no context view model. EntityIdViewModelExtension at the
    /// end forwards here.
    /// </summary>
    public static ViewModelType QueryViewModel<ViewModelType>(EntityId viewModelEntityId, int depth = 0, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModel<ViewModelType>(viewModelEntityId, depth, new Filter[0], conversationData);
    }

    public static ViewModelType QueryViewModel<ViewModelType>(EntityId viewModelEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModel<ViewModelType>(viewModelEntityId, depth, filter, conversationData);
    }

    /// <summary>
    /// Neither QueryViewData-by-id overload takes a conversation. This one supplies an empty filter
    /// sequence and chains to the one below.
    /// </summary>
    public static TViewDataType QueryViewData<TViewDataType>(EntityId viewDataEntityId, int depth)
        where TViewDataType : ViewData, new()
    {
      return QueryViewData<TViewDataType>(viewDataEntityId, depth, Enumerable.Empty<Filter>());
    }

    public static TViewDataType QueryViewData<TViewDataType>(EntityId viewDataEntityId, int depth, IEnumerable<Filter> filter)
        where TViewDataType : ViewData, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewData<TViewDataType>(viewDataEntityId, depth, filter);
    }

    /// <summary>
    /// Returns void and hands the existing view model to the instance, so any result can only
    /// appear in that object or through the instance. No execution mode is passed, which leaves the
    /// choice to the instance.
    /// </summary>
    public static void QueryViewModel(ViewModel viewModel, int depth = 0, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.QueryViewModel(viewModel, depth, conversationData);
    }

    /// <summary>
    /// Same as above, but the caller chooses the execution mode instead of leaving it to the
    /// instance.
    /// </summary>
    public static void QueryViewModel(ViewModel viewModel, int depth, bool executeAsync, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.QueryViewModel(viewModel, depth, executeAsync, conversationData);
    }

    /// <summary>
    /// Queries through a named service operation. registerViewModelInViewModelFactory defaults to
    /// true and is passed on unchanged.
    /// </summary>
    public static ViewModel QueryViewModel(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter, bool registerViewModelInViewModelFactory = true)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModel(modelServiceId, operationId, context, inputViewModels, filter, registerViewModelInViewModelFactory);
    }

    /// <summary>
    /// Batch form: all requests go to the instance in one call with the shared conversation.
    /// </summary>
    public static IEnumerable<ViewModel> QueryViewModels(IEnumerable<ViewModelRequest> viewModelRequests, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewModels(viewModelRequests, conversationData);
    }

    /// <summary>
    /// This and the next two overloads substitute empty sequences for whichever of input view
    /// models and filters the caller leaves out, and all three end in the five-argument overload
    /// below.
    /// </summary>
    public static TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context) where TViewData : ViewData
    {
      return QueryViewData<TViewData>(modelServiceId, operationId, context, Enumerable.Empty<ViewModel>(), Enumerable.Empty<Filter>());
    }

    public static TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels)
        where TViewData : ViewData
    {
      return QueryViewData<TViewData>(modelServiceId, operationId, context, inputViewModels, Enumerable.Empty<Filter>());
    }

    public static TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<Filter> filter)
        where TViewData : ViewData
    {
      return QueryViewData<TViewData>(modelServiceId, operationId, context, Enumerable.Empty<ViewModel>(), filter);
    }

    public static TViewData QueryViewData<TViewData>(string modelServiceId, string operationId, ViewModel context, IEnumerable<ViewModel> inputViewModels, IEnumerable<Filter> filter)
        where TViewData : ViewData
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.QueryViewData<TViewData>(modelServiceId, operationId, context, inputViewModels, filter);
    }

    /// <summary>
    /// Creates a view model below ownerViewModel with an empty filter array. Several of the
    /// overloads that follow reach this one or the filter overload.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, int depth = 0, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModel<ViewModelType>(ownerViewModel, depth, new Filter[0], conversationData);
    }

    /// <summary>
    /// placeholdersCount is the number of levels of new (placeholder) child view models the server
    /// initializes below the new one, that is the init depth.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, int placeholdersCount)
        where ViewModelType : ViewModel, new()
    {
      // The null binds to the conversation parameter of the three-parameter overload above,
      // because the filter overload would need a default filled in. The init therefore runs with
      // no conversation and an empty filter array.
      return InitViewModel<ViewModelType>(ownerViewModel, placeholdersCount, null);
    }

    /// <summary>
    /// Initializes the view model with the conversation; as in the overload with an execution mode,
    /// inits always wait for the server's answer, whatever executeAsync asks.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, bool executeAsync, ConversationData conversationData)
        where ViewModelType : ViewModel, new()
    {
      // Chains with depth 0 and the given conversation.
      return InitViewModel<ViewModelType>(ownerViewModel, 0, conversationData);
    }

    /// <summary>
    /// Initializes the view model in the given mode; inits always wait for the server's answer.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, ExecutionMode executionMode)
        where ViewModelType : ViewModel, new()
    {
      // Chains with depth 0 and no conversation.
      return InitViewModel<ViewModelType>(ownerViewModel, 0, null);
    }

    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, int depth, IEnumerable<Filter> filter, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModel<ViewModelType>(ownerViewModel, depth, filter, conversationData);
    }

    /// <summary>
    /// Only reorders the arguments so that filters can come before depth, and reaches the instance
    /// through the overload above.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel, IEnumerable<Filter> filters, int depth = 0, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      return InitViewModel<ViewModelType>(ownerViewModel, depth, filters, conversationData);
    }

    /// <summary>
    /// Takes the owner both as a view model and as an entity id, hands both to the instance, and
    /// adds an empty filter array.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel,
        EntityId ownerEntityId,
        int depth = 0,
        ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModel<ViewModelType>(ownerViewModel, ownerEntityId, depth, new Filter[0], conversationData);
    }

    public static ViewModelType InitViewModel<ViewModelType>(ViewModel ownerViewModel,
        EntityId ownerEntityId,
        int depth,
        IEnumerable<Filter> filter,
        ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModel<ViewModelType>(ownerViewModel, ownerEntityId, depth, filter, conversationData);
    }

    /// <summary>
    /// The owner is given by entity id only, without an owner view model.
    /// </summary>
    public static ViewModelType InitViewModel<ViewModelType>(EntityId ownerEntityId, int depth = 0, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModel<ViewModelType>(ownerEntityId, depth, new Filter[0], conversationData);
    }

    public static ViewModelType InitViewModel<ViewModelType>(EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModel<ViewModelType>(ownerEntityId, depth, filter, conversationData);
    }

    /// <summary>
    /// Fills an existing view model instead of creating and returning one. The filter overload
    /// below does the forwarding.
    /// </summary>
    public static void InitViewModel(ViewModel viewModelToInit, EntityId ownerEntityId, int depth, ConversationData conversationData = null)
    {
      InitViewModel(viewModelToInit, ownerEntityId, depth, new Filter[0], conversationData);
    }

    public static void InitViewModel(ViewModel viewModelToInit, EntityId ownerEntityId, int depth, IEnumerable<Filter> filter, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.InitViewModel(viewModelToInit, ownerEntityId, depth, filter, conversationData);
    }

    /// <summary>
    /// Batch init: all requests and the one conversation go to the instance in a single call.
    /// </summary>
    public static IEnumerable<ViewModel> InitViewModels(IEnumerable<ViewModelInitRequest> viewModelInitRequests, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InitViewModels(viewModelInitRequests, conversationData);
    }

    /// <summary>
    /// With isQueryResultSameTypeAsContext the updated view model is queried back as the result of
    /// the update, in its own type.
    /// </summary>
    public static void UpdateViewModel(ViewModel viewModelToUpdate, bool? executeAsync = null, ConversationData conversationData = null, bool isQueryResultSameTypeAsContext = false)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // With the flag set, the same object is both the context and the target of
      // UpdateViewModelAndQueryResult, and the view model that call returns is discarded. Without
      // it, a plain update runs. Either way, a null executeAsync becomes the instance's default as
      // it stands at the moment of the call.
      if (isQueryResultSameTypeAsContext)
      {
        Instance.UpdateViewModelAndQueryResult(viewModelToUpdate, viewModelToUpdate, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
        return;
      }
      Instance.UpdateViewModel(viewModelToUpdate, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel UpdateViewModelAndQueryResult(ViewModel contextViewModel, ViewModel viewModelToUpdate, bool? executeAsync = null, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.UpdateViewModelAndQueryResult(contextViewModel, viewModelToUpdate, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// The update list and the refresh list go to the instance in one call with one execution mode.
    /// </summary>
    public static void UpdateAndQueryViewModels(IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh, bool? executeAsync = null, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.UpdateAndQueryViewModels(viewModelsToUpdate, viewModelsToRefresh, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    public static void InsertViewModel(ViewModel viewModelToInsert, bool? executeAsync = null, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.InsertViewModel(viewModelToInsert, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// Accepts a context and ignores it; the call made is the same as in the overload above.
    /// </summary>
    [Obsolete("Context is not used")]
    public static void InsertViewModel(ViewModel context, ViewModel viewModelToInsert, bool? executeAsync = null, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.InsertViewModel(viewModelToInsert, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// copyParentUpdateCount is the number of levels of the inserted view model's parents that are
    /// updated after the insert.
    /// </summary>
    public static TNewViewModelType InsertViewModelAndQueryResult<TNewViewModelType>(ViewModel viewModelToInsert, int resultDepth = 0, ConversationData conversationData = null, int copyParentUpdateCount = 0)
        where TNewViewModelType : ViewModel, new()
    {
      // Calls the full overload with no context, no collection name and executeAsync false. The
      // insert has therefore finished before the parents are updated, and with no context the
      // move-to-front step there is skipped.
      var result = InsertViewModelAndQueryResult<TNewViewModelType>(null, viewModelToInsert, null, resultDepth, false, conversationData);
      // Read after the insert. The ?. makes a null viewModelToInsert yield no parent and no
      // updates.
      var parent = viewModelToInsert?.ParentViewModel;
      // Walks up at most copyParentUpdateCount levels and stops early at the root. For example,
      // with a count of 2 and the chain item, list, page, the list and then the page are updated,
      // nearest first. With 0 the loop never runs.
      for (var level = 0; level < copyParentUpdateCount && parent != null; level++, parent = parent.ParentViewModel)
      {
        // Each update runs synchronously (false), in the same conversation, directly on Instance.
        // Instance is non-null here, because the insert call above would otherwise have thrown.
        Instance.UpdateViewModel(parent, false, conversationData);
      }
      return result;
    }

    public static TNewViewModelType InsertViewModelAndQueryResult<TNewViewModelType>(ViewModel context,
        ViewModel viewModelToInsert,
        string ownerCollectionPropertyName = null,
        int resultDepth = 0,
        bool? executeAsync = null,
        ConversationData conversationData = null,
        bool isLast = true,
        int insertMode = 0)
        where TNewViewModelType : ViewModel, new()
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // A null executeAsync falls back to the instance's default, and the instance returns the
      // result typed as TNewViewModelType.
      var result = Instance.InsertViewModelAndQueryResult<TNewViewModelType>(context, viewModelToInsert, ownerCollectionPropertyName, resultDepth, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
      // An entry that is not to come last goes to the front of the context's collection; insert
      // mode 0 appends, any other mode inserts at the front.
      if ((!isLast || insertMode != 0) && context != null && result != null)
      {
        // Runs only when both a context and a result exist. isLast true with insertMode 0 leaves
        // the order alone; isLast false, or insertMode 1 with isLast true, moves the result to the
        // front. A null context or null result skips the move.
        context.InternalMoveChildToFront(result);
      }
      return result;
    }

    /// <summary>
    /// Inserts into the context's collection named propertyName; the result has the inserted view model's type.
    /// </summary>
    public static ViewModel InsertViewModelAndQueryResult(ViewModel context, ViewModel viewModelToInsert, string propertyName, int resultDepth = 0, bool? executeAsync = null, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // Passes the run-time type of viewModelToInsert, so a derived type is inserted as itself.
      // viewModelToInsert is dereferenced while the arguments are evaluated, so a null one throws
      // before the instance is called.
      return Instance.InsertViewModelAndQueryResult(context, viewModelToInsert, viewModelToInsert.GetType(), propertyName, resultDepth, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel InsertViewModelAndQueryResult(ViewModelInsertRequest viewModelInsertRequest, bool? executeAsync = null, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InsertViewModelAndQueryResult(viewModelInsertRequest, executeAsync ?? Instance.ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// Batch insert in the service's default execution mode.
    /// </summary>
    public static IEnumerable<ViewModel> InsertViewModelsAndQueryResult(IEnumerable<ViewModelInsertRequest> viewModelInsertRequests)
    {
      // Binds to the overload taking a plain bool, so the default is read here at call time and
      // passed on as a fixed value.
      return InsertViewModelsAndQueryResult(viewModelInsertRequests, ExecuteAsyncByDefault);
    }

    public static IEnumerable<ViewModel> InsertViewModelsAndQueryResult(IEnumerable<ViewModelInsertRequest> viewModelInsertRequests,
        bool executeAsync, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.InsertViewModelsAndQueryResult(viewModelInsertRequests, executeAsync, conversationData);
    }

    /// <summary>
    /// Batch insert; with refreshAllViewModels each request's context view model comes back from
    /// the same server call with all its loaded children, so it shows the inserted items in their
    /// new order.
    /// </summary>
    public static IEnumerable<ViewModel> InsertViewModelsAndQueryResult(IEnumerable<ViewModelInsertRequest> viewModelInsertRequests,
        bool? executeAsync = null, ConversationData conversationData = null, bool refreshAllViewModels = false)
    {
      // Materialized once, so that the loop and the later call work on the same request objects
      // and a lazy source is enumerated only here.
      var requests = viewModelInsertRequests.ToList();
      if (refreshAllViewModels)
      {
        // Skips requests with no context and requests that already list their context, so each
        // request's list holds its context at most once. Requests sharing one context each get it
        // in their own list.
        foreach (var request in requests.Where(r => r.ContextViewModel != null && !r.AdditionalSubTreeRequests.Contains(r.ContextViewModel)))
        {
          request.AdditionalSubTreeRequests.Add(request.ContextViewModel);
        }
      }

      // The non-null bool makes this bind to the overload taking bool and ConversationData, not
      // back to this one, which would need its optional refreshAllViewModels filled in.
      return InsertViewModelsAndQueryResult(requests, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// Deletes the view model in the service's default execution mode.
    /// </summary>
    public static void DeleteViewModel(ViewModel viewModelToDelete)
    {
      // Reads ExecuteAsyncByDefault at call time. That getter itself throws the usual
      // NullReferenceException when no instance is set, before the target overload's own check.
      DeleteViewModel(viewModelToDelete, ExecuteAsyncByDefault);
    }

    public static void DeleteViewModel(ViewModel viewModelToDelete, bool executeAsync, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.DeleteViewModel(viewModelToDelete, executeAsync, conversationData);
    }

    /// <summary>
    /// Deletes the collection in the service's default execution mode.
    /// </summary>
    public static void DeleteViewModels(IEnumerable<ViewModel> viewModelsToDelete)
    {
      // Same pattern: the default mode is read when this call is made.
      DeleteViewModels(viewModelsToDelete, ExecuteAsyncByDefault);
    }

    public static void DeleteViewModels(IEnumerable<ViewModel> viewModelsToDelete, bool executeAsync, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.DeleteViewModels(viewModelsToDelete, executeAsync, conversationData);
    }

    /// <summary>
    /// Deletes the entity in the service's default execution mode.
    /// </summary>
    public static void DeleteEntity(EntityId entityToDelete)
    {
      // Same pattern for a single entity id.
      DeleteEntity(entityToDelete, ExecuteAsyncByDefault);
    }

    public static void DeleteEntity(EntityId entityToDelete, bool executeAsync, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.DeleteEntity(entityToDelete, executeAsync, conversationData);
    }

    /// <summary>
    /// This batch delete has no default-mode form here, so the caller always gives the mode.
    /// </summary>
    public static void DeleteEntities(IEnumerable<EntityId> entitiesToDelete, bool executeAsync, ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.DeleteEntities(entitiesToDelete, executeAsync, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId, string operationId,
        ViewModel context,
        ViewModel inputViewModel,
        IEnumerable<ViewModel> resultViewModels = null,
        bool? executeAsync = null,
        ConversationData conversationData = null)
    {
      // Adds an empty filter array and resolves the mode here. With no instance set, the
      // ExecuteAsyncByDefault getter throws before the target's own check.
      return ExecuteOperation(modelServiceId, operationId, context, inputViewModel, new Filter[] { }, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
                                              string operationId,
                                              ViewModel context,
                                              ViewModel inputViewModel,
                                              IEnumerable<Filter> filter,
                                              IEnumerable<ViewModel> resultViewModels,
                                              bool? executeAsync,
                                              ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // The ?? is applied again because callers can reach this overload directly with a null mode.
      return Instance.ExecuteOperation(modelServiceId, operationId, context, inputViewModel, filter, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// With refreshContextSet the context view model is refreshed from the same server call,
    /// together with the result view models; without it only the result view models are.
    /// </summary>
    public static ViewModel ExecuteOperation(string modelServiceId,
                                              string operationId,
                                              ViewModel context,
                                              ViewModel inputViewModel,
                                              IEnumerable<Filter> filter,
                                              IEnumerable<ViewModel> resultViewModels,
                                              bool? executeAsync = null,
                                              ConversationData conversationData = null,
                                              bool refreshContextSet = false)
    {
      if (refreshContextSet && context != null)
      {
        // Concat is lazy and places the context last. For example, results [A, B] become [A, B,
        // context], and a null result list becomes just [context]. Without a context nothing is
        // appended.
        resultViewModels = (resultViewModels ?? Enumerable.Empty<ViewModel>()).Concat(new[] { context });
      }

      // Eight arguments bind to the overload that has no optional parameters, not to this one, so
      // this call does not recurse.
      return ExecuteOperation(modelServiceId, operationId, context, inputViewModel, filter, resultViewModels, executeAsync, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel context)
    {
      // An empty input sequence picks the inputViewModels overload, with no result view models and
      // the default mode.
      return ExecuteOperation(modelServiceId, operationId, context, Enumerable.Empty<ViewModel>());
    }

    public static ViewModel ExecuteOperation(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId devianceContextEntity)
    {
      // Passes empty inputs, filters and results to the filter overload that takes a deviance
      // context entity.
      return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, Enumerable.Empty<ViewModel>(), Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>());
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
        string operationId,
        ViewModel context,
        bool executeAsync)
    {
      // The caller fixes the mode, and no conversation is passed.
      return ExecuteOperation(modelServiceId, operationId, context, Enumerable.Empty<ViewModel>(), Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>(), executeAsync, null);
    }

    public static ViewModel ExecuteOperation(string modelServiceId, string operationId,
        ViewModel context,
        IEnumerable<ViewModel> inputViewModels,
        IEnumerable<ViewModel> resultViewModels = null,
        bool? executeAsync = null,
        ConversationData conversationData = null)
    {
      return ExecuteOperation(modelServiceId, operationId, context, inputViewModels, new Filter[] { }, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId, string operationId,
        ViewModel context,
        IEnumerable<ViewModel> inputViewModels,
        IEnumerable<Filter> filter)
    {
      // Six arguments bind to the inputFilters/viewModelsToRefresh overload further down, which
      // passes a null mode and no conversation. A null filter becomes an empty array, and no
      // result view models are requested.
      return ExecuteOperation(modelServiceId, operationId, context, inputViewModels, filter ?? new Filter[] { }, null);
    }

    public static ViewModel ExecuteOperation(string modelServiceId, string operationId,
        ViewModel context,
        ViewModel inputViewModel,
        IEnumerable<Filter> filter)
    {
      // A null filter becomes an empty array. The null results, mode and conversation go to the
      // eight-parameter overload, where the mode becomes the default.
      return ExecuteOperation(modelServiceId, operationId, context, inputViewModel, filter ?? new Filter[] { }, null, null, null);
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel context,
                                             IEnumerable<ViewModel> inputViewModels,
                                             IEnumerable<Filter> filter,
                                             IEnumerable<ViewModel> resultViewModels,
                                             bool? executeAsync = null,
                                             ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // Resolves the mode again, since callers may pass a null straight to this overload.
      return Instance.ExecuteOperation(modelServiceId, operationId, context, inputViewModels, filter, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel contextViewModel,
                                             EntityId devianceContextEntity,
                                             ViewModel inputViewModel,
                                             IEnumerable<ViewModel> resultViewModels = null,
                                             bool? executeAsync = null,
                                             ConversationData conversationData = null)
    {
      // Adds an empty filter array and resolves the mode before calling the filter overload with a
      // deviance context entity.
      return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModel, new Filter[] { }, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel contextViewModel,
                                             EntityId devianceContextEntity,
                                             ViewModel inputViewModel,
                                             IEnumerable<Filter> filter,
                                             IEnumerable<ViewModel> resultViewModels,
                                             bool? executeAsync = null,
                                             ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModel, filter, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel contextViewModel,
                                             EntityId devianceContextEntity,
                                             IEnumerable<ViewModel> inputViewModels,
                                             IEnumerable<ViewModel> resultViewModels = null,
                                             bool? executeAsync = null,
                                             ConversationData conversationData = null)
    {
      // Same as above, for several input view models.
      return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, new Filter[] { }, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel contextViewModel,
                                             EntityId devianceContextEntity,
                                             IEnumerable<ViewModel> inputViewModels,
                                             IEnumerable<Filter> filter,
                                             IEnumerable<ViewModel> resultViewModels,
                                             bool? executeAsync = null,
                                             ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, resultViewModels, executeAsync ?? ExecuteAsyncByDefault, conversationData);
    }

    /// <summary>
    /// Takes the deviance context entity and the input view models with filters but no result view
    /// models.
    /// </summary>
    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel contextViewModel,
                                             EntityId devianceContextEntity,
                                             IEnumerable<ViewModel> inputViewModels,
                                             IEnumerable<Filter> filter)
    {
      // Seven arguments reach the filter overload with null result view models and the default
      // mode.
      return ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter ?? new Filter[] { }, null);
    }

    /// <summary>
    /// With logClientTime the time the call takes on the client is logged.
    /// </summary>
    public static ViewModel ExecuteOperation(string modelServiceId,
                                             string operationId,
                                             ViewModel contextViewModel,
                                             EntityId devianceContextEntity,
                                             ViewModel inputViewModel,
                                             IEnumerable<ViewModel> resultViewModels,
                                             ConversationData conversation,
                                             bool logClientTime,
                                             bool? executeAsync = null)
    {
      // A stopwatch is created only when logClientTime is set; otherwise the call runs untimed.
      var stopwatch = logClientTime ? System.Diagnostics.Stopwatch.StartNew() : null;
      // Reorders the arguments for the overload that takes the conversation last. The measured
      // time ends when this call returns, whatever the execution mode.
      var result = ExecuteOperation(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModel, resultViewModels, executeAsync, conversation);
      if (stopwatch != null)
      {
        // Logged at Info level, so whether it appears depends on the log4net configuration. An
        // exception from the operation skips this line.
        _logger.InfoFormat("Operation {0}.{1} took {2} ms on the client.", modelServiceId, operationId, stopwatch.ElapsedMilliseconds);
      }
      return result;
    }

    /// <summary>
    /// Takes the input view models and their filters; viewModelsToRefresh are the result view models.
    /// </summary>
    public static ViewModel ExecuteOperation(string modelServiceId, string operationId,
        ViewModel contextViewModel,
        IEnumerable<ViewModel> inputViewModels,
        IEnumerable<Filter> inputFilters,
        IEnumerable<ViewModel> viewModelsToRefresh)
    {
      // Passes a null mode and no conversation, which the target turns into ExecuteAsyncByDefault.
      return ExecuteOperation(modelServiceId, operationId, contextViewModel, inputViewModels, inputFilters, viewModelsToRefresh, null, null);
    }

    public static TViewData ExecuteOperation<TViewData>(
        string modelServiceId,
        string operationId,
        ViewModel context,
        ViewModel inputViewModel)
        where TViewData : ViewData
    {
      // Typed-result form with no filters and no conversation. The instance returns the result as
      // TViewData.
      return ExecuteOperation<TViewData>(modelServiceId, operationId, context, inputViewModel, Enumerable.Empty<Filter>(), null);
    }

    public static TViewData ExecuteOperation<TViewData>(
        string modelServiceId,
        string operationId,
        ViewModel context,
        ViewModel inputViewModel,
        IEnumerable<Filter> filter,
        ConversationData conversationData = null)
        where TViewData : ViewData
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteOperation<TViewData>(modelServiceId, operationId, context, inputViewModel, filter, conversationData);
    }

    public static TViewData ExecuteOperation<TViewData>(string modelServiceId,
                                                string operationId,
                                                ViewModel context,
                                                IEnumerable<ViewModel> inputViewModels,
                                                IEnumerable<Filter> filter,
                                                ConversationData conversationData = null)
        where TViewData : ViewData
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteOperation<TViewData>(modelServiceId, operationId, context, inputViewModels, filter, conversationData);
    }

    public static TViewData ExecuteOperation<TViewData>(string modelServiceId,
                                                string operationId,
                                                ViewModel contextViewModel,
                                                EntityId devianceContextEntity,
                                                ViewModel inputViewModel,
                                                IEnumerable<Filter> filter,
                                                ConversationData conversationData = null)
            where TViewData : ViewData
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteOperation<TViewData>(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModel, filter, conversationData);
    }

    public static TViewData ExecuteOperation<TViewData>(string modelServiceId,
                                                string operationId,
                                                ViewModel contextViewModel,
                                                EntityId devianceContextEntity,
                                                IEnumerable<ViewModel> inputViewModels,
                                                IEnumerable<Filter> filter,
                                                ConversationData conversationData = null)
        where TViewData : ViewData
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteOperation<TViewData>(modelServiceId, operationId, contextViewModel, devianceContextEntity, inputViewModels, filter, conversationData);
    }

    /// <summary>
    /// Begin forms return void and take neither a mode nor a result list, so any result comes
    /// through the instance, not through this call.
    /// </summary>
    public static void BeginExecuteOperation(string modelServiceId,
        string operationId,
        ViewModel contextViewModel,
        ViewModel inputViewModel,
        ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.BeginExecuteOperation(modelServiceId, operationId, contextViewModel, inputViewModel, conversationData);
    }

    public static void BeginExecuteOperation(string modelServiceId,
        string operationId,
        ViewModel contextViewModel,
        IEnumerable<ViewModel> inputViewModels,
        ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.BeginExecuteOperation(modelServiceId, operationId, contextViewModel, inputViewModels, conversationData);
    }

    public static ViewModel InitViewModelByExecuteOperation(string modelServiceId,
       string operationId,
       ViewModel context,
       ViewModel inputViewModel)
    {
      // The single input is wrapped in a one-element list even when it is null. The trailing null
      // binds to the conversation of the overload without filters, so the filters become an empty
      // array.
      return InitViewModelByExecuteOperation(modelServiceId, operationId, context, new List<ViewModel>() { inputViewModel }, null);
    }

    public static ViewModel InitViewModelByExecuteOperation(string modelServiceId,
        string operationId,
        ViewModel context,
        ViewModel inputViewModel,
        IEnumerable<Filter> filter,
        ConversationData conversationData = null)
    {
      return InitViewModelByExecuteOperation(modelServiceId, operationId, context, new List<ViewModel>() { inputViewModel }, filter, conversationData);
    }

    public static ViewModel InitViewModelByExecuteOperation(string modelServiceId,
        string operationId,
        ViewModel context,
        IEnumerable<ViewModel> inputViewModels,
        ConversationData conversationData = null)
    {
      return InitViewModelByExecuteOperation(modelServiceId, operationId, context, inputViewModels, new Filter[] { }, conversationData);
    }

    public static ViewModel InitViewModelByExecuteOperation(string modelServiceId,
        string operationId,
        ViewModel context,
        IEnumerable<ViewModel> inputViewModels,
        IEnumerable<Filter> filter,
        ConversationData conversationData = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // Unlike ExecuteOperation, this passes a fresh empty result list and two fixed false values
      // to the instance instead of reading ExecuteAsyncByDefault.
      return Instance.ExecuteOperation(modelServiceId, operationId, context, inputViewModels, filter, new List<ViewModel>(), false, false, conversationData);
    }

    public static ViewModel ExecuteLogOnClientOperation(string modelServiceId,
        string operationId,
        ViewModel inputData,
        bool executeAsync)
    {
      // Supplies an empty filter array; the mode is the one the caller gives.
      return ExecuteLogOnClientOperation(modelServiceId, operationId, inputData, new Filter[] { }, executeAsync);
    }

    public static ViewModel ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewModel inputData)
    {
      // Runs synchronously (false) when no mode is given, not in the ExecuteAsyncByDefault mode.
      return ExecuteLogOnClientOperation(modelServiceId, operationId, inputData, new Filter[] { }, false);
    }

    public static ViewModel ExecuteLogOnClientOperation(string modelServiceId,
       string operationId,
       ViewModel inputData,
       IEnumerable<Filter> filter,
       bool executeAsync = false)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.ExecuteLogOnClientOperation(modelServiceId, operationId, inputData, filter, executeAsync);
    }

    public static void ReAuthenticate(SessionInfo sessionInfo)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.ReAuthenticate(sessionInfo);
    }

    public static void ExecuteLogOffClientOperation(string modelServiceId, string operationId)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.ExecuteLogOffClientOperation(modelServiceId, operationId);
    }

    public static void RefreshViewModel(ViewModel viewModel, int depth)
    {
      // Reads the default mode at call time.
      RefreshViewModel(viewModel, depth, ExecuteAsyncByDefault);
    }

    public static void RefreshViewModel(ViewModel viewModel, int depth, bool executeAsync)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.RefreshViewModel(viewModel, depth, executeAsync);
    }

    /// <summary>
    /// Sets the parent of a child view model, for callers that name the parent viewModel.
    /// </summary>
    public static void SetParentViewModel(this ViewModel childViewModel, ViewModel viewModel)
    {
      // The named argument parent cannot match this extension, whose parameter is named viewModel.
      // The call therefore binds to a SetParentViewModel that has a parent parameter instead of
      // recursing.
      childViewModel.SetParentViewModel(parent: viewModel);
    }

    /// <summary>
    /// The selected view models below this one at any depth; with onlyRootMosts one that lies
    /// below another selected one is left out, so a selected subtree counts once.
    /// </summary>
    public static IEnumerable<ViewModel> GetSelectedChildren(this ViewModel viewModel, bool onlyRootMosts)
    {
      // Built once so the filter below can scan it repeatedly.
      var selected = viewModel.GetSelectedChildren(true).ToList();
      if (!onlyRootMosts)
      {
        return selected;
      }

      // Keeps a child only if no other selected view model lies on its parent chain. For example,
      // with A selected and its descendant B selected, only A is kept. Every pair is checked by a
      // chain walk, so the cost grows with the square of the number selected times the depth.
      return selected.Where(child => !selected.Any(other => IsBelow(child, other))).ToList();
    }

    /// <summary>
    /// Walks ParentViewModel links upward starting from the child's parent, comparing by reference,
    /// and stops at the first null parent. A view model is never below itself, since the walk
    /// starts above it.
    /// </summary>
    private static bool IsBelow(ViewModel child, ViewModel ancestor)
    {
      for (var parent = child.ParentViewModel; parent != null; parent = parent.ParentViewModel)
      {
        if (ReferenceEquals(parent, ancestor))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Refreshes the view model with the children it has loaded. Without query it is refreshed from
    /// its own data instead of the server; without cache the server reads the views again.
    /// </summary>
    public static void RefreshViewModel(this ViewModel viewModel, bool query = true, bool useCache = true, bool? executeAsync = null)
    {
      if (!query)
      {
        // Without query there is no server call and no Instance check, so this branch works even
        // when no instance is set. The view model is rebuilt from its own view data.
        viewModel.InternalCopyFromViewData(viewModel.InternalGetViewData());
        return;
      }
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // A one-element array, the resolved mode and useCache go to the instance's batch refresh.
      Instance.RefreshViewModelsWithAllLoadedChildren(new[] { viewModel }, executeAsync ?? ExecuteAsyncByDefault, useCache);
    }

    /// <summary>
    /// With completion the refresh has run to its end when the call returns; otherwise it runs as
    /// the service runs it by default.
    /// </summary>
    public static void RefreshViewModel(ViewModel viewModel, bool completion)
    {
      // completion true maps to false, a synchronous refresh; false maps to null, the default
      // mode. The named argument binds to the extension above, with query and useCache left true.
      RefreshViewModel(viewModel, executeAsync: completion ? false : null);
    }

    /// <summary>
    /// A partially loaded view model is refreshed alone, as it was queried, without the children
    /// it has loaded since.
    /// </summary>
    public static void RefreshViewModel(ViewModel viewModel, LoadState loadState, bool? executeAsync = null)
    {
      // Partially loaded view models take the depth overload with depth 0. All other states take
      // the extension refresh, which includes all loaded children and uses the cache.
      if (loadState == LoadState.Partially)
        RefreshViewModel(viewModel, 0, executeAsync ?? ExecuteAsyncByDefault);
      else
        RefreshViewModel(viewModel, executeAsync: executeAsync);
    }

    public static void RefreshViewModelsWithAllLoadedChildren(IEnumerable<ViewModel> viewModels)
    {
      // The default mode is read at call time.
      RefreshViewModelsWithAllLoadedChildren(viewModels, ExecuteAsyncByDefault);
    }

    public static void RefreshViewModelsWithAllLoadedChildren(IEnumerable<ViewModel> viewModels, bool executeAsync)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.RefreshViewModelsWithAllLoadedChildren(viewModels, executeAsync);
    }

    public static void RemoveViewModel(ViewModel viewModel)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.RemoveViewModel(viewModel);
    }

    public static void LoadChildViewModels(ViewModel viewModel, int childrenDepth = 0, bool? executeAsync = null)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // Reads the default straight from Instance, after its null check.
      Instance.LoadChildViewModels(viewModel, childrenDepth, executeAsync ?? Instance.ExecuteAsyncByDefault);
    }

    public static void LoadChildViewModelsAndRefresh(ViewModel viewModel, int childrenDepth, bool executeAsync)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.LoadChildViewModelsAndRefresh(viewModel, childrenDepth, executeAsync);
    }

    public static bool IsAsyncRefreshInProgress(ViewModel viewModel)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      return Instance.IsAsyncRefreshInProgress(viewModel);
    }

    public static bool ExecuteAsyncByDefault
    {
      get
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        return Instance.ExecuteAsyncByDefault;
      }
      set
      {
        if (Instance == null)
        {
          throw new NullReferenceException("ViewModelService Instance not set.");
        }

        Instance.ExecuteAsyncByDefault = value;
      }
    }

    public static long PutLargeData(Stream streamToRead, EntityId entityId, string fileStreamPropertyName, ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }
      // Each stream upload gets a fresh Guid in its identifier, so two calls never share an id.
      // The long returned is whatever the instance reports for the transfer.
      SqlFileStreamIdentificator fileStreamIdentificator = new SqlFileStreamIdentificator()
      {
        EntityId = entityId,
        FileStreamPropertyName = fileStreamPropertyName,
        Id = Guid.NewGuid(),
      };
      return Instance.PutLargeData(conversationData, fileStreamIdentificator, streamToRead);
    }

    public static void PutLargeData(byte[] chunck, ChunkSequenceKind chunkSequenceKind, EntityId entityId, string fileStreamPropertyName, Guid id, ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }
      // Unlike the stream overloads, this takes the id from the caller, so every chunk call given
      // the same id builds an identifier carrying that id. chunkSequenceKind is passed along with
      // the chunk.
      SqlFileStreamIdentificator fileStreamIdentificator = new SqlFileStreamIdentificator()
      {
        EntityId = entityId,
        FileStreamPropertyName = fileStreamPropertyName,
        Id = id,
      };
      Instance.PutLargeData(conversationData, fileStreamIdentificator, chunck, chunkSequenceKind);
    }

    public static long PutLargeData(Stream streamToRead, string fullFilePath, ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }
      // The file-path form: the identifier carries the full path and a new Guid instead of an
      // entity and a property name.
      FileStreamIdentificator fileStreamIdentificator = new FileStreamIdentificator()
      {
        FullFilePath = fullFilePath,
        Id = Guid.NewGuid(),
      };
      return Instance.PutLargeData(conversationData, fileStreamIdentificator, streamToRead);
    }

    public static long GetLargeData(Stream streamToWrite, EntityId entityId, string fileStreamPropertyName, ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // Downloads check the entity id and a non-empty property name before calling the instance.
      // An empty name also throws ArgumentNullException, not ArgumentException.
      if (entityId == null)
      {
        throw new ArgumentNullException("entityId");
      }

      if (string.IsNullOrEmpty(fileStreamPropertyName))
      {
        throw new ArgumentNullException("fileStreamPropertyName");
      }

      SqlFileStreamIdentificator fileStreamIdentificator = new SqlFileStreamIdentificator()
      {
        EntityId = entityId,
        FileStreamPropertyName = fileStreamPropertyName,
        Id = Guid.NewGuid(),
      };
      return Instance.GetLargeData(conversationData, fileStreamIdentificator, streamToWrite);
    }

    public static long GetLargeData(Stream streamToWrite, string fullFilePath, ConversationData conversationData)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      // A null or empty path throws before any identifier is built.
      if (string.IsNullOrEmpty(fullFilePath))
      {
        throw new ArgumentNullException("fullFilePath");
      }

      FileStreamIdentificator fileStreamIdentificator = new FileStreamIdentificator()
      {
        FullFilePath = fullFilePath,
        Id = Guid.NewGuid(),
      };
      return Instance.GetLargeData(conversationData, fileStreamIdentificator, streamToWrite);
    }

    public static byte[] GetLargeData(ConversationData conversationData, EntityId entityId, string fileStreamPropertyName, Guid id, out ChunkSequenceKind chunkSequenceKind)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      if (entityId == null)
      {
        throw new ArgumentNullException("entityId");
      }

      if (string.IsNullOrEmpty(fileStreamPropertyName))
      {
        throw new ArgumentNullException("fileStreamPropertyName");
      }

      // The caller's id is used. The instance sets chunkSequenceKind through the out parameter,
      // which stays unassigned if one of the checks above throws.
      SqlFileStreamIdentificator fileStreamIdentificator = new SqlFileStreamIdentificator()
      {
        EntityId = entityId,
        FileStreamPropertyName = fileStreamPropertyName,
        Id = id,
      };
      return Instance.GetLargeData(conversationData, fileStreamIdentificator, out chunkSequenceKind);
    }

    public static byte[] GetLargeData(ConversationData conversationData, string fullFilePath, Guid id, out ChunkSequenceKind chunkSequenceKind)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      if (string.IsNullOrEmpty(fullFilePath))
      {
        throw new ArgumentNullException("fullFilePath");
      }

      // Same as the chunked download above, but the identifier carries the full file path instead
      // of an entity and a property name.
      FileStreamIdentificator fileStreamIdentificator = new FileStreamIdentificator()
      {
        FullFilePath = fullFilePath,
        Id = id,
      };
      return Instance.GetLargeData(conversationData, fileStreamIdentificator, out chunkSequenceKind);
    }

    public static void Rollback(this ConversationData conversation)
    {
      // These extensions let a conversation be committed, rolled back or checked on the object
      // itself. Each goes through the static wrapper and so throws when no instance is set.
      RollbackConversation(conversation);
    }

    public static void Commit(this ConversationData conversation)
    {
      CommitConversation(conversation);
    }

    public static RiaConversationState GetState(this ConversationData conversation, out Exception riaConversationException)
    {
      return CheckConversationState(conversation, out riaConversationException);
    }

    public static void Ping(this ConversationData conversation)
    {
      // The state check runs inside a delegate so that it can be started with BeginInvoke. The
      // returned state and ex are discarded and every exception is swallowed, so a ping never
      // reports success or failure to the caller.
      Action actionCall = new Action(() =>
      {
        Exception ex = null;
        try
        {
          CheckConversationState(conversation, out ex);
        }
        catch (Exception)
        {
        }
      });
      // BeginInvoke starts the delegate on a thread-pool thread and returns at once, and EndInvoke
      // as the callback completes the asynchronous call. A missing Instance surfaces only inside
      // the swallowed catch.
      actionCall.BeginInvoke(actionCall.EndInvoke, null);
    }

    public static void SetLocalizationManager(ILocalizationManager localizationManager)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }

      Instance.SetLocalizationManager(localizationManager);
    }

    public static void AddViewModelsToElementAccessHistory(TypeOfElementAccess typeOfElementAccess, params ViewModel[] viewModels)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }
      // params lets callers pass view models one by one or as an array, and the array goes to the
      // instance as given.
      Instance.AddViewModelsToElementAccessHistory(typeOfElementAccess, viewModels);
    }

    /// <summary>
    /// forceOpeningAssessmentOutput defaults to false. With async the infos are handled on a
    /// worker thread, the caller does not wait, and an error goes to the error provider.
    /// </summary>
    public static void HandleQualityAssementInfos(IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos, bool forceOpeningAssessmentOutput = false, bool async = false)
    {
      if (Instance == null)
      {
        throw new NullReferenceException("ViewModelService Instance not set.");
      }
      if (async)
      {
        // Captured before Task.Run, so the worker uses the instance set at call time even if
        // Instance is replaced before the task starts.
        var instance = Instance;
        // Exceptions inside the task go to RiaViewModelService.AddErrorToErrorProvider. The task
        // itself is not returned, so callers cannot wait on it.
        System.Threading.Tasks.Task.Run(() => { try { instance.HandleQualityAssementInfos(qualityAssessmentInfos, forceOpeningAssessmentOutput); } catch (Exception ex) { RiaViewModelService.AddErrorToErrorProvider(ex); } });
        return;
      }
      // On the synchronous path, exceptions reach the caller directly.
      Instance.HandleQualityAssementInfos(qualityAssessmentInfos, forceOpeningAssessmentOutput);
    }

    #endregion Methods
  }

  /// <summary>
  /// The extension form of ViewModelService.QueryViewModel on an entity id, for callers that write
  /// it on the id (ViewModelService's own stays a plain static method: parts import it with using static).
  /// </summary>
  public static class EntityIdViewModelExtension
  {
    /// <summary>
    /// Forwards to the EntityId, int, ConversationData overload, so the query runs with an empty
    /// filter array and no context view model.
    /// </summary>
    public static ViewModelType QueryViewModel<ViewModelType>(this EntityId viewModelEntityId, int depth = 0, ConversationData conversationData = null)
        where ViewModelType : ViewModel, new()
    {
      return ViewModelService.QueryViewModel<ViewModelType>(viewModelEntityId, depth, conversationData);
    }
  }
}
