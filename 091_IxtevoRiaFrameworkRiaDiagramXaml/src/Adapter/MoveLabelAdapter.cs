/*
 * Builds MoveLabelStateMachine parameters from left-button-down, left-button-up and mouse-move
 * events on a diagram label. Each builder starts with CreateBaseParams. When the resolved view
 * model is a GraphEdgeViewModel flagged as a multi-edge, each builder replaces it with the edge's
 * TopmostSharedPart, so the gesture acts on the shared part. Down and move add the pointer
 * position relative to ContainerElement, and move adds the left-button state. Only down reads
 * which label was hit, through a LabelType property on the sender's templated parent found by
 * reflection.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using Ixtevo.RiaFramework.RiaDiagram.Handler;


namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    public class MoveLabelAdapter : BaseAdapter
    {
        #region def Methods

        public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, Object sender, RoutedEventArgs e)
        {
            // Semantic events not handled below return this empty base parameter object, not null.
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
            // Only the button-down builder passes true as the third CreateBaseParams argument; up
            // and move use the two-argument form.
            MoveLabelStateMachine.LeftButtonDownEventParams eventParams = CreateBaseParams<MoveLabelStateMachine.LeftButtonDownEventParams>(sender, e, true);

            // The same substitution runs in all three builders, so down, move and up of one
            // gesture on a multi-edge report the same view model; a single edge keeps its own.
            if (eventParams.ViewModel is GraphEdgeViewModel)
            {
                GraphEdgeViewModel edge = eventParams.ViewModel as GraphEdgeViewModel;
                if (edge.IsMultiEdge)
                {
                    eventParams.ViewModel = edge.TopmostSharedPart;   // We move the labels or parts of multi edge
                }
            }

            if (e is MouseEventArgs)
            {
                Point position = new Point();

                // If ContainerElement is not a UIElement, Position stays at the default (0, 0).
                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as UIElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);
            }

            FrameworkElement senderElement = sender as FrameworkElement;
            // The label kind is read from the control whose template contains the sender, not from
            // the sender itself.
            DependencyObject senderParent = senderElement.TemplatedParent;
            // This default is kept when no matching property exists; for example, a templated
            // parent whose LabelType property is a string still yields
            // IxtevoLayout.LabelType_MIDDLE.
            LabelType type = IxtevoLayout.LabelType_MIDDLE;
            // The lookup runs on the runtime type and matches only a public property named
            // LabelType whose type is LabelType.
            PropertyInfo propertyInfo = senderParent.GetType().GetProperty("LabelType", typeof(LabelType));
            if (propertyInfo != null)
            {
                type = (LabelType)propertyInfo.GetValue(senderParent, null);
            }
            eventParams.LabelType = type;

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonUpParams(Object sender, RoutedEventArgs e)
        {
            MoveLabelStateMachine.LeftButtonUpEventParams eventParams = CreateBaseParams<MoveLabelStateMachine.LeftButtonUpEventParams>(sender, e);

            if (eventParams.ViewModel is GraphEdgeViewModel)
            {
                GraphEdgeViewModel edge = eventParams.ViewModel as GraphEdgeViewModel;
                if (edge.IsMultiEdge)
                {
                    eventParams.ViewModel = edge.TopmostSharedPart;   // We move the labels or parts of multi edge
                }
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateMouseMoveParams(Object sender, RoutedEventArgs e)
        {
            MoveLabelStateMachine.MouseMoveEventParams eventParams = CreateBaseParams<MoveLabelStateMachine.MouseMoveEventParams>(sender, e);

            if (eventParams.ViewModel is GraphEdgeViewModel)
            {
                GraphEdgeViewModel edge = eventParams.ViewModel as GraphEdgeViewModel;
                if (edge.IsMultiEdge)
                {
                    eventParams.ViewModel = edge.TopmostSharedPart;   // We move the labels or parts of multi edge
                }
            }

            if (e is MouseEventArgs)
            {
                Point position = new Point();

                if (eventParams.ContainerElement is UIElement)
                {
                    position = ((e as MouseEventArgs)).GetPosition(eventParams.ContainerElement as UIElement);
                }
                eventParams.Position = new Ixtevo.RiaFramework.RiaDiagram.Position(position.X, position.Y);

                // True only when the left button is Pressed at this move; for non-mouse events the
                // field is not set here.
                eventParams.IsLeftButtonDown = (e as MouseEventArgs).LeftButton == MouseButtonState.Pressed;
            }

            return eventParams;
        }

        #endregion

    }
}
