using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Handlers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// The diagram's tools as DiagramXaml's DiagramView runs them. The adapters (091) and the event
    /// manager (283) are WPF, which Mono lacks: the machine gets its events as 091's AddNodeAdapter
    /// builds them, the point in the canvas plus the diagram's viewport.
    /// </summary>
    public class DiagramEditingTests
    {
        public DiagramEditingTests() => Component.Start();

        [Fact]
        public void NoteTool_InsertsTheNoteWhereTheUserClickedOnAZoomedAndPannedDiagram()
        {
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            var diagram = Component.Loaded<UseCaseDiagramWindowModel>(new UseCaseDiagramWindowData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseDiagram", "3", 1) });
            diagram.Zoom = 2;
            diagram.ViewportX = 300;
            diagram.ViewportY = 50;
            var tool = diagram.AvailableMasterSMs.OfType<AddNoteNodeStateMachine>().Single();
            SemanticPoint Click(double x, double y) => new SemanticPoint(x + diagram.ViewportX, y + diagram.ViewportY);

            Assert.Equal(HandlerResponse.Handled, tool.Move(new BaseAddNodeStateMachine.MouseMoveEventParams { ViewModel = diagram, SemanticPoint = Click(40, 20) }));
            // The machine ends once the note is saved: the event manager then drops it and the view
            // brings back the default tool.
            Assert.Equal(HandlerResponse.Cancel, tool.LeftButtonDown(new BaseAddNodeStateMachine.LeftButtonDownEventParams { ViewModel = diagram, SemanticPoint = Click(40, 20) }));

            // The note is stored at the diagram position of the click: (40 + 300) / 2, (20 + 50) / 2.
            var note = Assert.IsType<NoteNodeViewData>(Component.Server.Inserted.Single());
            Assert.Equal(170, note.X);
            Assert.Equal(35, note.Y);
        }

        /// <summary>
        /// A note the server refuses to store: the user is told why, rather than left with a click
        /// that silently did nothing.
        /// </summary>
        [Fact]
        public void NoteTool_ReportsWhyTheServerDidNotStoreTheNote()
        {
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            ErrorProvider.Instance = new ErrorProvider();
            var reported = 0;
            ErrorProvider.Instance.NewError += () => reported++;
            Component.Server.InsertAnswer = request => throw new InvalidOperationException("The diagram cannot be changed now.");
            var diagram = Component.Loaded<UseCaseDiagramWindowModel>(new UseCaseDiagramWindowData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseDiagram", "3", 1) });
            var tool = diagram.AvailableMasterSMs.OfType<AddNoteNodeStateMachine>().Single();

            tool.Move(new BaseAddNodeStateMachine.MouseMoveEventParams { ViewModel = diagram, SemanticPoint = new SemanticPoint(40, 20) });
            tool.LeftButtonDown(new BaseAddNodeStateMachine.LeftButtonDownEventParams { ViewModel = diagram, SemanticPoint = new SemanticPoint(40, 20) });

            Assert.True(reported > 0);
        }

        /// <summary>
        /// The includes tool as the event manager and 091's AddEdgeAdapter drive it: the master is
        /// initialised with the diagram, then enter and press on the source node's control, leave it,
        /// enter and press on the target's. The stored link joins the two nodes and its waypoints,
        /// which LinkControl draws, run from the source node's border to the target's.
        /// </summary>
        [Fact]
        public void IncludesTool_StoresTheLinkFromTheNodeItStartedOnToTheNodeItEndedOn()
        {
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            UseCaseDiagramUseCaseNodeViewData Node(string id, double x) => new UseCaseDiagramUseCaseNodeViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseDiagramUseCaseNode", id, 1),
                // The user may create relationships of the use case (the server sets its access on the id).
                UseCase = new UseCaseNodeUseCaseViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCase", id + "0", 1) { ElementAccessKind = AccessKind.Create }, UseCaseName = "Use case " + id },
                X = x, Y = 100, Width = 120, Height = 60, IsExpanded = true
            };
            var diagram = Component.Loaded<UseCaseDiagramWindowModel>(new UseCaseDiagramWindowData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseDiagram", "3", 1),
                UseCaseNodes = new ViewDataCollection<UseCaseDiagramUseCaseNodeViewData>(new List<UseCaseDiagramUseCaseNodeViewData> { Node("4", 100), Node("5", 400) })
            });
            var source = diagram.Nodes.OfType<UseCaseDiagramUseCaseNodeViewModel>().Single(node => node.X == 100);
            var target = diagram.Nodes.OfType<UseCaseDiagramUseCaseNodeViewModel>().Single(node => node.X == 400);
            var tool = diagram.AvailableMasterSMs.OfType<AddUseCaseIncludesLinkStateMachine>().Single();
            ((IDiagramAddEdgeStateMachine)tool).Init(diagram);
            ((IDiagramAddEdgeStateMachine)tool).SetPotentialClickTargets();

            tool.Enter(new BaseAddEdgeStateMachine.EnterEventParams { ViewModel = source });
            tool.PreviewLeftButtonDown(new BaseAddEdgeStateMachine.LeftButtonDownEventParams { ViewModel = source });
            tool.Leave(new BaseAddEdgeStateMachine.LeaveEventParams { ViewModel = source });
            tool.Enter(new BaseAddEdgeStateMachine.EnterEventParams { ViewModel = target });
            tool.PreviewLeftButtonDown(new BaseAddEdgeStateMachine.LeftButtonDownEventParams { ViewModel = target });

            var link = Assert.IsType<UseCaseIncludesLinkViewData>(Component.Server.Inserted.Single());
            Assert.Equal(source.EntityId, link.SourceNodeId);
            Assert.Equal(target.EntityId, link.TargetNodeId);
            var waypoints = new UseCaseIncludesLinkViewModel { WaypointsAsString = link.WaypointsAsString }.WaypointsAsArray;
            Assert.Equal(220, waypoints.First().X);
            Assert.Equal(400, waypoints.Last().X);
        }

        /// <summary>
        /// The extends tool on a class diagram, driven as the includes tool above: the class the
        /// drag starts on extends the class it ends on, and the stored relationship says so.
        /// </summary>
        [Fact]
        public void ClassExtendsTool_StoresTheClassItStartedOnAsTheExtendingClass()
        {
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            const string Entities = "Ixtevo.Objectif.Components.EntityComponent.Entities.";
            ClassDiagramClassNodeViewData Node(string id, double x) => new ClassDiagramClassNodeViewData
            {
                EntityId = new EntityId(Entities + "ClassDiagramClassNode", id, 1) { ElementAccessKind = AccessKind.Write },
                Class = new ClassNodeClassViewData { EntityId = new EntityId(Entities + "IClass", id + "0", 1) { ElementAccessKind = AccessKind.Create }, Name = "Class " + id },
                X = x, Y = 100, Width = 120, Height = 120, IsExpanded = true
            };
            var diagram = Component.Loaded<ClassDiagramWindowModel>(new ClassDiagramWindowData
            {
                EntityId = new EntityId(Entities + "ClassDiagram", "3", 1) { ElementAccessKind = AccessKind.Write },
                ClassNodes = new ViewDataCollection<ClassDiagramClassNodeViewData>(new List<ClassDiagramClassNodeViewData> { Node("4", 100), Node("5", 400) })
            });
            var extending = diagram.Nodes.OfType<ClassDiagramClassNodeViewModel>().Single(node => node.X == 100);
            var extended = diagram.Nodes.OfType<ClassDiagramClassNodeViewModel>().Single(node => node.X == 400);
            var tool = diagram.AvailableMasterSMs.OfType<AddClassDiagramClassExtendsRelationshipLinkStateMachine>().Single();
            ((IDiagramAddEdgeStateMachine)tool).Init(diagram);
            ((IDiagramAddEdgeStateMachine)tool).SetPotentialClickTargets();

            tool.Enter(new BaseAddEdgeStateMachine.EnterEventParams { ViewModel = extending });
            tool.PreviewLeftButtonDown(new BaseAddEdgeStateMachine.LeftButtonDownEventParams { ViewModel = extending });
            tool.Leave(new BaseAddEdgeStateMachine.LeaveEventParams { ViewModel = extending });
            tool.Enter(new BaseAddEdgeStateMachine.EnterEventParams { ViewModel = extended });
            tool.PreviewLeftButtonDown(new BaseAddEdgeStateMachine.LeftButtonDownEventParams { ViewModel = extended });

            var link = Assert.IsType<ClassDiagramClassExtendsRelationshipLinkViewData>(Component.Server.Inserted.Single());
            Assert.Equal(extending.SemanticElementId, link.ClassExtendsRelationship.ExtendingClassId);
            Assert.Equal(extended.SemanticElementId, link.ClassExtendsRelationship.ExtendedClassId);
        }

        /// <summary>
        /// A tool whose join kind has a name of its own (CreateNoInvertingEdge, which joins no edges):
        /// the link drawn from an actor to a persona reaches the server's insert.
        /// </summary>
        [Fact]
        public void RepresentsTool_StoresTheLinkDrawnFromAnActorToAPersona()
        {
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            const string Entities = "Ixtevo.Objectif.Components.EntityComponent.Entities.";
            var diagram = Component.Loaded<UseCaseDiagramWindowModel>(new UseCaseDiagramWindowData
            {
                EntityId = new EntityId(Entities + "UseCaseDiagram", "3", 1),
                ActorNodes = new ViewDataCollection<UseCaseDiagramActorNodeViewData>(new List<UseCaseDiagramActorNodeViewData> { new UseCaseDiagramActorNodeViewData
                {
                    EntityId = new EntityId(Entities + "UseCaseDiagramActorNode", "4", 1), X = 100, Y = 100, Width = 60, Height = 80,
                    Actor = new ActorNodeActorViewData { EntityId = new EntityId(Entities + "Actor", "40", 1) { ElementAccessKind = AccessKind.Create }, ActorName = "Actor" }
                } }),
                PersonaNodes = new ViewDataCollection<PersonaNodeViewData>(new List<PersonaNodeViewData> { new PersonaNodeViewData
                {
                    EntityId = new EntityId(Entities + "PersonaNode", "5", 1), X = 400, Y = 100, Width = 120, Height = 60,
                    Persona = new PersonaNodePersonaViewData { EntityId = new EntityId(Entities + "Persona", "50", 1) { ElementAccessKind = AccessKind.Write }, PersonaName = "Persona" }
                } })
            });
            var actor = diagram.Nodes.OfType<UseCaseDiagramActorNodeViewModel>().Single();
            var persona = diagram.Nodes.OfType<PersonaNodeViewModel>().Single();
            var tool = diagram.AvailableMasterSMs.OfType<AddRepresentsLinkStateMachine>().Single();
            ((IDiagramAddEdgeStateMachine)tool).Init(diagram);
            ((IDiagramAddEdgeStateMachine)tool).SetPotentialClickTargets();

            tool.Enter(new BaseAddEdgeStateMachine.EnterEventParams { ViewModel = actor });
            tool.PreviewLeftButtonDown(new BaseAddEdgeStateMachine.LeftButtonDownEventParams { ViewModel = actor });
            tool.Leave(new BaseAddEdgeStateMachine.LeaveEventParams { ViewModel = actor });
            tool.Enter(new BaseAddEdgeStateMachine.EnterEventParams { ViewModel = persona });
            tool.PreviewLeftButtonDown(new BaseAddEdgeStateMachine.LeftButtonDownEventParams { ViewModel = persona });

            var link = Assert.IsType<RepresentsLinkViewData>(Component.Server.Inserted.Single());
            Assert.Equal(actor.EntityId, link.SourceNodeId);
            Assert.Equal(persona.EntityId, link.TargetNodeId);
        }

        /// <summary>
        /// A press on a class node's compartment divider, with the machine 351's class node template gives it: the
        /// event manager stops there, so the node control's ResizeMoveNodeStateMachine arms no move.
        /// </summary>
        [Fact]
        public void ClassNodeDividerPress_StaysWithTheDivider()
        {
            const string Entities = "Ixtevo.Objectif.Components.EntityComponent.Entities.";
            var diagram = Component.Loaded<ClassDiagramWindowModel>(new ClassDiagramWindowData
            {
                EntityId = new EntityId(Entities + "ClassDiagram", "3", 1) { ElementAccessKind = AccessKind.Write },
                ClassNodes = new ViewDataCollection<ClassDiagramClassNodeViewData>(new List<ClassDiagramClassNodeViewData> { new ClassDiagramClassNodeViewData
                {
                    EntityId = new EntityId(Entities + "ClassDiagramClassNode", "4", 1) { ElementAccessKind = AccessKind.Write },
                    X = 100, Y = 100, Width = 120, Height = 120, IsExpanded = true
                } })
            });
            var divider = new CompartmentResizeStateMachine { SliderIndex = 0, CompartmentNames = new ArrayList { "ClassAttributes", "ClassOperations" } };

            Assert.Equal(HandlerResponse.Handled, divider.LeftButtonDown(new CompartmentResizeStateMachine.LeftButtonDownEventParams { ViewModel = diagram.Nodes.Single(), PositionY = 160 }));
        }
    }
}
