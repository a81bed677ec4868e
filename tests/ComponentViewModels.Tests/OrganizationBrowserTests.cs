/*
 * Tests how organizations and projects are created from the organization browser, and two rules of
 * the organization dialog. The create tests script Component.Server in two parts: OperationAnswer
 * supplies the view data of the dialog's inner view, and InitAnswer supplies the dialog data. The
 * test then inspects the dialog recorded in Component.View.ShownDialogs. The dialog tests build or
 * load an OrganizationDialogModel and check its paging mapping and its region list after a
 * refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class OrganizationBrowserTests
    {
        /// <summary>
        /// Full access on the organization id, so the browser's create commands are available on
        /// it.
        /// </summary>
        private static readonly EntityId OrganizationId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "4", 1) { ElementAccessKind = AccessKind.All };

        public OrganizationBrowserTests() => Component.Start();

        /// <summary>
        /// Loads the "Sales" organization with no child organizations and no projects.
        /// </summary>
        private static OrganizationBrowserOrganizationViewModel Organization() => Component.Loaded<OrganizationBrowserOrganizationViewModel>(new OrganizationBrowserOrganizationViewData
        {
            EntityId = OrganizationId,
            Name = "Sales",
            ChildOrganizations = new ViewDataCollection<OrganizationBrowserOrganizationViewData>(),
            Projects = new ViewDataCollection<OrganizationBrowserProjectViewData>(),
        });

        /// <summary>
        /// The offered list holds the same organization, so a dialog built from it can target
        /// "Sales".
        /// </summary>
        private static ViewDataCollection<OrganizationViewData> Offered() => new ViewDataCollection<OrganizationViewData>(new List<OrganizationViewData>
        {
            new OrganizationViewData { EntityId = OrganizationId, Name = "Sales", ChildOrganizations = new ViewDataCollection<OrganizationViewData>() },
        });

        [Fact]
        public void Organization_CreatesAnOrganizationInADialogOfferingTheOrganizationsToCreateIn()
        {
            var organization = Organization();
            // The inner view offers "Sales" and has it preselected, while the dialog data itself
            // starts empty.
            Component.Server.OperationAnswer = operation => new CreateOrganizationViewData { Organizations = Offered(), SelectedOrganizationId = OrganizationId };
            Component.Server.InitAnswer = request => new CreateOrganizationDialogData();

            Component.Command(organization, typeof(OrganizationBrowserOrganizationViewCreateOrganizationCommand)).Execute(organization, null);

            // Exactly one dialog must be shown.
            var dialog = Assert.IsType<CreateOrganizationDialogModel>(Component.View.ShownDialogs.Single());
            Assert.Equal("Sales", dialog.CreateOrganizationView.Organizations.Single().Name);
            // The init request names the dialog data type by its full type name.
            Assert.Equal(typeof(CreateOrganizationDialogData).FullName, Component.Server.Inits.Single().ResultViewDataTypeId);
        }

        [Fact]
        public void Organization_CreatesAPlainProjectThroughTheProjectDialog()
        {
            var organization = Organization();
            // Every offered collection is empty but not null.
            Component.Server.OperationAnswer = operation => new CreateProjectViewData
            {
                Organizations = Offered(),
                ProjectTemplates = new ViewDataCollection<ProjectTemplateViewData>(),
                AllAvailableGeographicalRegions = new ViewDataCollection<GeographicalRegionViewData>(),
                AvailableProjectsFromCloudStorage = new ViewDataCollection<AvailableProjectFromCloudStorageViewData>(),
            };
            Component.Server.InitAnswer = request => new CreateProjectDialogData();

            Component.Command(organization, typeof(OrganizationBrowserOrganizationViewCreateProjectCommand)).Execute(organization, null);

            var dialog = Assert.IsType<CreateProjectDialogModel>(Component.View.ShownDialogs.Single());
            // The plain create command targets the Project stereotype.
            Assert.Equal(ProjectStereoType.Project, dialog.CreateProjectView.TargetStereoType);
        }

        [Fact]
        public void OrganizationDialog_StoresGridPagingAsOnOffOrLeftToTheDefault()
        {
            var dialog = new OrganizationDialogModel();
            // The dialog is built as new, without loaded data or a server.
            dialog.InitNew(null);

            // GridPagingKind maps onto the nullable flag: Disabled gives false, Enabled gives
            // true, and Default gives null, which leaves paging to the default.
            dialog.GridPagingKind = GridPagingKind.Disabled;
            Assert.False(dialog.GridPagingIsEnabled);
            dialog.GridPagingKind = GridPagingKind.Enabled;
            Assert.True(dialog.GridPagingIsEnabled);
            dialog.GridPagingKind = GridPagingKind.Default;
            Assert.Null(dialog.GridPagingIsEnabled);
        }

        [Fact]
        public void OrganizationDialog_KeepsOneUninitializedRegionWhenRefreshedFromItsOwnData()
        {
            // The loaded data has an empty region list.
            var dialog = Component.Loaded<OrganizationDialogModel>(new OrganizationDialogData
            {
                EntityId = OrganizationId,
                Name = "Sales",
                ShortName = "SALES",
                AllAvailableGeographicalRegions = new ViewDataCollection<GeographicalRegionViewData>(),
            });

            // query: false refreshes from the dialog's own data without asking the server. The
            // full namespace is needed because ViewModelService is not imported here.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.RefreshViewModel(dialog, query: false);

            // After the refresh, the empty list holds exactly one region.
            Assert.Single(dialog.AllAvailableGeographicalRegions);
        }
    }
}
