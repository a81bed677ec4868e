/*
 * Four attached properties (LoadChildren, RefreshChildren, LoadChildrenAndRefresh and
 * SaveViewModel) each take a RoutedEvent and hook a ViewModelService call to it. Setting one on a
 * FrameworkElement runs its change callback, which moves one shared static handler from the old
 * event to the new one on that element. When the event is raised on the element or reaches it from
 * a descendant, the handler reads the DataContext of e.OriginalSource rather than the sender. It
 * acts only when that DataContext is a ViewModel, so events from elements bound to other data are
 * ignored.
 */
using System;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaXamlView {
    public class ViewModelHelper {
        #region LoadChildren
        /// <summary>
        /// The default of null means no handler is attached until a RoutedEvent is assigned.
        /// </summary>
        private static readonly PropertyMetadata LoadChildrenMetaData = new PropertyMetadata(null, LoadChildrenPropertyChanged);
        public static readonly DependencyProperty LoadChildrenProperty = DependencyProperty.RegisterAttached("LoadChildren", typeof(RoutedEvent), typeof(ViewModelHelper), LoadChildrenMetaData);
        /// <summary>
        /// One delegate instance is both added and removed, so the change callback can detach
        /// exactly what it attached earlier.
        /// </summary>
        private static readonly RoutedEventHandler _loadChildrenEventHandler = LoadChildrenEventHandler;

        /// <summary>
        /// Setting the value fires LoadChildrenPropertyChanged, and setting null detaches the
        /// handler without attaching a new one.
        /// </summary>
        public static void SetLoadChildren(FrameworkElement element, RoutedEvent value) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            element.SetValue(LoadChildrenProperty, value);
        }

        public static RoutedEvent GetLoadChildren(FrameworkElement element) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            return (RoutedEvent)element.GetValue(LoadChildrenProperty);
        }

        /// <summary>
        /// Assumes the target is a FrameworkElement; the cast throws on any other DependencyObject.
        /// Detaching from the old event before attaching to the new one leaves a single
        /// subscription, e.g. switching from one event to another stops the first from triggering
        /// loads.
        /// </summary>
        private static void LoadChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue != null) {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, _loadChildrenEventHandler);
            }
            // Registered without handledEventsToo, so the handler is skipped once an inner element
            // marks the event handled.
            if (e.NewValue != null) {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, _loadChildrenEventHandler);
            }
        }

        private static void LoadChildrenEventHandler(object sender, RoutedEventArgs e) {
            // The AreLazyChildrenLoaded check makes loading one-shot per view model, so raising
            // the event again after the children are in does not call the service.
            if (e.OriginalSource is FrameworkElement visual && visual.DataContext is ViewModel viewModel && !viewModel.AreLazyChildrenLoaded) {
                // The using block holds the WaitCursor for the whole synchronous load and disposes
                // it even if the load throws.
                using (new WaitCursor()) {
                    ViewModelService.LoadChildViewModels(viewModel, 0, false);
                }
            }
        }
        #endregion

        #region RefreshChildren
        private static readonly PropertyMetadata RefreshChildrenMetaData = new PropertyMetadata(null, RefreshChildrenChanged);
        public static readonly DependencyProperty RefreshChildrenProperty = DependencyProperty.RegisterAttached("RefreshChildren", typeof(RoutedEvent), typeof(ViewModelHelper), RefreshChildrenMetaData);
        private static readonly RoutedEventHandler _refreshChildrenEventHandler = RefreshChildrenEventHandler;

        public static void SetRefreshChildren(FrameworkElement element, RoutedEvent value) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            element.SetValue(RefreshChildrenProperty, value);
        }

        public static RoutedEvent GetRefreshChildren(FrameworkElement element) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            return (RoutedEvent)element.GetValue(RefreshChildrenProperty);
        }

        /// <summary>
        /// Same detach-then-attach pattern as the LoadChildren callback, using the refresh handler
        /// and the same FrameworkElement cast.
        /// </summary>
        private static void RefreshChildrenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue != null) {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, _refreshChildrenEventHandler);
            }
            if (e.NewValue != null) {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, _refreshChildrenEventHandler);
            }
        }

        private static void RefreshChildrenEventHandler(object sender, RoutedEventArgs e) {
            // Unlike the load handler there is no loaded-state check, so every raise that reaches
            // this element triggers a refresh.
            if (e.OriginalSource is FrameworkElement visual && visual.DataContext is ViewModel viewModel) {
                ViewModelService.RefreshViewModel(viewModel, 1, false);
            }
        }
        #endregion

        #region LoadChildrenAndRefresh
        private static readonly PropertyMetadata LoadChildrenAndRefreshMetaData = new PropertyMetadata(null, LoadChildrenAndRefreshChanged);
        public static readonly DependencyProperty LoadChildrenAndRefreshProperty = DependencyProperty.RegisterAttached("LoadChildrenAndRefresh", typeof(RoutedEvent), typeof(ViewModelHelper), LoadChildrenAndRefreshMetaData);
        private static readonly RoutedEventHandler _loadChildrenAndRefreshEventHandler = LoadChildrenAndRefreshEventHandler;

        public static void SetLoadChildrenAndRefresh(FrameworkElement element, RoutedEvent value) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            element.SetValue(LoadChildrenAndRefreshProperty, value);
        }

        public static RoutedEvent GetLoadChildrenAndRefresh(FrameworkElement element) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            return (RoutedEvent)element.GetValue(LoadChildrenAndRefreshProperty);
        }

        private static void LoadChildrenAndRefreshChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue != null) {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, _loadChildrenAndRefreshEventHandler);
            }
            // handledEventsToo: true makes the handler run even when an inner control has already
            // marked the event handled.
            if (e.NewValue != null) {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, _loadChildrenAndRefreshEventHandler, handledEventsToo: true);
            }
        }

        private static void LoadChildrenAndRefreshEventHandler(object sender, RoutedEventArgs e) {
            // Also runs on every raise with no AreLazyChildrenLoaded guard, and unlike the plain
            // load handler it shows no wait cursor.
            if (e.OriginalSource is FrameworkElement visual && visual.DataContext is ViewModel viewModel) {
                ViewModelService.LoadChildViewModelsAndRefresh(viewModel, 0, true);
            }
        }
        #endregion

        #region SaveViewModel
        private static readonly PropertyMetadata SaveViewModelMetaData = new PropertyMetadata(null, SaveViewModelChanged);
        public static readonly DependencyProperty SaveViewModelProperty = DependencyProperty.RegisterAttached("SaveViewModel", typeof(RoutedEvent), typeof(ViewModelHelper), SaveViewModelMetaData);
        private static readonly RoutedEventHandler _saveViewModelEventHandler = SaveViewModelEventHandler;

        public static void SetSaveViewModel(FrameworkElement element, RoutedEvent value) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            element.SetValue(SaveViewModelProperty, value);
        }

        public static RoutedEvent GetSaveViewModel(FrameworkElement element) {
            if (element == null) {
                throw new ArgumentNullException("Element must not be null");
            }
            return (RoutedEvent)element.GetValue(SaveViewModelProperty);
        }

        private static void SaveViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue != null) {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, _saveViewModelEventHandler);
            }
            // As with LoadChildrenAndRefresh, handled events still reach the save handler.
            if (e.NewValue != null) {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, _saveViewModelEventHandler, handledEventsToo: true);
            }
        }

        private static void SaveViewModelEventHandler(object sender, RoutedEventArgs e) {
            // The model is saved on every raise, whether or not its lazy children
            // are already loaded.
            if (e.OriginalSource is FrameworkElement visual && visual.DataContext is ViewModel viewModel) {
                // The wait cursor covers the whole save and is restored on exit from the using
                // block, including on an exception.
                using (new WaitCursor()) {
                    // The call is made with no conversation; the same view model is passed in both
                    // view-model argument positions.
                    ConversationData conversation = null;
                    ViewModelService.UpdateViewModelAndQueryResult(viewModel, viewModel, false, conversation);
                }
            }
        }
        #endregion
    }
}
