/*
 * A user control for editing hourly rates, with a ReadOnly flag and a settable routed command for
 * adding a rate. Its two click handlers clear the start or end date editor by setting its value to
 * null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for HourlyRateEditor.xaml
	/// </summary>
	public partial class HourlyRateEditor : UserControl
	{
		public static readonly DependencyProperty ReadOnlyProperty =
			DependencyProperty.Register("ReadOnly", typeof(bool), typeof(HourlyRateEditor),
				new UIPropertyMetadata(false));

		public bool ReadOnly
		{
			get => (bool)GetValue(ReadOnlyProperty);
			set => SetValue(ReadOnlyProperty, value);
		}

		/// <summary>
		/// Defaults to null, so no command is attached until a caller assigns one.
		/// </summary>
		public static readonly DependencyProperty AddHourlyRateCommandProperty =
			DependencyProperty.Register("AddHourlyRateCommand", typeof(RoutedUICommand), typeof(HourlyRateEditor),
				new UIPropertyMetadata(null));

		public RoutedUICommand AddHourlyRateCommand
		{
			get => (RoutedUICommand)GetValue(AddHourlyRateCommandProperty);
			set => SetValue(AddHourlyRateCommandProperty, value);
		}

		public HourlyRateEditor()
		{
			InitializeComponent();
		}

		private void SetToProjectStartClick(object sender, RoutedEventArgs e)
		{
			// Events whose sender is not a Button are ignored.
			if (!(sender is Button))
				return;

			this.xdteStartDate.Value = null;
		}

		private void SetToProjectEndClick(object sender, RoutedEventArgs e)
		{
			if (!(sender is Button))
				return;

			// Clears the end date editor in the same way that the start handler clears the start
			// date.
			this.xdteEndDate.Value = null;
		}
	}
}
