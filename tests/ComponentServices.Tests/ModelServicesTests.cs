/*
 * Reaches package and navigation-bar services the way the client does, by full service id and
 * operation id through ModelServiceFactory. It also checks the post-import rule for package
 * positions and the order of the types a package can see. Execute is the shared entry point; it
 * passes no session and an empty filter list, so only operations that get by without a session are
 * exercised. The hierarchy test builds entities in memory and links them by setting owners and an
 * import, without saving anything.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ClassComponent.ClassServices.ExcelImport;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.PackageComponent.PackageServices.PostImportServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 002 PackageServices, 262 ClassServices and 109 InStepWorkspaceServices.
    /// </summary>
    public class ModelServicesTests
    {
        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            // The session is null and the filter list empty; the inputs are forwarded unchanged.
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void PackageOperationsTheClientSendsReachTheirMethods()
        {
            // Service ids are full type names; the prefix ends with a dot so the class name can be
            // appended.
            const string services = "Ixtevo.Objectif.Components.PackageComponent.PackageServices.";

            // A drop operation given a package context and a bare ViewData is expected to return
            // null.
            Assert.Null(Execute(services + "PackageDragDropService", "AddNewItemToSourceFile", new IPackage(), new ViewData()));
            // SetContainment given a plain ViewData instead of the link view data it needs throws
            // an ArgumentException that names that type.
            var error = Assert.Throws<ArgumentException>(() => Execute(services + "PackageModelService", "SetContainment", new IPackage(), new ViewData()));
            Assert.Contains("PackageContainmentLinkViewData", error.Message);
        }

        [Fact]
        public void PackagePositionsAreCheckedAfterAVariantInAProjectAndAfterAProjectThatIsNoCopy()
        {
            var service = new PackagePostImportUpdateService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.Variant };
            var context = new ImportContext { Configuration = configuration };

            // A Variant import on its own is refused, and it qualifies once it is also a variant
            // in a project.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));

            // A Project import marked as a copy operation is refused.
            configuration.ImportType = ImportType.Project;
            configuration.IsCopyOperation = true;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            // An Unknown import type is refused too, with the copy flag still set from above.
            configuration.ImportType = ImportType.Unknown;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
        }

        [Fact]
        public void AvailableTypesAreOwnClassesThenEnclosingPackagesThenImportedPackages()
        {
            var outer = new IPackage { Name = "Outer" };
            var inner = new IPackage { Name = "Inner", Owner = outer };
            var library = new IPackage { Name = "Library" };
            var imported = new IClass { Name = "Imported", ParentAsPackage = library };
            var enclosing = new IClass { Name = "Enclosing", ParentAsPackage = outer };
            var own = new IClass { Name = "Own", ParentAsPackage = inner };
            // The Import is not kept in a variable; it is created only for the two packages it
            // names, and Library's classes are expected among Inner's available types through it.
            new Import { Kind = ImportKind.PACKAGE_IMPORT, PackageImportingPackage = inner, ExportedPackage = library };

            // Expected order: Inner's own class, then the class of Outer, which encloses Inner,
            // then the class of the imported Library.
            Assert.Equal(new IType[] { own, enclosing, imported }, AvailableTypesHelper.GetAllAvailableTypesFromHierarchy(inner));
        }

        [Fact]
        public void NavigationBarOperationsTheClientSendsReachTheirMethods()
        {
            const string services = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.";

            // the project's bar is asked for a project, the organization's for an organization
            Assert.Throws<ArgumentException>(() => Execute(services + "NavigationBarService", "QueryProjectNavigationBar", new Organization()));
            Assert.Throws<ArgumentException>(() => Execute(services + "NavigationBarService", "QueryOrganizationNavigationBar", new Project()));
            // An insert into an existing group with a project context and an empty ViewData is
            // expected to return null.
            Assert.Null(Execute(services + "NavigationBarDragDropService", "InsertItemInExistingGroup", new Project(), new ViewData()));
        }
    }
}
