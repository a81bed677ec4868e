namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Tools
{
	using System.Windows;

	/// <summary>
	/// A Freezable held in resources picks up the inherited DataContext, so bindings outside the
	/// visual tree can reach the data through Data.
	/// </summary>
	public class BindingProxy : Freezable
	{
		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(null));

		public object Data
		{
			get { return GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		protected override Freezable CreateInstanceCore()
		{
			return new BindingProxy();
		}
	}
}
