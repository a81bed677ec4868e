/*
 * Defines the event parameter types that diagram background handlers receive, each extending
 * BaseSemanticEventParams with pointer position, modifier keys, button state or wheel delta. The
 * derived navigation and selection state machines in this document cast the incoming parameters to
 * these nested types, so the event source must supply the matching type.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  public class BaseDiagramBackgroundStateMachine : BaseSemanticStateMachine
  {
    public class RightButtonDownEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      public SemanticModifierKeys SemanticModifierKeys { get; set; }
    }

    public class MouseMoveEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      public SemanticModifierKeys SemanticModifierKeys { get; set; }
      /// <summary>
      /// Both derived Move handlers call Cancel when this is false, which ends a drag once the
      /// button is released.
      /// </summary>
      public bool IsLeftButtonDown { get; set; }
    }

    public class LeftButtonUpEventParams : BaseSemanticEventParams
    {
      public SemanticModifierKeys SemanticModifierKeys { get; set; }
    }

    public class PreviewLeftButtonDownEventParams : BaseSemanticEventParams
    {
      public int ClickCount { get; set; }
      public ViewModel ContainerViewModel { get; set; }
    }
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
      public int ClickCount { get; set; }
      public ViewModel ContainerViewModel { get; set; }
      public SemanticPoint SemanticPoint { get; set; }
      /// <summary>
      /// The selection machine compares this value for equality, so a combination of keys matches
      /// none of the single keys.
      /// </summary>
      public SemanticModifierKeys SemanticModifierKeys { get; set; }
    }

    public class MouseWheelEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      /// <summary>
      /// The navigation machine uses only the sign of this value; zero is ignored.
      /// </summary>
      public int Delta { get; set; }
    }
  }
}
