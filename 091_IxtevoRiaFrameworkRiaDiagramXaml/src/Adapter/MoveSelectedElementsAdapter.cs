/*
 * Converts left-button-down, left-button-up and mouse-move events into
 * MoveSelectedElementsStateMachine parameters for dragging the selection. Down records the pointer
 * position relative to ContainerElement and the modifier keys from GetModifierKeys. Move records
 * the position and whether the left button is pressed, and up returns the base parameters alone.
 * Only down carries modifier keys, so later events never report a change in key state.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class MoveSelectedElementsAdapter : BaseAdapter
    {
        #region def Methods

        public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, Object sender, RoutedEventArgs e)
        {
            // Unhandled semantic events return this empty base object rather than null.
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
            MoveSelectedElementsStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<MoveSelectedElementsStateMachine.LeftButtonDownEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point position = new Point();

                // When ContainerElement is not a UIElement, the default Point is used and Position
                // is (0, 0).
                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as FrameworkElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);
            }
            // Modifiers are read only at press time, not from the event args; keys pressed or
            // released during the drag do not appear in later params.
            eventParams.SemanticModifierKeys = GetModifierKeys();
            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonUpParams(Object sender, RoutedEventArgs e)
        {
            // Button-up needs no position or keys here; the base fields are returned as they are.
            return CreateBaseParams<MoveSelectedElementsStateMachine.LeftButtonUpEventParams>(sender, e);
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateMouseMoveParams(Object sender, RoutedEventArgs e)
        {
            MoveSelectedElementsStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<MoveSelectedElementsStateMachine.MouseMoveEventParams>(sender, e);

            if (e is MouseEventArgs)
            {
                Point position = new Point();

                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as UIElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);

                // True only while the left button is Pressed at this move; non-mouse events leave
                // the field unset.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }

        #endregion

    }
}
