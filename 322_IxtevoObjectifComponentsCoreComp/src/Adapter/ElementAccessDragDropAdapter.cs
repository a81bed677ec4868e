/*
 * Prepares drag-and-drop parameters for a list of element-access entries. When a drag starts from
 * a ListBox, each selected entry that carries an element id is wrapped in a new
 * SimpleElementViewModel, and these become the dragged view models. The drop target is the data
 * context of the element that raised the event, and the remaining parameter building is passed to
 * the base adapter.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class ElementAccessDragDropAdapter : ExtendableDragDropAdapter
    {
        protected override BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
        {
            // The cast assumes the base adapter returns ViewMouseMoveEventParams for mouse moves.
            var evtArgs = (ViewMouseMoveEventParams) base.CreateMouseMoveParams(sender, e);

            // Only a ListBox source sets DragViewModels; other sources keep whatever the base
            // adapter produced.
            if (e.Source is ListBox)
            {
                var sourceComponent = (ListBox)e.Source;
                var viewModels = new List<ViewModel>();
                foreach (var item in sourceComponent.SelectedItems)
                {
                    var eaViewModel = item as ElementAccessViewModel;
                    // Entries that are not ElementAccessViewModel or have a null ElementId are
                    // skipped, so three selected entries with one lacking an id give two dragged
                    // view models.
                    if (eaViewModel != null && eaViewModel.ElementId != null)
                    {
                        var simpleElementViewModel = new SimpleElementViewModel();
                        simpleElementViewModel.Init(eaViewModel.ElementId, null);
                        viewModels.Add(simpleElementViewModel);
                    }
                }

                evtArgs.DragViewModels = viewModels;
            }
            return evtArgs;
        }

        protected override BaseSemanticEventParams CreateDropParams(object sender, RoutedEventArgs e)
        {
            return base.CreateDropParams(sender, e);
        }

        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            return base.CreateEventParams(semanticEvent, sender, e);
        }

        protected override ViewModel GetTargetViewModel(RoutedEventArgs e)
        {
            // Uses e.Source rather than OriginalSource, and returns null when that source is not a
            // FrameworkElement or its DataContext is not a ViewModel.
            var fw = e.Source as FrameworkElement;
            if (fw == null)
                return null;
            return fw.DataContext as ViewModel;
        }
    }
}
