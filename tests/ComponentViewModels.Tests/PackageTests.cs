/*
 * Tests package view models: creating scopes and packages, sorting a package's children, editing
 * source code, containment links in diagrams, and generating binaries. Most tests drive
 * Component's scripted server and view. The binary test instead installs a real
 * RiaViewModelService backed by ConversationServer, which records the start, operation and
 * rollback steps of a conversation in the order they happen.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class PackageTests
    {
        /// <summary>
        /// Shared package id, used both for loaded packages and as the id of the saved package.
        /// </summary>
        private static readonly EntityId PackageId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Package", "1", 1);

        public PackageTests() => Component.Start();

        [Fact]
        public void SystemPackage_CreatesAFunctionalScopeInItOnlyWhenItsDialogIsConfirmed()
        {
            var package = Component.Loaded<SystemPackageViewModel>(new SystemPackageViewData { EntityId = PackageId, Name = "Drive" });
            // The dialog comes back already holding the name "Braking", as if the user had typed
            // it.
            Component.Server.InitAnswer = request => new FunctionalScopeDialogData { Name = "Braking" };
            // The create command another component (088) names for a system package, as its menu finds it.
            var create = Component.Command(package, typeof(SystemPackageCommandsCreateFunctionalScopeCommand));

            // DialogAnswer is not yet true, so the dialog is not confirmed and nothing is
            // inserted.
            create.Execute(package, null);
            Assert.Empty(Component.Server.Inserted);

            Component.View.DialogAnswer = true;
            // The inserted scope gets an id and takes the name from the dialog data that the
            // command sent.
            Component.Server.InsertAnswer = request => new FunctionalScopeViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope", "5", 1), Name = ((FunctionalScopeDialogData)request.ViewDataToInsert).Name };
            create.Execute(package, null);

            Assert.Equal("Braking", Assert.IsType<FunctionalScopeDialogData>(Component.Server.Inserted.Single()).Name);
            // The new scope appears among the package's additional children.
            Assert.Equal("Braking", Assert.IsType<FunctionalScopeViewModel>(package.AdditionalChildren.Single()).Name);
        }

        [Fact]
        public void SystemPackage_SortsItsChildrenByPositionAndNameOnlyWhileItIsSortedByPosition()
        {
            // The data object is kept so that it can be changed and loaded again below.
            var data = new SystemPackageViewData { EntityId = PackageId, Name = "Drive", PackageSortKind = PackageSortKind.Position };
            var package = Component.Loaded<SystemPackageViewModel>(data);

            Assert.Equal(TreeViewSortCriteria.PositionAndName, package.SubElementsSortCriteria);

            data.PackageSortKind = PackageSortKind.Default;
            // The same data is loaded again after the change, and the assertion reads from the
            // first package variable, so the test expects that view model to pick up the new sort
            // kind.
            Component.Loaded<SystemPackageViewModel>(data);

            // With Default sorting, the criteria change from PositionAndName to Separators.
            Assert.Equal(TreeViewSortCriteria.Separators, package.SubElementsSortCriteria);
        }

        [Fact]
        public void PackageDialog_SavesANewPackageOfAnOrganizationAsAnOrganizationPackageAndCloses()
        {
            // ContextKind.Organization on the owner is what makes the save produce an organization
            // package.
            var organization = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "4", 1) { ContextKind = ContextKind.Organization };
            var dialog = Component.Loaded<PackageDialogModel>(new PackageDialogData { OwnerEntityId = organization, Name = "Sales", AvailableLanguages = new List<string>() });
            ViewModel saved = null;
            // The saved result arrives through ProcessResultAction, not through the return value.
            dialog.ProcessResultAction = result => saved = result;
            Component.Server.InsertAnswer = request => new OrgPackageViewData { EntityId = PackageId, Name = ((PackageDialogData)request.ViewDataToInsert).Name };

            // The string "view" stands for the view that the save closes.
            Component.Command(dialog, typeof(PackageDialogSaveCommand)).Execute(dialog, "view");

            Assert.Equal("Sales", Assert.IsType<OrgPackageViewModel>(saved).Name);
            // Exactly that one view is closed.
            Assert.Equal(new object[] { "view" }, Component.View.Closed);
        }

        [Fact]
        public void SourceFileCode_AnEditedBodyKeepsTheFilesCustomAttributes()
        {
            var dialog = Component.Loaded<SourceFileCodeDialogModel>(new SourceFileCodeDialogData { Name = "Engine", Body = "int speed;", CustomAttributes = "[Serializable]" });

            // Setting Text changes only the body.
            dialog.Text = "int speed = 0;";

            var sent = dialog.GetViewData<SourceFileCodeDialogData>();
            Assert.Equal("int speed = 0;", sent.Body);
            // The custom attributes from the loaded data are still sent.
            Assert.Equal("[Serializable]", sent.CustomAttributes);
        }

        [Fact]
        public void PackageDiagram_LinksAContainedPackageFromItsParentWhicheverEndTheContextIs()
        {
            var diagram = Component.Loaded<PackageDiagramWindowModel>(new PackageDiagramWindowData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.PackageDiagram", "2", 1) });
            var parent = diagram.CreateItemInPackageNodes();
            var child = diagram.CreateItemInPackageNodes();
            var builder = new ContainmentLinkContextBuilder();

            // The link is built once from the parent through "Packages" and once from the child
            // through "ParentAsPackage".
            var fromParent = builder.BuildEdgeForSemanticElementId(diagram, parent, child, "Packages", null);
            var fromChild = builder.BuildEdgeForSemanticElementId(diagram, child, parent, "ParentAsPackage", null);

            foreach (var link in new[] { fromParent, fromChild })
            {
                // Both times, the parent is the source and the child the target.
                Assert.Equal(parent.IntermediaryId, link.SourceNodeIntermediaryId);
                Assert.Equal(child.IntermediaryId, link.TargetNodeIntermediaryId);
            }
            // Each build adds its own link, so there are two.
            Assert.Equal(2, diagram.PackageContainmentLinks.Count);
        }

        [Fact]
        public void GenerateBinaries_AsksForTheBinaryPackageAndRollsBackWhenNoPackageComes()
        {
            var server = new ConversationServer();
            var service = new RiaViewModelService();
            // Init runs before SetRiaService, and the service is installed as the instance before
            // any view model is loaded.
            service.Init();
            service.SetRiaService(server, false);
            ViewModelService.SetViewModelServiceInstance(service);
            // The view service is set back to Component.View, and the cursor service is a
            // recorder, so no real cursor is used.
            ViewModelService.SetViewService(Component.View);
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            var package = Component.Loaded<SystemPackageViewModel>(new SystemPackageViewData { EntityId = PackageId, Name = "Drive" });

            new SystemPackageViewGenerateBinariesCommand().Execute(package, null);

            // The conversation starts, asks once for package info, and rolls back because no
            // package info comes back; commit is never reached.
            Assert.Equal(new[] { "start", "Ixtevo.Objectif.Components.ProgrammingComponent.ProgrammingServices.ProgrammingService/GetPackageInfo", "rollback" }, server.Steps);
            // The single PackageInfoData input asks for a binary package, and the enum is compared
            // as a long.
            Assert.Equal((long)GenerateKind.GenerateBinaryPackage, server.OperationInputs.OfType<PackageInfoData>().Single().GenerateKind);
        }

        /// <summary>Opens and ends conversations and records each step; answers no operation.</summary>
        private class ConversationServer : Server, IRiaService, IRiaConversationService
        {
            /// <summary>
            /// Holds each step in the order it was called, for the test to read.
            /// </summary>
            public List<string> Steps = new List<string>();

            /// <summary>
            /// Records "service/operation" before handing the call to Server, so the order of steps
            /// matches the order of calls.
            /// </summary>
            ViewData IRiaService.ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
            {
                Steps.Add(modelServiceId + "/" + operationId);
                return ExecuteOperation(sessionInfo, conversationData, modelServiceId, operationId, contextViewDataId, inputViewDatas, filter, resultSubTreeRequests, out resultViewDataSubTrees, out modifiedEntities, out movedAndRemovedViewDataIds, out serverMessages, out qualityAssessmentInfos);
            }

            ConversationData IRiaConversationService.StartConversation(SessionInfo s, ConversationMode m)
            {
                Steps.Add("start");
                return new ConversationData(m);
            }

            void IRiaConversationService.CommitConversation(SessionInfo s, ConversationData c, out IList<EntityId> e)
            {
                Steps.Add("commit");
                // The out list must be assigned, so commit reports that no entities were modified.
                e = new List<EntityId>();
            }

            /// <summary>
            /// A rollback only records its step.
            /// </summary>
            void IRiaConversationService.RollbackConversation(SessionInfo s, ConversationData c) => Steps.Add("rollback");
        }
    }
}
