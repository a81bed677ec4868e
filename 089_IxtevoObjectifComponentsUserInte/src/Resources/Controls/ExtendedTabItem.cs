namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;

	/// <summary> Extended Tab Item control </summary>
	public class ExtendedTabItem : DependencyObject
	{
		#region Registered DependencyProperties

		/// <summary> Is First Tab registered dependency property </summary>
		public static readonly DependencyProperty IsFirstTabProperty =
			DependencyProperty.RegisterAttached("IsFirstTab", typeof(bool), typeof(ExtendedTabItem), new FrameworkPropertyMetadata(false));
		/// <summary> Gets flag if Tab is first </summary>
		/// <param name="obj"> The Dependency Object to get the Extended Tab Item from </param>
		/// <returns> True if Tab is first </returns>
		[AttachedPropertyBrowsableForType(typeof(TabItem))]
		public static bool GetIsFirstTab(DependencyObject obj)
		{
			// Attached to TabItem only; an unset tab reads the registered default of false, so the
			// cast never sees null.
			return (bool)obj.GetValue(IsFirstTabProperty);
		}
		/// <summary> Sets first tab flag </summary>
		/// <param name="obj"> The Dependency Object to set the Extended Tab Item to</param>
		/// <param name="value"> Value of first flag </param>
		[AttachedPropertyBrowsableForType(typeof(TabItem))]
		public static void SetIsFirstTab(DependencyObject obj, bool value)
		{
			// The metadata has no change callback, so setting the flag only stores it for styles
			// or triggers to read.
			obj.SetValue(IsFirstTabProperty, value);
		}

		/// <summary> Is First Tab with Content registered dependency property </summary>
		public static readonly DependencyProperty IsTabWithContentProperty =
			DependencyProperty.RegisterAttached("IsTabWithContent", typeof(bool), typeof(ExtendedTabItem), new FrameworkPropertyMetadata(false));
		/// <summary> Gets flag if Tab has Content </summary>
		/// <param name="obj"> The Dependency Object to get the Extended Tab Item from </param>
		/// <returns> True if Tab has Content </returns>
		[AttachedPropertyBrowsableForType(typeof(TabItem))]
		public static bool GetIsTabWithContent(DependencyObject obj)
		{
			// This flag is independent of the first and last flags: nothing here keeps the three
			// exclusive, so a tab may carry any combination.
			return (bool)obj.GetValue(IsTabWithContentProperty);
		}
		/// <summary> Sets Content flag </summary>
		/// <param name="obj"> The Dependency Object to set the Extended Tab Item to</param>
		/// <param name="value"> Value of Content flag </param>
		[AttachedPropertyBrowsableForType(typeof(TabItem))]
		public static void SetIsTabWithContent(DependencyObject obj, bool value)
		{
			// Like the other flags, this only stores the value and triggers no layout or visual
			// update from this class.
			obj.SetValue(IsTabWithContentProperty, value);
		}

		/// <summary> Is Last Tab registered dependency property </summary>
		public static readonly DependencyProperty IsLastTabProperty =
			DependencyProperty.RegisterAttached("IsLastTab", typeof(bool), typeof(ExtendedTabItem), new FrameworkPropertyMetadata(false));
		/// <summary> Gets flag if Tab is last </summary>
		/// <param name="obj"> The Dependency Object to get the Extended Tab Item from </param>
		/// <returns> True if Tab is last </returns>
		[AttachedPropertyBrowsableForType(typeof(TabItem))]
		public static bool GetIsLastTab(DependencyObject obj)
		{
			// An unset tab reports false, so a tab strip with no flags set has no tab marked as
			// last.
			return (bool)obj.GetValue(IsLastTabProperty);
		}
		/// <summary> Sets Last tab flag </summary>
		/// <param name="obj"> The Dependency Object to set the Extended Tab Item to</param>
		/// <param name="value"> Value of Last flag </param>
		[AttachedPropertyBrowsableForType(typeof(TabItem))]
		public static void SetIsLastTab(DependencyObject obj, bool value)
		{
			// No code here keeps a single last tab; marking a new one does not clear the flag on
			// the previous one.
			obj.SetValue(IsLastTabProperty, value);
		}	

		#endregion
	}
}
