/*
 * Gives alternating backgrounds to the non-empty entries of the form designer's property grid. The
 * element's view model is looked up among the non-empty sub-groups and items of its parent group
 * or sub-group, sorted by type name and then by name. Its position in that list picks the brush:
 * even positions are transparent, odd ones are light gray at 20% opacity. The first bound value, a
 * bool, turns striping off when true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class StackPanelIndexToBackgroundConverter : IMultiValueConverter
	{
		/// <summary>
		/// Cloned from the application resource so that setting Opacity leaves the shared brush
		/// unchanged. Transparent is used when the resource is missing or is not a Brush.
		/// </summary>
		private static readonly Brush LightGrayThreeColorBrush;
		public static StackPanelIndexToBackgroundConverter Instance;

		static StackPanelIndexToBackgroundConverter()
		{
			Instance = new StackPanelIndexToBackgroundConverter();
			var res = Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Brushes.LightGrayThreeColorBrush);
			LightGrayThreeColorBrush = res is Brush
				? ((Brush)res).Clone()
				: Brushes.Transparent.Clone();
			LightGrayThreeColorBrush.Opacity = 0.2;
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length != 2) return Binding.DoNothing;
			if (!(values[0] is bool)) return Binding.DoNothing;
			if ((bool)values[0]) return Binding.DoNothing;

			var stackPanel = values[1] as FrameworkElement;
			if (stackPanel == null) return Binding.DoNothing;
			// Hidden elements keep their current background.
			if (!stackPanel.IsVisible) return Binding.DoNothing;

			var context = stackPanel.DataContext as ViewModel;

			if (context == null ||
				context is FormDesignerPropertiesGroupViewModel && ((FormDesignerPropertiesGroupViewModel)context).IsEmpty ||
				context is FormDesignerPropertiesItemViewModel && ((FormDesignerPropertiesItemViewModel)context).IsEmpty) return Binding.DoNothing;

			ObservableCompositeList subElements = null;
			var parentOfParentProp = context.ParentViewModel as FormDesignerPropertiesGroupViewModel;
			if (parentOfParentProp != null)
			{
				subElements = parentOfParentProp.SubElements;
			}
			else
			{
				var parentOfParentGroup = context.ParentViewModel as FormDesignerPropertiesSubGroupViewModel;
				if (parentOfParentGroup != null)
					subElements = parentOfParentGroup.SubElements;
			}

			if (subElements == null) return Binding.DoNothing;

			// Sort keys take the form TypeName#Name, e.g.
			// FormDesignerPropertiesItemViewModel#Caption. Entries therefore group by type name
			// first and then by name.
			var elementsOnStackPanel =
				subElements.OfType<ViewModel>()
				.Where(
					c => c is FormDesignerPropertiesSubGroupViewModel &&
					   !((FormDesignerPropertiesSubGroupViewModel)c).IsEmpty ||
					   c is FormDesignerPropertiesItemViewModel &&
					   !((FormDesignerPropertiesItemViewModel)c).IsEmpty)
				.OrderBy(c => c is FormDesignerPropertiesSubGroupViewModel ? string.Format(c.GetType().Name + "#{0}", ((FormDesignerPropertiesSubGroupViewModel)c).Name) :
							  c is FormDesignerPropertiesItemViewModel ? string.Format(c.GetType().Name + "#{0}", ((FormDesignerPropertiesItemViewModel)c).Name) :
							  string.Empty)
				.ToList();

			// An entry missing from the list gets index -1, and since -1 % 2 is -1 it takes the
			// gray brush.
			var index = elementsOnStackPanel.IndexOf(context);
			return index % 2 == 0
			  ? Brushes.Transparent
			  : LightGrayThreeColorBrush;

		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
