/*
 * Narrows a set of diagram add handlers to those that apply to a given diagram.
 */
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    public interface IDiagramHandlerFilter
    {
        IEnumerable<IDiagramAddHandler> GetFilteredHandlers(IEnumerable<IDiagramAddHandler> diagramHandlers, DiagramViewModel contextViewModel);
    }
}
