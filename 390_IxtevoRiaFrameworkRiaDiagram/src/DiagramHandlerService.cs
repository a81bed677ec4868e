using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// Static service methods for handling DiagramViewModel interactions.
    /// </summary>
    public static class
    DiagramHandlerService
    {
        private static readonly List<IDiagramHandlerFilter> _handlerFilter;

        static DiagramHandlerService()
        {
            _handlerFilter = new List<IDiagramHandlerFilter>();
            // Filters are gathered from the entry assembly, the RidApplication assemblies and the
            // Ixtevo assemblies, and each one is created once for the whole process.
            foreach (RiaAssemblyService.TypeInfo handlerFilter in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IDiagramHandlerFilter) }, new[] { AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ComponentsDirectories }))
            {
                ConstructorInfo ctor = handlerFilter.Type.GetConstructor(Type.EmptyTypes);
                // Filter types that lack a public parameterless constructor are skipped without
                // any error.
                if (ctor != null)
                {
                    IDiagramHandlerFilter ruleProvider = (IDiagramHandlerFilter)ctor.Invoke(null);
                    _handlerFilter.Add(ruleProvider);
                }
            }
        }
        /// <summary>
        /// Provides a way to force initialization of the handler service if no other DiagramViewModel is available.
        /// </summary>
        public static void
        ForceInitialize()
        {
        }

        /// <summary>
        /// Provides all diagram add state machines for requested view model
        /// </summary>
        /// <param name="diagramViewModel">Requested diagramViewModel</param>
        /// <returns>Add state machines for requested view model</returns>
        public static IEnumerable<BaseSemanticStateMachine>
        GetDiagramAddViewModelHandlers(DiagramViewModel diagramViewModel)
        {
            if (diagramViewModel == null)
            {
                throw new ArgumentNullException(nameof(diagramViewModel));
            }

            IEnumerable<BaseSemanticStateMachine> viewModelHandlers = HandlerService.GetViewModelHandlers();
            Type diagramViewModelType = diagramViewModel.GetType();
            IEnumerable<IDiagramAddHandler> diagramAddHandlers = viewModelHandlers.OfType<IDiagramAddHandler>().Where(sm => sm.IsParentDiagramViewModelType(diagramViewModelType));
            // The filters are chained, so each one receives the output of the one before it, and
            // their order follows the order of discovery.
            foreach (IDiagramHandlerFilter idhf in _handlerFilter)
            {
                diagramAddHandlers = idhf.GetFilteredHandlers(diagramAddHandlers, diagramViewModel);
            }

            // init forms without model for available forms
            diagramAddHandlers.OfType<IDiagramAddNodeStateMachine>().ForEach(sm => sm.InitAvailableForms());

            // Every handler that passes the filters must derive from BaseSemanticStateMachine,
            // otherwise the cast throws during enumeration.
            return diagramAddHandlers.Cast<BaseSemanticStateMachine>();
        }

        /// <summary>
        /// Provides the default diagram state machines
        /// </summary>
        /// <returns>Default diagram state machines</returns>
        public static IEnumerable<BaseSemanticStateMachine>
        GetDiagramDefaultHandlers()
        {
            // A new toolbar state machine is created on every call.
            return new List<BaseSemanticStateMachine> { new DefaultToolbarStateMachine() };
        }
    } // end of class DiagramHandlerService
}
