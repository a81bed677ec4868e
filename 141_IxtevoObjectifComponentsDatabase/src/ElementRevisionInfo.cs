using System;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon {
	/// <summary>
	/// Defines Element revision information.
	/// </summary>
	public class ElementRevisionInfo {
		/// <summary>
		/// The objects UniqueIdentifier.
		/// </summary>
		public string UniqueIdentifier { get; set; }

		/// <summary>
		/// The object's Name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the repository object's CreationDate.
		/// </summary>
		public DateTime CreationDate { get; set; }

		/// <summary>
		/// Gets or sets the username who created the repository object.
		/// </summary>
		public string CreatingUser { get; set; }

		/// <summary>
		/// Gets or sets the object's removal date.
		/// </summary>
		public DateTime? RemovalDate { get; set; }

		/// <summary>
		/// Gets or sets the username who removed the object.
		/// </summary>
		public string RemovingUser { get; set; }
	}
}
