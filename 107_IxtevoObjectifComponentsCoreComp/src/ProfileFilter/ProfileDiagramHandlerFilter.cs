/*
 * Removes diagram add handlers whose context view model type belongs to a view type listed in any
 * component of the active or product profile. For each handler, FindAddHandlerContextViewModelType
 * walks the class hierarchy up to the AddNodeStateMachine or AddEdgeStateMachine base and takes
 * its type argument. That type is compared with the view model type each listed view data id
 * resolves to. Handlers whose context type cannot be found, or whose check throws, are kept.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter
{
    public class ProfileDiagramHandlerFilter : IDiagramHandlerFilter
    {
        public IEnumerable<IDiagramAddHandler> GetFilteredHandlers(IEnumerable<IDiagramAddHandler> diagramHandlers, DiagramViewModel contextViewModel)
        {
            // Both profiles must be set before any filtering happens; if either is missing, the
            // input sequence is returned as is.
            if (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ActiveProfile is null || Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ProductProfile is null)
                return diagramHandlers;

            var activeProfile = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ActiveProfile.ToProfileViewModel();
            var productProfile = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ProductProfile.ToProfileViewModel();

            var filteredHandlers = new List<IDiagramAddHandler>();
            var availableViewTypes = new List<string>();

            // Unlike the per-type lookups in ProfileService, this gathers view types from every
            // component of each profile, not only the component matched by namespace.
            if (activeProfile is not null)
            {
                availableViewTypes.AddRange(
                    activeProfile.ProfileComponents.SelectMany(pc =>
                        pc.ProfileViewTypes.Select(vt => vt.ViewTypeFullName))
                );
            }

            if (productProfile is not null)
            {
                availableViewTypes.AddRange(
                    productProfile.ProfileComponents.SelectMany(pc =>
                        pc.ProfileViewTypes.Select(vt => vt.ViewTypeFullName))
                );
            }

            if (!availableViewTypes.Any())
                return diagramHandlers;

            foreach (var handler in diagramHandlers)
            {
                var handlerContextViewModelType = FindAddHandlerContextViewModelType(handler.GetType());

                if (handlerContextViewModelType != null)
                {
                    try
                    {
                        // A handler is dropped when any listed view type resolves to exactly its
                        // context type; a subclass of that type does not match.
                        bool isAllowed = !availableViewTypes.Any(vt =>
                            ViewModelFactory.GetViewModelTypeByViewDataId(vt) == handlerContextViewModelType);

                        if (isAllowed)
                        {
                            filteredHandlers.Add(handler);
                        }
                    }
                    catch
                    {
                        filteredHandlers.Add(handler);
                    }
                }
                else
                {
                    filteredHandlers.Add(handler);
                }
            }

            return filteredHandlers;
        }

        public Type FindAddHandlerContextViewModelType(Type handlerType)
        {
            // Example: for class NodeHandler : AddNodeStateMachine<TaskViewModel>, the first pass
            // sees the non-generic NodeHandler. BaseType then gives
            // AddNodeStateMachine<TaskViewModel>, whose definition matches, so TaskViewModel is
            // returned. The walk ends with null at BaseSemanticStateMachine or at the top of the
            // hierarchy.
            while (handlerType != null && handlerType != typeof(BaseSemanticStateMachine))
            {
                var genericType = handlerType.IsGenericType ? handlerType.GetGenericTypeDefinition() : handlerType;

                if (typeof(AddEdgeStateMachine<>) == genericType)
                {
                    return handlerType.GetGenericArguments().FirstOrDefault();
                }

                if (typeof(AddNodeStateMachine<>) == genericType)
                {
                    return handlerType.GetGenericArguments().FirstOrDefault();
                }

                handlerType = handlerType.BaseType;
            }

            return null;
        }
    }
}
