/*
 * Exercises file and directory products and the Excel import. The file-product check-out test and
 * the directory dialog test work through Component's recorded server and view. The download test
 * makes the query answer a dialog view data and cancels the shown dialog. The import test replaces
 * the view model service with a RiaViewModelService over ConversationServer, so the import runs
 * through a real conversation. It then waits for the dialog's outcome flags and checks the
 * recorded order of start, operation and commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ProductTests
    {
        /// <summary>
        /// Shared by the file product tests and also used as the entity id of the Excel import
        /// dialog.
        /// </summary>
        private static readonly EntityId FileId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct", "3", 1);

        public ProductTests() => Component.Start();

        [Fact]
        public void FileProduct_CanBeCheckedOutOnlyWhileNoUserHoldsIt()
        {
            var free = Component.Loaded<FileProductViewModel>(new FileProductViewData { EntityId = FileId, Name = "spec.docx" });
            // The predicate form of Assert.Single fails unless exactly one generic command is a
            // check-out command.
            var checkOut = Assert.Single(free.GenericCommands, command => command is FileProductCommandsCheckOutCommand);

            Assert.True(checkOut.CanExecute(free));

            var user = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser", "8", 1);
            // Same id and name as the free file; only CheckOutUserId differs, so the second result
            // depends on that field alone.
            var locked = Component.Loaded<FileProductViewModel>(new FileProductViewData { EntityId = FileId, Name = "spec.docx", CheckOutUserId = user });

            // The command taken from the free file is asked about the locked one, so CanExecute
            // reads the argument it is given.
            Assert.False(checkOut.CanExecute(locked));
        }

        [Fact]
        public void DirectoryDialog_SavesANewDirectoryAndHandsItOnAsADirectoryProduct()
        {
            var owner = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "5", 1);
            var dialog = Component.Loaded<DirectoryProductDialogViewModel>(new DirectoryProductDialogViewData { OwnerEntityId = owner, Name = "src" });
            ViewModel saved = null;
            // Captures the view model that the dialog hands on after saving, so the test can
            // inspect it.
            dialog.ProcessResultAction = result => saved = result;
            // The insert answer echoes the dialog's name under a new id (6, not the owner's 5), so
            // the saved view model comes from the server's reply.
            Component.Server.InsertAnswer = request => new DirectoryProductViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "6", 1),
                Name = ((DirectoryProductDialogViewData)request.ViewDataToInsert).Name,
            };

            // The "view" parameter is what the dialog is expected to close afterwards, as the
            // Closed check shows.
            Component.Command(dialog, typeof(DirectoryProductDialogViewSaveCommand)).Execute(dialog, "view");

            Assert.Equal("src", Assert.IsType<DirectoryProductViewModel>(saved).Name);
            Assert.Equal(new object[] { "view" }, Component.View.Closed);
        }

        [Fact]
        public void DirectoryProduct_DownloadAsksForTheDirectoryInTheGetDirectoryDialog()
        {
            var directoryId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", "5", 1);
            var directory = Component.Loaded<DirectoryProductViewModel>(new DirectoryProductViewData { EntityId = directoryId, Name = "src" });
            // Any query is answered with a directory dialog view data for the id it asked about.
            Component.Server.QueryAnswer = request => new GetDirectoryProductDialogViewData { EntityId = request.ViewDataId.EntityId };
            // Cancelled, so the download is asked for and nothing is fetched.
            Component.View.DialogAnswer = false;

            Component.Command(directory, typeof(DirectoryProductViewDownloadDirectoryCommand)).Execute(directory, "view");

            // Exactly one query must be made, and it must be for the directory's own id.
            Assert.Equal(directoryId, Component.Server.Queries.Single().ViewDataId.EntityId);
            Assert.IsType<GetDirectoryProductDialogViewModel>(Component.View.ShownDialogs.Single());
        }

        [Fact]
        public void ExcelImport_RunsInAReadWriteConversationThatIsCommitted()
        {
            var package = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Package", "4", 1);
            var nameColumn = new ArtefactPropertyToExcelColumnViewData { ArtefactPropertyName = "Name", ColumnHeader = "Title" };
            // The mapping ties the artefact property Name to the Excel column headed Title and is
            // marked as mapped.
            var dialog = Component.Loaded<ArtefactsFromExcelDialogModel>(new ArtefactsFromExcelDialogData
            {
                EntityId = FileId,
                SelectedPackageId = package,
                MappingDialog = new ArtefactsExcelMappingDialogData
                {
                    Master = new ArtefactsExcelMappingViewData
                    {
                        IsMapped = true,
                        ArtefactPropertyViews = new ViewDataCollection<ArtefactPropertyViewData>(new List<ArtefactPropertyViewData> { new ArtefactPropertyViewData { ArtefactPropertyName = "Name", ArtefactDisplayKey = "Name" } }),
                        ArtefactPropertyToExcelColumnViews = new ViewDataCollection<ArtefactPropertyToExcelColumnViewData>(new List<ArtefactPropertyToExcelColumnViewData> { nameColumn })
                    }
                }
            });
            // The command is looked up while Component's setup is still in place, before the
            // service is replaced.
            var import = Component.Command(dialog, typeof(ArtefactsFromExcelDialogImportArtefactsCommand));
            var server = new ConversationServer();
            var service = new RiaViewModelService();
            service.Init();
            // From here on, server calls from view models go to ConversationServer.
            service.SetRiaService(server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            // Dialogs still go to Component's view after the service instance is swapped.
            ViewModelService.SetViewService(Component.View);

            import.Execute(dialog, null);

            // The outcome flags may be set after Execute returns, so the test polls them;
            // SpinUntil returns false after 20 seconds and the assert then fails.
            Assert.True(SpinWait.SpinUntil(() => dialog.OperationSucceeded || dialog.OperationFailed, TimeSpan.FromSeconds(20)));
            // Exact order matters: the conversation starts in ReadWrite mode, the import runs
            // inside it, and then it is committed, with no rollback.
            Assert.Equal(new[] { "start ReadWrite", "ImportArtefactsFromExcel", "commit" }, server.Steps);
            Assert.True(dialog.OperationSucceeded);
        }

        /// <summary>Opens conversations, runs operations started in them at once and records each step.</summary>
        private class ConversationServer : Server, IRiaService, IRiaConversationService
        {
            /// <summary>
            /// Holds one entry per call, in call order, for the test to compare.
            /// </summary>
            public List<string> Steps = new List<string>();

            ConversationData IRiaConversationService.StartConversation(SessionInfo s, ConversationMode m)
            {
                // Records the requested mode, so the entry reads as "start" followed by the mode
                // name.
                Steps.Add("start " + m);
                return new ConversationData(m);
            }

            void IRiaService.BeginExecuteOperation(SessionInfo s, ConversationData c, string ms, string op, ViewDataId ctx, IEnumerable<ViewData> i, out IList<ServerMessageInfo> m, out IList<QualityAssessmentInfo> q)
            {
                // Records only the operation name and reports no messages or quality assessments.
                Steps.Add(op);
                m = new List<ServerMessageInfo>();
                q = new List<QualityAssessmentInfo>();
            }

            RiaConversationState IRiaConversationService.CheckConversationState(SessionInfo s, ConversationData c, out Exception e)
            {
                e = null;
                // Reports the conversation as closed with no error at the first check, so the
                // client can move straight on to commit.
                return RiaConversationState.CLOSED;
            }

            void IRiaConversationService.CommitConversation(SessionInfo s, ConversationData c, out IList<EntityId> e)
            {
                Steps.Add("commit");
                e = new List<EntityId>();
            }

            /// <summary>
            /// A rollback would appear in Steps, so the exact Steps check in the import test also
            /// proves none happened.
            /// </summary>
            void IRiaConversationService.RollbackConversation(SessionInfo s, ConversationData c) => Steps.Add("rollback");
        }
    }
}
