/*
 * A toggle button that switches one access flag, TargetAccessKind, on or off inside the flags
 * value ActualAccessKind, and then keeps prerequisite flags consistent. Each click inverts the
 * target flag and passes the result to MergeAccessKindWithDependentFlags, which consults the
 * dependency table. Granting a flag also grants the flag it needs, and revoking a flag also
 * revokes the flags that need it. For example, granting Write adds Read, and revoking Read removes
 * Write, Delete, Create and ChangeState. The work goes only one level deep, so granting Write does
 * not also add List.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for AccessKindTag.xaml
	/// </summary>
	public partial class AccessKindTag : TransparentButton
	{
		/// <summary>
		/// Binds two-way by default so that a click's new flags flow back to the bound source
		/// without an explicit Mode.
		/// </summary>
		public static readonly DependencyProperty ActualAccessKindProperty =
			DependencyProperty.Register("ActualAccessKind", typeof(AccessKind), typeof(AccessKindTag),
				new FrameworkPropertyMetadata(AccessKind.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty TargetAccessKindProperty =
			DependencyProperty.Register("TargetAccessKind", typeof(AccessKind), typeof(AccessKindTag),
				new PropertyMetadata(AccessKind.None));

		public static readonly DependencyProperty StaysColorlessProperty =
			DependencyProperty.Register("StaysColorless", typeof(bool), typeof(AccessKindTag),
				new PropertyMetadata(false));

		public static readonly DependencyProperty ThemeProperty =
			DependencyProperty.Register("Theme", typeof(AccessKindTagTheme), typeof(AccessKindTag),
				new PropertyMetadata(AccessKindTagTheme.Default));

		public static readonly DependencyProperty IsTextVisibleProperty =
			DependencyProperty.Register("IsTextVisible", typeof(bool), typeof(AccessKindTag),
				new PropertyMetadata(true));

		public AccessKind ActualAccessKind
		{
			get => (AccessKind)GetValue(ActualAccessKindProperty);
			set => SetValue(ActualAccessKindProperty, value);
		}

		public AccessKind TargetAccessKind
		{
			get => (AccessKind)GetValue(TargetAccessKindProperty);
			set => SetValue(TargetAccessKindProperty, value);
		}

		public bool StaysColorless
		{
			get => (bool)GetValue(StaysColorlessProperty);
			set => SetValue(StaysColorlessProperty, value);
		}

		public AccessKindTagTheme Theme
		{
			get => (AccessKindTagTheme)GetValue(ThemeProperty);
			set => SetValue(ThemeProperty, value);
		}

		public bool IsTextVisible
		{
			get => (bool)GetValue(IsTextVisibleProperty);
			set => SetValue(IsTextVisibleProperty, value);
		}

		public enum AccessKindTagTheme
		{
			Default,
			Pale,
			Halves
		}

		/// <summary>
		/// Each key maps to the flag that it requires.
		/// </summary>
		private readonly Dictionary<AccessKind, AccessKind> _accessKindDependencies = new Dictionary<AccessKind, AccessKind>()
		{
			{AccessKind.Read, AccessKind.List},
			{AccessKind.Write, AccessKind.Read},
			{AccessKind.Delete, AccessKind.Read},
			{AccessKind.Create, AccessKind.Read},
			{AccessKind.ChangeState, AccessKind.Read},
		};

		public AccessKindTag()
		{
			InitializeComponent();
		}

		private void OnClick(object sender, RoutedEventArgs e)
		{
			ToggleTargetFlagInActualAccesKind();
		}

		private void ToggleTargetFlagInActualAccesKind()
		{
			// For a target with several bits, it counts as granted only when every one of its bits
			// is set.
			var isTargetGranted = (ActualAccessKind & TargetAccessKind) == TargetAccessKind;

			var updatedAccessKind = ActualAccessKind;

			if (isTargetGranted)
				updatedAccessKind &= ~TargetAccessKind;
			else
				updatedAccessKind |= TargetAccessKind;

			// The third argument is the target's new state, the inverse of what it was before the
			// click.
			ActualAccessKind = MergeAccessKindWithDependentFlags(updatedAccessKind, TargetAccessKind, !isTargetGranted);
		}

		private AccessKind MergeAccessKindWithDependentFlags(AccessKind originalAccessKind, AccessKind sourceFlag, bool flagState)
		{
			var updatedAccessKind = originalAccessKind;

			var flagsToMerge = AccessKind.None;
			if (flagState)
			{
				// A flag with no entry leaves flagsToMerge as None, because TryGetValue writes the
				// default on a miss, so nothing more changes.
				_accessKindDependencies.TryGetValue(sourceFlag, out flagsToMerge);
			}
			else
			{
				// Finds every key whose required flag contains the revoked flag; for Read these
				// are Write, Delete, Create and ChangeState.
				var dependencies = _accessKindDependencies
					.Where(dep => dep.Value.HasFlag(sourceFlag))
					.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

				var dependentFlags = dependencies.Select(dependency => dependency.Key);

				// Aggregate without a seed throws on an empty sequence, so it only runs when at
				// least one dependency was found.
				if (dependencies.Any())
				{
					flagsToMerge = dependentFlags.Aggregate((x, y) => x | y);
				}
			}

			if (flagsToMerge != AccessKind.None)
			{
				foreach (var flag in GetFlags(flagsToMerge))
				{
					if (flagState)
					{
						if (!updatedAccessKind.HasFlag(flag))
						{
							updatedAccessKind |= flag;
						}
					}
					else if (updatedAccessKind.HasFlag(flag))
					{
						updatedAccessKind &= ~flag;
					}
				}
			}
			return updatedAccessKind;
		}

		private IEnumerable<AccessKind> GetFlags(AccessKind inputEnum)
		{
			// Enum.GetValues lists every named member, including None, which HasFlag always
			// matches; merging None changes nothing.
			return Enum.GetValues(inputEnum.GetType()).Cast<AccessKind>().Where(f => inputEnum.HasFlag(f));
		}
	}
}
