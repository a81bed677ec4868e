/*
 * Contract for a plug-in that checks whether it applies to a context entity and then creates a
 * node, returning its id.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaDiagramServices.Interfaces
{
    public interface ICreateNodeExtension
    {
        bool IsValid(RiaSession session, object contextEntity);
        EntityId CreateNode(RiaSession session, object contextEntity, object contextDiagram, IFormNodeView formNodeViewData);
    }
}
