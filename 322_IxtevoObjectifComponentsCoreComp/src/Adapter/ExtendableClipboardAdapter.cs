/*
 * Builds clipboard parameters in a fixed order: base parameters first, then the selected view
 * models, then the target, which is worked out from that selection. Subclasses change how the
 * selection or the target is resolved by overriding the two virtual methods.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ClipboardStateMachine;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter
{
    public class ExtendableClipboardAdapter : ClipboardAdapter
    {
        protected override BaseSemanticEventParams CreateClipboardParams(object sender, RoutedEventArgs e, bool isCut = false)
        {
            ClipboardEventParams eventParams = CreateBaseParams<ClipboardEventParams>(sender, e, true);
            // Must run before GetTargetViewModel, which reads SelectedViewModels.
            eventParams.SelectedViewModels = GetSelectedViewModels(sender, e, eventParams);
            eventParams.TargetViewModel = GetTargetViewModel(sender, e, eventParams);
            eventParams.IsCut = isCut;
            return eventParams;
        }

        protected virtual IEnumerable<ViewModel> GetSelectedViewModels(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            // With no view model on the parameters the selection is an empty list rather than
            // null, so the Count calls in GetTargetViewModel do not fail.
            if (eventParams.ViewModel != null)
            {
                return eventParams.ViewModel.GetSelectedChildren(true);
            }
            return new List<ViewModel>();
        }

        protected virtual ViewModel GetTargetViewModel(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            // Several selected items give no single target, so null is returned; exactly one item
            // becomes the target; none falls back to the event's own view model, e.g. two selected
            // gives null and zero selected gives eventParams.ViewModel.
            if (eventParams.SelectedViewModels.Count() > 1)
            {
                return null;
            }
            return eventParams.SelectedViewModels.Count() > 0
                ? eventParams.SelectedViewModels.First()
                : eventParams.ViewModel;
        }
    }
}
