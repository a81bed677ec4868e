/*
 * An attached property subscribes a shared handler to a selection routed event. When that event
 * fires on an element whose DataContext is a QueryTypeDialogModel with a context element name, the
 * dialog's detail query type is reset. LoadAvailableRelations then reloads its available relations
 * synchronously on the UI thread under a wait cursor, with IsDirty kept unchanged.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
	using Event = RoutedEvent;

	public class QueryTypeContextElementLoader
	{
		private const string MODEL_SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService";
		private const string OPERATION = "LoadAvailableRelations";
		/// <summary>
		/// This field must precede LoadContextElementProperty, because static initializers run in
		/// textual order.
		/// </summary>
		private static readonly PropertyMetadata _loadContextElementMetaData = new PropertyMetadata(null,
			new PropertyChangedCallback(LoadContextElementChanged));

		/// <summary>
		/// Registered as "SelectionChanged", a name also used by
		/// HierarchicalQueryContextEntityTreeLoader on its own owner type.
		/// </summary>
		public static readonly DependencyProperty LoadContextElementProperty = DependencyProperty.RegisterAttached(
			"SelectionChanged",
			typeof (RoutedEvent),
			typeof (QueryTypeContextElementLoader),
			_loadContextElementMetaData);

		private static readonly RoutedEventHandler _loadContextElementEventHandler = LoadContextElementEventHandler;

		public static void SetLoadContextElement(FrameworkElement element, RoutedEvent value)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element", "Element must not be null");
			}

			element.SetValue(LoadContextElementProperty, value);
		}

		public static RoutedEvent GetLoadContextElement(FrameworkElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element", "Element must not be null");
			}

			return (RoutedEvent)element.GetValue(LoadContextElementProperty);
		}

		private static void LoadContextElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				((FrameworkElement)d).RemoveHandler((Event)e.OldValue, _loadContextElementEventHandler);
			}

			if (e.NewValue != null)
			{
				((FrameworkElement)d).AddHandler((Event)e.NewValue, _loadContextElementEventHandler);
			}
		}

		private static void LoadContextElementEventHandler(object sender, RoutedEventArgs e)
		{
			// The attached event must carry SelectionChangedEventArgs, or this cast throws.
			var args = (SelectionChangedEventArgs) e;
			LoadContextElement(e.OriginalSource as FrameworkElement, args);
			e.Handled = true;
		}

		private static void LoadContextElement(FrameworkElement element, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			if (element == null)
			{
				return;
			}

			var dataContext = element.DataContext as QueryTypeDialogModel;

			if (dataContext == null || dataContext.IsRefreshing)
			{
				return;
			}

			if (string.IsNullOrEmpty(dataContext.ContextElementFullName))
			{
				return;
			}

            // A replaced selection always reloads. A first selection reloads only when no
            // relations are loaded yet; with relations already present it is skipped.
            if (selectionChangedEventArgs.RemovedItems.Count > 0 || !dataContext.AvailableRelations.Any())
            {
                using (new WaitCursor())
                {
                    dataContext.ResetDetailQueryType();
                    // IsDirty is restored after the reload, so fetching relations does not count
                    // as an edit.
                    bool isDirty = dataContext.IsDirty;
                    ViewModelService.ExecuteOperation(MODEL_SERVICE, OPERATION, dataContext, dataContext, new ViewModel[0], false, null);
                    dataContext.IsDirty = isDirty;
                }
            }
		}
	}
}
