/*
 * A user control that exposes a two-way bindable AccessKind value together with display settings:
 * tag visibility for mismatches, colorless mode, theme and text visibility. Its Theme uses the
 * enum nested in AccessKindTag, and its other display properties share that control's names and
 * defaults. No property here registers a change callback, so setting one runs no code in this
 * class.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for AccessKindTagGrid.xaml
	/// </summary>
	public partial class AccessKindTagGrid : UserControl
	{
		/// <summary>
		/// Two-way by default, so edits to the value propagate back to the bound source.
		/// </summary>
		public static readonly DependencyProperty AccessKindProperty =
			DependencyProperty.Register("AccessKind", typeof(AccessKind), typeof(AccessKindTagGrid),
				new FrameworkPropertyMetadata(AccessKind.None,
					FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Defaults to Visible.
		/// </summary>
		public static readonly DependencyProperty MismatchingTagVisibilityProperty =
			DependencyProperty.Register("MismatchingTagVisibility", typeof(Visibility), typeof(AccessKindTagGrid),
				new PropertyMetadata(Visibility.Visible));

		public static readonly DependencyProperty StaysColorlessProperty =
			DependencyProperty.Register("StaysColorless", typeof(bool), typeof(AccessKindTagGrid),
				new PropertyMetadata(false));

		/// <summary>
		/// Uses the theme enum nested in AccessKindTag, so both controls accept the same theme
		/// values.
		/// </summary>
		public static readonly DependencyProperty ThemeProperty =
			DependencyProperty.Register("Theme", typeof(AccessKindTag.AccessKindTagTheme), typeof(AccessKindTagGrid),
				new PropertyMetadata(AccessKindTag.AccessKindTagTheme.Default));

		public static readonly DependencyProperty IsTextVisibleProperty =
			DependencyProperty.Register("IsTextVisible", typeof(bool), typeof(AccessKindTagGrid),
				new PropertyMetadata(true));

		public AccessKind AccessKind
		{
			get => (AccessKind) GetValue(AccessKindProperty);
			set => SetValue(AccessKindProperty, value);
		}

		public Visibility MismatchingTagVisibility
		{
			get => (Visibility) GetValue(MismatchingTagVisibilityProperty);
			set => SetValue(MismatchingTagVisibilityProperty, value);
		}

		public bool StaysColorless
		{
			get => (bool)GetValue(StaysColorlessProperty);
			set => SetValue(StaysColorlessProperty, value);
		}

		public AccessKindTag.AccessKindTagTheme Theme
		{
			get => (AccessKindTag.AccessKindTagTheme)GetValue(ThemeProperty);
			set => SetValue(ThemeProperty, value);
		}

		public bool IsTextVisible
		{
			get => (bool)GetValue(IsTextVisibleProperty);
			set => SetValue(IsTextVisibleProperty, value);
		}

		public AccessKindTagGrid()
		{
			InitializeComponent();
		}
	}
}
