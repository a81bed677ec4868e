namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
	using System.Collections.Generic;

	/// <summary>
	/// Represents details about a stereotype, which was imported from a BLUE repository.
	/// </summary>
	internal class StereoTypeInfo
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StereoTypeInfo"/> class.
		/// </summary>
		internal StereoTypeInfo()
		{
			// Keys are state names mapped to state ids; a duplicate name is rejected by the
			// dictionary's Add but overwritten through the indexer.
			this.AvailableStates = new Dictionary<string, long>();
			// Null means no default state is known; default for long? is null, not zero.
			this.DefaultState = default;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the id of the stereotype in blue
		/// </summary>
		internal long Id { get; set; }

		/// <summary>
		/// Gets the mapping between old ids of states and new ids of states, when a stereoType aware mapping is necessary. (Not the stereotype itself!)
		/// </summary>
		internal IDictionary<string, long> AvailableStates { get; set; }

		/// <summary>
		/// Gets or sets the id of the default state of the stereotype
		/// </summary>
		internal long? DefaultState { get; set; }
		#endregion Properties
	}
}
