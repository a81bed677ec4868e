/*
 * Supplies WPF resource keys for a set of animations, one static property per member of the nested
 * enum. Each getter builds a ComponentResourceKey from the Animations type and its enum value.
 * ComponentResourceKey compares by type and resource id, so a fresh key from each call still
 * matches a resource registered under the same pair. Properties and enum members pair one to one,
 * so adding an animation means adding both.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
	public class Animations
	{
		#region Enumerations

		/// <summary>
		/// Each member is the ResourceId part of a key, so renaming or removing one changes which
		/// resource the matching property finds.
		/// </summary>
		public enum AnimationKeys
		{
			UiElementFadeInAnimation,
			UiElementFadeOutAnimation,
			UiElementFadeOutTo50Animation,
			UiElementFadeOutTo75Animation,
			UiElementFadeInAndOutAnimation,
			UiElementImmediateFullOpacityAnimation,
			UiElementFadeToFocusColorAnimation,
			UiElementFadeToFocusAlpha50ColorAnimation,
			ExpanderToggleButtonFadeIn,
			ExpanderToggleButtonFadeOut,
			ExpanderToggleButtonRotateTo90Animation,
			ExpanderToggleButtonRotateToNullAnimation
		}

		#endregion

		#region Resources

		/// <summary>
		/// A lookup such as FindResource with this key resolves only if a dictionary holds an entry
		/// keyed by this same type and id.
		/// </summary>
		public static ComponentResourceKey UiElementFadeInAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeInAnimation); }
		}

		public static ComponentResourceKey UiElementFadeOutAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeOutAnimation); }
		}

		public static ComponentResourceKey UiElementFadeOutTo50Animation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeOutTo50Animation); }
		}

		public static ComponentResourceKey UiElementFadeOutTo75Animation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeOutTo75Animation); }
		}

		public static ComponentResourceKey UiElementFadeInAndOutAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeInAndOutAnimation); }
		}

		public static ComponentResourceKey UiElementImmediateFullOpacityAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementImmediateFullOpacityAnimation); }
		}

		public static ComponentResourceKey UiElementFadeToFocusColorAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeToFocusColorAnimation); }
		}

		public static ComponentResourceKey UiElementFadeToFocusAlpha50ColorAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.UiElementFadeToFocusAlpha50ColorAnimation); }
		}

		/// <summary>
		/// The expander keys use Animations as their type part, not an expander type, so their
		/// resources must also be keyed against Animations.
		/// </summary>
		public static ComponentResourceKey ExpanderToggleButtonFadeIn
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.ExpanderToggleButtonFadeIn); }
		}

		public static ComponentResourceKey ExpanderToggleButtonFadeOut
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.ExpanderToggleButtonFadeOut); }
		}

		public static ComponentResourceKey ExpanderToggleButtonRotateTo90Animation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.ExpanderToggleButtonRotateTo90Animation); }
		}

		/// <summary>
		/// Each read returns a new instance, so compare keys with Equals, as resource lookup does,
		/// rather than by reference.
		/// </summary>
		public static ComponentResourceKey ExpanderToggleButtonRotateToNullAnimation
		{
			get { return new ComponentResourceKey(typeof(Animations), AnimationKeys.ExpanderToggleButtonRotateToNullAnimation); }
		}
		#endregion
	}
}
