/*
 * Extension methods that pull property types out of a shared list by type code and by English or
 * German name. Each match is removed from the input, so an earlier extraction consumes entries
 * that later lookups on the same list can no longer find.
 */
namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
	using System.Collections.Generic;
	using System.Linq;

	using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;

	internal static class BluePropertyTypeExtensions
	{
		#region Methods

		internal static IList<PropertyTypeInfo> GetAutoIdProperty(this IList<PropertyTypeInfo> input, string enName, string deName)
		{
			return input.GetDomainProperty(15, enName, deName);
		}

		internal static IList<PropertyTypeInfo> GetTextProperty(this IList<PropertyTypeInfo> input, string enName, string deName)
		{
			return input.GetDomainProperty(0, enName, deName);
		}

		internal static IList<PropertyTypeInfo> GetNumericProperty(this IList<PropertyTypeInfo> input, string enName, string deName)
		{
			return input.GetDomainProperty(1, enName, deName);
		}

		internal static IList<PropertyTypeInfo> GetProductProperty(this IList<PropertyTypeInfo> input, string enName, string deName)
		{
			return input.GetDomainProperty(10, enName, deName);
		}

		internal static IList<PropertyTypeInfo> GetDomainProperty(this IList<PropertyTypeInfo> input, int propertyTypeType, string enName, string deName)
		{
			// Returns every match, not just the first. With no match the result is empty and the
			// input is left unchanged.
			var output = input.Where(i => (i.Type == propertyTypeType) && (i.Name == enName || i.Name == deName)).ToList();
			// The ToList snapshot keeps input from being modified while Where is still enumerating
			// it.
			foreach (var i in input.Where(output.Contains).ToList())
			{
				input.Remove(i);
			}

			return output;
		}

		internal static void FilterOutProductProperty(this IList<PropertyTypeInfo> input)
		{
			// Uses the same type code 10 as GetProductProperty, but removes all such entries
			// whatever their name.
			input.FilterOutTypeProperty(i => i.Type == 10);
		}

		internal static void FilterOutTypeProperty(this IList<PropertyTypeInfo> input, System.Func<PropertyTypeInfo, bool> predicate)
		{
			foreach (var i in input.Where(predicate).ToList())
			{
				input.Remove(i);
			}
		}

		#endregion Methods
	}
}
