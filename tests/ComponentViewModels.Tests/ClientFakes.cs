/*
 * Reproduces the client's start-up over fakes. Client.Start creates a fresh FakeRiaService and
 * FakeViewService and installs them, together with a new RiaViewModelService and a factory, into
 * the static ViewModelService and ViewModelFactory, so all code under test talks to the fakes.
 * FakeRiaService records queries, operations, inserts and deletes, and answers from public fields
 * a test sets beforehand. FakeViewService runs dispatched work at once and records dialogs.
 * Recorder<T> proxies any interface, recording calls by member name and answering from per-member
 * delegates. Because all of this is static state, the assembly turns off parallel test runs, which
 * would otherwise overwrite each other's fakes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Threading;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RiaFramework.Client.Tests
{
    /// <summary>
    /// The client's start-up as App.InitializeClientServices does it, over a recording RIA service.
    /// </summary>
    public static class Client
    {
        /// <summary>
        /// Replaced on every Start, so a test sees only the calls made since its own setup.
        /// </summary>
        public static FakeRiaService Server;
        public static FakeViewService View;

        /// <summary>
        /// Call this before building any view model: the view model service and factory it installs
        /// are static and shared by everything the test runs.
        /// </summary>
        public static void Start()
        {
            Server = new FakeRiaService();
            View = new FakeViewService();
            var service = new RiaViewModelService();
            service.Init();
            // The view model service sends every server call to the fake recorder installed here.
            service.SetRiaService(Server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            ViewModelService.SetViewService(View);
            ViewModelFactory.SetViewModelFactoyInstance(new RiaViewModelFactory());
        }
    }

    /// <summary>Records the requests and answers with what the test set.</summary>
    public class FakeRiaService : IRiaService
    {
        /// <summary>
        /// Every query request in the order it arrived, flattened across calls.
        /// </summary>
        public List<QueryRequest> Queries = new List<QueryRequest>();
        /// <summary>
        /// One entry per QueryViewDatas call, holding the refresh flag that call passed.
        /// </summary>
        public List<bool> RefreshViews = new List<bool>();
        public List<string> Operations = new List<string>();
        public List<ViewData> OperationInputs = new List<ViewData>();
        /// <summary>
        /// Called once per request; the default answers null, so a query the test did not arrange
        /// returns no view data.
        /// </summary>
        public Func<QueryRequest, ViewData> QueryAnswer = r => null;
        /// <summary>
        /// Handed out as is, the same list instance, from every ExecuteOperation call until the
        /// test replaces it.
        /// </summary>
        public IList<ViewData> OperationSubTrees = new List<ViewData>();
        /// <summary>
        /// Reported as modified by every operation; the client may react to these ids, for example
        /// by refreshing view models that show them.
        /// </summary>
        public IList<EntityId> OperationModifiedEntities = new List<EntityId>();

        public event AuthenticatedEventHandler AuthenticatedEvent;
        /// <summary>
        /// Both checks always report a live connection, so the client never takes its offline path.
        /// </summary>
        public bool CheckForService() => true;
        public bool IsServiceConnected() => true;

        public IList<QueryRequestResult> QueryViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<QueryRequest> queryRequests, bool refreshViews, out IList<ServerMessageInfo> serverMessages)
        {
            serverMessages = new List<ServerMessageInfo>();
            var requests = queryRequests.ToList();
            Queries.AddRange(requests);
            RefreshViews.Add(refreshViews);
            // Results keep the order of the requests, one result for each, with each request
            // answered on its own.
            return requests.Select(r => new QueryRequestResult { ResultViewData = QueryAnswer(r) }).ToList();
        }

        /// <summary>
        /// Records the call as "service/operation" plus its inputs, then answers with the
        /// configured subtrees and modified entities; the primary result is always null.
        /// </summary>
        public ViewData ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            Operations.Add(modelServiceId + "/" + operationId);
            OperationInputs.AddRange(inputViewDatas);
            resultViewDataSubTrees = OperationSubTrees;
            modifiedEntities = OperationModifiedEntities;
            // The remaining out lists are new and empty on each call: nothing moved or removed,
            // and no messages.
            movedAndRemovedViewDataIds = new List<ViewDataInstanceId>();
            serverMessages = new List<ServerMessageInfo>();
            qualityAssessmentInfos = new List<QualityAssessmentInfo>();
            return null;
        }

        /// <summary>
        /// Members the tests do not use throw NotSupportedException, so an unexpected call fails
        /// the test instead of passing silently.
        /// </summary>
        public IList<ViewData> InitViewDatas(SessionInfo s, ConversationData c, IEnumerable<InitRequest> r, out IList<ServerMessageInfo> m) => throw new NotSupportedException();
        /// <summary>
        /// The view data passed to each insert, in order; each one ends up carrying the id "new".
        /// </summary>
        public List<ViewData> Inserted = new List<ViewData>();
        public List<ViewDataId> Deleted = new List<ViewDataId>();

        /// <summary>The inserted view data comes back persisted, with the id "new".</summary>
        public IList<ViewData> InsertViewDatasAndQueryResult(SessionInfo s, ConversationData c, IEnumerable<InsertRequest> r, out IList<ViewData> a, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
        {
            // All out lists are empty, so an insert reports no extra results, modified entities or
            // messages.
            a = new List<ViewData>(); e = new List<EntityId>(); m = new List<ServerMessageInfo>(); q = new List<QualityAssessmentInfo>();
            var results = new List<ViewData>();
            foreach (var request in r)
            {
                Inserted.Add(request.ViewDataToInsert);
                // The request's own object is changed in place and returned, so the caller's
                // instance and the result are the same object with the id "new".
                request.ViewDataToInsert.EntityId = new EntityId("Element", "new", 1);
                results.Add(request.ViewDataToInsert);
            }
            return results;
        }
        public IList<ViewData> UpdateViewDatasAndQueryResult(SessionInfo s, ConversationData c, IEnumerable<ViewData> v, IEnumerable<QueryRequest> r, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q) => throw new NotSupportedException();
        /// <summary>
        /// Records the ids to delete and reports no side effects.
        /// </summary>
        public void DeleteViewDatas(SessionInfo s, ConversationData c, IEnumerable<ViewDataId> v, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
        {
            Deleted.AddRange(v); e = new List<EntityId>(); m = new List<ServerMessageInfo>(); q = new List<QualityAssessmentInfo>();
        }
        public void BeginExecuteOperation(SessionInfo s, ConversationData c, string ms, string op, ViewDataId ctx, IEnumerable<ViewData> i, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q) => throw new NotSupportedException();
        public void ExecuteLogOffClientOperation(SessionInfo s, string ms, string op) => throw new NotSupportedException();
        public ViewData ExecuteLogOnClientOperation(string ms, string op, ViewData i, IEnumerable<string> f, out SessionInfo s, out IList<ServerMessageInfo> m) => throw new NotSupportedException();
        public SessionInfo ReAuthenticate(SessionInfo s) => throw new NotSupportedException();
        public ComponentRegistries QueryServerComponents() => throw new NotSupportedException();
        public void PutLargeData(SessionInfo s, ConversationData c, StreamIdentificator i, byte[] b, ChunkSequenceKind k) => throw new NotSupportedException();
        public byte[] GetLargeData(SessionInfo s, ConversationData c, StreamIdentificator i, out ChunkSequenceKind k) => throw new NotSupportedException();
        public ConversationData StartConversation(SessionInfo s, ConversationMode m) => throw new NotSupportedException();
        public void CommitConversation(SessionInfo s, ConversationData c, out IList<EntityId> e) => throw new NotSupportedException();
        public void RollbackConversation(SessionInfo s, ConversationData c) => throw new NotSupportedException();
        public RiaConversationState CheckConversationState(SessionInfo s, ConversationData c, out Exception e) => throw new NotSupportedException();
    }

    /// <summary>Runs dispatched actions at once and answers dialogs as the test set.</summary>
    public class FakeViewService : IViewService
    {
        /// <summary>
        /// The answer every dialog gets; it stays false unless a test sets it.
        /// </summary>
        public bool DialogAnswer;
        public List<ViewModel> ShownDialogs = new List<ViewModel>();

        /// <summary>
        /// All dialog overloads that return a result funnel into this one, so ShownDialogs lists
        /// every dialog in the order shown.
        /// </summary>
        public bool ShowDialog(ViewModel viewModel, object contextView) { ShownDialogs.Add(viewModel); return DialogAnswer; }
        /// <summary>
        /// Dispatched work runs synchronously on the calling thread, so its effects are visible as
        /// soon as the call returns; priorities are ignored.
        /// </summary>
        public void Dispatch(Delegate action, params object[] args) => action.DynamicInvoke(args);
        public void Dispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args) => action.DynamicInvoke(args);
        /// <summary>
        /// Asynchronous dispatch also runs at once, so tests never have to wait for it.
        /// </summary>
        public void AsyncDispatch(Delegate action, params object[] args) => action.DynamicInvoke(args);
        public void AsyncDispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args) => action.DynamicInvoke(args);
        /// <summary>
        /// Always on the right thread, so the client never needs to marshal a call.
        /// </summary>
        public bool CheckAccess() => true;

        public object Show(ViewModel viewModel) => throw new NotSupportedException();
        public object Activate(ViewModel viewModel) => throw new NotSupportedException();
        public bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel) => ShowDialog(viewModel, contextView);
        public bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, object resourceKey) => ShowDialog(viewModel, contextView);
        public bool ShowDialogAtPosition(ViewModel viewModel, object contextView, SemanticPoint contextPosition) => ShowDialog(viewModel, contextView);
        /// <summary>
        /// The callback form of ShowDialog is not supported and throws.
        /// </summary>
        public void ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result) => throw new NotSupportedException();
        public DialogResult ConfirmOrCancel(string question, string caption) => throw new NotSupportedException();
        public DialogResult ConfirmOrCancel(string question, string caption, DialogResult defaultDialogResult) => throw new NotSupportedException();
        public void ConfirmOrCancel(string question, string caption, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result) => throw new NotSupportedException();
        public bool Confirm(string question, string caption, object contextView = null) => throw new NotSupportedException();
        public bool Confirm(string question, string caption, ConfirmImage icon, object contextView) => throw new NotSupportedException();
        public void Confirm(string question, string caption, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result) => throw new NotSupportedException();
        public void ShowMessageBox(string text, string caption, object contextView) => throw new NotSupportedException();
        public void ShowErrorMessageBox(string text, string caption, object contextView) => throw new NotSupportedException();
        public void CloseView(object view) => throw new NotSupportedException();
        public void CloseView(object view, bool dialogResult) => throw new NotSupportedException();
        public void UpdateAllViews() => throw new NotSupportedException();
        public void LoadTemplateAndMeasure(ViewModel viewModel) => throw new NotSupportedException();
        public bool IsWindowOpen(ViewModel contextViewModel) => throw new NotSupportedException();
        public void ResetProgress() => throw new NotSupportedException();
        public void SetProgressState(ProgressState state) => throw new NotSupportedException();
        public void SetProgressValue(double value) => throw new NotSupportedException();
    }

    /// <summary>
    /// Stands in for one of the client's service interfaces: records each call with its arguments
    /// and answers with what the test gave for the member (or the return type's default).
    /// </summary>
    public class Recorder<T> : RealProxy where T : class
    {
        /// <summary>
        /// Each call's member name and arguments, in call order, across all members.
        /// </summary>
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        /// <summary>
        /// Answers keyed by member name alone, so overloads of one name share an answer.
        /// </summary>
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

        public Recorder() : base(typeof(T)) { }

        /// <summary>
        /// Casting the transparent proxy to T lets it be passed wherever the interface is expected;
        /// every call on it reaches Invoke.
        /// </summary>
        public T Object => (T)GetTransparentProxy();

        /// <summary>
        /// A later answer for the same member replaces the earlier one. Returns the recorder so
        /// calls can be chained.
        /// </summary>
        public Recorder<T> On(string member, Func<object[], object> answer)
        {
            _answers[member] = answer;
            return this;
        }

        /// <summary>
        /// The argument arrays of every call to the member, in call order; empty if it was never
        /// called.
        /// </summary>
        public IEnumerable<object[]> CallsOf(string member) => Calls.Where(c => c.Key == member).Select(c => c.Value);

        /// <summary>
        /// Handles every call made through the proxy: it records the call, then produces the
        /// result.
        /// </summary>
        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            Calls.Add(new KeyValuePair<string, object[]>(method.Name, call.Args));
            object result = null;
            // A set answer wins. Without one, a value-type return gets its default, for example
            // false for bool or 0 for int, while void and reference types get null.
            if (_answers.TryGetValue(method.Name, out var answer))
                result = answer(call.Args);
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            // The reply carries the result only, with no out arguments, so out parameters on T are
            // left unset.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
