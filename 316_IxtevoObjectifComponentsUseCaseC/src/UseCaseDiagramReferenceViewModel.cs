namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	// Source file for <<ViewModel>> UseCaseDiagramReferenceViewModel - this source file is generated only if it doesn't exist - feel free to change/customize
	
	
	
	
}
