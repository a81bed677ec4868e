using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Only handlers whose implementation fits the diagram's view model type are used with that
    /// diagram.
    /// </summary>
    public interface IDiagramAddHandler
    {
        /// <summary>
        /// Determines wether this handler's implementation is suitable
        /// for the provided diagram.
        /// </summary>
        /// <param name="diagramViewModelType"></param>
        /// <returns></returns>
        bool IsParentDiagramViewModelType(Type diagramViewModelType);
    }
}   
