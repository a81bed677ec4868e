using System;
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace LinkConnectorBase.Tests
{
    /// <summary>
    /// "Create link file" on an element: the client writes the link for the element in the open
    /// project, and LinkConnector reads it from the file.
    /// </summary>
    public class LinkCreatorTests
    {
        /// <summary>
        /// The relationship and requirement ids carry this supertype; the project id is built
        /// without it.
        /// </summary>
        private const string ElementSuperType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        private const string Server = "http://server:8080/Objectif/Org";
        /// <summary>
        /// The context of the link written in the first test comes from this id, 7.
        /// </summary>
        private static readonly EntityId Project = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "7", 1);
        private static readonly EntityId Relationship = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.SatisfiesReqRship", ElementSuperType, "40", 1);
        private static readonly EntityId Requirement = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Requirement", ElementSuperType, "41", 1);

        [Fact]
        public void TheLinkFileOfARelationshipNamesItsTargetInTheOpenProject()
        {
            // Collects service/operation for each server call, so the test can prove exactly one
            // call was made.
            var operations = new List<string>();
            var viewModelService = new RiaViewModelService();
            viewModelService.Init();
            // The server resolves the relationship to the element it points to.
            viewModelService.SetRiaService(Stand<IRiaService>.With(("ExecuteOperation", a =>
            {
                // Arguments 2 and 3 carry the service and operation names.
                operations.Add(a[2] + "/" + a[3]);
                // Slots 8 to 12 are filled as the call's out values, each with an empty list, so
                // no extra view data, ids or messages come back.
                a[8] = new List<ViewData>(); a[9] = new List<EntityId>(); a[10] = new List<ViewDataInstanceId>();
                a[11] = new List<ServerMessageInfo>(); a[12] = new List<QualityAssessmentInfo>();
                // The answer names the requirement, id 41, as the relationship's target. That id,
                // not the relationship's own 40, ends up as the referenced element.
                return new ElementLinkViewData { Name = "Braking distance", ContextEntityId = Requirement };
            })), false);
            ViewModelService.SetViewModelServiceInstance(viewModelService);
            ViewModelFactory.SetViewModelFactoyInstance(new RiaViewModelFactory());
            // Dispatch runs the delegate at once on the calling thread, so work sent to the UI
            // thread finishes before the asserts.
            ViewModelService.SetViewService(Stand<IViewService>.With(("Dispatch", a => ((Delegate)a[0]).DynamicInvoke((object[])a[1]))));

            // The open project as the workspace holds it.
            var project = ViewModelFactory.GetOrCreate<ProjectViewModel>(null, new ProjectViewData { EntityId = Project, Name = "Apollo" });
            // GetActiveProject returns the project view model built above, so the link's context
            // comes from it.
            WorkspaceService.SetWorkspaceServiceInstance(Stand<IWorkspaceService>.With(("GetActiveProject", a => project)));
            var application = Stand<IApplication>.With(
                ("get_ConnectedEndpointBaseAddress", a => Server),
                ("get_ApplicationSettings", a => Stand<IApplicationSettings>.With(("get_WebServiceUrl", b => "http://server/web"))),
                ("get_ActiveDatabaseUser", a => Stand<IActiveDatabaseUser>.With(("get_FullName", b => "Anna Berg"))));
            ApplicationService.SetApplicationServiceInstance(Stand<IApplicationService>.With(("get_Application", a => application)));
            // BuildMessage returns its first argument unchanged.
            LocalizationService.SetLocalizationServiceInstance(Stand<ILocalizationService>.With(("BuildMessage", a => a[0])));
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            WpfViewService.ApplicationService = Stand<IWpfApplicationService>.With(("ShowSaveFileDialog", a => { a[1] = path; return true; }));

            // As the share menu builds it: the element's view model, initialised with its id.
            var element = new ElementViewModel();
            // The element view model gets only the relationship's id and no view data.
            element.Init(Relationship, null);
            var file = new FileInfo(path + LinkFileInfo.GetFileExtension());
            try
            {
                Assert.True(LinkCreatorService.TrySaveArtefactAsLinkFile(element, Relationship, null));

                // Exactly one server operation is made: resolving the relationship's target.
                Assert.Equal(new[] { "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LinkHelperService/GetTargetElementOfRelationship" }, operations);
                Assert.True(LinkFileReader.TryReadProductlineLinkFile(file, out var link));
                Assert.Equal(Server, link.ServiceEndpointAddress);
                Assert.Equal("http://server/web", link.WebServiceUrl);
                Assert.Equal("Anna Berg", link.CreatedByUser);
                Assert.Equal("7", link.Context.Id);
                Assert.Equal("41", link.ReferencedElement.Id);
            }
            finally
            {
                // FileInfo.Delete does nothing for a file that was never written, so this cleanup
                // holds even when the save fails.
                file.Delete();
            }
        }

        [Fact]
        public void TheLinkOfAProjectDraggedFromTheOpenOrganizationHasTheProjectAsItsContext()
        {
            // Unlike Project above, this id is built with the element supertype.
            var apollo = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", ElementSuperType, "7", 1);
            var viewModelService = new RiaViewModelService();
            viewModelService.Init();
            // A project is no relationship, so the server sends its link without a context id.
            viewModelService.SetRiaService(Stand<IRiaService>.With(("ExecuteOperation", a =>
            {
                a[8] = new List<ViewData>(); a[9] = new List<EntityId>(); a[10] = new List<ViewDataInstanceId>();
                a[11] = new List<ServerMessageInfo>(); a[12] = new List<QualityAssessmentInfo>();
                // The collection holds a single link, which leads to the single ProductlineLink
                // asserted below.
                return new ElementLinksViewData { ElementLinks = new ViewDataCollection<ElementLinkViewData>(new List<ElementLinkViewData> { new ElementLinkViewData { EntityId = apollo, Name = "Apollo" } }) };
            })), false);
            ViewModelService.SetViewModelServiceInstance(viewModelService);
            ViewModelFactory.SetViewModelFactoyInstance(new RiaViewModelFactory());
            ViewModelService.SetViewService(Stand<IViewService>.With(("Dispatch", a => ((Delegate)a[0]).DynamicInvoke((object[])a[1]))));
            var organization = new WorkspaceOrganizationViewModel();
            organization.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", ElementSuperType, "2", 1), null);
            // No project is open, so only the organisation is active.
            WorkspaceService.SetWorkspaceServiceInstance(Stand<IWorkspaceService>.With(("GetActiveProject", a => null), ("GetActiveOrganization", a => organization)));
            var application = Stand<IApplication>.With(
                ("get_ConnectedEndpointBaseAddress", a => Server),
                ("get_ApplicationSettings", a => Stand<IApplicationSettings>.With(("get_WebServiceUrl", b => "http://server/web"))),
                ("get_ActiveDatabaseUser", a => Stand<IActiveDatabaseUser>.With(("get_FullName", b => "Anna Berg"))));
            ApplicationService.SetApplicationServiceInstance(Stand<IApplicationService>.With(("get_Application", a => application)));
            var project = new ElementViewModel();
            project.Init(apollo, null);

            // Assert.Single fails unless exactly one link is built for the one dragged view model.
            var link = Assert.Single(LinkCreatorService.GetProductlineLinks(new[] { project }));

            Assert.Equal("7", link.ReferencedElement.Id);
            // With no open project and no context id from the server, the project itself becomes
            // the context, both by id and by name.
            Assert.Equal("7", link.Context.Id);
            Assert.Equal("Apollo", link.ContextName);
        }
    }
}
