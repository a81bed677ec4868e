/*
 * Sorts diagram add handlers through the non-generic IComparer by a fixed list of type tests, and
 * breaks ties between objects of the same rank by the simple name of their runtime type. Each test
 * decides the result only when exactly one of the two arguments passes it.
 */
using System.Collections;
using Ixtevo.RiaFramework.RiaDiagram.Handler;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    internal class DiagramAddHandlerComparer: IComparer
    {
        public int Compare(object item1, object item2)
        {
            // The default toolbar is ranked first whichever argument it is.
            if (item1 is DefaultToolbarStateMachine && item2 is not DefaultToolbarStateMachine)
                return -1;
            if (item1 is not DefaultToolbarStateMachine && item2 is DefaultToolbarStateMachine)
                return 1;
            // When both or neither argument pass a test, the next test is tried, so the order is
            // default toolbar, add elements, add node, add edge, add lane, add region, then all
            // other objects.
            if (item1 is BaseAddElementsStateMachine && item2 is not BaseAddElementsStateMachine)
                return -1;
            if (item1 is not BaseAddElementsStateMachine && item2 is BaseAddElementsStateMachine)
                return 1;

            if (item1 is BaseAddNodeStateMachine && item2 is not BaseAddNodeStateMachine)
                return -1;
            if (item1 is not BaseAddNodeStateMachine && item2 is BaseAddNodeStateMachine)
                return 1;

            if (item1 is BaseAddEdgeStateMachine && item2 is not BaseAddEdgeStateMachine)
                return -1;
            if (item1 is not BaseAddEdgeStateMachine && item2 is BaseAddEdgeStateMachine)
                return 1;

            if (item1 is BaseAddLaneStateMachine && item2 is not BaseAddLaneStateMachine)
                return -1;
            if (item1 is not BaseAddLaneStateMachine && item2 is BaseAddLaneStateMachine)
                return 1;

            if (item1 is BaseAddRegionStateMachine && item2 is not BaseAddRegionStateMachine)
                return -1;
            if (item1 is not BaseAddRegionStateMachine && item2 is BaseAddRegionStateMachine)
                return 1;

            // Two different classes with the same simple name compare as equal here, and a null
            // argument fails every test above and throws at GetType.
            return item1.GetType().Name.CompareTo(item2.GetType().Name);
        }
    }
}
