/*
 * Exercises the cognitive-services view models: each test loads a view model from view data
 * through Component, runs one of its commands, and checks which server operations were called,
 * with what input, and how the view model or the panes changed. xUnit builds a new instance for
 * every test, so the constructor runs each time and gives the tests shared state: a started
 * Component, a project view model for ProjectId, a workspace whose active context is that project,
 * and panes that report no open view models. Feature flags, the active user and the voice
 * assistant come from the application service, and each test that needs them installs its own
 * Recorder for it. The quality assessment outputs come from the static
 * QualityAssessmentInfoHandler.Instance and are looked up per project id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class CognitiveServicesTests
    {
        /// <summary>
        /// Prefix that the recorded server operations start with; an operation is recorded as this
        /// prefix plus "ServiceName/Operation", for example Services +
        /// "IntentRecognitionService/Train".
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.";
        /// <summary>
        /// The project every test works in: the constructor binds _project to it, and the quality
        /// assessment output of two tests is fetched from the handler under this id.
        /// </summary>
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);
        private readonly ProjectViewModel _project = new ProjectViewModel();

        public CognitiveServicesTests()
        {
            // Component is started before anything is registered on its workspace and panes,
            // because the two answers below are set on those.
            Component.Start();
            _project.Init(ProjectId, null);
            // GetActiveContext always answers _project, so commands that ask the workspace for the
            // active context act on ProjectId.
            Component.Workspace.On("GetActiveContext", a => _project);
            // Answered with an empty list rather than left unanswered, so code asking for the open
            // pane view models gets an empty collection.
            Component.Panes.On("GetPaneViewModels", a => new List<ViewModel>());
        }

        /// <summary>
        /// Requirement(7) gives a requirement id whose id string is "7"; the tests use these
        /// numbers only to tell items apart.
        /// </summary>
        private static EntityId Requirement(int id) => new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Requirement", id.ToString(), 1);

        /// <summary>
        /// Turns the quality assessment feature on by making the application report
        /// IsQualityAssessmentFeatureEnabled as true; the Recorder key is the property's getter
        /// name. It replaces the whole application service, so any other answer a test set on it
        /// before is gone.
        /// </summary>
        private static void QualityAssessmentEnabled()
        {
            var application = new Recorder<IApplication>().On("get_IsQualityAssessmentFeatureEnabled", a => true).Object;
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => application).Object);
        }

        [Fact]
        public void Project_ShowsTheQualityAssessmentOutputOfTheActiveContext_OnlyWithTheFeature()
        {
            // The same command object runs twice: first with no application service answering the
            // feature flag, when it opens no pane, then after the feature is enabled. So the only
            // difference between the two runs is the flag.
            var show = Component.Command(_project, typeof(ProjectViewCommandsShowQualityAssessmentOutputCommand));
            show.Execute(_project, null);
            Assert.Empty(Component.Panes.CallsOf("OpenOutputPane"));

            QualityAssessmentEnabled();
            show.Execute(_project, null);

            // The single OpenOutputPane call passes the output first, and it is the very instance
            // the handler returns for ProjectId, so the command shows the handler's per-project
            // output rather than a new one.
            var output = Assert.IsType<QualityAssessmentOutputViewModel>(Component.Panes.CallsOf("OpenOutputPane").Single()[0]);
            Assert.Same(output, QualityAssessmentInfoHandler.Instance.GetOrCreateQualityAssessmentOutput(ProjectId));
            Assert.False((bool)Component.Panes.CallsOf("OpenOutputPane").Single()[1]);
        }

        [Fact]
        public void ChangedElements_AreCheckedOnTheServerIntoTheOpenedOutput()
        {
            QualityAssessmentEnabled();
            // As the client activates the quality assessment on start: the output the server sends hooks the handler in.
            Component.Loaded<QualityAssessmentOutputViewModel>(new QualityAssessmentOutputViewData()).InitHandler();
            // The server answers CheckElement with a requirement item named "Brakes shall work"
            // and every other operation with null, so only that call can yield a checked element.
            Component.Server.OperationAnswer = operation => operation == "CheckElement" ? new QualityAssessmentItemViewData { EntityId = Requirement(7), Name = "Brakes shall work" } : null;

            // One info for Requirement(7) handed in with true leads to exactly one CheckElement
            // round trip, and the answered item ends up in the output the panes were asked to
            // open.
            ViewModelService.HandleQualityAssementInfos(new[] { new QualityAssessmentInfo { EntityId = Requirement(7) } }, true);

            Assert.Equal(new[] { Services + "QualityAssessmentOutputService/CheckElement" }, Component.Server.Operations);
            var output = Assert.IsType<QualityAssessmentOutputViewModel>(Component.Panes.CallsOf("OpenOutputPane").Single()[0]);
            Assert.Equal(new[] { "Brakes shall work" }, output.CheckedElements.Select(e => e.Name));
        }

        [Fact]
        public void RemovingAnAssessment_TakesItOutOfItsOutput()
        {
            // Project "2" gets its own output from the static handler, separate from the one the
            // other tests fetch for ProjectId.
            var output = QualityAssessmentInfoHandler.Instance.GetOrCreateQualityAssessmentOutput(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "2", 1));
            var item = Component.Loaded<QualityAssessmentItemViewModel>(new QualityAssessmentItemViewData { EntityId = Requirement(8), Name = "Lights" });
            // The item is placed in the output first; the remove command then runs on the item
            // alone, so the empty list shows the item's command reaches the output that holds it.
            output.AddCheckedElement(item);

            Component.Command(item, typeof(QualityAssessmentItemViewRemoveCommand)).Execute(item, null);

            Assert.Empty(output.CheckedElements);
        }

        [Fact]
        public void PredictingAnUtterance_ShowsTheServersPrediction()
        {
            // The Utterance is the text the predict command sends; the assistant belongs to
            // ProjectId.
            var assistant = Component.Loaded<VoiceAssistantViewModel>(new VoiceAssistantViewData { EntityId = ProjectId, Utterance = "open requirement brakes" });
            // The prediction answer carries two items for Requirement(1) and Requirement(2), named
            // "Brakes 1" and "Brakes 2"; the last assertion checks the assistant exposes them in
            // that order.
            Component.Server.OperationAnswer = operation => operation == "PredictUtterance"
                ? new IntentRecognitionPredictionResultViewData
                {
                    Message = "Two found",
                    PredictionItems = new ViewDataCollection<IntentRecognitionPredictionItemViewData>(new[] { 1, 2 }.Select(i => new IntentRecognitionPredictionItemViewData { EntityId = Requirement(i), Name = "Brakes " + i }).ToList())
                }
                : null;

            Component.Command(assistant, typeof(VoiceAssistantViewPredictUtteranceCommand)).Execute(assistant, null);

            Assert.Equal(new[] { Services + "IntentRecognitionService/PredictUtterance" }, Component.Server.Operations);
            Assert.Equal(new[] { "Brakes 1", "Brakes 2" }, assistant.IntentRecognitionPrediction.PredictionItems.Select(i => i.Name));
        }

        [Fact]
        public void Training_SendsTheVoiceAssistantToTheService()
        {
            var assistant = Component.Loaded<VoiceAssistantViewModel>(new VoiceAssistantViewData { EntityId = ProjectId });

            // Only the operation name is checked for training: exactly one Train call on the
            // intent recognition service.
            Component.Command(assistant, typeof(VoiceAssistantViewTrainCommand)).Execute(assistant, null);

            Assert.Equal(new[] { Services + "IntentRecognitionService/Train" }, Component.Server.Operations);
        }

        [Fact]
        public void OutputSettings_AreQueriedForTheUserShownAndSaved()
        {
            // User "5" becomes the active database user, and the server's dialog data below
            // carries the same user id.
            var user = new ActiveDatabaseUserViewModel();
            user.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.User", "5", 1), null);
            var application = new Recorder<IApplication>().On("get_ActiveDatabaseUser", a => user).Object;
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => application).Object);
            // The output is fetched for ProjectId and then edited through its own settings
            // command.
            var output = QualityAssessmentInfoHandler.Instance.GetOrCreateQualityAssessmentOutput(ProjectId);
            Component.Server.OperationAnswer = operation => operation == "QueryQualityAssessmentOutputSettingsDialog" ? new QualityAssessmentOutputSettingsDialogData { EntityId = user.EntityId } : null;
            // The shown dialog is answered with true, that is, confirmed, so the command goes on
            // from the query to the save.
            Component.View.DialogAnswer = true;

            Component.Command(output, typeof(QualityAssessmentOutputViewEditSettingsCommand)).Execute(output, null);

            // The order is fixed: Query first, then Save. The last input sent is the dialog data,
            // and exactly one settings dialog model was shown.
            Assert.Equal(new[] { "QueryQualityAssessmentOutputSettingsDialog", "SaveQualityAssessmentOutputSettingsDialog" }.Select(o => Services + "QualityAssessmentOutputService/" + o), Component.Server.Operations);
            Assert.IsType<QualityAssessmentOutputSettingsDialogModel>(Component.View.ShownDialogs.Single());
            Assert.IsType<QualityAssessmentOutputSettingsDialogData>(Component.Server.OperationInputs.Last());
        }

        /// <summary>
        /// Builds a pane for Requirement(1) with assistant "9" and the prompt "Derive test cases",
        /// with one item "Test case i" per argument: Pane(1, 2) holds "Test case 1" and "Test case
        /// 2", and Pane() holds none.
        /// </summary>
        private static AiAssistantPaneViewModel Pane(params int[] items) => Component.Loaded<AiAssistantPaneViewModel>(new AiAssistantPaneViewData
        {
            EntityId = Requirement(1),
            ConfigurableAiAssistantId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant", "9", 1),
            UserPrompt = "Derive test cases",
            AiAssistantItems = new ViewDataCollection<ViewData>(items.Select(i => (ViewData)new AiAssistantItemElementViewData { Name = "Test case " + i }).ToList())
        });

        [Fact]
        public void GeneratingItems_AddsWhatTheAssistantProducedToThePane()
        {
            var pane = Pane();
            // The answer carries another entity, Requirement(2), an assistant id and the thread
            // "thread"; the assertions show the pane takes the generated items and the ThreadId
            // from it.
            Component.Server.OperationAnswer = operation => operation == "ProcessPrompts"
                ? new AiAssistantPaneViewData { EntityId = Requirement(2), AssistantId = "asst", ThreadId = "thread", AiAssistantItems = new ViewDataCollection<ViewData>(new[] { 1, 2 }.Select(i => (ViewData)new AiAssistantItemElementViewData { Name = "Generated " + i }).ToList()) }
                : null;

            Component.Command(pane, typeof(AiAssistantPaneViewGenerateItemsCommand)).Execute(pane, null);

            Assert.Equal(new[] { Services + "ConfigurableAiAssistantService/ProcessPrompts" }, Component.Server.Operations);
            Assert.Equal(new[] { "Generated 1", "Generated 2" }, pane.AiAssistantItems.Cast<AiAssistantItemElementViewModel>().Select(i => i.Name));
            // Every generated item view model is parented to the pane itself.
            Assert.All(pane.AiAssistantItems, i => Assert.Same(pane, i.ParentViewModel));
            Assert.Equal("thread", pane.ThreadId);
        }

        [Fact]
        public void SavingOneGeneratedItem_SendsItWithThePanesContextAndDropsItFromThePane()
        {
            var pane = Pane(1, 2);
            // The first item, "Test case 1", is the one saved.
            var item = (AiAssistantItemElementViewModel)pane.AiAssistantItems.First();
            Component.Server.OperationAnswer = operation => operation == "SaveAiGeneratedItems" ? new AiAssistantDataTransferViewData() : null;

            Component.Command(item, typeof(AiAssistantItemElementViewSaveItemCommand)).Execute(item, null);

            Assert.Equal(new[] { Services + "ConfigurableAiAssistantService/SaveAiGeneratedItems" }, Component.Server.Operations);
            // The item is sent wrapped in an AiAssistantDataTransferViewData that carries the
            // pane's UserPrompt; afterwards only "Test case 2" is left in the pane.
            var sent = Assert.IsType<AiAssistantDataTransferViewData>(Component.Server.OperationInputs.Single());
            Assert.Equal("Derive test cases", sent.UserPrompt);
            Assert.Equal(new[] { "Test case 2" }, pane.AiAssistantItems.Cast<AiAssistantItemElementViewModel>().Select(i => i.Name));
        }

        /// <summary>
        /// Owner of the assistant dialogs in the two dialog tests.
        /// </summary>
        private static readonly EntityId PackageId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "3", 1);

        [Fact]
        public void EditingPrompts_KeepsThemNumberedAndExpandsThemTogether()
        {
            var dialog = Component.Loaded<ConfigurableAiAssistantDialogModel>(new ConfigurableAiAssistantDialogData { OwnerEntityId = PackageId, Name = "Derive" });
            // The same create command runs twice, giving prompts at positions 1 and 2. Deleting
            // position 1 renumbers the remaining prompt to 1, so the positions read [1], not [2].
            var create = Component.Command(dialog, typeof(ConfigurableAiAssistantDialogCreatePromptCommand));
            create.Execute(dialog, null);
            create.Execute(dialog, null);
            var first = dialog.Prompts.Single(p => p.Position == 1);

            Component.Command(first, typeof(ConfigurableAiAssistantDialogPromptViewDeleteCommand)).Execute(first, null);

            Assert.Equal(new[] { 1L }, dialog.Prompts.Select(p => p.Position));
            Component.Command(dialog, typeof(ConfigurableAiAssistantDialogExpandAllPromptsCommand)).Execute(dialog, null);
            Assert.False(dialog.Prompts.Single().IsPromptExpanded);
            // Once the dialog is read-only, the create command refuses to run for it.
            dialog.IsReadOnly = true;
            Assert.False(create.CanExecute(dialog));
        }

        [Fact]
        public void SavingANewAssistant_InsertsItAndClosesTheDialog()
        {
            var dialog = Component.Loaded<ConfigurableAiAssistantDialogModel>(new ConfigurableAiAssistantDialogData { OwnerEntityId = PackageId, Name = "Derive" });
            // Any object serves as the view: it is passed as the command parameter and must come
            // back as the one closed view.
            var view = new object();
            // The insert is answered with a stored assistant "8" that has the same name.
            Component.Server.InsertAnswer = request => new ConfigurableAiAssistantViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant", "8", 1), Name = "Derive" };

            Component.Command(dialog, typeof(ConfigurableAiAssistantDialogSaveCommand)).Execute(dialog, view);

            Assert.Equal("Derive", Assert.IsType<ConfigurableAiAssistantDialogData>(Component.Server.Inserted.Single()).Name);
            Assert.Same(view, Component.View.Closed.Single());
        }

        [Fact]
        public void SavingTheSelectedItems_SendsThePaneWithItsSelection()
        {
            var pane = Pane(1, 2);
            ((AiAssistantItemElementViewModel)pane.AiAssistantItems.Last()).IsSelected = true;

            Component.Command(pane, typeof(AiAssistantPaneViewSaveSelectedItemsCommand)).Execute(pane, null);

            Assert.Equal(new[] { Services + "ConfigurableAiAssistantService/SaveAiGeneratedItems" }, Component.Server.Operations);
            // The pane's own view data is sent, and among its items only "Test case 2" is marked
            // selected.
            var sent = Assert.IsType<AiAssistantPaneViewData>(Component.Server.OperationInputs.Single());
            Assert.Equal(new[] { "Test case 2" }, sent.AiAssistantItems.Items.OfType<AiAssistantItemElementViewData>().Where(i => i.IsSelected).Select(i => i.Name));
        }

        [Fact]
        public void OpeningTheVoiceAssistant_ShowsItInTheBrowserPane()
        {
            var assistant = Component.Loaded<VoiceAssistantViewModel>(new VoiceAssistantViewData { EntityId = ProjectId });
            // The application's VoiceAssistant returns the same assistant, and the open command
            // shows that instance in the browser pane.
            var application = new Recorder<IApplication>().On("get_VoiceAssistant", a => assistant).Object;
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => application).Object);

            Component.Command(assistant, typeof(VoiceAssistantViewOpenCommand)).Execute(assistant, null);

            Assert.Same(assistant, Component.Panes.CallsOf("OpenBrowserPane").Single()[0]);
        }
    }
}
