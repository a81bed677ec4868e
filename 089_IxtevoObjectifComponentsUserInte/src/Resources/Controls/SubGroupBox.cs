using System.Windows.Controls;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>Provides a control with a x-acis and y-axis grid aligned header</summary>
	public class SubGroupBox : ContentControl
	{
		/// <summary>Defines the x-axis corners the control has.</summary>
		public static readonly DependencyProperty CornerRadiusProperty;

		/// <summary>Defines the gird aligned control has.</summary>
		public static readonly DependencyProperty OrientationProperty;

		/// <summary>Defines wether the group is visible or not visible.</summary>
		public static readonly DependencyProperty IsGroupingVisibleProperty;

		/// <summary>Initializes static members of the <see cref="SubGroupBox"/> class.</summary>
		static SubGroupBox()
		{
			// Reuses Border's CornerRadius identifier so a template can bind a Border to it
			// directly; the default is square corners.
			CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(SubGroupBox), new FrameworkPropertyMetadata(new CornerRadius(0, 0, 0, 0)));
			// The property is registered under the name "Orientation", matching its CLR wrapper,
			// so XAML and bindings can use that name for the property system to find it.
			OrientationProperty = DependencyProperty.Register("Orientation", typeof(OrientationType), typeof(SubGroupBox), new FrameworkPropertyMetadata(OrientationType.Down));
			// Defaults to true, so the grouping shows unless a style or caller turns it off.
			IsGroupingVisibleProperty = DependencyProperty.Register("IsGroupingVisible", typeof(bool), typeof(SubGroupBox), new FrameworkPropertyMetadata(true));

			// Without this override the control would use ContentControl's style and ignore the
			// template defined for SubGroupBox.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SubGroupBox), new FrameworkPropertyMetadata(typeof(SubGroupBox)));
		}

		/// <summary>Gets or sets x-axis corners the control has.</summary>
		public CornerRadius CornerRadius
		{
			get { return (System.Windows.CornerRadius)GetValue( CornerRadiusProperty ); }
			set { SetValue( CornerRadiusProperty, value ); }
		}

		/// <summary>Gets or sets the gird aligned control has and specifies the direction of the control</summary>
		public OrientationType Orientation
		{
			get { return (OrientationType)GetValue( OrientationProperty ); }
			set { SetValue( OrientationProperty, value ); }
		}

		/// <summary>Gets or sets wether the group is visible or not visible.</summary>
		public bool IsGroupingVisible
		{
			get { return (bool)GetValue( IsGroupingVisibleProperty ); }
			set { SetValue( IsGroupingVisibleProperty, value ); }
		}

		/// <summary>Specifies the direction of the control.</summary>
		public enum OrientationType
		{
			Up,
			Down,
			Left,
			Right,
		}

	}
}
