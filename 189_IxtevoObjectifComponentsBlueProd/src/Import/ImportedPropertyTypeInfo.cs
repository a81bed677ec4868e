namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
	using System.Collections.Generic;

	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	/// <summary>
	/// Represents details about a property type, which was imported from a BLUE repository.
	/// </summary>
	internal class ImportedPropertyTypeInfo
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportedPropertyTypeInfo"/> class.
		/// </summary>
		internal ImportedPropertyTypeInfo()
		{
			// Starts empty; entries map an old enum value id to the new id and are only filled for
			// enum property types.
			this.EnumValuesMap = new Dictionary<long, long>();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the id of the metatype property type in blue
		/// </summary>
		internal long MetaPropertyTypeId { get; set; }

		/// <summary>
		/// Gets or sets the id of the property type in blue
		/// </summary>
		internal long PropertyTypeId { get; set; }

		/// <summary>
		/// Gets or sets the type of the property type in blue
		/// </summary>
		internal PropertyTypeType PropertyType { get; set; }

		/// <summary>
		/// Gets or sets the id of the enum default value, when its a enum-property-type. (Not the enums itself!)
		/// </summary>
		internal long EnumDefaultValue { get; set; }

		/// <summary>
		/// Gets the mapping between old ids of enums values and new ids of enums values, when its a enum-property-type. (Not the enums itself!)
		/// </summary>
		internal IDictionary<long, long> EnumValuesMap { get; private set; }

		/// <summary>
		/// Value indicating whether this was already imported, or it exists in the map
		/// </summary>
		internal bool IsNew { get; set; }

		/// <summary>
		/// Value indicating whether this source default value is the same as the target default value
		/// </summary>
		internal bool IsSameDefaultValue { get; set; }

		/// <summary>
		/// Contains the old default value
		/// </summary>
		/// <remarks>Will be used, to update the default values of all elements of this propertyType</remarks>
		internal object SourceDefaultValue { get; set; }
		#endregion Properties
	}
}
