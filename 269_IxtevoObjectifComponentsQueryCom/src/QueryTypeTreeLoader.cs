/*
 * An attached property subscribes a shared handler to a routed event. When the event fires, the
 * ViewModel behind its original source has its relations loaded once through
 * QueryTypeService.LoadAvailableRelations. The call runs synchronously on the UI thread under a
 * wait cursor and is skipped once AreLazyChildrenLoaded is true.
 */
using System;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
	using Event = RoutedEvent;

	public class QueryTypeTreeLoader
	{
		/// <summary>
		/// This metadata must be initialized before the registration on the next line, which reads
		/// it.
		/// </summary>
		private static readonly PropertyMetadata LoadChildrenMetaData = new PropertyMetadata(null, new PropertyChangedCallback(LoadChildrenPropertyChanged));
		public static readonly DependencyProperty LoadChildrenProperty = DependencyProperty.RegisterAttached(
			"LoadChildren", typeof(Event), typeof(QueryTypeTreeLoader), LoadChildrenMetaData);
		private static readonly RoutedEventHandler _loadChildrenEventHandler = LoadChildrenEventHandler;

		private const string MODEL_SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService";
		private const string OPERATION = "LoadAvailableRelations";

		private static void LoadChildren(FrameworkElement element)
		{
			if (element == null)
			{
				return;
			}

			var context = element.DataContext as ViewModel;
			// The AreLazyChildrenLoaded check makes repeated expansion of the same node a no-op.
			if (context == null || context.AreLazyChildrenLoaded)
			{
				return;
			}

			using (new WaitCursor())
			{
				// The node is passed in every view-model argument position.
				ViewModelService.ExecuteOperation(MODEL_SERVICE, OPERATION, context, context, new [] { context }, false, null);
			}
		}

		private static void LoadChildrenEventHandler(object sender, RoutedEventArgs e)
		{
			// The node is taken from OriginalSource, not sender. The event is not marked handled,
			// so it keeps routing, and ancestors hearing a bubbled event still resolve the inner
			// element.
			LoadChildren(e.OriginalSource as FrameworkElement);
		}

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
	}
}
