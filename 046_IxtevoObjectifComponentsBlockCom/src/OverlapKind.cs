/*
 * Two-valued kind for whether items are overlapping or disjoint.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public enum OverlapKind 
	{ 
		Overlapping, 
		Disjoint 
	}
}
