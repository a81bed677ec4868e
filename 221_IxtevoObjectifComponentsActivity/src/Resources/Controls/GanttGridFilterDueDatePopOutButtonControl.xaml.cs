/*
 * A pop-out button for editing a due-date filter. It works on a private FilterDateTimeViewModel
 * copy, fills that copy from the DataContext's current Gantt view settings, and on accept writes
 * it back and asks the view handler to filter. The copy is refilled whenever the DataContext
 * changes and whenever the button is checked, so edits not accepted are replaced the next time the
 * popup opens. Init must supply the handler before the accept and mouse handlers act.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for GanttGridFilterDueDatePopOutButtonControl.xaml
	/// </summary>
	public partial class GanttGridFilterDueDatePopOutButtonControl : PopOutButton
	{
		public static RoutedCommand FilterDueDateAcceptCommand = new RoutedCommand();

		private ProjectPlanViewHandler _projectPlanViewHandler;
		private bool _initialized;
		/// <summary>
		/// The working copy shown in the editor. Only the four properties in CopyFilterConfig move
		/// between it and the view settings, so its GroupName stays "FilterDueDateGroup".
		/// </summary>
		private FilterDateTimeViewModel _filterDateTimeViewModel;

		public GanttGridFilterDueDatePopOutButtonControl()
		{
			this.InitializeComponent();
			_filterDateTimeViewModel = new FilterDateTimeViewModel();
			_filterDateTimeViewModel.GroupName = "FilterDueDateGroup";
		}

		public void Init(ProjectPlanViewHandler projectPlanViewHandler)
		{
			_projectPlanViewHandler = projectPlanViewHandler;
			_initialized = true;
		}

		private void FilterDueDateAcceptCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (!_initialized) return;
			try
			{
				// Closes the popup and copies the edits back. FilterByDueDate runs even when the
				// DataContext provides no settings. Any exception goes to ErrorProvider.
				IsChecked = false;
				var sourceFilterSettings = GetFilterConfigFromDataContext();
				if (sourceFilterSettings != null)
				{
					CopyFilterConfig(_filterDateTimeViewModel, sourceFilterSettings);
				}
				_projectPlanViewHandler.FilterByDueDate();
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}
		
		/// <summary>
		/// Marks the mouse-down as handled when the nearest Control ancestor of the clicked element
		/// is missing, a PopOutButton, a GroupBox or a Resizer. Clicks whose nearest Control is
		/// anything else pass on normally.
		/// </summary>
		private void FilterDueDatePopOutButton_Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!_initialized) return;
			var source = e.OriginalSource as DependencyObject;
			if (source != null)
			{
				var ctrl = UiHelper.TryFindParent<Control>(source);
				if (ctrl == null || ctrl is PopOutButton || ctrl is GroupBox || ctrl is Resizer)
				{
					e.Handled = true;
				}
			}
		}

		private void GanttGridFilterDueDatePopOutButton_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Unlike the other handlers, this runs even before Init.
			InitFilterConfig();
			FilterEditorContentPresenter.DataContext = _filterDateTimeViewModel;
			FilterEditorContentPresenter.Content = _filterDateTimeViewModel;
		}

		private void InitFilterConfig()
		{
			var sourceFilterSettings = GetFilterConfigFromDataContext();
			if (sourceFilterSettings != null)
			{
				CopyFilterConfig(sourceFilterSettings, _filterDateTimeViewModel);
			}
		}

		/// <summary>
		/// Returns null when the DataContext is not an IProjectPlanView, or when its current
		/// settings or their FilterDueDate are null.
		/// </summary>
		private FilterDateTimeViewModel GetFilterConfigFromDataContext()
		{
			IProjectPlanView projectPlanView = this.DataContext as IProjectPlanView;
			if (projectPlanView != null)
			{
                return projectPlanView?.CurrentGanttViewSettings?.FilterDueDate;
			}
			return null;
		}

		private void CopyFilterConfig(FilterDateTimeViewModel source, FilterDateTimeViewModel target)
		{
			target.FilterDateRestrictionKind = source.FilterDateRestrictionKind;
			target.Date = source.Date;
			target.DateShift = source.DateShift;
			target.DateShiftKind = source.DateShiftKind;
		}

		protected override void OnChecked(RoutedEventArgs e)
		{
			// Refreshes the copy before the base class handles checking, so the editor shows the
			// current settings when it opens.
			InitFilterConfig();
			base.OnChecked(e);
		}
	}
}
