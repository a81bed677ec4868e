namespace DiagramServices.Tests
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
    using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>A package diagram's extension, as the package component writes one: packages may be added.</summary>
    public class AddNodeToPackageDiagram : AddNodeToDiagramExtensionBase<PackageDiagram>
    {
        public object AddedEntity;
        public PackageDiagram AddedTo;

        protected override bool IsSemanticEntityTypeValid(string semanticEntityFullTypeName) => semanticEntityFullTypeName == typeof(IPackage).FullName;

        protected override void AddNodeToDiagram(RiaSession session, object contextEntity, PackageDiagram contextDiagram, IFormNodeView formNodeViewData)
        {
            AddedEntity = contextEntity;
            AddedTo = contextDiagram;
        }
    }

    /// <summary>Creates package nodes in package diagrams only.</summary>
    public class CreatePackageNode : CreateNodeExtensionBase<IPackage>
    {
        public static readonly EntityId CreatedNodeId = new EntityId(typeof(IAbstractDiagramNode), "7", 1);
        public IAbstractDiagram CreatedIn;

        protected override bool IsDiagramTypeValid(string diagramEntityFullTypeName) => diagramEntityFullTypeName == typeof(PackageDiagram).FullName;

        protected override EntityId CreateNode(RiaSession session, IPackage semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView formNodeViewData)
        {
            CreatedIn = diagramInstance;
            return CreatedNodeId;
        }
    }

    public class NodeExtensionTests
    {
        /// <summary>
        /// The session is only passed on along these paths. A constructed one would look for its
        /// persistence session, which needs the database (and scans WPF types Mono cannot load).
        /// </summary>
        private static RiaSession Session() => (RiaSession)FormatterServices.GetUninitializedObject(typeof(RiaSession));

        [Fact]
        public void AnElementOfATypeTheDiagramAcceptsIsAddedToThatDiagram()
        {
            var session = Session();
            var diagram = new PackageDiagram(session);
            var package = new IPackage();
            IAddNodeToDiagramExtension extension = new AddNodeToPackageDiagram();

            Assert.True(extension.IsValid(session, diagram));
            extension.AddNodeToDiagram(session, package, diagram, new FormNodeViewData());

            Assert.Same(package, ((AddNodeToPackageDiagram)extension).AddedEntity);
            Assert.Same(diagram, ((AddNodeToPackageDiagram)extension).AddedTo);
        }

        [Fact]
        public void ANodeIsCreatedInTheDiagramTheWrapperStandsFor()
        {
            var session = Session();
            var diagram = new PackageDiagram(session);
            ICreateNodeExtension extension = new CreatePackageNode();

            var nodeId = extension.CreateNode(session, new IPackage(), diagram, new FormNodeViewData());

            Assert.Same(CreatePackageNode.CreatedNodeId, nodeId);
            Assert.Same(diagram.Instance, ((CreatePackageNode)extension).CreatedIn);
        }
    }
}
