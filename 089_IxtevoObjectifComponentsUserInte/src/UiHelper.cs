using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
	/// <summary>
	/// 汎用的なヘルパーメソッドを保有するクラス
	/// </summary>
	public static class UiHelper
	{
		/// <summary>
		/// UI 上の指定位置の要素を取得する。
		/// </summary>
		/// <typeparam name="TDataContext">取得する DataContext の型</typeparam>
		/// <param name="child">起点になる要素</param>
		/// <returns>指定した位置の要素</returns>
		public static TDataContext TryFindParentDataContext<TDataContext>(DependencyObject child) where TDataContext : class
		{
			// Retrieve the parent object
			var parentObject = GetParentObject(child);
			// Reaching the root without a match gives null. The start element's own DataContext is
			// never examined; the first match is on its nearest parent.
			if (ReferenceEquals(parentObject, null))
			{
				return null;
			}

			// Check if the DataContext is the expected one
			var frameworkElement = parentObject as FrameworkElement;
			if (frameworkElement != null &&
				frameworkElement.DataContext is TDataContext)
			{
				return frameworkElement.DataContext as TDataContext;
			}

			// Recursively find the parent
			return TryFindParentDataContext<TDataContext>(parentObject);
		}

		/// <summary>
		/// 対象要素のVisual親要素を検索する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="child"></param>
		/// <returns></returns>
		public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
		{
			//get parent item
			var parentObject = GetParentObject(child);

			//we've reached the end of the tree
			if (ReferenceEquals(parentObject, null)) 
				return null;
			
			//check if the parent matches the type we're looking for
			var parent = parentObject as T;
			// The start element itself is never returned, even when it is already a T.
			if (!ReferenceEquals(parent, null))
				return parent;

			//use recursion to proceed with next level
			return TryFindParent<T>(parentObject);
		}

		/// <summary>
		/// 対象要素のVisual親要素を検索する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="child"></param>
		/// <returns></returns>
		public static T TryFindParent<T>(this DependencyObject child, Type abortAtType) where T : DependencyObject
		{
			//get parent item
			var parentObject = GetParentObject(child);

			//we've reached the end of the tree
			if (ReferenceEquals(parentObject, null))
				return null;

			//abort search
			if (parentObject.GetType() == abortAtType)
				return null;

			//check if the parent matches the type we're looking for
			var parent = parentObject as T;
			// The abort check above uses exact runtime type equality. A subclass of abortAtType
			// does not stop the walk, and a node of abortAtType is not returned even if it is a T.
			if (!ReferenceEquals(parent, null))
				return parent;

			//use recursion to proceed with next level
			return TryFindParent<T>(parentObject, abortAtType);
		}

		/// <summary>
		/// 対象要素のVisual親要素を検索する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="child"></param>
		/// <param name="parentName">present parent name</param>
		/// <returns></returns>
		public static T TryFindParent<T>(this DependencyObject child, string parentName) where T : DependencyObject
		{
			//get parent item
			var parentObject = GetParentObject(child);

			//we've reached the end of the tree
			if (ReferenceEquals(parentObject, null))
				return null;

			//check if the parent matches the type we're looking for
			var parent = parentObject as T;
			// A T whose name differs does not end the search, so the walk goes on upward. A T that
			// is not a FrameworkElement can never match.
			if (!ReferenceEquals(parent, null))
			{
				var frameworkElement = parent as FrameworkElement;
				if (frameworkElement != null &&
					frameworkElement.Name == parentName)
				{
					return parent;
				}
			}

			//use recursion to proceed with next level
			return TryFindParent<T>(parentObject, parentName);
		}

		/// <summary>
		/// 対象要素のVisual親要素を検索する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="child"></param>
		/// <param name="parentName">present parent name</param>
		/// <returns></returns>
		public static T TryFindParent<T>(DependencyObject child, List<string> parentNames) where T : DependencyObject
		{
			//get parent item
			var parentObject = GetParentObject(child);

			//we've reached the end of the tree
			if (ReferenceEquals(parentObject, null))
				return null;

			// An empty list ends the search at once. A list holding only blank names passes this
			// check, matches nothing after filtering and walks to the root.
			if (!parentNames.Any())
				return null;

			// Blank and duplicate names are dropped again at every level of the recursion.
			parentNames = parentNames.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();

			//check if the parent matches the type we're looking for
			var parent = parentObject as T;
			if (!ReferenceEquals(parent, null))
			{
				var frameworkElement = parent as FrameworkElement;
				if (frameworkElement != null &&
					parentNames.Contains(frameworkElement.Name))
				{
					return parent;
				}
			}

			//use recursion to proceed with next level
			return TryFindParent<T>(parentObject, parentNames);
		}

		/// <summary>
		/// Walks the logical tree. The abort type is tested before climbing, so a startElement of
		/// that type gives null. An ancestor that is both TAncestor and TAbortAtAncestor is still
		/// returned. Any exception becomes null.
		/// </summary>
		public static TAncestor FindAncestor<TAncestor, TAbortAtAncestor>(this DependencyObject startElement) where TAncestor : class where TAbortAtAncestor : class
		{
			if (null == startElement) return null;
			try
			{
				var current_tmp = startElement;

				while (null != current_tmp && !(current_tmp is TAbortAtAncestor))
				{
					current_tmp = LogicalTreeHelper.GetParent(current_tmp);
					if (current_tmp is TAncestor)
						return current_tmp as TAncestor;
				}

				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// The search stops at the first Window, matching the other visual overloads.
		/// </summary>
		public static TAncestor FindVisualAncestor<TAncestor>(this DependencyObject startElement, Predicate<TAncestor> predicate) where TAncestor : class
		{
			return FindVisualAncestor<TAncestor, Window>(startElement, predicate);
		}

		public static TAncestor FindVisualAncestor<TAncestor>(this DependencyObject startElement) where TAncestor : class
		{
			return FindVisualAncestor<TAncestor>(startElement, null);
		}

		public static TAncestor FindVisualAncestor<TAncestor, TAbortAtAncestor>(DependencyObject startElement) where TAncestor : class where TAbortAtAncestor : class
		{
			return FindVisualAncestor<TAncestor, TAbortAtAncestor>(startElement, null);
		}

		public static TAncestor FindVisualAncestor<TAncestor, TAbortAtAncestor>(DependencyObject startElement, Predicate<TAncestor> predicate) where TAncestor : class where TAbortAtAncestor : class
		{
			if (null == startElement) return null;
			// A null predicate accepts every ancestor of type TAncestor.
			if (predicate == null) predicate = (cur) => true;
			try
			{
				var current_tmp = startElement;
				while (null != current_tmp && !(current_tmp is TAbortAtAncestor))
				{
					// VisualTreeHelper.GetParent throws for a start element that is not a Visual
					// or Visual3D, such as a ContentElement. The catch turns that into null.
					current_tmp = VisualTreeHelper.GetParent(current_tmp);
					var current = current_tmp as TAncestor;
					if (null != current && predicate(current)) return current;
				}

				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Logical-tree search that stops at the first Window.
		/// </summary>
		public static TAncestor FindAncestor<TAncestor>(this DependencyObject startElement) where TAncestor : class
		{
			return FindAncestor<TAncestor, Window>(startElement);
		}

		/// <summary>
		/// Depth-first preorder search that returns the first match found. The parent itself is
		/// never tested.
		/// </summary>
		public static TDescendant FindChild<TDescendant>(this DependencyObject parent) where TDescendant : DependencyObject
		{
			if (null == parent) return null;
			TDescendant descendant = null;

			int childcount = VisualTreeHelper.GetChildrenCount(parent);
			// The loop ends as soon as a deeper call has found a descendant.
			for (int i = 0; i < childcount && null == descendant; i++)
			{
				var child_tmp = VisualTreeHelper.GetChild(parent, i);
				var child = child_tmp as TDescendant;
				if (null == child)
				{
					descendant = FindChild<TDescendant>(child_tmp);
				}
				else
				{
					descendant = (TDescendant)child_tmp;
				}
			}
			return descendant;
		}


		/// <summary>
		/// 対象要素のVisual親要素を検索する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="reference"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
		{
			// The point is in the coordinates of reference. The element hit by the test may itself
			// be returned, unlike the parent-only walks.
			var element = reference.InputHitTest(point) as DependencyObject;
			if (ReferenceEquals(element, null)) return null;

			if (element is T)
				return (T)element;

			return TryFindParent<T>(element);
		}

		/// <summary>
		/// This method is an alternative to WPF's
		/// <see cref="VisualTreeHelper.GetParent"/> method, which also
		/// supports content elements. Keep in mind that for content element,
		/// this method falls back to the logical tree of the element.
		/// </summary>
		/// <param name="child">The item to be processed.</param>
		/// <returns>The submitted item's parent, if available. Otherwise null.</returns>
		public static DependencyObject GetParentObject(this DependencyObject child)
		{
			// Lookup order is content parent, then logical parent, then visual parent. Changing it
			// changes which path every TryFindParent overload climbs.
			if (ReferenceEquals(child, null))
				return null;

			var contentElement = child as ContentElement;
			if (contentElement != null)
			{
				var parent = ContentOperations.GetParent(contentElement);
				if (parent != null)
					return parent;

				var frameworkContentElement = contentElement as FrameworkContentElement;
				return frameworkContentElement?.Parent;
			}

			/*
			 * if it's not a ContentElement, rely on VisualTreeHelper
			 */
			if (child is FrameworkElement frameworkElement)
			{
				//use also logical parent (fields)
				var parent = frameworkElement.Parent;
				// A logical parent takes priority over the visual one. Walks can therefore skip
				// visual containers in between, and fall back to the visual tree only for template
				// parts with no logical parent.
				if (parent != null)
					return parent;
			}

			return VisualTreeHelper.GetParent(child);
		}

		/// <summary>
		/// Searches recursively for a child based on a certain type.
		/// </summary>
		/// <typeparam name="T">The type of the child.</typeparam>
		/// <param name="depObj">The <see cref="DependencyObject"/> to search through.</param>
		/// <returns>Returns the child, if one could be found; otherwise null.</returns>
		public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
		{
			if (depObj == null)
			{
				return default(T);
			}
			else
			{
				// Each direct child is tested, then its subtree, so the result is the first match
				// in preorder.
				for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
				{
					var child = VisualTreeHelper.GetChild(depObj, i);
					if (!ReferenceEquals(child, null) && child is T)
					{
						return (T)child;
					}
					else
					{
						foreach (var subChild in FindVisualChildren<T>(child))
						{
							return subChild;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Searches recursively for all childs based on a certain type.
		/// </summary>
		/// <typeparam name="T">The type of the child.</typeparam>
		/// <param name="depObj">The <see cref="DependencyObject"/> to search through.</param>
		/// <returns>All <see cref="DependencyObject"/> matching the type <typeparamref name="T"/>.</returns>
		public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
		{
			// Lazy preorder enumeration. Descendants of a matching child are still yielded, so
			// nested matches all appear.
			if (!ReferenceEquals(depObj, null))
			{
				for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
				{
					var child = VisualTreeHelper.GetChild(depObj, i);
					if (!ReferenceEquals(child, null) && child is T)
					{
						yield return (T)child;
					}

					foreach (var childOfChild in FindVisualChildren<T>(child))
					{
						yield return childOfChild;
					}
				}
			}
		}

		/// <summary>
		/// Searches recursively for all childs based on the given type and name.
		/// </summary>
		/// <typeparam name="T">The type of the child.</typeparam>
		/// <param name="parent">The <see cref="DependencyObject"/> to search through.</param>
		/// <param name="name">The name of the child.</param>
		/// <returns>Returns the child, if one could be determined; otherwise null.</returns>
		public static T FindVisualChildByName<T>(this DependencyObject parent, string name) where T : DependencyObject
		{
			// A name hit whose type is not T returns null from this level and skips its later
			// siblings. Outer levels then keep searching.
			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				// The name is read through the dependency property, so children that are not
				// FrameworkElements can be tested without a cast.
				var controlName = child.GetValue(FrameworkElement.NameProperty) as string;
				if (controlName == name)
				{
					return child as T;
				}

				var result = FindVisualChildByName<T>(child, name);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Searches recursively for all childs based on the given type and tag.
		/// </summary>
		/// <typeparam name="T">The type of the child.</typeparam>
		/// <param name="parent">The <see cref="DependencyObject"/> to search through.</param>
		/// <param name="tag">The tag of the child.</param>
		/// <returns>Returns the child, if one could be determined; otherwise null.</returns>
		public static T FindVisualChildByTag<T>(DependencyObject parent, object tag) where T : DependencyObject
		{
			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				if (Equals(child.GetValue(FrameworkElement.TagProperty), tag))
				{
					return child as T;
				}

				var result = FindVisualChildByTag<T>(child, tag);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Searches recursively for all childs based on the given type and name.
		/// </summary>
		/// <typeparam name="T">The type of the child.</typeparam>
		/// <param name="parent">The <see cref="DependencyObject"/> to search through.</param>
		/// <param name="name">The name of the child.</param>
		/// <returns>Returns the child, if one could be determined; otherwise null.</returns>
		public static T FindLogicalChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
		{
			// Logical children can include plain content such as strings. Only DependencyObjects
			// can be searched further.
			foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
			{
				var controlName = child.GetValue(FrameworkElement.NameProperty) as string;
				if (controlName == name)
				{
					return child as T;
				}

				var result = FindLogicalChildByName<T>(child, name);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Searches recursively for all childs based on the given type.
		/// </summary>
		/// <typeparam name="TChild">The type of the child to search in.</typeparam>
		/// <param name="element">The <see cref="DependencyObject"/> to search through.</param>
		/// <returns>Returns all childs of type <typeparamref name="TChild"/>; otherwise null.</returns>
		public static List<TChild> FindAllChildren<TChild>(this DependencyObject element) where TChild : DependencyObject
		{
			// The result includes element itself when it is a TChild, followed by logical
			// descendants in preorder.
			var lstChild = new List<TChild>();

			if (ReferenceEquals(element, null))
				return lstChild;

			//try to add supplied element
			if (element is TChild child1)
				lstChild.Add(child1);

			// If enumeration throws part way, the matches collected so far are returned rather
			// than an exception.
			try
			{
				foreach (var child in LogicalTreeHelper.GetChildren(element))
				{
					var dependencyObject = child as DependencyObject;
					if (!ReferenceEquals(dependencyObject, null))
					{
						var results = FindAllChildren<TChild>(dependencyObject);
						if (results != null) lstChild.AddRange(results);
					}
				}
			}
			catch
			{
				//only take what is available
				return lstChild;
			}

			return lstChild;
		}

		/// <summary>
		/// Searches recursively for a child range based on a certain type.
		/// </summary>
		/// <typeparam name="TChild">The type of the child.</typeparam>
		/// <param name="element">The <see cref="DependencyObject"/> to search through.</param>
		/// <param name="start">The start <see cref="DependencyObject"/>.</param>
		/// <param name="end">The end <see cref="DependencyObject"/>.</param>
		/// <returns>Returns a child range between of to given elements; otherwise null.</returns>
		public static List<TChild> FindChildRange<TChild>(this DependencyObject element, TChild start, TChild end) where TChild : DependencyObject
		{
			var children = FindAllChildren<TChild>(element);
			if (ReferenceEquals(children, null))
				return null;

			// The range is inclusive at both ends. A missing start keeps the list from its
			// beginning. The end is looked up after trimming, so an end lying before start leaves
			// the list running to its last item. Example: [a, b, c, d] with start c and end b
			// gives [c, d].
			var startIndex = children.IndexOf(start);
			if (startIndex != -1)
				children.RemoveRange(0, startIndex);

			var endIndex = children.IndexOf(end);
			if (endIndex != -1)
				children.RemoveRange(endIndex + 1, children.Count - (endIndex + 1));

			return children;
		}

		/// <summary>
		/// Updates all child bindings of a <see cref="DependencyObject"/>.
		/// </summary>
		/// <param name="element">The <see cref="DependencyObject"/> to update the child bindings on.</param>
		public static void UpdateTargets(DependencyObject element)
		{
			// Only this element's locally set values are visited. No child elements are walked,
			// and bindings applied by styles are not local values.
			if (element == null)
				throw new ArgumentNullException(nameof(element));

			var localEnumerator = element.GetLocalValueEnumerator();
			while (localEnumerator.MoveNext())
			{
				var entry = localEnumerator.Current; // get current binding entry
				// Local values that are not data bound are skipped.
				if (!BindingOperations.IsDataBound(element, entry.Property))
                    continue;

                //test Bindings
				if (entry.Value is BindingExpression be)
				{
					be.UpdateTarget();
				}

				//test Multibinding
				if (entry.Value is MultiBindingExpression mbe)
				{
					mbe.UpdateTarget();
				}
			}
		}

		/*
		 * This method retrieves a focusable leaf child of a given UIElement.
		 * It recursively traverses the visual tree, checking each UIElement and its children
		 * for focusability until it finds the last child that can accept focus.
		 * Will always select the first focusable child where there are multiple in the same branch.
		 */
		public static IInputElement GetLeafFocusableChild(this IInputElement fe)
		{
			// Repeatedly descends into the first focusable child until none is left. Returns null
			// when fe has no focusable child at all.
			var currentFe = GetFirstFocusableChild(fe);
			for (var child = currentFe; child != null; child = GetFirstFocusableChild(child))
			{
				currentFe = child;
			}

			return currentFe;
		}

		private static IInputElement GetFirstFocusableChild(IInputElement fe)
		{
			var feParent = fe as DependencyObject;
			// Focus scopes fail the filter, so neither a nested focus scope nor anything inside it
			// is considered.
			var firstChild = EnumerateVisualTree(fe as DependencyObject, c => !FocusManager.GetIsFocusScope(c))
				.Select(vc => vc as IInputElement)
				.FirstOrDefault(ie =>
					ie != null &&
					ie.Focusable &&
					ie.IsEnabled &&
					!(ie is WindowButton) &&
					(!(ie is FrameworkElement @el) || el.IsVisible)
				);

			return feParent != null ? firstChild : null;
		}

		/*
		 * This method walks the visual tree of an element and collects focusable children.
		 * If a child is focusable, it will also walk the children of that child,
		 * ensuring that the last focusable child is found.
		 */
		private static IEnumerable<T> EnumerateVisualTree<T>(T start, Predicate<T> eval) where T : DependencyObject
		{
			for (var i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(start); i++)
			{
				// A child that fails eval is skipped together with its entire subtree. A null eval
				// yields nothing.
				if (!(System.Windows.Media.VisualTreeHelper.GetChild(start, i) is T child) || eval == null || !eval(child)) continue;
				yield return child;

				foreach (var childOfChild in EnumerateVisualTree(child, eval))
				{
					yield return childOfChild;
				}
			}
		}

		/// <summary>
		/// REMOVES the specified child from its parent.
		/// </summary>
		/// <param name="child">The child.</param>
		public static void RemoveFromParent(UIElement child)
		{
			// Only a Panel, ContentControl or Decorator visual parent is handled. Any other parent
			// leaves the child attached.
			var parent = VisualTreeHelper.GetParent(child);
			if (parent is Panel panel)
			{
				panel.Children.Remove(child);
			}

			var contentControl = parent as ContentControl;
			if (contentControl == null && (child as FrameworkElement)?.Parent is ContentControl logicalOwner && ReferenceEquals(logicalOwner.Content, child))
			{
				contentControl = logicalOwner;
			}
			if (contentControl != null)
			{
				contentControl.Content = null;
			}

			var decorator = parent as Decorator;
			if (decorator != null)
			{
				decorator.Child = null;
			}
		}

		/// <summary>
		/// 現在のWindowの倍率を取得
		/// </summary>
		/// <returns></returns>
		public static double GetScreenScale()
		{
			// Application.Current is read inside the try. Without a main window source, or on any
			// failure, the scale stays 1.
            double scale = 1;
            try
			{
				var source = PresentationSource.FromVisual(Application.Current.MainWindow);
				if (source != null && source.CompositionTarget != null)
				{
					var m = source.CompositionTarget.TransformToDevice;
					var dpiScaleX = m.M11;
					var dpiScaleY = m.M22;
					// Only the vertical factor is returned. Example: 144 DPI gives M22 = 144 / 96
					// = 1.5.
					scale = dpiScaleY; // 1.00, 1.25, 1.50, 1.75, 2.00
				}
			}
			catch (Exception)
			{
			}

			return scale;
		}
	}
}
