/*
 * Code-behind for a closable pane that lists reviews in a data grid and shows an edit form for the
 * one selected review. The grid is captured on its first Loaded event, and filter, column and
 * right-click handling do nothing until then. On load, and whenever the pane model's Comment
 * changes, the comment column is shown or collapsed. Selecting exactly one review builds a
 * comment-dialog model and registers it with the view model factory. Leaving a review with unsaved
 * edits asks whether to save, discard or stay. The Delete key deletes selected reviews after a
 * confirmation.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
	using CoreComponent.CoreViewModels;
	using CoreComponent.CoreViewModels.Commands;
	using CoreComponent.CoreViewServices;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;
	using System.Linq;
	using System.Collections.Generic;
	using Infragistics.Windows.DataPresenter;
	using Infragistics.Windows.DataPresenter.Events;
	using Infragistics.Windows.Editors;
	using System;
	using System.Windows.Input;
	using Extensions;
	using System.Windows.Controls;
	using System.Windows;
	using CoreXaml.Resources.Controls;
	using System.ComponentModel;
	using UserInterfaceComponent.UiControls;
	using RiaFramework.RiaViewData.RiaConversation;
	using UserInterfaceComponent.UiControls.RichTextEditor;
	using TransparentToggleButton = UserInterfaceComponent.UiCore.Resources.Controls.TransparentToggleButton;

	/// <summary>
	/// Interaktionslogik für MultiReviewPane.xaml
	/// </summary>
	public partial class MultiReviewPane : ClosableContentControl
	{
		/// <summary>
		/// Set by ReviewsDataGrid_Loaded; handlers that need the grid return early while it is
		/// null.
		/// </summary>
		private XamDataGrid _reviewsDataGrid;

		/// <summary>
		/// Auto-selects the first record only once; if the first load finds no records, the flag
		/// stays true until a later load does.
		/// </summary>
		private bool _isInitialLoad = true;
		
		public MultiReviewPane()
		{
			this.InitializeComponent();
		}
		
		private void ReviewsDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				_reviewsDataGrid = sender as XamDataGrid;

				if (_reviewsDataGrid != null)
				{
					// A null Records makes the lifted comparison with 0 false, so nothing is
					// selected.
					if (_reviewsDataGrid.Records?.Count > 0 && _isInitialLoad)
					{
						_reviewsDataGrid.Records[0].IsSelected = true;
						_isInitialLoad = false;
					}
				}

				if (DataContext is MultiReviewPaneModel multiReviewPaneModel)
				{
					this.ShowOrHideGridColumns(multiReviewPaneModel);
					// Keeps the column in sync with later Comment changes through
					// MultiReviewPane_PropertyChanged.
					multiReviewPaneModel.PropertyChanged += MultiReviewPane_PropertyChanged;
				}
			}
			catch
			{
				// ignore errors
			}
		}

		private void MultiReviewPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			try
			{
				// Only Comment affects the column's visibility, so every other notification is
				// ignored.
				if (e.PropertyName != nameof(MultiReviewPaneModel.Comment))
				{
					return;
				}

				MultiReviewPaneModel multiReviewPaneModel = sender as MultiReviewPaneModel;
				if (multiReviewPaneModel == null)
				{
					return;
				}

				ShowOrHideGridColumns(multiReviewPaneModel);
			}
			catch
			{
				// ignore errors
			}
		}

		private void ShowOrHideGridColumns(MultiReviewPaneModel multiReviewPane)
		{
			try
			{
				// The grid may not have generated field layouts yet, and then there is no column
				// to toggle.
				if (_reviewsDataGrid == null || _reviewsDataGrid.FieldLayouts == null || _reviewsDataGrid.FieldLayouts.Count == 0)
				{
					return;
				}

				FieldCollection fields = _reviewsDataGrid.FieldLayouts[0].Fields;
				if (fields == null)
				{
					return;
				}

				// Searches only the first field layout, matching the field by the review view
				// model's property name.
				Field evaluateAndShowGridColumns = fields.FirstOrDefault(f => f.Name == nameof(MutliReviewPaneReviewViewModel.CurrentProjectUserReviewComment));
				if (evaluateAndShowGridColumns == null)
				{
					return;
				}

				// A null Comment collapses the column; any other value shows it.
				evaluateAndShowGridColumns.Visibility = multiReviewPane.Comment == null
					? Visibility.Collapsed : Visibility.Visible;
			}
			catch
			{
				// ignore errors
			}
		}

		private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (!(sender is XamDataGrid xamDataGrid))
				{
					return;
				}

				if (e.Key == Key.Delete)
				{
					if (xamDataGrid.DataContext is MultiReviewPaneModel)
					{
						var viewModels = xamDataGrid.SelectedItems.Records.OfType<DataRecord>()
							.Select(cur => cur.DataItem).OfType<MutliReviewPaneReviewViewModel>().ToList();

						// Proceeds only if something is selected and every selected review has
						// HasDeleteAccessKind. With three selected and one lacking it, nothing is
						// deleted and no dialog appears.
						if (viewModels.Any() && !viewModels.Any(elem => !elem.HasDeleteAccessKind))
						{
							string strDialogCaption;
							string strDialogMessageBoxQuestion;

							// The plural text gets the count as its format argument, so with three
							// selected it is filled with 3. The singular text gets the review's
							// Name.
							if (viewModels.Count() > 1)
							{
								strDialogCaption = LocalizationService.Localize("MutliReviewPaneReviewViewModel_MsgBoxCaption_DeleteReviews");
								strDialogMessageBoxQuestion = string.Format(LocalizationService.Localize("MutliReviewPaneReviewViewModel_MsgBoxQuestion_DeleteReviews"), viewModels.Count());
							}
							else
							{
								strDialogCaption = LocalizationService.Localize("MutliReviewPaneReviewViewModel_MsgBoxCaption_DeleteReview");
								strDialogMessageBoxQuestion = string.Format(LocalizationService.Localize("MutliReviewPaneReviewViewModel_MsgBoxQuestion_DeleteReview"), viewModels.First().Name);
							}

							// Deletion happens only when the user confirms.
							if (ViewModelService.ViewService.Confirm(strDialogMessageBoxQuestion, strDialogCaption))
							{
								ViewModelService.DeleteViewModels(viewModels);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Unlike the handlers that swallow errors, this one reports the failure to
				// ErrorProvider.
				ErrorProvider.Instance.AddError(ex);
			}
		}
		
		private void ToggleFilterRow(object sender, RoutedEventArgs e)
		{
			try
			{
				if (_reviewsDataGrid == null)
				{
					return;
				}

				// Reads and flips the attached filter-bar flag; the cast expects the property to
				// hold a bool.
				var isVisible = !(bool)_reviewsDataGrid.GetValue(XamDataGridExtension.IsFilterBarVisibleProperty);
				_reviewsDataGrid.SetValue(XamDataGridExtension.IsFilterBarVisibleProperty, isVisible);
			}
			catch
			{
				// ignore errors
			}
		}

		/// <summary>
		/// A right click makes the clicked record the only selected and the active record,
		/// replacing any multi-selection.
		/// </summary>
		private void DataRecordPresenter_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (_reviewsDataGrid == null)
				{
					return;
				}

				RecordPresenter dataRecordPresenter = sender as RecordPresenter;
				if (dataRecordPresenter == null)
				{
					return;
				}

				_reviewsDataGrid.SelectedItems.Records.Clear();
				_reviewsDataGrid.SelectedItems.Records.Add(dataRecordPresenter.Record);
				_reviewsDataGrid.ActiveRecord = dataRecordPresenter.Record;
			}
			catch
			{
				// ignore errors
			}
		}

		private void ReviewsDataGrid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
		{
			try
			{
				XamDataGrid xamDataGrid = sender as XamDataGrid;
				if (xamDataGrid == null)
				{
					return;
				}
				MultiReviewPaneModel paneModel = xamDataGrid.DataContext as MultiReviewPaneModel;
				if (paneModel == null)
				{
					return;
				}

				List<MutliReviewPaneReviewViewModel> viewModels = xamDataGrid.SelectedItems.Records.OfType<DataRecord>()
					.Select(cur => cur.DataItem).OfType<MutliReviewPaneReviewViewModel>().ToList();
				// Exactly one selected review gets an edit model. Two or more leave the current
				// SelectedReview untouched.
				if (viewModels.Count == 1)
				{
					var editCommand = new ReviewCommandsEditReviewCommentCommand
					{
						DevianceContextEntityId = viewModels.First().EntityId
					};

					// The old dialog model is removed from the factory before it is replaced, so
					// only the current one stays registered.
					if (paneModel.SelectedReview != null)
					{
						ViewModelFactory.RemoveViewModelInstanceFromFactory(paneModel.SelectedReview);
					}
					// The result is cast with as, so a result that is not a
					// ReviewCommentDialogModel leaves SelectedReview null.
					paneModel.SelectedReview = editCommand.Execute(viewModels.First(), false) as ReviewCommentDialogModel;
					if (paneModel.SelectedReview != null)
					{
						// The model is marked as hosted in the pane and parented to the pane model
						// before it is registered.
						paneModel.SelectedReview.IsPaneContext = true;
						paneModel.SelectedReview.SetParentViewModel(paneModel);
						ViewModelFactory.AddViewModelInstanceToFactory(paneModel.SelectedReview, true);
					}

					// The flag follows whether an edit model could be created for the selected
					// review.
					paneModel.IsCurrentProjectUserReviewerOfSelectedReview = paneModel.SelectedReview != null;
				}
				else if (viewModels.Count == 0)
				{
					// With nothing selected, the edit model is unregistered and cleared.
					if (paneModel.SelectedReview != null)
					{
						ViewModelFactory.RemoveViewModelInstanceFromFactory(paneModel.SelectedReview);
					}
					paneModel.SelectedReview = null;
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}

		/// <summary>
		/// Runs before the selection changes, so unsaved edits are handled while their review is
		/// still selected.
		/// </summary>
		private void ReviewsDataGrid_SelectedItemsChanging(object sender, SelectedItemsChangingEventArgs e)
		{
			try
			{
				if (!(sender is XamDataGrid xamDataGrid))
				{
					return;
				}
				if (!(xamDataGrid.DataContext is MultiReviewPaneModel paneModel))
				{
					return;
				}

				if (paneModel.SelectedReview == null)
				{
					return;
				}

				if (!paneModel.SelectedReview.IsDirty)
				{
					return;
				}

				string strDialogCaption = LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose");
				string strDialogQuestion = LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose");
				// Yes saves first, and Cancel vetoes the selection change. Any other answer lets
				// the change proceed without saving, and SelectedItemsChanged then discards the
				// edit model.
				DialogResult userInput = ViewModelService.ViewService.ConfirmOrCancel(strDialogQuestion, strDialogCaption);

				if (userInput == DialogResult.Yes)
				{
					new ReviewCommentDialogSaveCommand().Execute(paneModel.SelectedReview, this);
				}
				else if (userInput == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}

		private void GridSplitter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				// When the splitter goes from visible to hidden, the dock panel is pinned to its
				// parent's rendered height. In every other case, or without a parent, NaN restores
				// automatic height.
				if (!(bool)e.NewValue && (bool)e.OldValue && ReviewsDockPanel != null)
				{
					var parent = ReviewsDockPanel.Parent as UIElement;
					if (parent != null)
					{
						ReviewsDockPanel.Height = parent.RenderSize.Height;
						return;
					}
				}

				ReviewsDockPanel.Height = Double.NaN;
			}
			catch
			{
				// ignore errors
			}
		}

		private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				if (sender is Grid grid)
				{
					// Uses the control's own DataContext rather than the value carried by the
					// event.
					if (DataContext is MultiReviewPaneModel paneModel)
					{
						// Rebuilds the grid in code: a description label, then a read-only editor
						// for the pane's Content.
						grid.Children.Clear();

						grid.Children.Add(GetLabel());
						grid.Children.Add(GetRtfControl(paneModel.Content));

						// The handler captures grid and paneModel and rebuilds both children on
						// every Content change instead of updating the editor's text.
						paneModel.PropertyChanged += (s, e2) =>
						{
							if (e2.PropertyName == nameof(MultiReviewPaneModel.Content))
							{
								grid.Children.Clear();
								grid.Children.Add(GetLabel());
								grid.Children.Add(GetRtfControl(paneModel.Content));
							}
						};
					}
				}
			}
			catch
			{
				// ignore errors
			}
		}

		/// <summary>
		/// A new label is made on each call because an element can have only one parent; the old
		/// instance is dropped by Children.Clear.
		/// </summary>
		private static Label GetLabel()
		{
			return new Label
			{
				Content = LocalizationService.Localize("DialogTab_Description")
			};
		}

		/// <summary>
		/// Builds a read-only, stretched preview of the formatted text at least 120 units high.
		/// </summary>
		private static RichTextEditorWithPreview GetRtfControl(string formattedText)
		{
			var rtfControl = new RichTextEditorWithPreview
			{
				IsReadOnly = true,
				MinHeight = 120,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				FormattedTextValue = formattedText
			};
			// Places the editor in the grid's third row. The label sets no row, so it stays in row
			// 0.
			rtfControl.SetValue(Grid.RowProperty, 2);
			return rtfControl;
		}
	}
}
