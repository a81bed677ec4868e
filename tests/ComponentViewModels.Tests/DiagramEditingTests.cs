using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Handlers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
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

            var note = Assert.IsType<NoteNodeViewData>(Component.Server.Inserted.Single());
            // DiagramView draws a node at its position times the zoom less the viewport: at the click.
            Assert.Equal(40, note.X * diagram.Zoom - diagram.ViewportX);
            Assert.Equal(20, note.Y * diagram.Zoom - diagram.ViewportY);
        }
    }
}
