using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public static class ElementAccessHistoryService
    {
        #region Computation

        public const string ELEMENT_ACCESS_HISTORY_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementAccessHistoryService";
        public const string ADD_ELEMENT_TO_ELEMENT_ACCESS_HISTORY_OPERATION_ID = "AddElementToElementAccessHistory";
        #endregion

        /// <summary>
        /// Registers the history callback with ViewModelService; call once during startup so
        /// accessed view models get recorded.
        /// </summary>
        public static void Init()
        {
            ViewModelService.OnViewModelAccessedAction = AddElementToRecentlyAccessedList;
        }

        /// <summary>
        /// Graph nodes are recorded by their semantic element id, and each id is wrapped in a fresh
        /// ViewModel so only the id is sent.
        /// </summary>
        private static void AddElementToRecentlyAccessedList(TypeOfElementAccess typeOfElementAccess, IEnumerable<ViewModel> viewModels)
        {
            var filteredViewModels = new List<ViewModel>();
            foreach (var viewModel in GetValidViewModelsForRecentlyAccessedList(viewModels))
            {
                var validEntityId = GetValidEntityIdForElementAccessHistory(viewModel);
                
                if (validEntityId == null)
                {
                    continue;
                }
                var vm = new ViewModel();
                vm.Init(validEntityId, null);
                filteredViewModels.Add(vm);
            }

            // Nothing is sent when every view model was filtered out.
            if (!filteredViewModels.Any())
            {
                return;
            }
            
            try
            {
                // The first filtered model is passed as the operation target, and the full list as
                // its arguments.
                ViewModelService.ExecuteOperation(ELEMENT_ACCESS_HISTORY_SERVICE_ID, ADD_ELEMENT_TO_ELEMENT_ACCESS_HISTORY_OPERATION_ID, filteredViewModels.First(), filteredViewModels, Enumerable.Empty<ViewModel>(), true, null);
            }
            catch (Exception)
            {
                //Operation cannot be performed. The shared data is temporarily unavailable. Please try again later.
                //Logging is ignored until data is available again.
            }
        }
        
        /// <summary>
        /// This method checks if an EntityId for the ElementAccessHistory list would be valid and returns it.
        /// </summary>
        /// <param name="viewModel">The viewModel to get the EntityId from</param>
        /// <returns>It returns the EntityId of the semantic element, if the element is a view element or graph node, else the EntityId,
        /// or null if the element version is invalid</returns>
        public static  EntityId GetValidEntityIdForElementAccessHistory(ViewModel viewModel)
        {
            var entityId = viewModel.EntityId;
            if (viewModel is IGraphNodeElementViewModel graphNodeElement)
            {
                entityId = graphNodeElement.SemanticElementId;
            }

            // A version of zero or below marks an unsaved or invalid element and is excluded. A
            // null id is returned unchanged.
            if (entityId != null && entityId.Version <= 0)
            {
                //Invalid EntityId
                return null;
            }
            return entityId;
        }
        /// <summary>
        /// This method checks if a view model can be considered valid for the recently accessed element histrory
        /// </summary>
        /// <param name="viewModels">A list of view models to get a list of valid elements from</param>
        /// <returns>It returns the valid view models from the list passed to the method.</returns>
        public static IEnumerable<ViewModel> GetValidViewModelsForRecentlyAccessedList(IEnumerable<ViewModel> viewModels)
        {
            // Edges are excluded; null models and models without an EntityId are dropped.
            return viewModels.Where(vm => vm != null && vm.EntityId != null &&
                                          !(vm is IGraphEdgeElementViewModel)); //Only graph element or non-graph element allowed, no edges
        }
    }
}
