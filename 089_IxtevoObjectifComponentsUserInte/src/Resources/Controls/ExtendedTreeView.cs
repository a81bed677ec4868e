/*
 * Provides a TreeView that carries three bindable settings for its template: a list of sort
 * choices, the chosen sort choice and a toolbar flag. When a non-null list is assigned and no
 * choice has been made yet, the list's first element becomes the chosen one, so a template bound
 * to both shows a selection from the start.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Linq;
	using System.Windows.Automation.Peers;
	using System.Windows.Controls.Primitives;
	
	public class ExtendedTreeView : TreeView
	{
		static ExtendedTreeView()
		{
			// Makes the theme style keyed by ExtendedTreeView apply instead of the TreeView
			// default style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedTreeView), new FrameworkPropertyMetadata(typeof(ExtendedTreeView)));
		}

		#region SortCriteriaValues

		public static readonly DependencyProperty SortCriteriaValuesProperty = DependencyProperty.Register("SortCriteriaValues", typeof(System.Array), typeof(ExtendedTreeView), new FrameworkPropertyMetadata(OnSortCriteriaValuesChanged));

		public System.Array SortCriteriaValues
		{
			get
			{
				return (System.Array)base.GetValue(SortCriteriaValuesProperty);
			}
			set
			{
				base.SetValue(SortCriteriaValuesProperty, value);
			}
		}

		private static void OnSortCriteriaValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExtendedTreeView treeView = (ExtendedTreeView)d;

			if (e.NewValue != null)
			{
				System.Array sortArray = (System.Array)e.NewValue;
				// Only an empty SortCriteria is filled, so a choice already made is kept even if
				// the new array lacks it. For an empty array FirstOrDefault yields null, and
				// SortCriteria stays null.
				if (treeView.SortCriteria == null)
				{
					treeView.SortCriteria = sortArray.OfType<object>().FirstOrDefault();
				}
			}
		}
		#endregion

		#region SortCriteria

		public static readonly DependencyProperty SortCriteriaProperty = DependencyProperty.Register("SortCriteria", typeof(object), typeof(ExtendedTreeView), new FrameworkPropertyMetadata());

		public object SortCriteria
		{
			get
			{
				return base.GetValue(SortCriteriaProperty);
			}
			set
			{
				base.SetValue(SortCriteriaProperty, value);
			}
		}
        #endregion

		#region ShowToolBar

		public static readonly DependencyProperty ShowToolBarProperty = DependencyProperty.Register(
			"ShowToolBar", typeof(bool), typeof(ExtendedTreeView), new FrameworkPropertyMetadata(false));

		public bool ShowToolBar
		{
			get { return (bool)GetValue(ShowToolBarProperty); }
			set { SetValue(ShowToolBarProperty, value); }
		}
		#endregion
	}
}
