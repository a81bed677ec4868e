/*
 * Handles expand, collapse and double-click behaviour for the value stream expanders. A single
 * click on a colour-code marker's content or header toggles the enclosing Expander. A double click
 * goes through ExpanderHeaderDoubleClickCommand and runs the value stream's default command. A
 * button expands or collapses all value streams at once. Every handler returns silently when the
 * sender, parameter or DataContext is not the expected type, and the try blocks swallow any
 * exception.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class ValueStreamsView
    {
        // Routed commands for clicks on an expander header, handled by the command bindings of this view.
        // ReSharper disable once InconsistentNaming
        public static readonly RoutedCommand ExpanderHeaderClickCommand = new RoutedCommand();
        /// <summary>
        /// Executed with a UIElement inside an expander as its parameter.
        /// </summary>
        public static readonly RoutedCommand ExpanderHeaderDoubleClickCommand = new RoutedCommand();

        private void OnExpander_ColorCodeMarkerContent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A double click's first release still arrives as a single click and toggles here.
            if (e.ClickCount == 2)
            {
                //this handler is not be applicable,
                //the 'ExpanderHeaderDoubleClickCommand' will do the double click handling.
                return;
            }

            this.ToggleExpanderIsExpanded(sender);
        }

        private void OnExpander_ColorCodeMarkerHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                //this handler is not be applicable,
                //the 'ExpanderHeaderDoubleClickCommand' will do the double click handling.
                return;
            }

            this.ToggleExpanderIsExpanded(sender);
        }

        private void ToggleExpanderIsExpanded(object eventSender)
        {
            try
            {
                if (!(eventSender is UIElement element))
                    return;

                // An element with no Expander found above it has nothing to toggle.
                var expander = element.TryFindParent<Expander>();
                if (expander == null)
                    return;

                // Only value streams marked IsExpandable toggle; other DataContexts are left
                // alone.
                if (expander.DataContext is ValueStreamsViewValueStreamViewModel vsData && vsData.IsExpandable)
                {
                    expander.IsExpanded = !expander.IsExpanded;
                }
            }
            catch
            {
                //ignore exceptions
            }
        }

        private void ToggleExpandAll(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is TransparentButton transparentButton))
                    return;

                if (!(transparentButton.DataContext is ValueStreamsViewModel vm))
                    return;

                // An empty collection leaves all states unchanged.
                if (!vm.ContainedValueStreams.Any())
                    return;

                bool isExpanded = false;
                // When any stream has a project, only streams with a project decide the new state.
                // Example: two such streams are both expanded and a stream without a project is
                // collapsed; the result is false, so all three collapse.
                if (vm.ContainedValueStreams.Any(v => v.ValueStreamProject != null))
                {
                    isExpanded = vm.ContainedValueStreams.Any(v => v.ValueStreamProject != null && !v.IsExpanded);
                }
                else
                {
                    // Without projects, the streams expand if any is collapsed and collapse if all
                    // are expanded.
                    isExpanded = vm.ContainedValueStreams.Any(v => !v.IsExpanded);
                }

                // The state is applied to every stream, including ones without a project or not
                // marked IsExpandable.
                foreach (var valueStreamVm in vm.ContainedValueStreams)
                {
                    valueStreamVm.IsExpanded = isExpanded;
                }
            }
            catch
            {
                //ignore exceptions
            }
        }

        private void ExpanderHeaderClickCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Invoked via command 'ExpanderHeaderClickCommand'
            this.ToggleExpanderIsExpanded(e.Parameter);
        }

        private void ExpanderHeaderDoubleClickCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Invoked via command 'ExpanderHeaderDoubleClickCommand'
                if (!(e.Parameter is UIElement element))
                    return;

                var expander = element.TryFindParent<Expander>();
                if (expander == null)
                    return;

                if (expander.DataContext is ValueStreamsViewValueStreamViewModel vsData)
                {
                    // Runs the stream's default command whether or not it is IsExpandable, passing
                    // the default ClientKind value and false for the three flags.
                    vsData.ExecuteDefaultCommand(vsData, default(ClientKind), false, false, false);
                }
            }
            catch
            {
                //ignore exceptions
            }
        }
    }
}
