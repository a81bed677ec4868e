using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
	/// <summary>
	/// Interface für ein ViewModel, dass eine Auswahl von Elementen beeinhaltet. Für die Selektion der anderen Namespaces
	/// wird IBrowserModel.StereoTypeHierarchy herangezogen.
	/// </summary>
	public interface IBrowserWithStereoTypeValidation
	{
		/// <summary>
		/// Stereotype hierarchies are kept as strings; clearing them before adding new ones
		/// replaces the accepted set.
		/// </summary>
		void AddValidStereotype( string stereotype );

		void ClearAcceptedStereoTypeHierarchies();

		void AddAcceptedStereoTypeHierarchy( string stereoTypeHierarchyToAdd );

		/// <summary>
		/// Checks a hierarchy against those added through AddAcceptedStereoTypeHierarchy.
		/// </summary>
		bool IsStereoTypeHierarchyAccepted( string stereoTypeHierarchyToCheck );

		IList<string> GetAcceptedStereoTypeHierarchies();
	}
}
