/*
 * Code-behind for a kanban board pane. A three-state sort toggle and a filter toggle change the
 * KanbanBoardPaneModel found in DataContext on a background task, then save its view settings
 * through UpdateSettings. The sort and filter toggles are disabled while that task runs and are
 * re-enabled by a continuation on the UI synchronization context. A backward-navigation arrow
 * either opens the single available view directly or fills a popup with one button per view
 * command. Mouse-wheel turns over an info icon scroll its tooltip's content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// Interaktionslogik für KanbanBoardPane.xaml
    /// </summary>
    public partial class KanbanBoardPane : ClosableContentControl
    {
        /// <summary>
        /// Tracks whether the backward-navigation popup is shown;
        /// BackwardNavigationArrowButton_Click flips it after OpenNavigationPopup has filled the
        /// popup.
        /// </summary>
        public bool IsBackwardNavigationPopupVisible
        {
            get { return (bool)GetValue(IsBackwardNavigationPopupVisibleProperty); }
            set { SetValue(IsBackwardNavigationPopupVisibleProperty, value); }
        }
        /// <summary>
        /// Defaults to false, so the popup starts hidden.
        /// </summary>
        public static readonly DependencyProperty IsBackwardNavigationPopupVisibleProperty =
            DependencyProperty.Register(nameof(IsBackwardNavigationPopupVisible), typeof(bool), typeof(KanbanBoardPane), new PropertyMetadata(false));

        public KanbanBoardPane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scrolls the ScrollViewer inside an info icon's tooltip, so a long tooltip can be read
        /// without moving the mouse away from the icon.
        /// </summary>
        private void InfoIcon_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null || element.ToolTip == null)
                return;

            var scrollViewer = UiHelper.FindVisualChild<ScrollViewer>(element.ToolTip as DependencyObject);
            if (scrollViewer != null)
            {
                // Delta is positive when the wheel turns forward. With an offset of 300 and a
                // Delta of 120, the new offset is 180, which moves toward the top.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                // Marks the event handled only when a ScrollViewer was found, so otherwise the
                // wheel still reaches the surrounding controls.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The checked state of the three-state toggle sorts by current state name, then by
        /// requirement name.
        /// </summary>
        private void SortToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is KanbanBoardPaneModel kanbanBoardPane))
                return;

            // Both toggles stay disabled until the continuation runs, so no second background task
            // can change the same model at the same time.
            SortToggleButton.IsEnabled = false;
            MeFilter.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                var sortedRequirements = kanbanBoardPane.Requirements
                    .OrderBy(req => req.RequirementCurrentStateName)
                    .ThenBy(req => req.RequirementName)
                    .ToList();

                // Every state group receives the same sorted list instance.
                kanbanBoardPane.StateGroups.ForEach(s => s.RequirementColectionOfPaneModel = sortedRequirements);
                UpdateSortingKind(kanbanBoardPane, KanbanBoardRequirementsSortingKind.State);
            }).ContinueWith(task =>
            {
                SortToggleButton.IsEnabled = true;
                MeFilter.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The unchecked state sorts by stereotype name, then by requirement name.
        /// </summary>
        private void SortToggleButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is KanbanBoardPaneModel kanbanBoardPane))
                return;

            SortToggleButton.IsEnabled = false;
            MeFilter.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                var sortedRequirements = kanbanBoardPane.Requirements
                    .OrderBy(req => req.RequirementStereoTypeName)
                    .ThenBy(req => req.RequirementName)
                    .ToList();

                kanbanBoardPane.StateGroups.ForEach(s => s.RequirementColectionOfPaneModel = sortedRequirements);
                UpdateSortingKind(kanbanBoardPane, KanbanBoardRequirementsSortingKind.Stereotype);
            }).ContinueWith(task =>
            {
                SortToggleButton.IsEnabled = true;
                MeFilter.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The indeterminate state sorts by requirement name only.
        /// </summary>
        private void SortToggleButton_OnIndeterminate(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is KanbanBoardPaneModel kanbanBoardPane))
                return;

            SortToggleButton.IsEnabled = false;
            MeFilter.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                var sortedRequirements = kanbanBoardPane.Requirements
                    .OrderBy(req => req.RequirementName)
                    .ToList();

                kanbanBoardPane.StateGroups.ForEach(s => s.RequirementColectionOfPaneModel = sortedRequirements);
                UpdateSortingKind(kanbanBoardPane, KanbanBoardRequirementsSortingKind.Name);
            }).ContinueWith(task =>
            {
                SortToggleButton.IsEnabled = true;
                MeFilter.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Turns on the filter for associated requirements and always saves the settings, even if
        /// the flag was already set.
        /// </summary>
        private void MeFilter_OnChecked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is KanbanBoardPaneModel kanbanBoardPane))
                return;

            SortToggleButton.IsEnabled = false;
            MeFilter.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                kanbanBoardPane.OnlyShowAssociatedRequirementsFilterActive = true;
                UpdateSettings(kanbanBoardPane);
            }).ContinueWith(task =>
            {
                SortToggleButton.IsEnabled = true;
                MeFilter.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Turns the same filter off and saves the settings unconditionally.
        /// </summary>
        private void MeFilter_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is KanbanBoardPaneModel kanbanBoardPane))
                return;

            SortToggleButton.IsEnabled = false;
            MeFilter.IsEnabled = false;

            Task.Factory.StartNew(() =>
            {
                kanbanBoardPane.OnlyShowAssociatedRequirementsFilterActive = false;
                UpdateSettings(kanbanBoardPane);
            }).ContinueWith(task =>
            {
                SortToggleButton.IsEnabled = true;
                MeFilter.IsEnabled = true;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The sort kind is assigned every time, but the settings are saved only when it actually
        /// changes. For example, switching from State to Name saves, while Name to Name does not.
        /// </summary>
        private void UpdateSortingKind(KanbanBoardPaneModel kanbanBoardPane, KanbanBoardRequirementsSortingKind sortingKind)
        {
            if (kanbanBoardPane == null)
                return;

            var shouldUpdate = kanbanBoardPane.StateGroupRequirementsSortKind != sortingKind;
            kanbanBoardPane.StateGroupRequirementsSortKind = sortingKind;
            if (shouldUpdate)
            {
                UpdateSettings(kanbanBoardPane);
            }
        }

        private void UpdateSettings(KanbanBoardPaneModel kanbanBoardPane)
        {
            // Nothing is saved without an active user or without a settings object.
            if (ApplicationService.ActiveUser == null || kanbanBoardPane.ViewSettings == null)
                return;

            // A null EntityId means the settings have not been stored yet, so they are inserted.
            // Otherwise the existing record is updated.
            if (kanbanBoardPane.ViewSettings.EntityId == null)
            {
                ViewModelService.InsertViewModel(kanbanBoardPane.ViewSettings, false, null);
            }
            else
            {
                ViewModelService.UpdateViewModel(kanbanBoardPane.ViewSettings, true, null);
            }
        }
        
        /// <summary>
        /// When the popup is hidden, it is filled first. If OpenNavigationPopup returns false (no
        /// content presenter or context, or a single view that was opened directly), the flag is
        /// left unchanged. When the popup is visible, a click just hides it.
        /// </summary>
        private void BackwardNavigationArrowButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsBackwardNavigationPopupVisible)
            {
                var opened = OpenNavigationPopup();

                if (!opened)
                    return;
            }

            IsBackwardNavigationPopupVisible = !IsBackwardNavigationPopupVisible;
        }

        /// <summary>
        /// Returns true only when the popup content has been built and should be shown.
        /// </summary>
        private bool OpenNavigationPopup()
        {
            var popup = BackwardNavigationPopup;
            var contentPresenter = BackwardNavigationPopupContentPresenter;
            var context = DataContext as ViewModel;

            if (contentPresenter == null || context == null)
                return false;

            // GetCommands returns a lazy sequence, and Count() and Single() below each enumerate
            // it.
            var commands = GetCommands(context);
            // With exactly one command, the popup is skipped: the target view model is queried and
            // shown immediately, and false keeps the popup hidden.
            if (commands.Count() == 1)
            {
                var command = commands.Single() as DynamicProceedToNextViewCmd;
                var viewModelToActivate = command.QueryViewModelToProceedAction(context);
                command.ShowView(viewModelToActivate);
                return false;
            }

            var optionsPanel = new StackPanel();

            // With no commands, a single disabled button shows the localized "no views available"
            // text, so the popup is never empty.
            if (commands.Count() == 0)
            {
                var button = new Button()
                {
                    Content = LocalizationManager.Instance.Localize("KanbanBoardPane_NoViewsAvailable"),
                    Style = Application.Current.TryFindResource(Styles.FlatWhiteButtonStyle) as Style,
                    IsEnabled = false
                };
                optionsPanel.Children.Add(button);
            }
            else
            {
                foreach (var command in commands)
                {
                    var button = new Button()
                    {
                        Content = command.Name
                    };
                    button.Style = Application.Current.TryFindResource(Styles.FlatWhiteButtonStyle) as Style;
                    // ViewCommand wraps the navigation command together with its button.
                    button.Command = new ViewCommand(command, button);
                    button.HorizontalContentAlignment = HorizontalAlignment.Left;
                    optionsPanel.Children.Add(button);
                }
            }
            contentPresenter.Content = optionsPanel;
            // StaysOpen false lets the popup close when the user clicks outside it, and
            // PlacementMode.Mouse positions it at the mouse pointer.
            popup.StaysOpen = false;
            popup.Placement = PlacementMode.Mouse;
            return true;
        }

        /// <summary>
        /// Asks the backlog navigation service for the view commands that can be opened from the
        /// context entity through a direct reference property. The out result is not used further.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> GetCommands(ViewModel context)
        {
            AvailableCustomizedViewTypesModel result;
            return BacklogNavigationService.GetCvtOpenViewCommands(
                context,
                context.EntityId,
                BacklogNavigationService.ContextRelationship.DirectReferenceProperty,
                out result);
        }
    }
}
