/*
 * Extends LinkControl for an edge drawn as shared and unique parts. Two template ItemsControls get
 * their ItemsSource from binding paths held as strings, and a nullable IsClickTarget flag sets how
 * the control looks and whether it takes hits. OnApplyTemplate finds the parts and binds them, and
 * the change callbacks of the two string properties rebind a part whenever its path changes later.
 * For a topmost shared part, OnApplyTemplate also binds IsClickTarget to the view model through a
 * delay binding. When the flag changes, the callback either restores full opacity and hit testing
 * or dims the control to 0.4 with a greyscale effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CoreAnimations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
	/// <summary>
	/// Diagram multi-link control.
	/// </summary>
	public class MultiLinkControl : LinkControl
	{
		#region Members

		/// <summary>
		/// Template part "PART_UniqueParts". It stays null until OnApplyTemplate finds an
		/// ItemsControl of that name, and while it is null the change callback does not rebind.
		/// </summary>
		private ItemsControl _uniqueParts;
		/// <summary>
		/// Template part "PART_FollowingSharedParts", which follows the same null rule as
		/// _uniqueParts.
		/// </summary>
		private ItemsControl _followingSharedParts;
		/// <summary>
		/// Milliseconds. It is both the IsClickTarget binding delay for temporary view models and
		/// the start delay of the first dimming when the flag first resolves to false.
		/// </summary>
		private const double Delay = 3000d;

		#endregion Members

		#region Dependency Properties

		/// <summary>
		/// Dependency property for <see cref="MultiLinkControl.UniquePartsProperty"/>
		/// </summary>
		public static readonly DependencyProperty UniquePartsPropertyProperty = DependencyProperty.Register(
			nameof(UniquePartsProperty), typeof(string), typeof(MultiLinkControl),
			new FrameworkPropertyMetadata(string.Empty, OnUniquePartsPropertyPropertyChanged));

		/// <summary>
		/// Dependency property for <see cref="MultiLinkControl.FollowingSharedPartsProperty"/>
		/// </summary>
		public static readonly DependencyProperty FollowingSharedPartsPropertyProperty = DependencyProperty.Register(
			nameof(FollowingSharedPartsProperty), typeof(string), typeof(MultiLinkControl),
			new FrameworkPropertyMetadata(string.Empty, OnFollowingSharedPartsPropertyPropertyChanged));

		/// <summary>
		/// Dependency property for <see cref="MultiLinkControl.UniqueLabelContentTemplate"/>
		/// </summary>
		public static readonly DependencyProperty UniqueLabelContentTemplateProperty = DependencyProperty.Register(
			nameof(UniqueLabelContentTemplate), typeof(DataTemplate), typeof(MultiLinkControl),
			new FrameworkPropertyMetadata(null, null));

		/// <summary>
		/// Dependency property for <see cref="MultiLinkControl.CommonLabelContentTemplate"/>
		/// </summary>
		public static readonly DependencyProperty CommonLabelContentTemplateProperty = DependencyProperty.Register(
			nameof(CommonLabelContentTemplate), typeof(DataTemplate), typeof(MultiLinkControl),
			new FrameworkPropertyMetadata(null, null));

		/// <summary>
		/// Dependency property for <see cref="MultiLinkControl.EdgeLabelContentTemplate"/>
		/// </summary>
		public static readonly DependencyProperty EdgeLabelContentTemplateProperty = DependencyProperty.Register(
			nameof(EdgeLabelContentTemplate), typeof(DataTemplate), typeof(MultiLinkControl),
			new FrameworkPropertyMetadata(null, null));

		/// <summary>
		/// Dependency property for <see cref="EdgeViewModelProperty"/>
		/// </summary>
		public static readonly DependencyProperty EdgeViewModelProperty = DependencyProperty.Register(
			nameof(EdgeViewModel), typeof(GraphEdgeViewModel), typeof(MultiLinkControl),
			new FrameworkPropertyMetadata(null, null));

		/// <summary>
		/// Dependency property for <see cref="IsClickTargetProperty"/>
		/// </summary>
		public static readonly DependencyProperty IsClickTargetProperty = DependencyProperty.Register(
			nameof(IsClickTarget), typeof(bool?),
			typeof(MultiLinkControl), new UIPropertyMetadata(null, OnIsClickTargetPropertyChanged));

		/// <summary>
		/// Property for <see cref="UniquePartsProperty"/>.
		/// </summary>
		public string UniquePartsProperty
		{
			// The value is a binding path, not data. SetItemsSourceBinding resolves it against the
			// ItemsControl's DataContext to fill PART_UniqueParts.
			get => (string) GetValue(UniquePartsPropertyProperty);
			set => SetValue(UniquePartsPropertyProperty, value);
		}
		/// <summary>
		/// Property for <see cref="FollowingSharedPartsProperty"/>.
		/// </summary>
		public string FollowingSharedPartsProperty
		{
			// The binding path for PART_FollowingSharedParts, used the same way as
			// UniquePartsProperty.
			get => (string) GetValue(FollowingSharedPartsPropertyProperty);
			set => SetValue(FollowingSharedPartsPropertyProperty, value);
		}

		/// <summary>
		/// The data template for a ItemsControl 
		/// </summary>
		public DataTemplate UniqueLabelContentTemplate
		{
			get => (DataTemplate) GetValue(UniqueLabelContentTemplateProperty);
			set => SetValue(UniqueLabelContentTemplateProperty, value);
		}

		/// <summary>
		/// The data template for a common label content
		/// </summary>
		public DataTemplate CommonLabelContentTemplate
		{
			get => (DataTemplate) GetValue(CommonLabelContentTemplateProperty);
			set => SetValue(CommonLabelContentTemplateProperty, value);
		}

		/// <summary>
		/// The data template for an edge label content
		/// </summary>
		public DataTemplate EdgeLabelContentTemplate
		{
			get => (DataTemplate) GetValue(EdgeLabelContentTemplateProperty);
			set => SetValue(EdgeLabelContentTemplateProperty, value);
		}

		/// <summary>
		/// Property for <see cref="EdgeViewModelProperty"/>.
		/// </summary>
		public GraphEdgeViewModel EdgeViewModel
		{
			get => (GraphEdgeViewModel) GetValue(EdgeViewModelProperty);
			set => SetValue(EdgeViewModelProperty, value);
		}

		/// <summary>
		/// Property for <see cref="IsClickTargetProperty"/>.
		/// </summary>
		public bool? IsClickTarget
		{
			get => (bool?) GetValue(IsClickTargetProperty);
			set => SetValue(IsClickTargetProperty, value);
		}

		/// <summary>
		/// The storyboard of the opacity animation that is running, if any. Each animation's
		/// onComplete sets it back to null.
		/// </summary>
		private Storyboard BlinkAnimation { get; set; }

		#endregion Dependency Properties

		#region Constructor	

		/// <summary>
		/// Static constructor.
		/// </summary>
		static MultiLinkControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiLinkControl),
				new FrameworkPropertyMetadata(typeof(MultiLinkControl)));
		}

		#endregion Constructor

		#region Public and Protected Mathods

		/// <summary>
		/// Called when style template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// The `as` casts give null when the template lacks a part or the part is not an
			// ItemsControl, so each binding below is guarded.
			_uniqueParts = GetTemplateChild("PART_UniqueParts") as ItemsControl;
			_followingSharedParts = GetTemplateChild("PART_FollowingSharedParts") as ItemsControl;
			if (_uniqueParts != null)
			{
				SetItemsSourceBinding(_uniqueParts, UniquePartsPropertyProperty);
			}
			if (_followingSharedParts != null)
			{
				SetItemsSourceBinding(_followingSharedParts, FollowingSharedPartsPropertyProperty);
			}

			// Click target multi binding
			GraphEdgePartViewModel viewModel = DataContext as GraphEdgePartViewModel;
			// This matches only a GraphEdgePartViewModel with IsTopmostSharedPart true. For any
			// other DataContext this step leaves IsClickTarget unbound.
			if (viewModel is {IsTopmostSharedPart: true})
			{
				// For example, a temporary view model waits 3000 ms before its IsClickTarget value
				// reaches the control, and any other view model passes it on at once.
				SetIsClickTargetDelayBinding(this, TimeSpan.FromMilliseconds(viewModel.IsTemporary ? Delay : 0d));
			}
		}

		#endregion Public and Protected Mathods

		#region Static Mathods

		private static void OnUniquePartsPropertyPropertyChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			if (d is not MultiLinkControl linkControl)
			{
				return;
			}

			// The path is read again from the property, so the new string takes effect. Before the
			// template is applied nothing is bound here, and OnApplyTemplate later binds with the
			// current path.
			if ((linkControl)._uniqueParts != null)
			{
				(linkControl).SetItemsSourceBinding((linkControl)._uniqueParts,
					UniquePartsPropertyProperty);
			}
		}

		private static void OnFollowingSharedPartsPropertyPropertyChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			if (d is not MultiLinkControl linkControl)
			{
				return;
			}

			if ((linkControl)._followingSharedParts != null)
			{
				(linkControl).SetItemsSourceBinding((linkControl)._followingSharedParts,
					FollowingSharedPartsPropertyProperty);
			}
		}

		private static void OnIsClickTargetPropertyChanged(DependencyObject sender,
			DependencyPropertyChangedEventArgs e)
		{
			if (sender is not MultiLinkControl multiLinkControl)
			{
				return;
			}

			// Null means the flag has not resolved yet, so the control keeps its current look.
			if (e.NewValue == null || e.NewValue == e.OldValue)
			{
				return;
			}

			// A control whose IsTemporary is true keeps its look whatever the flag says.
			if (multiLinkControl.IsTemporary)
			{
				return;
			}

			if (IsItemDisconnected(multiLinkControl))
			{
				return;
			}

			// Clears the greyscale effect and re-enables hits. It then animates opacity to 1 with
			// no delay, and onComplete fixes Opacity at 1.
			if ((bool) e.NewValue)
			{
				multiLinkControl.Effect = null;
				multiLinkControl.IsHitTestVisible = true;
				multiLinkControl.BlinkAnimation = new Storyboard();
				Action onComplete = () =>
				{
					multiLinkControl.BlinkAnimation = null;
					multiLinkControl.Opacity = 1d;
				};
				OpacityAnimations.AnimateOpacity(multiLinkControl.BlinkAnimation, multiLinkControl, TimeSpan.FromMilliseconds(0d), 1d, onComplete);
				multiLinkControl.BeginStoryboard(multiLinkControl.BlinkAnimation);
			}

			// NewValue is a non-null bool at this point, so exactly one of these two branches
			// runs.
			if (!(bool) e.NewValue)
			{
				multiLinkControl.IsHitTestVisible = false;
				multiLinkControl.BlinkAnimation = new Storyboard();
				Action onComplete = () =>
				{
					multiLinkControl.BlinkAnimation = null;
					multiLinkControl.Effect = new GreyscaleEffect();
					multiLinkControl.Opacity = 0.4;
				};
				// Old value null means the first resolved value is false. That call passes a 3000
				// ms start delay, a 250 ms duration, opacities 1 and 0.4 and a count of 4. A
				// true-to-false change goes straight to 0.4 with no delay.
				if (e.OldValue == null)
				{
					OpacityAnimations.AnimateOpacity(multiLinkControl.BlinkAnimation, multiLinkControl, 
						TimeSpan.FromMilliseconds(Delay), TimeSpan.FromMilliseconds(250d), 1d, 0.4, 4, onComplete);
				}
				else
				{
					OpacityAnimations.AnimateOpacity(multiLinkControl.BlinkAnimation, multiLinkControl, 
						TimeSpan.FromMilliseconds(0d), 0.4, onComplete);
				}

				multiLinkControl.BeginStoryboard(multiLinkControl.BlinkAnimation);
				// Swaps in a binding with no delay, so later view model changes reach the control
				// at once.
				multiLinkControl.SetIsClickTargetDelayBinding(multiLinkControl, TimeSpan.FromMilliseconds(0d));
			}
		}

		/// <summary>
		/// The Binding has no Source. Its path therefore resolves against the ItemsControl's
		/// DataContext, using the string held in the given property at the moment of the call.
		/// </summary>
		private void SetItemsSourceBinding(ItemsControl itemsControl, DependencyProperty itemsSourceProperty)
		{
			var binding = new Binding((string) GetValue(itemsSourceProperty))
				{Mode = BindingMode.OneWay};
			itemsControl.SetBinding(ItemsControl.ItemsSourceProperty, binding);
		}
		/// <summary>
		/// The old binding is cleared before the new one is set, so a new delay replaces any
		/// earlier one. The path IsClickTarget is resolved on the target object's DataContext.
		/// </summary>
		private void SetIsClickTargetDelayBinding(DependencyObject dependecyObject, TimeSpan delay)
		{
			DelayBindingExtension delayBindingExtension = new DelayBindingExtension
			{
				Path = new PropertyPath(nameof(IsClickTarget)),
				Mode = BindingMode.OneWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
				UpdateTargetDelay = delay
			};
			DelayBindingOperations.ClearBinding(dependecyObject, IsClickTargetProperty);
			DelayBindingOperations.SetBinding(dependecyObject, IsClickTargetProperty, delayBindingExtension);
		}
		/// <summary>
		/// Returns true only when the object's runtime type full name is "MS.Internal.NamedObject",
		/// a WPF internal type.
		/// </summary>
		private static bool IsItemDisconnected(object item)
		{
			bool isDisconnected = false;

			//https://stackoverflow.com/a/4629170
			if (item.GetType().FullName.Equals("MS.Internal.NamedObject"))
			{
				isDisconnected = true;
			}

			return isDisconnected;
		}

		#endregion Static Mathods
	}
}
