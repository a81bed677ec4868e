/*
 * Three database tests. Each writes a small model in one session and commits it, then opens a new
 * session to read it back through a diagram or context-entry service and check what that service
 * produced. Every test first generates the stereotype definitions, because each entity it creates
 * takes its global stereotype by type from the session. Entity ids taken after the commit are the
 * only state passed from the writing session to the reading one, so only what was committed is
 * seen when reading.
 */
namespace ComponentServices.Tests
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockServices;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
    using Ixtevo.RiaFramework.RiaDiagramServices;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// An element created through a form on a diagram: 151's OpenFormService hands it to 345's
    /// RiaDiagramService, which runs the diagram's add-node extension and the element type's
    /// create-node extension that 053's block component ships (on 359's bases), on a database
    /// whose global stereotypes the definitions step gave.
    /// </summary>
    public class DiagramNodeTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ABlockCreatedOnABlockDiagramGetsABlockNodeThereWhereTheFormPlacedIt()
        {
            // Must run before any GetGlobalStereoTypeByType call below, since each of those looks
            // up a stereotype for one entity type.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            // Declared outside the using block so the id outlives the writing session and can be
            // queried in the reading one.
            EntityId diagramId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                // The saves and the add-node call share this one transaction. The node is
                // therefore committed together with the diagram and the block it refers to.
                session.BeginTransaction();
                // Ownership chain: the project owns the package, and the package owns both the
                // diagram and the block.
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Design", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                // BlockDiagram and Block are built with the session, and their owner is set on
                // Instance, not on the object itself.
                var diagram = new BlockDiagram(session) { Name = "Drive train", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(BlockDiagram)) };
                diagram.Instance.Owner = package;
                var block = new Block(session) { Name = "Engine", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Block)) };
                block.Instance.Owner = package;
                session.Save(project);
                session.Save(package);
                session.Save(diagram);
                session.Save(block);

                // The view data carries the placement the form chose. X 40, Y 60 and Width 120 are
                // read back from the stored node below.
                RiaDiagramService.ExecuteAddNodeToDiagram(session, block.Instance, diagram, new FormNodeViewData { X = 40, Y = 60, Width = 120, Height = 80 });
                session.Commit();
                // The id is taken after Commit, which is the state the second session reads.
                diagramId = EntityService.GetEntityId(session, diagram);
            }

            // A new session, so the node comes from the committed data and not from objects still
            // held by the first session.
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Single also checks the count: it throws if adding produced no block node or more
                // than one.
                var node = session.QueryEntity<BlockDiagram>(diagramId).BlockNodes.Single();
                Assert.Equal("Engine", node.Block.Name);
                Assert.Equal(40, node.Instance.X);
                Assert.Equal(60, node.Instance.Y);
                Assert.Equal(120, node.Instance.Width);
            }
        }

        [DatabaseFact]
        public void APackageThatReferencesADiagramListsItUnderTheDiagramsViewData()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            // Only the package id is needed, since the reading side starts from the package and
            // must find the diagram through the reference.
            EntityId packageId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Design", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                var diagram = new PackageDiagram(session) { Name = "Overview", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(PackageDiagram)) };
                diagram.Instance.Owner = package;
                // The reference's client is the package and its server is the diagram. Seen from
                // the package, the diagram therefore falls in the Servers direction checked below.
                var reference = new PackageDiagramReference(session) { Name = "Shows", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(PackageDiagramReference)) };
                reference.Instance.ClientElement = package;
                reference.Instance.ServerElement = diagram.Instance;
                reference.Instance.Owner = package;
                session.Save(project);
                session.Save(package);
                session.Save(diagram);
                session.Save(reference);
                session.Commit();
                packageId = EntityService.GetEntityId(session, package);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Maps entity types to view-data names. The assertion expects the name registered
                // here for PackageDiagram to be reported for the diagram at the other end.
                var viewDataTypes = new ViewDataTypeInformation();
                viewDataTypes.Add(typeof(PackageDiagramReference), "ReferenceViewData");
                viewDataTypes.Add(typeof(PackageDiagram), "DiagramViewData");
                // Filled in place by the builder; it starts empty so every entry it holds comes
                // from this one call.
                var entries = new List<ShowNodeContextEntryViewData>();

                new PackageContextEntriesBuilder().BuildPackageEntries(session, session.QueryEntity<IPackage>(packageId), entries, viewDataTypes);

                // Single throws unless exactly one entry has the Servers direction.
                Assert.Equal("DiagramViewData", entries.Single(e => e.DirectionName == "Servers").OtherElementViewDataFullName);
            }
        }

        [DatabaseFact]
        public void AFlowPortConnectedToAnotherBlocksFlowPortListsThatBlockAsTheOwner()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            // The outlet is where the reading side starts, and the pump's id is what the entry
            // must report as the other element's owner.
            EntityId outletId, pumpId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Design", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                var engine = new Block(session) { Name = "Engine", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Block)) };
                engine.Instance.Owner = package;
                var pump = new Block(session) { Name = "Pump", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Block)) };
                pump.Instance.Owner = package;
                // The nested initializer Instance = { Owner = ... } assigns Owner on the object
                // the Instance getter returns, rather than replacing Instance.
                var outlet = new FlowPort(session) { Instance = { Owner = engine.Instance }, Name = "Outlet", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(FlowPort)) };
                var inlet = new FlowPort(session) { Instance = { Owner = pump.Instance }, Name = "Inlet", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(FlowPort)) };
                // The connector runs from the outlet (source) to the inlet (target). From the
                // outlet's side the inlet is therefore the server.
                var connector = new ConnectorRelationship(session) { Name = "Fuel", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ConnectorRelationship)), SourceFlowPort = outlet, TargetFlowPort = inlet };
                connector.Instance.Owner = package;
                session.Save(project);
                session.Save(package);
                session.Save(engine);
                session.Save(pump);
                session.Save(outlet);
                session.Save(inlet);
                session.Save(connector);
                session.Commit();
                outletId = EntityService.GetEntityId(session, outlet);
                pumpId = EntityService.GetEntityId(session, pump);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                var viewDataTypes = new ViewDataTypeInformation();
                viewDataTypes.Add(typeof(ConnectorRelationship), "ConnectorViewData");
                viewDataTypes.Add(typeof(FlowPort), "FlowPortViewData");
                var entries = new List<ShowNodeContextEntryViewData>();

                // Builds entries from the outlet's side; the connector's entry names the flow port
                // at its other end.
                new FlowPortContextEntriesBuilder().BuildEntries(session, session.QueryEntity<FlowPort>(outletId), entries, viewDataTypes);

                var entry = entries.Single(e => e.DirectionName == "Servers");
                Assert.Equal("Inlet", entry.OtherElementName);
                // The owner reported is the inlet's block, Pump, not Engine, which owns the outlet
                // the query started from.
                Assert.Equal("Pump", entry.OtherElementOwnerName);
                Assert.Equal(pumpId, entry.OtherElementOwnerId);
            }
        }
    }
}
