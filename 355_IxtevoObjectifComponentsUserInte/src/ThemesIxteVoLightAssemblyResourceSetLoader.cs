/*
 * Registers this assembly's Primitives, Editors and DataPresenter resource sets with the
 * Infragistics loader, either all three or only the one named by the requested grouping.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.RaldeVex
{
	using Infragistics.Windows;
	using Infragistics.Windows.Themes;

	internal class ThemesIxteVoLightAssemblyResourceSetLoader : AssemblyResourceSetLoader
	{
		protected override void OnRegisterResourceSets( string groupingName )
		{		
			// A null grouping registers every set; the match is case-sensitive, and any other name
			// registers nothing.
			switch (groupingName) 
			{
				// register all resource sets
				case null:
					// Each Instance getter builds its object on first use and returns that same
					// object on later calls.
					AssemblyResourceSetLoader.RegisterResourceSet(Primitives.Instance);
					AssemblyResourceSetLoader.RegisterResourceSet(Editors.Instance);
					AssemblyResourceSetLoader.RegisterResourceSet(DataPresenter.Instance);
				break;
				
				// register primitives set
				case "Primitives":
					AssemblyResourceSetLoader.RegisterResourceSet(Primitives.Instance);
				break;
				
				// register dp set
				case "DataPresenter":
					AssemblyResourceSetLoader.RegisterResourceSet(DataPresenter.Instance);
				break;
				
				// register editors set
				case "Editors":
					AssemblyResourceSetLoader.RegisterResourceSet(Editors.Instance);
				break;
			}
			
		}

	}

}
