/*
 * A toggle button that acts like a radio button for workspaces. A click runs its command with the
 * parameter. It then sets IsChecked only when the parameter is a view model whose entity id
 * matches the active context id from WorkspaceService. Once checked, it unchecks every other
 * checked button with the same GroupName under its nearest parent Panel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class WorkspaceRadioButton : System.Windows.Controls.Primitives.ToggleButton
    {
        /// <summary>
        /// Compared with plain string equality, so buttons that leave it null all form one group.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty;
        public static readonly DependencyProperty DiscriminationBackgroundBrushProperty;

        public string GroupName
        {
            get
            {
                return (string)GetValue(GroupNameProperty);
            }

            set
            {
                SetValue(GroupNameProperty, value);
            }
        }

        public Brush DiscriminationBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(DiscriminationBackgroundBrushProperty);
            }

            set
            {
                SetValue(DiscriminationBackgroundBrushProperty, value);
            }
        }

        static WorkspaceRadioButton()
        {
            GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(WorkspaceRadioButton), new FrameworkPropertyMetadata(null));
            DiscriminationBackgroundBrushProperty = DependencyProperty.Register("DiscriminationBackgroundBrush", typeof(Brush), typeof(WorkspaceRadioButton), new UIPropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(WorkspaceRadioButton), new FrameworkPropertyMetadata(typeof(WorkspaceRadioButton)));
        }

        protected override void OnClick()
        {
            // base.OnClick is not called, so the button never toggles itself; its checked state
            // comes only from the comparison below.
            Command.Execute(CommandParameter);
            var viewModel = CommandParameter as ViewModel;
            // The active context id is converted to a string to match EntityId.Id. A parameter
            // that is not a ViewModel always leaves the button unchecked.
            IsChecked = viewModel != null && viewModel.EntityId.Id == WorkspaceService.GetActiveContextId().ToString();
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            // The search starts at the event source and stops at the first Panel above it; buttons
            // outside that panel are not affected.
            var parent = UiHelper.TryFindParent<Panel>((DependencyObject)e.Source);
            if (parent != null)
            {
                // Unchecking the others raises their Unchecked handling, not this method, so the
                // loop below does not recurse.
                var workspaceRadioButtons = UiHelper.FindVisualChildren<WorkspaceRadioButton>(parent).Where(otherWorkspaceRadioButton => otherWorkspaceRadioButton.IsChecked.GetValueOrDefault() && otherWorkspaceRadioButton.GroupName == GroupName && !ReferenceEquals(otherWorkspaceRadioButton, this));
                foreach (var radioButton in workspaceRadioButtons)
                {
                    radioButton.IsChecked = false;
                }
            }
        }
    }
}
