using System.Windows;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
    /// <summary>
    /// This helper class is used to bind information to the view that should be passed to the viewmodel.
    /// </summary>
	class GridViewColumnHelper
	{
		/// <summary>
		/// Attached property with no default value or change callback; it only carries an arbitrary
		/// object from the view for the view model to read back.
		/// </summary>
		public static readonly DependencyProperty TagProperty = DependencyProperty.RegisterAttached("Tag", typeof(object), typeof(GridViewColumnHelper),
		                                                                                            new FrameworkPropertyMetadata(null));

		public static object GetTag(DependencyObject obj) => obj.GetValue(TagProperty);

		public static void SetTag(DependencyObject obj, object value) => obj.SetValue(TagProperty, value);
	}
}
