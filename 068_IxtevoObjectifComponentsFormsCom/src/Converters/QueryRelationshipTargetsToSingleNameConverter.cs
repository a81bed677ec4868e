using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Contains a single <see cref="System.String"/> representing the <see cref="QueryRelationshipPropertyViewModel.Name"/> from
	/// <see cref="QueryRelationshipPropertyViewModel.Sources"/> or <see cref="QueryRelationshipPropertyViewModel.Targets"/>.
	/// </summary>
	public class QueryRelationshipTargetsToSingleNameConverter : IMultiValueConverter
	{
		public static QueryRelationshipTargetsToSingleNameConverter Instance = new QueryRelationshipTargetsToSingleNameConverter();

		/// <summary>
		/// A non-null string in values[1] takes priority over the relationship's own targets or
		/// sources.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Count() != 2) return Binding.DoNothing;

			var relationshipViewModel = values[0] as QueryRelationshipPropertyViewModel;
			if (relationshipViewModel == null) return Binding.DoNothing;

			var value = values[1] as string;
			if (value != null)
				return value;

			// The list opposite to the context is shown: Targets when the context is the source,
			// otherwise Sources.
			ReadOnlyObservableCollection<QueryRelationshipTargetViewModel> targetsOrSources = relationshipViewModel.ContextIsSource
				? relationshipViewModel.Targets
				: relationshipViewModel.Sources;
			if (targetsOrSources == null)
				return string.Empty;

			// Only the first element's name is shown when there is more than one. A null collection gives an
			// empty string, while an empty collection gives null.
			var singleOrDefault = targetsOrSources.FirstOrDefault();
			if (singleOrDefault == null)
				return null;

			return singleOrDefault.Name;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
