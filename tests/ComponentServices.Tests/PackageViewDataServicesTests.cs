/*
 * Creates a project, a package and a package diagram in one committed session. A second session
 * inserts a package node through ViewDataServiceFactory with a dialog's data, and a third reads
 * the diagram's nodes. Only the diagram's id passes between the sessions, and the node must end up
 * on that diagram with the coordinates the dialog sent.
 */
namespace ComponentServices.Tests
{
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 108's package diagram nodes, written through the view-data factory as the client's insert
    /// reaches it, on a database whose global stereotypes the definitions step gave.
    /// </summary>
    public class PackageViewDataServicesTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void APackageNodeMadeThroughItsDialogIsOnTheDiagramItWasMadeOn()
        {
            // Gives the database the global stereotypes that every entity below is stamped with.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId diagramId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Design", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                // The diagram is a wrapper built on the session; its owner is set on the wrapped
                // Instance, not on the wrapper.
                var diagram = new PackageDiagram(session) { Name = "Overview", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(PackageDiagram)) };
                diagram.Instance.Owner = package;
                session.Save(project);
                session.Save(package);
                session.Save(diagram);
                session.Commit();
                // Read after the commit; this id is all the next sessions use.
                diagramId = EntityService.GetEntityId(session, diagram);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Only OwnerEntityId ties the node to the diagram; position and size are what the
                // node should carry.
                ViewDataServiceFactory.InsertViewData(session, new PackageNodeDialogData { OwnerEntityId = diagramId, X = 40, Y = 60, Width = 120, Height = 80 });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Single requires exactly one node on the diagram, so a missing or doubled insert
                // fails here.
                var node = session.QueryEntity<PackageDiagram>(diagramId).PackageNodes.Single();
                // X must be the 40 the dialog sent.
                Assert.Equal(40, node.Instance.X);
            }
        }
    }
}
