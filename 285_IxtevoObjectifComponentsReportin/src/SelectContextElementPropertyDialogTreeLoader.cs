/*
 * Provides attached properties that each hold a RoutedEvent; setting one subscribes a shared
 * handler to that event on the element, and changing it moves the subscription from the old event
 * to the new. The handlers drive a selection dialog tree: one reloads the dialog model when the
 * selection changes, one lazily loads a node's children when it expands, and one toggles the
 * selection state of the entity or property behind an element. Both loads follow the same
 * sequence: show a wait cursor, set IsLoading, run the service operation on a background task,
 * then on the captured synchronization context report any errors, reset the cursor and clear
 * IsLoading.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml
{
    public class SelectContextElementPropertyDialogTreeLoader
    {
        /// <summary>
        /// Service and operation names passed to ViewModelService.ExecuteOperation by both loads.
        /// </summary>
        private const string MODEL_SERVICE = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
        private const string OPERATION = "QuerySelectContextElementPropertyDialogChildren";

        private static readonly PropertyMetadata _loadContextEntityMetaData = new PropertyMetadata
        (
            null,
            LoadContextEntityChanged
        );

        /// <summary>
        /// The name registered here differs from the property name, but the metadata wires it to
        /// LoadContextEntityChanged like the other two.
        /// </summary>
        public static readonly DependencyProperty LoadContextEntityProperty = DependencyProperty.RegisterAttached
        (
            "SelectionChanged",
            typeof(RoutedEvent),
            typeof(SelectContextElementPropertyDialogTreeLoader),
            _loadContextEntityMetaData
        );

        /// <summary>
        /// One delegate per handler is kept so the same instance is used when adding and removing
        /// it.
        /// </summary>
        private static readonly RoutedEventHandler _loadContextEntityEventHandler = LoadContextEntityEventHandler;

        public static readonly DependencyProperty LoadChildrenProperty = DependencyProperty.RegisterAttached
        (
            "LoadChildren",
            typeof(RoutedEvent),
            typeof(SelectContextElementPropertyDialogTreeLoader),
            new PropertyMetadata(null, LoadChildrenPropertyChanged)
        );

        private static readonly RoutedEventHandler _loadChildrenEventHandler = LoadChildrenEventHandler;

        public static readonly DependencyProperty ChangeSelectionStateProperty = DependencyProperty.RegisterAttached
        (
            "ChangeSelectionState",
            typeof(RoutedEvent),
            typeof(SelectContextElementPropertyDialogTreeLoader),
            new PropertyMetadata(null, ChangeSelectionStatePropertyChanged)
        );

        private static readonly RoutedEventHandler _changeSelectionStateEventHandler = ChangeSelectionStateEventHandler;

        /// <summary>
        /// The setters and getters reject a null element with ArgumentNullException.
        /// </summary>
        public static void SetLoadChildren
        (
            FrameworkElement element,
            RoutedEvent value
        )
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(LoadChildrenProperty, value);
        }

        public static RoutedEvent GetLoadChildren
        (
            FrameworkElement element
        )
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (RoutedEvent) element.GetValue(LoadChildrenProperty);
        }

        public static void SetLoadContextEntity
        (
            FrameworkElement element,
            RoutedEvent value
        )
        {
            if (element == null)
            {
                throw new ArgumentNullException("element", "Element must not be null");
            }

            element.SetValue(LoadContextEntityProperty, value);
        }

        public static RoutedEvent GetLoadContextEntity
        (
            FrameworkElement element
        )
        {
            if (element == null)
            {
                throw new ArgumentNullException("element", "Element must not be null");
            }

            return (RoutedEvent) element.GetValue(LoadContextEntityProperty);
        }

        public static void SetChangeSelectionState
        (
            FrameworkElement element,
            RoutedEvent value
        )
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(ChangeSelectionStateProperty, value);
        }

        public static RoutedEvent GetChangeSelectionState
        (
            FrameworkElement element
        )
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (RoutedEvent) element.GetValue(ChangeSelectionStateProperty);
        }

        /// <summary>
        /// Moves the handler from the old routed event to the new one; a null value on either side
        /// means no subscription on that side.
        /// </summary>
        private static void LoadContextEntityChanged
        (
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (e.OldValue != null)
            {
                ((FrameworkElement) d).RemoveHandler((RoutedEvent) e.OldValue, _loadContextEntityEventHandler);
            }

            if (e.NewValue != null)
            {
                ((FrameworkElement) d).AddHandler((RoutedEvent) e.NewValue, _loadContextEntityEventHandler);
            }
        }

        private static void LoadContextEntityEventHandler
        (
            object sender,
            RoutedEventArgs e
        )
        {
            // The cast throws unless the attached event carries SelectionChangedEventArgs, so it
            // must be bound to a selection-changed event.
            var eventArgs = (SelectionChangedEventArgs) e;

            LoadContextEntity(e.OriginalSource as FrameworkElement, eventArgs);

            // Marking the event handled keeps elements further along the route from also handling
            // it.
            e.Handled = true;
        }

        private static void LoadChildrenPropertyChanged
        (
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (e.OldValue != null)
            {
                ((FrameworkElement) d).RemoveHandler((RoutedEvent) e.OldValue, _loadChildrenEventHandler);
            }

            if (e.NewValue != null)
            {
                ((FrameworkElement) d).AddHandler((RoutedEvent) e.NewValue, _loadChildrenEventHandler);
            }
        }

        /// <summary>
        /// Expanding an Infragistics record yields its DataItem; any other event uses the
        /// DataContext of the element that raised it. Other shapes are ignored.
        /// </summary>
        private static void LoadChildrenEventHandler
        (
            object sender,
            RoutedEventArgs e
        )
        {
            if (e is RecordExpandingEventArgs expandingArgs)
            {
                if (expandingArgs.Record is DataRecord record && record.DataItem is ViewModel dataItem)
                {
                    LoadChildren(dataItem);
                }
            }
            else if (e.OriginalSource is FrameworkElement frameworkElement && frameworkElement.DataContext is ViewModel viewModel)
            {
                LoadChildren(viewModel);
            }
        }

        /// <summary>
        /// Reloads the dialog model through the service when the selection changes, skipping the
        /// call while a load or refresh is running.
        /// </summary>
        private static void LoadContextEntity
        (
            FrameworkElement element,
            SelectionChangedEventArgs selectionChangedEventArgs
        )
        {
            if (element == null)
            {
                return;
            }

            if (!(element.DataContext is SelectContextElementPropertyDialogModel dialogModel))
            {
                return;
            }

            if (dialogModel.IsLoading || dialogModel.IsRefreshing)
            {
                return;
            }

            // Runs only when an item was deselected, so a first selection with nothing removed
            // does not trigger a reload.
            if (selectionChangedEventArgs.RemovedItems.Count > 0)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SelectContextElementPropertyDialogTreeLoader));

                // IsLoading is set on the UI thread before the task starts, so a second selection
                // change arriving meanwhile returns at the check above.
                dialogModel.IsLoading = true;
                Task.Factory.StartNew
                    (
                         () =>
                         {
                             // The operation may change IsDirty; restoring it makes the reload
                             // leave the dialog's dirty state as it was.
                             var oldDirty = dialogModel.IsDirty;

                             ViewModelService.ExecuteOperation
                             (
                                  MODEL_SERVICE,
                                  OPERATION,
                                  dialogModel,
                                  dialogModel,
                                  new[]
                                  {
                                      dialogModel
                                  },
                                  false,
                                  null
                             );

                             dialogModel.IsDirty = oldDirty;
                         }
                     )
                  .ContinueWith
                   (
                       prevTask =>
                       {
                           // Each inner exception of the faulted task is reported separately.
                           if (prevTask.IsFaulted && prevTask.Exception != null)
                           {
                               foreach (var exc in prevTask.Exception.InnerExceptions)
                               {
                                   ErrorProvider.Instance.AddError(exc);
                               }
                           }

                           ViewModelService.CursorService.ResetOverrideCursor();
                           dialogModel.IsLoading = false;
                       },
                       TaskScheduler.FromCurrentSynchronizationContext()
                   );
            }
        }

        /// <summary>
        /// Loads the children of one tree node once, through the owning dialog's service operation.
        /// </summary>
        private static void LoadChildren
        (
            ViewModel context
        )
        {
            // Property nodes are skipped as leaves, and nodes whose lazy children are already
            // loaded are not queried again.
            if (context == null || context.AreLazyChildrenLoaded || context is SelectContextElementPropertyDialogEntityPropertyViewModel)
            {
                return;
            }

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SelectContextElementPropertyDialogTreeLoader));

            // The loading flag lives on the dialog, found from this node or one of its parents.
            var selectPropertiesDialog = context.GetThisOrParentViewModelOfType<SelectContextElementPropertyDialogModel>();

            if (selectPropertiesDialog == null)
            {
                return;
            }

            selectPropertiesDialog.IsLoading = true;

            Task.Factory.StartNew
                (
                     () =>
                     {
                         // The node and the dialog are both passed in the second argument, and the
                         // third is empty, unlike the dialog reload, which passes the dialog model
                         // in both.
                         ViewModelService.ExecuteOperation
                         (
                              MODEL_SERVICE,
                              OPERATION,
                              context,
                              new ViewModel[]
                              {
                                  context, selectPropertiesDialog
                              },
                              Enumerable.Empty<ViewModel>(),
                              false,
                              null
                         );
                     }
                 )
              .ContinueWith
               (
                   prevTask =>
                   {
                       if (prevTask.IsFaulted && prevTask.Exception != null)
                       {
                           foreach (var exc in prevTask.Exception.InnerExceptions)
                           {
                               ErrorProvider.Instance.AddError(exc);
                           }
                       }

                       ViewModelService.CursorService.ResetOverrideCursor();
                       // Cleared on the UI context so bindings on the dialog see the change on the
                       // right thread.
                       selectPropertiesDialog.IsLoading = false;
                   },
                   TaskScheduler.FromCurrentSynchronizationContext()
               );
        }

        /// <summary>
        /// Same subscription swap as the other properties, for the selection toggle handler.
        /// </summary>
        private static void ChangeSelectionStatePropertyChanged
        (
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (e.OldValue != null)
            {
                ((FrameworkElement) d).RemoveHandler((RoutedEvent) e.OldValue, _changeSelectionStateEventHandler);
            }

            if (e.NewValue != null)
            {
                ((FrameworkElement) d).AddHandler((RoutedEvent) e.NewValue, _changeSelectionStateEventHandler);
            }
        }

        private static void ChangeSelectionStateEventHandler
        (
            object sender,
            RoutedEventArgs e
        )
        {
            // The event is marked handled even when the toggle below does nothing.
            e.Handled = true;
            ChangeSelectionState(sender, e.OriginalSource as FrameworkElement);
        }

        /// <summary>
        /// Toggles the entity or property view model behind the element; other view model types are
        /// left alone.
        /// </summary>
        private static void ChangeSelectionState
        (
            object sender,
            FrameworkElement element
        )
        {
            var checkBox = sender as CheckBox;
            var treeViewItem = sender as TreeViewItem;

            // Acts only when the sender is a TreeViewItem or a CheckBox that has finished loading;
            // any other sender is ignored.
            if ((checkBox == null || !checkBox.IsLoaded) && treeViewItem == null)
            {
                return;
            }

            if (element != null)
            {
                ViewModel viewModel = null;

                // An Infragistics record in the DataContext is unwrapped to its DataItem;
                // otherwise the DataContext itself must be the view model.
                if (element.DataContext is DataRecord record && record.DataItem is ViewModel dataItem)
                {
                    viewModel = dataItem;
                }
                else if (element.DataContext is ViewModel context)
                {
                    viewModel = context;
                }

                if (viewModel != null)
                {
                    if (viewModel is SelectContextElementPropertyDialogEntityViewModel entityViewModel)
                    {
                        entityViewModel.ToggleSelection();
                    }
                    else if (viewModel is SelectContextElementPropertyDialogEntityPropertyViewModel propertyViewModel)
                    {
                        propertyViewModel.ToggleSelection();
                    }
                }
            }
        }
    }
}
