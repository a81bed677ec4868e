using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	/// <summary>
	/// Filters and sorts the designer pane's available properties for one property item, walking up
	/// item, optional subgroup, group, presenter and pane to reach the list.
	/// </summary>
	public class AvailablePropertiesFilteredConverter : IValueConverter
	{
		public static AvailablePropertiesFilteredConverter Instance = new AvailablePropertiesFilteredConverter();

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var propertyItem = value as FormDesignerPropertiesItemViewModel;
			// The parameter "NoTypeFilter" skips the relationship and type checks; duplicate
			// removal and the format check still apply.
			var noTypeFilter = parameter != null && parameter.Equals("NoTypeFilter");

			//Needed for expander , expander refers to a condition , does not have a property item in its direct parents, still no property types check , so true will be returned 
			if (propertyItem == null)
			{
				// A condition view model has no property item in its own chain, so its parent is
				// used as the property item.
				var conditionViewModel = value as ConditionViewModel;
				if (conditionViewModel != null)
					propertyItem = conditionViewModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
			}

			if (propertyItem == null)
				return System.Windows.Data.Binding.DoNothing;

			var groupViewModel = propertyItem.ParentViewModel as FormDesignerPropertiesGroupViewModel;
			if (groupViewModel == null)
			{
				var subGroupViewModel = propertyItem.ParentViewModel as FormDesignerPropertiesSubGroupViewModel;
				if (subGroupViewModel == null)
					return System.Windows.Data.Binding.DoNothing;

				// A subgroup sits between the item and the group, so one more step up is needed.
				groupViewModel = subGroupViewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;
				if (groupViewModel == null)
					return System.Windows.Data.Binding.DoNothing;
			}

			var presenterViewModel = groupViewModel.ParentViewModel as FormDesignerPropertiesPresenterViewModel;
			if (presenterViewModel == null)
				return System.Windows.Data.Binding.DoNothing;

			var availablePropertiesPaneModel = presenterViewModel.ParentViewModel as FormDesignerPropertiesPaneModel;
			if (availablePropertiesPaneModel == null)
				return System.Windows.Data.Binding.DoNothing;

			var availableProperties = availablePropertiesPaneModel.AvailableProperties;
			if (availableProperties == null)
				return System.Windows.Data.Binding.DoNothing;

			// manually sort items 
			var view = TreeViewItemsSortConverter.Instance.Convert(availableProperties, targetType, "LocalizedPropertyName", culture) as ListCollectionView;

			if (view == null)
				return System.Windows.Data.Binding.DoNothing;

			// create a filtered list containing all filtered properties to check for duplicate property items
			var filteredProperties = new List<FormDesignerAvailableProperty>();

			view.Filter = item =>
							{
								// a new pass over the source starts with its first item
								if (ReferenceEquals(item, view.SourceCollection.Cast<object>().FirstOrDefault()))
									filteredProperties.Clear();

								var property = item as FormDesignerAvailableProperty;
								if (property == null)
									return true;
								
								// handle duplicate properties and make the context property to the source
								var duplicatedProperty = filteredProperties.FirstOrDefault(prop => prop != null && prop.PropertyName == property.PropertyName);
								if (duplicatedProperty != null)
								{
									// Arguments are passed as (current, earlier accepted), which
									// ResetContextIsSource names in reverse: the earlier accepted
									// property is the one whose context source is reset.
									ResetContextIsSource(property, duplicatedProperty, propertyItem);

									return false;
								}

								// By operator precedence, noTypeFilter replaces both the
								// relationship check and the type check, while the format check
								// always applies.
								var valid = (noTypeFilter || IsValidSimpleOrQualifiedProperty(property, propertyItem) &&
										propertyItem.GetSupportedTypes().Any(type => IsSupportedPropertyType(property, type))) &&
										HasPropertyItemValidTypeFormat(property, propertyItem);
								if (valid)
									filteredProperties.Add(property);

								return valid;
							};

			return view;
		}
		
		/// <summary>
		/// Applies only to NDirect items and only when the hidden duplicate is a collection
		/// property; otherwise both properties are left unchanged.
		/// </summary>
		private void ResetContextIsSource(FormDesignerAvailableProperty duplicatedProperty, FormDesignerAvailableProperty addedProperty, FormDesignerPropertiesItemViewModel propertyItem)
		{
			if (propertyItem.RelationshipProperty != RelationshipPropertyKind.Multiple)
				return;

			if (duplicatedProperty.IsCollectionProperty == false)
				return;

			addedProperty.SetContextIsSource(null);
		}
		
		/// <summary>
		/// A name containing '.' counts as a navigated or evaluated property path; simple names are
		/// judged on the relationship kind alone.
		/// </summary>
		private bool IsValidSimpleOrQualifiedProperty(FormDesignerAvailableProperty property, FormDesignerPropertiesItemViewModel propertyItem)
		{
			var isEvaluatedProperty = property.PropertyName.Contains('.');

			// If property is reached by navigation / evaluation
			if (isEvaluatedProperty == false)
			{
				// simple properties are always true
				if (propertyItem.RelationshipProperty != RelationshipPropertyKind.Multiple)
				{
					return true;
				}

				// valid a simple property in a datasetthm1 which refers to a association
				return property.IsCollectionProperty;
			}

			switch (propertyItem.RelationshipProperty)
			{
				case RelationshipPropertyKind.Single:// if property is a qualified property the component of the property path can be a direct reference
					return true;

				case RelationshipPropertyKind.Multiple://component in property path can be an indirect reference when it is a collection property of the accessed entity
					return property.IsCollectionProperty;

				// Any other relationship kind, such as the context, rejects qualified property
				// paths.
				default: // if RelationshipProperty is the context return false
					return false;
			}
		}

		/// <summary>
		/// Matching by suffix in either direction lets qualified and short type names match each
		/// other.
		/// </summary>
		private bool IsSupportedPropertyType(FormDesignerAvailableProperty property, string supportedType)
		{
			// Type is supported if the (short) name of the property type ends with the (short) name of the supported type. This enables to get valid results if 
			// property.PropertyType is qualified

			if (supportedType.EndsWith(property.PropertyType) == true)
				return true;

			if (property.PropertyType.EndsWith(supportedType) == true)
				return true;

			return (supportedType == "IElement" && (property.IsSubsetsProperty || property.IsElementProperty)); // when type is IElement only subsets or element properties of type IElement are valid
		}

		private bool HasPropertyItemValidTypeFormat(FormDesignerAvailableProperty property, FormDesignerPropertiesItemViewModel propertyItem)
		{
			// An empty rejection list accepts every property.
			if (propertyItem.RejectedTypeFormats.Count == 0)
			{
				return true;
			}

			var bytaArrayFormat = String.Format("{0}.{1}", typeof(ByteArrayFormat).Name, property.ByteArrayFormat);
			var largeTextFormat = String.Format("{0}.{1}", typeof(LargeTextFormat).Name, property.LargeTextFormat);

			return propertyItem.RejectedTypeFormats.All(format => format != bytaArrayFormat && format != largeTextFormat);
		}

		#region IValueConverter Members

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion IValueConverter Members
	}
}
