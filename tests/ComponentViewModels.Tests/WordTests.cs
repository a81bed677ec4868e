/*
 * Tests Word-related view models through the Component test host, which the constructor starts
 * before each test. CanCompare loads a conflict detail for a document entity with one Checksum
 * attribute. It then sets the detail's conflict entity stereotype hierarchy and asks the compare
 * command whether it can run, so each assertion varies only the import type and the hierarchy. The
 * save test installs a RiaViewModelService backed by RefusingServer, whose recorded Steps show the
 * conversation being started and then rolled back when the insert throws.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// 136 WordViewModels. Opening, comparing and generating documents need Word and the server and
    /// wait for them.
    /// </summary>
    public class WordTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Component.Start runs before each test,
        /// not once per class.
        /// </summary>
        public WordTests() => Component.Start();

        private static bool CanCompare(ImportType importType, string stereoTypeHierarchy)
        {
            // The detail is loaded from view data as the client would receive it; only import type
            // and stereotype hierarchy differ between calls.
            var detail = Component.Loaded<ConflictEntityDetailViewModel>(new ConflictEntityDetailViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Document", "7", 1),
                ImportType = importType,
                Attributes = new ViewDataCollection<ConflictEntityAttributeViewData>(new List<ConflictEntityAttributeViewData>
                {
                    new ConflictEntityAttributeViewData { Name = "Checksum" },
                }),
            });
            // The conflict entity is assigned after loading, so its stereotype hierarchy is the
            // one the command reads.
            detail.ConflictEntity = new ConflictEntityViewModel { StereoTypeHierarchy = stereoTypeHierarchy };
            // Only CanExecute is asked; the comparison itself is never run.
            return Component.Command(detail, typeof(ConflictEntityDetailViewModelWordCommandsCompareDocumentCommand)).CanExecute(detail);
        }

        [Fact]
        public void CompareDocument_IsOfferedForADocumentChangedOnBothSidesOfAMergeOrARevisionImport()
        {
            // The hierarchy is pipe-separated: "Element|Document" is accepted like plain
            // "Document", while "Element|DocumentTemplate" below is refused, so a match on the
            // substring Document alone is not enough.
            Assert.True(CanCompare(ImportType.ProjectFromTemplate, "Element|Document"));
            Assert.True(CanCompare(ImportType.VariantFromOriginal, "Document"));
            Assert.True(CanCompare(ImportType.ConflictOnRevisions, "Document"));
            // a conflict resolved interactively is no import of a version of the document
            Assert.False(CanCompare(ImportType.InteractiveResolve, "Document"));
            Assert.False(CanCompare(ImportType.ProjectFromTemplate, "Element|DocumentTemplate"));
        }

        [Fact]
        public void SaveTemplate_TheServerRefusesTheNewTemplate_TheDialogStaysOpenWithItsInput()
        {
            var dialog = Component.Loaded<DocumentTemplateDialogModel>(new DocumentTemplateDialogData { Name = "Manual" });
            // A dirty dialog gives unsaved input whose survival is checked after the failed save.
            dialog.IsDirty = true;
            var server = new RefusingServer();
            // The service is initialized before the server is attached, then installed globally
            // with the test view, so the save command's server calls reach RefusingServer.
            var service = new RiaViewModelService();
            service.Init();
            service.SetRiaService(server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            ViewModelService.SetViewService(Component.View);

            // The save opens a conversation and the insert throws; the assertions expect a
            // rollback, no closed view and the dirty flag still set.
            Component.Command(dialog, typeof(DocumentTemplateDialogCommandsSaveCommand)).Execute(dialog, "view");

            Assert.Equal(new[] { "start", "rollback" }, server.Steps);
            Assert.Empty(Component.View.Closed);
            Assert.True(dialog.IsDirty);
        }

        /// <summary>Opens and rolls back conversations and refuses every insert.</summary>
        private class RefusingServer : Server, IRiaService, IRiaConversationService
        {
            /// <summary>
            /// Conversation calls in arrival order; the insert adds no entry, so the expected
            /// sequence is exactly start, then rollback.
            /// </summary>
            public List<string> Steps = new List<string>();

            ConversationData IRiaConversationService.StartConversation(SessionInfo s, ConversationMode m)
            {
                Steps.Add("start");
                return new ConversationData(m);
            }

            IList<ViewData> IRiaService.InsertViewDatasAndQueryResult(SessionInfo s, ConversationData c, IEnumerable<InsertRequest> r, out IList<ViewData> a, out IList<EntityId> e, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
            {
                // Every insert fails, which sends the save command down its error path.
                throw new InvalidOperationException("The template is refused.");
            }

            void IRiaConversationService.RollbackConversation(SessionInfo s, ConversationData c) => Steps.Add("rollback");
        }
    }
}
