/*
 * Sets up the client's static services for the component view model tests and supplies the fakes
 * those services talk to. Every test class calls Start from its constructor, and Start replaces
 * every static service, so each test begins with a new Server, View and set of recorders. After
 * Start, tests build view models with Loaded and fetch their commands by type with Command. Calls
 * from view models reach Server, which records them and answers with functions the test assigns.
 * Calls to the view service reach View, which records shown and closed views and returns the
 * dialog answers the test set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// The client started as RiaFramework.Client.Tests starts it, with a server that also answers
    /// operations and updates, a view that answers confirmations, recorders for the workspace and
    /// pane services and the product's localization service, which the component view models call.
    /// </summary>
    public static class Component
    {
        /// <summary>
        /// Static so tests can reach the current fakes without passing them around. Each Start
        /// replaces all four, so a reference kept from before the last Start points at fakes the
        /// client no longer uses.
        /// </summary>
        public static Server Server;
        public static View View;
        public static Recorder<IWpfPaneService> Panes;
        public static Recorder<IWorkspaceService> Workspace;

        public static void Start()
        {
            Server = new Server();
            View = new View();
            // The view model service is bound to the fake Server, so every operation, init, insert
            // and update a view model sends arrives there.
            var service = new RiaViewModelService();
            service.Init();
            service.SetRiaService(Server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            ViewModelService.SetViewService(View);
            ViewModelFactory.SetViewModelFactoyInstance(new RiaViewModelFactory());
            ViewModelCache.SetViewModelCacheInstance(new ViewModelCacheDummy());
            // The pane and workspace services are recorders. Tests read the calls back with
            // CallsOf and script answers with On, for example GetPaneViewModels or
            // GetActiveProject.
            Panes = new Recorder<IWpfPaneService>();
            WpfViewService.PaneService = Panes.Object;
            Workspace = new Recorder<IWorkspaceService>();
            WorkspaceService.SetWorkspaceServiceInstance(Workspace.Object);
            // No product or active profile: the profile filter hides no command.
            var application = new Recorder<IApplication>().Object;
            // The application service answers only its Application getter, and it answers with the
            // empty application recorder created above.
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => application).Object);
            LocalizationManager.Instance = new LocalizationManager();
            LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());
        }

        /// <summary>A view model as the client holds it after loading it from the server.</summary>
        public static T Loaded<T>(ViewData viewData, ViewModel parent = null) where T : ViewModel, new()
        {
            // GetOrCreate is given the parent and the view data, so the view model is set up from
            // the view data as it would be after a load. The parent defaults to null for view
            // models loaded on their own.
            return ViewModelFactory.GetOrCreate<T>(parent, viewData);
        }

        /// <summary>The command the client sends by this name for the view model.</summary>
        public static IViewModelCommand Command(ViewModel viewModel, Type commandType)
        {
            // Commands is keyed by the full name of the command type. A missing key fails the test
            // with that name instead of returning a null command, and command is read only after
            // the check passes.
            Assert(viewModel.Commands.TryGetValue(commandType.FullName, out var command), commandType.FullName);
            return command;
        }

        /// <summary>
        /// Throws xUnit's own exception type, so a missing command shows up as a test failure that
        /// names the command.
        /// </summary>
        private static void Assert(bool condition, string name)
        {
            if (!condition)
                throw new Xunit.Sdk.XunitException("No command named " + name + " for the view model.");
        }
    }

    /// <summary>Also answers operations (by operation id), inits, inserts and updates (with the query answer).</summary>
    public class Server : FakeRiaService, IRiaService
    {
        /// <summary>
        /// Both answer functions return null by default, so a test only scripts the operations or
        /// inits its path actually reaches.
        /// </summary>
        public Func<string, ViewData> OperationAnswer = operationId => null;
        /// <summary>
        /// Every view data sent in any update since Start, in the order it was sent. Tests use
        /// Single on it to prove exactly one save happened.
        /// </summary>
        public List<ViewData> Updated = new List<ViewData>();
        public Func<InitRequest, ViewData> InitAnswer = request => null;
        public List<InitRequest> Inits = new List<InitRequest>();
        /// <summary>When set, answers each insert instead of the inserted view data itself.</summary>
        public Func<InsertRequest, ViewData> InsertAnswer;

        ViewData IRiaService.ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            // The base ExecuteOperation runs first and supplies all the out values. Tests then
            // read the recorded operation from Operations and OperationInputs, but the result
            // returned is always OperationAnswer for the operation id.
            ExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos);
            return OperationAnswer(operationId);
        }

        IList<ViewData> IRiaService.InitViewDatas(SessionInfo s, ConversationData c, IEnumerable<InitRequest> r, out IList<ServerMessageInfo> m)
        {
            // Messages come back as an empty list, never null.
            m = new List<ServerMessageInfo>();
            // The requests are enumerated once, so the same list is both recorded in Inits and
            // answered: one InitAnswer result per request, in order, with null where the test gave
            // no answer.
            var requests = r.ToList();
            Inits.AddRange(requests);
            return requests.Select(request => InitAnswer(request)).ToList();
        }

        IList<ViewData> IRiaService.InsertViewDatasAndQueryResult(SessionInfo s, ConversationData c, IEnumerable<InsertRequest> r, out IList<ViewData> a, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
        {
            var requests = r.ToList();
            // The base insert always runs, so Inserted and the out values are filled even when
            // InsertAnswer is set. InsertAnswer only replaces the returned list, one answer per
            // request.
            var results = InsertViewDatasAndQueryResult(s, c, requests, out a, out e, out m, out q);
            return InsertAnswer == null ? results : requests.Select(InsertAnswer).ToList();
        }

        IList<ViewData> IRiaService.UpdateViewDatasAndQueryResult(SessionInfo s, ConversationData c, IEnumerable<ViewData> v, IEnumerable<QueryRequest> r, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
        {
            // Each sent view data is recorded. The result is one QueryAnswer per query request, in
            // order, so a view model that re-reads after saving sees whatever the test scripted.
            Updated.AddRange(v);
            // All three out lists are empty and never null.
            e = new List<EntityId>(); m = new List<ServerMessageInfo>(); q = new List<QualityAssessmentInfo>();
            return r.Select(request => QueryAnswer(request)).ToList();
        }
    }

    /// <summary>Answers confirmations as the test set and records closed and shown views.</summary>
    public class View : FakeViewService, IViewService
    {
        /// <summary>
        /// Confirm says yes unless a test changes it. In these tests ConfirmOrCancel answers Yes to
        /// save, No to drop the edits and Cancel to stay where the user is.
        /// </summary>
        public bool ConfirmAnswer = true;
        public DialogResult ConfirmOrCancelAnswer = DialogResult.No;
        public List<object> Closed = new List<object>();
        public List<ViewModel> Shown = new List<ViewModel>();

        bool IViewService.Confirm(string question, string caption, object contextView) => ConfirmAnswer;
        DialogResult IViewService.ConfirmOrCancel(string question, string caption) => ConfirmOrCancelAnswer;
        void IViewService.CloseView(object view) => Closed.Add(view);
        /// <summary>
        /// Each shown view model is recorded, and null is returned as the view object.
        /// </summary>
        object IViewService.Show(ViewModel viewModel) { Shown.Add(viewModel); return null; }
    }
}
