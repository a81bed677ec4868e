/*
 * Supplies MoveRegionStateMachine with parameters for left-button-down, left-button-up and
 * mouse-move events while a region is dragged. All three builders call CreateBaseParams with true
 * as the third argument. Down adds the pointer position, move adds the position plus the
 * left-button state, and up adds nothing beyond the base fields. Positions are measured against
 * the params' ContainerElement.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class MoveRegionAdapter : BaseAdapter 
    {
        #region def Methods

        public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, Object sender, RoutedEventArgs e)
        {
            // Other semantic events fall through and return this empty base object instead of
            // null.
            BaseSemanticStateMachine.BaseSemanticEventParams eventParams = new BaseSemanticStateMachine.BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.MouseLeftButtonDown:
                    eventParams = CreateLeftButtonDownParams(sender, e);
                    break;

                case SemanticEvents.MouseLeftButtonUp:
                    eventParams = CreateLeftButtonUpParams(sender, e);
                    break;

                case SemanticEvents.MouseMove:
                    eventParams = CreateMouseMoveParams(sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonDownParams(Object sender, RoutedEventArgs e)
        {
            Ixtevo.RiaFramework.RiaDiagram.Handler.MoveRegionStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.MoveRegionStateMachine.LeftButtonDownEventParams>(sender, e, true);

            // Routed events that are not mouse events leave Position as CreateBaseParams set it.
            if (e is MouseEventArgs)
            {
                Point position = new Point();

                // Without a UIElement container the default Point is kept, giving Position (0, 0).
                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as FrameworkElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonUpParams(Object sender, RoutedEventArgs e)
        {
            // The up event gets no coordinates; the state machine receives only the base fields.
            Ixtevo.RiaFramework.RiaDiagram.Handler.MoveRegionStateMachine.LeftButtonUpEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.MoveRegionStateMachine.LeftButtonUpEventParams>(sender, e, true);
            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateMouseMoveParams(Object sender, RoutedEventArgs e)
        {
            Ixtevo.RiaFramework.RiaDiagram.Handler.MoveRegionStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.MoveRegionStateMachine.MouseMoveEventParams>(sender, e, true);

            if (e is MouseEventArgs)
            {
                Point position = new Point();

                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as UIElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);

                // True only if the left button is Pressed during this move, so hovering with the
                // button released reports false.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }
        #endregion

    }
}
