/*
 * Tests the replication view models against a ReplicationServer that records every service
 * operation and conversation step in order. The constructor starts Component, builds a
 * RiaViewModelService that talks to that server and installs it with Component's view, so
 * ViewModelService and Component.Server both reach the same recorder. The Conflict and Browser
 * helpers build nested conflict view data and load it into a ConflictBrowserViewModel. The tests
 * then act on the loaded view models, commands or handlers. They assert on marking state, counters
 * and shown dialogs, and on the Steps the server saw, which also show whether a conversation was
 * opened and committed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Handlers;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ReplicationTests
    {
        /// <summary>
        /// Matches Steps entries, which join service id and operation with "/", so this plus
        /// "QueryConflictDetail" equals the step for that operation.
        /// </summary>
        private const string Replication = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService/";
        /// <summary>
        /// Serves as the browser's own id and as the id of the view data the server returns.
        /// </summary>
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and an empty
        /// Steps list.
        /// </summary>
        private readonly ReplicationServer _server = new ReplicationServer();

        public ReplicationTests()
        {
            Component.Start();
            var service = new RiaViewModelService();
            service.Init();
            service.SetRiaService(_server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            ViewModelService.SetViewService(Component.View);
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            // Tests read recorded updates through Component.Server, so it must be the same
            // instance the view model service was given.
            Component.Server = _server;
        }

        /// <summary>
        /// The EntityId and the Identifier are equal and both built from id. The variant test
        /// overwrites Identifier so that two conflicts count as variants of one object.
        /// </summary>
        private static ConflictEntityViewData Conflict(string id, ConflictKind kind, params ConflictEntityViewData[] children) => new ConflictEntityViewData
        {
            EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Package", id, 1),
            Identifier = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Package", id, 1),
            Name = id, XmiId = id, ConflictKind = kind,
            SubConflictEntities = new ViewDataCollection<ConflictEntityViewData>(children.ToList()),
        };

        /// <summary>
        /// Wraps the given conflicts as the top level of a browser for ProjectId and loads it
        /// through Component.
        /// </summary>
        private static ConflictBrowserViewModel Browser(params ConflictEntityViewData[] conflicts) => Component.Loaded<ConflictBrowserViewModel>(new ConflictBrowserViewData
        {
            EntityId = ProjectId,
            ConflictEntities = new ViewDataCollection<ConflictEntityViewData>(conflicts.ToList()),
        });

        [Fact]
        public void ConflictBrowser_TakesThePackagesAddedChangedAndDeletedElementsAndCountsWhatIsLeft()
        {
            // Each child conflict kind feeds a different counter: Attribute counts as changed,
            // DeletedInTarget as added and DeletedInSource as deleted.
            var browser = Browser(Conflict("p", ConflictKind.ChildChanged,
                Conflict("changed", ConflictKind.Attribute), Conflict("added", ConflictKind.DeletedInTarget), Conflict("deleted", ConflictKind.DeletedInSource)));
            var package = browser.ConflictEntities.Single();

            package.SetIsMarkedForImport();

            // Marking the parent package carries the mark down to every child.
            Assert.True(package.SubConflictEntities.All(c => c.IsMarkedForImport == true));
            // The counters are listed in the order added, changed, deleted, so 1, 1, 1 means one
            // child of each kind is taken.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { browser.SelectedAddedElements, browser.SelectedChangedElements, browser.SelectedDeletedElements });

            package.SubConflictEntities.Single(c => c.Name == "added").SetIsMarkedForImport();

            // A second SetIsMarkedForImport on the "added" child unmarks it, which leaves the
            // parent mixed and so null rather than true or false.
            Assert.Null(package.IsMarkedForImport);
            // Only the added counter drops, from 1 to 0.
            Assert.Equal(new[] { 0, 1, 1 }, new[] { browser.SelectedAddedElements, browser.SelectedChangedElements, browser.SelectedDeletedElements });
        }

        [Fact]
        public void ConflictBrowser_TakesOnlyOneVariantOfAnObject()
        {
            var first = Conflict("v", ConflictKind.Attribute);
            var second = Conflict("v2", ConflictKind.Attribute);
            // A shared Identifier makes the two conflicts variants of the same object.
            second.Identifier = first.Identifier;
            first.MultiVariantKind = second.MultiVariantKind = MultiVariantKind.VariantSingleFiltered;
            var package = Browser(Conflict("p", ConflictKind.ChildChanged, first, second)).ConflictEntities.Single();

            package.SetIsMarkedForImport();

            Assert.True(package.HasMultiVariantsInHierarchy);
            // Marking the package takes the first variant only. The second stays false, in the
            // order the children were given.
            Assert.Equal(new bool?[] { true, false }, package.SubConflictEntities.Select(c => c.IsMarkedForImport));
            // The variant that was not taken is shown as disabled.
            Assert.True(package.SubConflictEntities.Last().IsVariantDisabled);
        }

        [Fact]
        public void ConflictBrowser_KeepsAMarkedChildMarkedWhenItsReferencedParentIsMarked()
        {
            // Two plain attribute conflicts under one package, so only one child is marked before
            // the parent.
            var package = Browser(Conflict("p", ConflictKind.ChildChanged, Conflict("a", ConflictKind.Attribute), Conflict("b", ConflictKind.Attribute))).ConflictEntities.Single();
            var marked = package.SubConflictEntities.First();
            marked.SetIsMarkedForImport();
            package.ReferencingEntities.Add("elsewhere");

            package.SetIsMarkedForImport();

            // The child that was marked before the parent still keeps MARKED after the parent,
            // which has a referencing entity, is marked.
            Assert.Equal(SelectionState.MARKED, marked.SelectionState);
            Assert.True(marked.IsMarkedForImport);
        }

        [Fact]
        public void VariantOwnerDialog_OpensWithoutASystemPackagesView()
        {
            // Dialog data with SameOwner set and an empty list of root activities.
            var dialog = Component.Loaded<SelectVariantOwnerDialogModel>(new SelectVariantOwnerDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", "5", 1),
                SameOwner = true,
                RootActivities = new LazyViewDataCollection<ViewData>(new List<ViewData>()),
            });

            Assert.Null(dialog.SystemPackagesView);
            // With no root activities, the dialog has no sub-elements.
            Assert.Empty(dialog.SubElements.Cast<object>());
        }

        [Fact]
        public void ConflictBrowser_ShowsTheDetailsTheReplicationServiceGivesForTheSelectedConflict()
        {
            var browser = Browser(Conflict("p", ConflictKind.Attribute));
            // Every operation gets a detail view for the project.
            _server.OperationAnswer = operation => new ConflictEntityDetailViewData { EntityId = ProjectId };
            // Single asserts that exactly one such handler is registered.
            var machine = HandlerService.GetViewModelHandlers().OfType<ConflictBrowserSelectEntityStateMachine>().Single();

            // Selecting the conflict is what makes the handler query its detail.
            machine.SelectedItemChanged(new BaseSemanticStateMachine.BaseSemanticEventParams { ViewModel = browser.ConflictEntities.Single() });

            // Exactly one operation and no "start" or "commit", so the detail query runs outside a
            // conversation.
            Assert.Equal(new[] { Replication + "QueryConflictDetail" }, _server.Steps);
            // The detail keeps the selected conflict view model itself, not a copy.
            Assert.Same(browser.ConflictEntities.Single(), browser.DetailConflict.ConflictEntity);
            Assert.True(browser.DetailConflict.IsXmiMergeMode);
        }

        [Fact]
        public void Variant_UpdatesItsOriginalWithTheReviewedDifferencesInOneConversation()
        {
            var variant = new SimpleElementViewModel();
            // The variant is a bare element view model for an activity id.
            variant.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", "5", 1), null);
            var command = CommandService.GetGenericViewModelCommands(variant, true).OfType<VariantGenericCommandsUpdateOriginalCommand>().Single();
            // Only the difference query gets an answer, a browser for the project, and every other
            // operation returns null.
            _server.OperationAnswer = operation => operation == "ShowDifferencesFromVariantToOriginal" ? new ConflictBrowserViewData { EntityId = ProjectId } : null;
            // True confirms the review dialog, so the update goes ahead.
            Component.View.DialogAnswer = true;

            command.Execute(variant, null);

            // The review is the only dialog shown, and it is a conflict browser.
            var review = Assert.IsType<ConflictBrowserViewModel>(Component.View.ShownDialogs.Single());
            Assert.Equal(ImportType.OriginalFromVariant, review.ImportType);
            // All steps sit between one "start" and one "commit", with the difference query before
            // the update and no rollback.
            Assert.Equal(new[] { "start", Replication + "ShowDifferencesFromVariantToOriginal", Replication + "UpdateOriginalFromXmiStream", "commit" }, _server.Steps);
        }

        [Fact]
        public void ElementGroup_DropsItemsThatFitNoCriterionWhenSavedAndConfirmed()
        {
            // The "fits" item and the only criterion share this stereotype, and "other" has a
            // different one.
            var stereoType = new EntityId("StereoType", "1", 1);
            var dialog = Component.Loaded<ElementGroupDialogModel>(new ElementGroupDialogData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup", "3", 1),
                GroupItems = new ViewDataCollection<ElementGroupItemViewData>(new List<ElementGroupItemViewData>
                {
                    new ElementGroupItemViewData { Name = "fits", StereoTypeId = stereoType, StereoTypeHierarchy = "Requirement" },
                    new ElementGroupItemViewData { Name = "other", StereoTypeId = new EntityId("StereoType", "2", 1), StereoTypeHierarchy = "Risk" },
                }),
                ElementGroupCriteria = new ViewDataCollection<ElementGroupCriterionViewData>(new List<ElementGroupCriterionViewData>
                {
                    new ElementGroupCriterionViewData { StereoTypeId = stereoType, StereoTypeName = "Requirement" },
                }),
            });
            // OK answers the question about dropping the items that fit no criterion.
            Component.View.ConfirmOrCancelAnswer = DialogResult.OK;

            // "view" is passed as the command parameter and is what the dialog later closes.
            Component.Command(dialog, typeof(ElementGroupDialogSaveCommand)).Execute(dialog, "view");

            // Single asserts that exactly one update reached the server.
            var saved = (ElementGroupDialogData)Component.Server.Updated.Single();
            // Only the item whose stereotype matches the criterion is saved.
            Assert.Equal(new[] { "fits" }, saved.GroupItems.Items.Select(i => i.Name));
            // The dialog closes the view that was passed to the save command.
            Assert.Equal(new object[] { "view" }, Component.View.Closed);
        }

        /// <summary>Opens and ends conversations and records each step.</summary>
        private class ReplicationServer : Server, IRiaService, IRiaConversationService
        {
            /// <summary>
            /// Operations are recorded as "service/operation" and conversation calls as "start",
            /// "commit" or "rollback", in call order.
            /// </summary>
            public List<string> Steps = new List<string>();

            /// <summary>
            /// Records the step and hands the call to the inherited Server method, which sets the
            /// out parameters. The return value comes from OperationAnswer for the operation id
            /// alone, with no regard to which service was asked.
            /// </summary>
            ViewData IRiaService.ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
            {
                Steps.Add(modelServiceId + "/" + operationId);
                ExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos);
                return OperationAnswer(operationId);
            }

            /// <summary>
            /// Starts a conversation in the mode that was asked for.
            /// </summary>
            ConversationData IRiaConversationService.StartConversation(SessionInfo s, ConversationMode m)
            {
                Steps.Add("start");
                return new ConversationData(m);
            }

            /// <summary>
            /// A commit reports no modified entities.
            /// </summary>
            void IRiaConversationService.CommitConversation(SessionInfo s, ConversationData c, out IList<EntityId> e)
            {
                Steps.Add("commit");
                e = new List<EntityId>();
            }

            /// <summary>
            /// Only the step is recorded, so a test sees a rollback as a "rollback" entry in Steps.
            /// </summary>
            void IRiaConversationService.RollbackConversation(SessionInfo s, ConversationData c) => Steps.Add("rollback");
        }
    }
}
