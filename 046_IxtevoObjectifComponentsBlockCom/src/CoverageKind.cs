/*
 * Two-valued kind for whether coverage is complete or incomplete.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public enum CoverageKind
	{
		Complete,
		Incomplete
	}
}
