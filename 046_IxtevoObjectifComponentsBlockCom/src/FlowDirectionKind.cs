/*
 * Flow direction: inbound, outbound, or both ways (Inout).
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	public enum FlowDirectionKind
	{
		In,
		Out,
		Inout
	}
}
