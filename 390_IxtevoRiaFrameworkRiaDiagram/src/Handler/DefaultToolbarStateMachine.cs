/*
 * Marks every node and edge of a diagram as a click target again.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	public class DefaultToolbarStateMachine : BaseSemanticStateMachine
	{
		public void SetPotentialClickTargets(DiagramViewModel parentDiagram)
		{
			// A null diagram is ignored rather than raising an error.
			if(parentDiagram == null)
				return;
			foreach(var node in parentDiagram.GetAllNodes())
			{
				node.IsClickTarget = true;
			}
			foreach(var edge in parentDiagram.GetEdges())
			{
				edge.SetClickTarget(true);
			}
		}
	}
}
