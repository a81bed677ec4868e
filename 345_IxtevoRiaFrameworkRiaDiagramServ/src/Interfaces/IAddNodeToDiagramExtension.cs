/*
 * Contract for a plug-in that checks whether it applies to a context entity and then adds a node
 * to a diagram.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaDiagramServices.Interfaces
{
    public interface IAddNodeToDiagramExtension
    {
        bool IsValid(RiaSession session, object contextEntity);
        void AddNodeToDiagram(RiaSession session, object contextEntity, object contextDiagram, IFormNodeView formNodeViewData);
    }
}
