/*
 * Maps drag sources that stand in for a requirement or use case, such as references, realize and
 * contains relationships and diagram nodes, to the element they point to.
 * GetAssociatedElementOfSurrogate first tries to read the id directly from a named property or
 * from a node's semantic element. It then falls back to asking the requirement or use case
 * drag-drop service by name through ViewModelService.ExecuteOperation, and wraps the found id in a
 * new EntityContextViewModel under the surrogate's parent. ReplaceSurrogatesWithAssociatedElements
 * applies this to a whole drag list, and the helpers at the end pull requirement ids out of mixed
 * lists. The four id lookups swallow any exception and return null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    public static class SurrogateElementDropService
    {
        /// <summary>
        /// These entity type names are compared with EntityId.EntityTypeId, except
        /// RequirementNodeFullName, which is also compared with a view model class name.
        /// </summary>
        private const string RequirementFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string RequirementReferenceFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
        private const string ActivityRealizeReqRshipFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
        private const string ContainsReqRshipFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
        private const string RequirementNodeFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode";
        private const string UseCaseReferenceFullName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        /// <summary>
        /// These service names and the operation names used with them are resolved at run time by
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        private const string RequirementDragDropServiceFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";
        private const string UseCaseDragDropServiceFullName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";

        /// <summary>
        /// The loop walks a copy, so the list can be changed inside it. Each replaced surrogate is
        /// removed and its element appended at the end, which changes the order: [A, S, B] with S a
        /// surrogate becomes [A, B, E]. Appended elements are not visited again. With no filter,
        /// every item is tried.
        /// </summary>
        public static void ReplaceSurrogatesWithAssociatedElements(List<ViewModel> viewModels, 
                                                                   Predicate<ViewModel> surrogateFilter = null)
        {
            foreach (var viewModel in viewModels.ToList())
            {
                if (surrogateFilter == null || surrogateFilter(viewModel))
                {

                    var associatedElement = GetAssociatedElementOfSurrogate(viewModel);
                    if (associatedElement != null)
                    {
                        viewModels.Remove(viewModel);
                        viewModels.Add(associatedElement);
                    }
                }
            }
        }


        /// <summary>
        /// This returns null for a missing view model or entity id, or when no lookup finds an id.
        /// </summary>
        public static EntityContextViewModel GetAssociatedElementOfSurrogate(ViewModel surrogateViewModel)
        {
            if (surrogateViewModel == null || surrogateViewModel.EntityId == null)
            {
                return null;
            }

            // The order matters because the first non-null id wins. Direct property reads come
            // before the service calls, and requirement lookups come before use case lookups.
            EntityId associatedEntityId = GetAssociatedRequirementIdOfSurrogate(surrogateViewModel) ??
                                           GetAssociatedUseCaseIdOfSurrogate(surrogateViewModel) ??
                                           QueryAssociatedRequirementIdOfSurrogate(surrogateViewModel) ??
                                           QueryAssociatedUseCaseIdOfSurrogate(surrogateViewModel);

            if (associatedEntityId == null)
            {
                return null;
            }

            var contextViewModel = new EntityContextViewModel();
            // The new view model takes the surrogate's parent, so parent-based checks see the same
            // parent the surrogate had. No value is given for the second argument.
            contextViewModel.Init(associatedEntityId,
                                  null,
                                  surrogateViewModel.ParentViewModel);
            return contextViewModel;
        }

        /// <summary>
        /// A RequirementReference counts as a surrogate even when its RequirementId cannot be read.
        /// </summary>
        public static bool IsRequirementSurrogate(this ViewModel viewModel)
        {
            if (viewModel == null || viewModel.EntityId == null)
            {
                return false;
            }

            var associatedRequirementId = GetAssociatedRequirementIdOfSurrogate(viewModel);
            var isRequirementReference = viewModel.EntityId.EntityTypeId == RequirementReferenceFullName;
            return associatedRequirementId != null || isRequirementReference;
        }

        /// <summary>
        /// A reference or realize relationship gives its RequirementId, a contains relationship
        /// gives its TargetRequirementId, and a requirement node gives its semantic element. Any
        /// other type, or a failure while reading, gives null.
        /// </summary>
        public static EntityId GetAssociatedRequirementIdOfSurrogate(ViewModel surrogateViewModel)
        {
            try
            { 

                EntityId stereotypeRefId = null;
                switch (surrogateViewModel.EntityId.EntityTypeId)
                {
                    case RequirementReferenceFullName:
                    case ActivityRealizeReqRshipFullName:
                        // The bool result can be ignored because the out value is already null
                        // whenever the read fails.
                        surrogateViewModel.TryGetEntityId("RequirementId", out stereotypeRefId);
                        return stereotypeRefId;
                    case ContainsReqRshipFullName:
                        surrogateViewModel.TryGetEntityId("TargetRequirementId", out stereotypeRefId);
                        return stereotypeRefId;
                    case RequirementNodeFullName:
                        // For a node, the view model class name must equal the node entity type
                        // name before the semantic element is read.
                        surrogateViewModel.TryGetNodeSemanticElement(RequirementNodeFullName, out stereotypeRefId);
                        return stereotypeRefId;
                    default:
                        break;
                }

            }
            catch 
            {
                // Ignore and just return null;
            }

            return null;
        }

        /// <summary>
        /// Only a row view model for a RequirementReference is resolved, by asking the requirement
        /// drag-drop service's GetRequirementOfReference operation. A missing or failing operation
        /// ends in the catch and gives null.
        /// </summary>
        private static EntityId QueryAssociatedRequirementIdOfSurrogate(ViewModel surrogateViewModel)
        {
            try
            {
                if (surrogateViewModel is IRowViewModel &&
                    surrogateViewModel.EntityId.EntityTypeId == RequirementReferenceFullName)
                {
                    var requirementVM = ViewModelService.ExecuteOperation(RequirementDragDropServiceFullName,
                                                                              "GetRequirementOfReference",
                                                                              surrogateViewModel,
                                                                              (ViewModel)null,
                                                                              Enumerable.Empty<ViewModel>(),
                                                                              false,
                                                                              null);
                    // If the operation returns null, reading EntityId throws, and the catch below
                    // turns that into null.
                    return requirementVM.EntityId;
                }
            }
            catch
            {
                // Ignore and just return null;
            }
            return null;
        }

        /// <summary>
        /// This is the use case counterpart of QueryAssociatedRequirementIdOfSurrogate and uses
        /// GetUseCaseOfReference on the use case drag-drop service.
        /// </summary>
        private static EntityId QueryAssociatedUseCaseIdOfSurrogate(ViewModel surrogateViewModel)
        {
            try
            {
                if (surrogateViewModel is IRowViewModel &&
                    surrogateViewModel.EntityId.EntityTypeId == UseCaseReferenceFullName)
                {
                    var useCaseVM = ViewModelService.ExecuteOperation(UseCaseDragDropServiceFullName,
                                                                              "GetUseCaseOfReference",
                                                                              surrogateViewModel,
                                                                              (ViewModel)null,
                                                                              Enumerable.Empty<ViewModel>(),
                                                                              false,
                                                                              null);
                    return useCaseVM.EntityId;
                }
            }
            catch
            {
                // Ignore and just return null;
            }
            return null;
        }

        /// <summary>
        /// Unlike IsRequirementSurrogate, a UseCaseReference whose UseCaseId cannot be read is not
        /// counted, and the service query is not tried.
        /// </summary>
        public static bool IsUseCaseSurrogate(this ViewModel viewModel)
        {
            if (viewModel == null || viewModel.EntityId == null)
            {
                return false;
            }

            var associatedUseCaseId = GetAssociatedUseCaseIdOfSurrogate(viewModel);

            return associatedUseCaseId != null;
        }

        /// <summary>
        /// Only a UseCaseReference is recognised, and its id is read from the UseCaseId property.
        /// </summary>
        private static EntityId GetAssociatedUseCaseIdOfSurrogate(ViewModel surrogateViewModel)
        {
            try
            {
                switch (surrogateViewModel.EntityId.EntityTypeId)
                {
                    case UseCaseReferenceFullName:
                        surrogateViewModel.TryGetEntityId("UseCaseId", out var improvementStereotypeRefId);
                        return improvementStereotypeRefId;
                    default:
                        break;
                }
            }
            catch
            {
                // Ignore and just return null;
            }

            return null;
        }

        /// <summary>
        /// A requirement gives its own entity id, and a surrogate gives the id it points to.
        /// Anything else gives null.
        /// </summary>
        public static EntityId GetRequirementId(this ViewModel contextViewModel)
        {
            if (IsRequirement(contextViewModel))
            {
                return contextViewModel.EntityId;
            }                
            return GetAssociatedRequirementIdOfSurrogate(contextViewModel);
        }

        public static List<ViewModel> GetRequirements(IList<ViewModel> inputViewModels)
        {            
            // The returned list mixes requirements and their surrogates, in input order.
            return inputViewModels.Where(IsRequirementOrSurrogate).ToList();
        }

        public static IList<EntityId> GetRequirementIds(IList<ViewModel> requirements)
        {            
            // There is one entry per input, nulls included, so each position lines up with the
            // input list.
            return requirements.Select(r => GetRequirementId(r)).ToList();
        }

        public static bool IsRequirementOrSurrogate(ViewModel viewModel)
        {
            return IsRequirement(viewModel) || IsRequirementSurrogate(viewModel);
        }

        /// <summary>
        /// This compares the entity type id, so any view model class showing a Requirement entity
        /// matches.
        /// </summary>
        public static bool IsRequirement(ViewModel viewModel)
        {
            return viewModel.IsEntity(RequirementFullName);
        }
    }
}
