/*
 * Attached properties here each hold a routed event, and setting one subscribes a shared static
 * handler to that event on the element. Selection changes in a hierarchy or properties dialog
 * model run the QueryRelationsAndProperties operation in a worker task. Expanding a node lazily
 * loads its children through the same operation. Clicks from a checkbox or tree item toggle the
 * selection of the entity or property view model under them. Background loads set a wait cursor
 * and the dialog's IsLoading first. A continuation on the UI context then reports faults and
 * resets both.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
	using Event = RoutedEvent;

	public class HierarchicalQueryContextEntityTreeLoader
	{
		/// <summary>
		/// Static fields initialize in textual order, so this metadata must stay above the
		/// registration that uses it. Moved below, the registration would receive null metadata and
		/// the change callback would never run.
		/// </summary>
		private static readonly PropertyMetadata _loadContextEntityMetaData = new PropertyMetadata(null,
			new PropertyChangedCallback(LoadContextEntityChanged));

		/// <summary>
		/// Registered under "SelectionChanged". QueryTypeContextElementLoader registers the same
		/// name, which is allowed because names only need to be unique per owner type.
		/// </summary>
		public static readonly DependencyProperty LoadContextEntityProperty = DependencyProperty.RegisterAttached(
			"SelectionChanged",
			typeof (RoutedEvent),
			typeof (HierarchicalQueryContextEntityTreeLoader),
			_loadContextEntityMetaData);

		/// <summary>
		/// The same delegate is added and removed on every element, so RemoveHandler finds the one
		/// AddHandler attached.
		/// </summary>
		private static readonly RoutedEventHandler _loadContextEntityEventHandler = LoadContextEntityEventHandler;

		/// <summary>
		/// Both the context-entity load and the lazy child load send their work to this service
		/// operation.
		/// </summary>
		private const string MODEL_SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
		private const string OPERATION = "QueryRelationsAndProperties";

		public static readonly DependencyProperty LoadChildrenProperty = DependencyProperty.RegisterAttached(
			"LoadChildren",
			typeof (RoutedEvent),
			typeof (HierarchicalQueryContextEntityTreeLoader),
			new PropertyMetadata(null, LoadChildrenPropertyChanged));

		private static readonly RoutedEventHandler _loadChildrenEventHandler = LoadChildrenEventHandler;

		public static void SetLoadChildren(FrameworkElement element, RoutedEvent value)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			element.SetValue(LoadChildrenProperty, value);
		}

		public static RoutedEvent GetLoadChildren(FrameworkElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			return (RoutedEvent)element.GetValue(LoadChildrenProperty);
		}

		public static void SetLoadContextEntity(FrameworkElement element, RoutedEvent value)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element", "Element must not be null");
			}

			element.SetValue(LoadContextEntityProperty, value);
		}

		public static RoutedEvent GetLoadContextEntity(FrameworkElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element", "Element must not be null");
			}

			return (RoutedEvent) element.GetValue(LoadContextEntityProperty);
		}

		public static void SetChangeSelectionState(FrameworkElement element, RoutedEvent value)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			element.SetValue(ChangeSelectionStateProperty, value);
		}

		public static RoutedEvent GetChangeSelectionState(FrameworkElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			return (RoutedEvent)element.GetValue(ChangeSelectionStateProperty);
		}

		/// <summary>
		/// The old event is unsubscribed before the new one is added, so replacing the event leaves
		/// one subscription. Setting null only unsubscribes.
		/// </summary>
		private static void LoadContextEntityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				((FrameworkElement) d).RemoveHandler((Event) e.OldValue, _loadContextEntityEventHandler);
			}

			if (e.NewValue != null)
			{
				((FrameworkElement) d).AddHandler((Event) e.NewValue, _loadContextEntityEventHandler);
			}
		}

		private static void LoadContextEntityEventHandler(object sender, RoutedEventArgs e)
		{
			// The hard cast means the attached event must carry SelectionChangedEventArgs. Any
			// other args type throws InvalidCastException here.
			var args = (SelectionChangedEventArgs) e;
			LoadContextEntity(e.OriginalSource as FrameworkElement, args);
			// Marked handled after the load starts, so ancestors on the route do not process the
			// same selection change.
			e.Handled = true;
		}


		private static void LoadChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				((FrameworkElement)d).RemoveHandler((Event)e.OldValue, _loadChildrenEventHandler);
			}

			if (e.NewValue != null)
			{
				((FrameworkElement)d).AddHandler((Event)e.NewValue, _loadChildrenEventHandler);
			}
		}

		/// <summary>
		/// Two sources are accepted. An Infragistics RecordExpanding event supplies the node as the
		/// record's DataItem. Any other event supplies it as the DataContext of its original
		/// source. The event is left unhandled.
		/// </summary>
		private static void LoadChildrenEventHandler(object sender, RoutedEventArgs e)
		{
			var expandArgs = e as RecordExpandingEventArgs;
			if (expandArgs != null)
			{
				var record = expandArgs.Record as DataRecord;
				if (record != null && record.DataItem is ViewModel)
				{
					LoadChildren((ViewModel)record.DataItem);
				}
			}
			else
			{
				FrameworkElement element = e.OriginalSource as FrameworkElement;
				if (element != null && element.DataContext is ViewModel)
				{
					LoadChildren((ViewModel)element.DataContext);
				}
			}
		}

		/// <summary>
		/// Only acts for the two dialog model types, and only while they are neither loading nor
		/// refreshing and have an entity type name. Everything else returns silently.
		/// </summary>
		private static void LoadContextEntity(FrameworkElement element, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			if (element == null)
			{
				return;
			}

			var dialogModel = element.DataContext as ViewModel;

			if (dialogModel == null)
			{
				return;
			}

			var selectHierarchyDialog = dialogModel as SelectQueryHierarchyDialogModel;
			var selectPropertiesDialog = dialogModel as SelectQueryHierarchyPropertiesDialogModel;

			if (selectHierarchyDialog != null)
			{
				// The IsLoading check keeps a second selection change from starting another load
				// while one is still running.
				if (selectHierarchyDialog.IsLoading || selectHierarchyDialog.IsRefreshing || 
					string.IsNullOrWhiteSpace(selectHierarchyDialog.EntityOrWrapperTypeFullName))
				{
					return;
				}
			}
			else if (selectPropertiesDialog != null)
			{
				if (selectPropertiesDialog.IsLoading || selectPropertiesDialog.IsRefreshing ||
					string.IsNullOrWhiteSpace(selectPropertiesDialog.EntityOrWrapperTypeFullName))
				{
					return;
				}
			}
			else
			{
				return;
			}

			// Loads only when a previous selection was replaced. A first selection from nothing
			// has zero RemovedItems and triggers no load.
			if (selectionChangedEventArgs.RemovedItems.Count > 0)
			{
				// The override is tied to this type and is released in the continuation whether
				// the task faulted or not.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
																					typeof(HierarchicalQueryContextEntityTreeLoader));
				if (selectHierarchyDialog != null)
				{
					selectHierarchyDialog.IsLoading = true;
				}
				else if (selectPropertiesDialog != null)
				{
					selectPropertiesDialog.IsLoading = true;
				}
				Task.Factory.StartNew(() =>
				{
					// IsDirty is captured and restored around the operation, so reloading the
					// dialog's relations does not mark it as edited.
					bool isDirty = dialogModel.IsDirty;
					ViewModelService.ExecuteOperation(MODEL_SERVICE, OPERATION, dialogModel, dialogModel, new ViewModel[] { dialogModel }, false, null);
					dialogModel.IsDirty = isDirty;
				}).ContinueWith(prevTask =>
				{
					// The continuation runs on the synchronization context captured when
					// ContinueWith is called, the UI thread that raised the event. Each inner
					// exception of a fault is reported on its own.
					if (prevTask.IsFaulted && prevTask.Exception != null)
					{
						foreach (Exception exception in prevTask.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(exception);
						}
					}
					ViewModelService.CursorService.ResetOverrideCursor();
					if (selectHierarchyDialog != null)
					{
						selectHierarchyDialog.IsLoading = false;
					}
					else if (selectPropertiesDialog != null)
					{
						selectPropertiesDialog.IsLoading = false;
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
		}

		/// <summary>
		/// Skips nodes whose lazy children are already loaded and property nodes, so repeated
		/// expansion and leaf properties cause no service call.
		/// </summary>
		private static void LoadChildren(ViewModel context)
		{
			if (context == null || context.AreLazyChildrenLoaded ||
				context is SelectQueryHierarchyPropertyViewModel)
			{
				return;
			}

			// The wait cursor is set before the dialog lookup and is reset in the continuation,
			// even when no dialog is found.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
																					typeof(HierarchicalQueryContextEntityTreeLoader));
			ViewModel parentDialogModel = null;					
			// When both dialog types are found above the node, the hierarchy dialog wins and its
			// IsLoading is the one toggled.
			var selectHierarchyDialog = context.GetThisOrParentViewModelOfType<SelectQueryHierarchyDialogModel>();
			var selectPropertiesDialog = context.GetThisOrParentViewModelOfType<SelectQueryHierarchyPropertiesDialogModel>();
			if (selectHierarchyDialog != null)
			{
				selectHierarchyDialog.IsLoading = true;
				parentDialogModel = selectHierarchyDialog;
			}
			else if (selectPropertiesDialog != null)
			{
				selectPropertiesDialog.IsLoading = true;
				parentDialogModel = selectPropertiesDialog;
			}
			Task.Factory.StartNew(() =>
			{
				// The node is sent alone, or together with its dialog when one was found.
				ViewModelService.ExecuteOperation(MODEL_SERVICE, OPERATION,
												context,
												parentDialogModel == null ? new[] { context } : new[] { context, parentDialogModel },
												Enumerable.Empty<ViewModel>(), false, null);
			}).ContinueWith(prevTask =>
			{
				if (prevTask.IsFaulted && prevTask.Exception != null)
				{
					foreach(Exception exception in prevTask.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(exception);
					}
				}
				ViewModelService.CursorService.ResetOverrideCursor();
				if (selectHierarchyDialog != null)
				{
					selectHierarchyDialog.IsLoading = false;
				}
				else if (selectPropertiesDialog != null)
				{
					selectPropertiesDialog.IsLoading = false;
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Unlike LoadContextEntityProperty, this registration builds its metadata inline, so it
		/// does not depend on field order. The accessors above only read it when they are called.
		/// </summary>
		public static readonly DependencyProperty ChangeSelectionStateProperty = DependencyProperty.RegisterAttached(
			"ChangeSelectionState", typeof(RoutedEvent), typeof(HierarchicalQueryContextEntityTreeLoader),
			new PropertyMetadata(null, new PropertyChangedCallback(ChangeSelectionStatePropertyChanged)));

		private static readonly RoutedEventHandler _changeSelectionStateEventHandler = ChangeSelectionStateEventHandler;

		private static void ChangeSelectionStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				((FrameworkElement)d).RemoveHandler((Event)e.OldValue, _changeSelectionStateEventHandler);
			}

			if (e.NewValue != null)
			{
				((FrameworkElement)d).AddHandler((Event)e.NewValue, _changeSelectionStateEventHandler);
			}
		}

		private static void ChangeSelectionStateEventHandler(object sender, RoutedEventArgs e)
		{
			// Marked handled before toggling, so handlers further along the route do not also
			// react to the event.
			e.Handled = true;
			ChangeSelectionState(sender, e.OriginalSource as FrameworkElement);
		}

		private static void ChangeSelectionState(object sender, FrameworkElement element)
		{
			var checkBox = sender as CheckBox;
			var treeViewItem = sender as TreeViewItem;
			// Only a loaded CheckBox or any TreeViewItem as sender may toggle. Events from an
			// unloaded checkbox or any other control are ignored.
			if ((checkBox == null || !checkBox.IsLoaded) && treeViewItem == null)
			{
				return;
			}

			if (element != null)
			{
				ViewModel viewModel = null;
				// In a data grid the DataContext is a DataRecord wrapping the view model. In a
				// plain tree it is the view model itself.
				var dataRecord = element.DataContext as DataRecord;
				if (dataRecord != null && dataRecord.DataItem is ViewModel)
				{
					viewModel = dataRecord.DataItem as ViewModel;
				}
				else if (element.DataContext is ViewModel)
				{
					viewModel = element.DataContext as ViewModel;
				}
				if (viewModel != null)
				{
					// The entity case returns, so at most one ToggleSelection runs per event.
					var entityViewModel = viewModel as SelectQueryHierarchyEntityViewModel;
					if (entityViewModel != null)
					{
						entityViewModel.ToggleSelection();
						return;
					}
					var propertyViewModel = viewModel as SelectQueryHierarchyPropertyViewModel;
					if (propertyViewModel != null)
					{
						propertyViewModel.ToggleSelection();
					}
				}
			}
		}
	}
}
