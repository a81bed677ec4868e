/*
 * Lets requirements accept dragged file products, use cases, goals, test cases, personas and
 * stakeholders, and links each one to the requirement through a named operation on a model
 * service. CanHandleDrop and the confirm caption and question methods split the dragged view
 * models by entity type. For each kind they ask the matching CanHandle check whether every item
 * can form its relationship with the requirement. DropOn then runs one handler per kind in a fixed
 * order. A target may be the requirement itself, a requirement node (unwrapped to its
 * requirement), a surrogate resolved through SurrogateElementDropService, or a requirement dialog,
 * where file products become attachment rows on the dialog instead of going through a service. The
 * handlers share remainingDragViewModels by ref, so items they consume can be taken off the list
 * the caller gets back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    /// <summary>
    /// Works on plain ViewModel targets and drags; requirement-specific target types are found by
    /// runtime type checks inside the methods.
    /// </summary>
    public class RequirementDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Service for the file product, use case and goal operations; test cases, personas and
        /// stakeholders go to the test case, use case and goal services declared below.
        /// </summary>
        private const string RequirementModelServiceId
            = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";

        private const string DropFileProductsOnRequirementOperationName = "DropFileProductsOnRequirement";

        private const string DropUseCasesOnRequirementOperationName = "DropUseCasesOnRequirement";
        
        private const string DropGoalsOnRequirementOperationName = "DropGoalsOnRequirement";
        
        private const string TestCaseModelServiceId =
            "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDragDropService";

        /// <summary>
        /// Run on TestCaseModelServiceId, both for the normal drop and for the second call made
        /// when the target is a requirement reference.
        /// </summary>
        private const string DropTestCasesOnRequirementOperationName = "DropTestCasesOnRequirement";
        
        private const string UseCaseModelServiceId =
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";

        /// <summary>
        /// Run on UseCaseModelServiceId, not on the requirement service.
        /// </summary>
        private const string DropPersonasOnRequirementOperationName = "DropPersonasOnRequirement";
        
        private const string GoalModelServiceId =
            "Ixtevo.Objectif.Components.GoalComponent.GoalServices.GoalDragDropService";

        /// <summary>
        /// Run on GoalModelServiceId, not on the requirement service.
        /// </summary>
        private const string DropStakeholdersOnRequirementOperationName = "DropStakeholdersOnRequirement";
        
        /// <summary>
        /// Entity type names passed to GetViewModelsWithEntityType to pull each handled kind out of
        /// the drag list.
        /// </summary>
        private static readonly string FileProductEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
        private static readonly string GoalEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
        private static readonly string PersonaEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";
        private static readonly string StakeholderEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        private static readonly string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private static readonly string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        /// <summary>
        /// Used for context lookups in TryGetRequirementId; IsRequirementOrReqRshipViewModel
        /// compares against the same text written as a literal.
        /// </summary>
        private static readonly string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        /// <summary>
        /// Type full names act as view names when searching a target's context for an enclosing
        /// requirement dialog or requirement node.
        /// </summary>
        private static readonly string RequirementDialogViewName = typeof (RequirementDialogModel).FullName;
        private static readonly string RequirementNodeViewName = typeof (RequirementNodeViewModel).FullName;


        public override int Priority => int.MaxValue - 1;

        /// <summary>
        /// Accepts only drops directly on a requirement or surrogate that is not inside a read-only
        /// dialog. After that, every kind present in the drag must pass its CanHandle check, and a
        /// kind absent from the drag counts as handled. For example, two goals that both allow
        /// GoalDerivedReqRshp give true even though the other five lists are empty.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel,
                                           List<ViewModel> remainingDragViewModels,
                                           DragDropLocation dragDropPosition,
                                           DragDropType dropType)
        {
            // accept drag & drop on requirement or on its surrogate
            if (dragDropPosition != DragDropLocation.On
                || !IsRequirementOrReqRshipViewModel(targetViewModel))
            {
                return false;
            }

            // isDialog is filled as well, but only the read-only flag decides anything here.
            bool isDialog, isReadOnlyDialog;
            var targetEntityId = GetRequirementId(targetViewModel, out isDialog, out isReadOnlyDialog);
            // A read-only requirement dialog refuses every drop before any relationship check
            // runs.
            if (isReadOnlyDialog)
            {
                return false;
            }

            //file products (rspec FileBaseDescription)
            var fileProductViewModels = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            // The Count == 0 guard is needed on each kind because the CanHandle checks return
            // false for an empty list, which would otherwise veto every drag that lacks that kind.
            var handleFileProducts = fileProductViewModels.Count == 0 || CanHandleFileProducts(fileProductViewModels, targetEntityId);
            
            //use cases
            var useCaseViewModels = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            var handleUseCases = useCaseViewModels.Count == 0 || CanHandleUseCases(useCaseViewModels, targetEntityId);
            
            // handle goals
            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            var handleGoals = goalViewModels.Count == 0 || CanHandleGoals(goalViewModels, targetEntityId);
            
            // handle test cases
            var dropViewModels = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            var handleTestCases = dropViewModels.Count == 0 || CanHandleTestCases(dropViewModels, targetEntityId);
            
            // handle personas
            var personaViewModels = GetViewModelsWithEntityType(remainingDragViewModels, PersonaEntityName);
            var handlePersonas = personaViewModels.Count == 0 || CanHandlePersonas(personaViewModels, targetEntityId);
            
            // handle stakeholders
            var stakeholdersViewModels = GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityName);
            var handleStakeholders = stakeholdersViewModels.Count == 0 || CanHandleStakeholders(stakeholdersViewModels, targetEntityId);

            // One kind that cannot link vetoes the whole drop: a persona that cannot form
            // NeedsRship rejects a drag of that persona plus three linkable use cases.
            return handleFileProducts && handleUseCases && handleGoals && handleTestCases && handlePersonas && handleStakeholders;
        }
        
        /// <summary>
        /// A target inside a requirement dialog yields the dialog's entity id and sets both flags.
        /// Any other target is mapped to its requirement id by the surrogate service.
        /// </summary>
        private RiaFramework.RiaViewData.EntityId GetRequirementId(ViewModel targetViewModel,
                                                                    out bool isDialog, out bool isReadOnlyDialog)
        {
            isDialog = false;
            isReadOnlyDialog = false;
            
            // if the target is a dialog...
            if (targetViewModel.TryGetContextViewModelEntityId(RequirementDialogViewName, out var targetEntityId))
            {
                isDialog = true;
                isReadOnlyDialog = targetViewModel.IsReadOnlyRequirementDialogModel();
                return targetEntityId;
            }

            return SurrogateElementDropService.GetRequirementId(targetViewModel);
        }
        
        /// <summary>
        /// Tries these sources in order and stops at the first hit: the requirement entity in the
        /// context, the semantic element of an enclosing requirement node, an enclosing requirement
        /// dialog, an entity id named RequirementId, and finally the element a surrogate stands
        /// for. Only the dialog branch sets the flags.
        /// </summary>
        private bool TryGetRequirementId(ViewModel targetViewModel, out RiaFramework.RiaViewData.EntityId targetEntityId,
                                         out bool isDialog, out bool isReadOnlyDialog)
        {
            targetEntityId = null;
            isDialog = false;
            isReadOnlyDialog = false;
            if (targetViewModel.TryGetContextEntityId(RequirementEntityName, out targetEntityId)
                || targetViewModel.TryGetNodeSemanticElement(RequirementNodeViewName, out targetEntityId))
            {
                return true;
            }

            if (targetViewModel.TryGetContextViewModelEntityId(RequirementDialogViewName, out targetEntityId))
            {
                isDialog = true;
                isReadOnlyDialog = targetViewModel.IsReadOnlyRequirementDialogModel();
                return true;
            }

            if (targetViewModel.TryGetEntityId("RequirementId", out targetEntityId))
            {
                return true;
            }

            // Last resort: the element associated with a surrogate supplies the id; the method
            // reports success only if some id was found.
            var requirementOfSurrogate = SurrogateElementDropService.GetAssociatedElementOfSurrogate(targetViewModel);
            if (requirementOfSurrogate != null)
            {
                targetEntityId = requirementOfSurrogate.EntityId;
            }

            return targetEntityId != null;
        }
        
        /// <summary>
        /// On a null target it posts a localized message and stops. Otherwise it unwraps a
        /// requirement node, resolves the requirement id once, and hands the same target, id and
        /// drag list to each handler in turn.
        /// </summary>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (targetViewModel == null)
            {
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("_MESSAGE_|Elements_To_Requirement_NoTarget"));
                return;
            }

            // Replaces a node with its requirement, so the id lookup and every handler see the
            // requirement view model instead of the tree node.
            if (targetViewModel is RequirementNodeViewModel requirementNodeViewModel)
            {
                targetViewModel = requirementNodeViewModel.Requirement;
            }
            // The id comes straight from the surrogate service and is shared by all six handlers.
            var targetEntityId = SurrogateElementDropService.GetRequirementId(targetViewModel);
           
            // handle file products
            HandleFileProducts(targetViewModel, targetEntityId, ref remainingDragViewModels);
            
            // handle test cases
            HandleTestCases(targetViewModel, targetEntityId, ref remainingDragViewModels);

            // handle use cases
            HandleUseCases(targetViewModel, targetEntityId, ref remainingDragViewModels);
            
            // handle goals
            HandleGoals(targetViewModel, targetEntityId, ref remainingDragViewModels);

            // handle personas
            HandlePersonas(targetViewModel, targetEntityId, ref remainingDragViewModels);
            
            // handle stakeholders
            HandleStakeholders(targetViewModel, targetEntityId, ref remainingDragViewModels);
        }

        /// <summary>
        /// A requirement dialog target gets new attachment rows in memory. Any other target goes
        /// through the requirement service's DropFileProductsOnRequirement operation, followed by a
        /// success message.
        /// </summary>
        private void HandleFileProducts(ViewModel targetViewModel, RiaFramework.RiaViewData.EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var fileProductViewModels = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (CanHandleFileProducts(fileProductViewModels, targetEntityId))
            {
                // The dialog branch edits the dialog model directly and posts no success message.
                if (targetViewModel is RequirementDialogModel requirementDialogModel)
                {
                    // Readonly dialogs have already handled the drop.
                    if (requirementDialogModel.IsReadOnly)
                    {
                        // Returns without removing the file products from remainingDragViewModels,
                        // so they stay in the list the caller gets back.
                        return;
                    }
                    // VM relationship editing for dialogs.
                    foreach (var fileProductViewModel in fileProductViewModels)
                    {
                        // Skips a file product the dialog already has an attachment for, comparing
                        // the server file product id with EqualsIgnoreVersion.
                        if (requirementDialogModel.ChildRequirementAttachRships.Any(attachRship
                            => attachRship.ServerFileProductId.EqualsIgnoreVersion(fileProductViewModel.EntityId)))
                        {
                            continue;
                        }
                        
                        // The new row is linked both ways: the server file product id on one side
                        // and the dialog's requirement id on the other.
                        var newAttachRship = requirementDialogModel.CreateItemInChildRequirementAttachRships(true);
                        newAttachRship.ServerFileProductId = fileProductViewModel.EntityId;
                        newAttachRship.ClientRequirementId = requirementDialogModel.EntityId;
                        
                        // avoid dependency to FC -> use dynamic cast.
                        newAttachRship.SetFileProductName((string)fileProductViewModel.GetType()
                                                                                      .GetProperty("Name")
                                                                                      .GetValue(fileProductViewModel, null));
                        newAttachRship.SetFileProductStereoTypeName((string)fileProductViewModel.GetType()
                                                                                                 .GetProperty("StereoTypeName")
                                                                                                 .GetValue(fileProductViewModel, null));
                    }
                    // Removes exactly the file product view models from the shared list, marking
                    // them consumed on the dialog path.
                    remainingDragViewModels.RemoveAll(fileProductViewModels.Contains);
                    return;
                }
                
                ExecuteDropOnRequirementOrRequirementNode(targetViewModel, ref remainingDragViewModels, fileProductViewModels,
                                                          RequirementModelServiceId,
                                                          DropFileProductsOnRequirementOperationName, out var referencedElement);
                // The plural flag turns on from two items, so a single file product selects the
                // singular message keys.
                AddSuccessMessageToOutputProvider(referencedElement, fileProductViewModels.Count() > 1,
                                                  "FileProduct_To_Requirement_Added",
                                                  "FileProduct_To_Requirement_Added_WithRequirement",
                                                  "FileProducts_To_Requirement_Added",
                                                  "FileProducts_To_Requirement_Added_WithRequirement");
            }
        }
        
        /// <summary>
        /// Runs DropTestCasesOnRequirement on the test case service. For a
        /// RequirementReferenceViewModel target it runs the same operation again against the
        /// referenced SystemRequirementViewModel and reports that requirement's name.
        /// </summary>
        private void HandleTestCases(ViewModel targetViewModel, RiaFramework.RiaViewData.EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var dropViewModels = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            if (CanHandleTestCases(dropViewModels, targetEntityId))
            {
                ExecuteDropOnRequirementOrRequirementNode(targetViewModel, ref remainingDragViewModels, dropViewModels,
                                                               TestCaseModelServiceId,
                                                               DropTestCasesOnRequirementOperationName, out var referencedElement);
                
                // poor mans approach handle reverse Testcase -> Requirement drop
                if (targetViewModel is RequirementReferenceViewModel requirementReference)
                {
                    // Looks up the system requirement through the reference's RequirementId; the
                    // reference itself goes along as the extra view model list of the operation.
                    var requirementViewModel = ViewModelService.QueryViewModel<SystemRequirementViewModel>(requirementReference.RequirementId);
                    ViewModelService.ExecuteOperation(TestCaseModelServiceId, DropTestCasesOnRequirementOperationName, requirementViewModel,
                        dropViewModels, new List<ViewModel> {targetViewModel});
                    // On this path the dropped test cases are removed from the shared list
                    // explicitly.
                    remainingDragViewModels.RemoveAll(dropViewModels.Contains);
                    // The success message then names the system requirement instead of the name
                    // set by the first call.
                    referencedElement = requirementViewModel.Name;
                }
                AddSuccessMessageToOutputProvider(referencedElement, dropViewModels.Count() > 1,
                                                  "TestCase_To_Requirement_Added",
                                                  "TestCase_To_Requirement_Added_WithRequirement",
                                                  "TestCases_To_Requirement_Added",
                                                  "TestCases_To_Requirement_Added_WithRequirement");
            }
        }
        
        /// <summary>
        /// Use cases go to the requirement service with DropUseCasesOnRequirement, followed by a
        /// singular or plural success message.
        /// </summary>
        private void HandleUseCases(ViewModel targetViewModel, RiaFramework.RiaViewData.EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var useCaseViewModels = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            if (CanHandleUseCases(useCaseViewModels, targetEntityId))
            {
                ExecuteDropOnRequirementOrRequirementNode(targetViewModel,
                                                          ref remainingDragViewModels,
                                                          useCaseViewModels, RequirementModelServiceId,
                                                          DropUseCasesOnRequirementOperationName,
                                                          out var referencedElement);
                AddSuccessMessageToOutputProvider(referencedElement,
                                                  useCaseViewModels.Count > 1, "UseCase_To_Requirement_Added",
                                                  "UseCase_To_Requirement_Added_WithRequirement",
                                                  "UseCases_To_Requirement_Added",
                                                  "UseCases_To_Requirement_Added_WithRequirement");
            }
        }
        
        /// <summary>
        /// Goals follow the same pattern as use cases, on the requirement service with
        /// DropGoalsOnRequirement.
        /// </summary>
        private void HandleGoals(ViewModel targetViewModel, RiaFramework.RiaViewData.EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (CanHandleGoals(goalViewModels, targetEntityId))
            {
                ExecuteDropOnRequirementOrRequirementNode(targetViewModel,
                                                          ref remainingDragViewModels,
                                                          goalViewModels, RequirementModelServiceId,
                                                          DropGoalsOnRequirementOperationName,
                                                          out var referencedElement);
                AddSuccessMessageToOutputProvider(referencedElement,
                                                  goalViewModels.Count > 1, "Goal_To_Requirement_Added",
                                                  "Goal_To_Requirement_Added_WithRequirement",
                                                  "Goals_To_Requirement_Added",
                                                  "Goals_To_Requirement_Added_WithRequirement");
            }
        }
        
        /// <summary>
        /// Personas are sent to the use case service, not the requirement service; the success
        /// message follows the same singular or plural choice.
        /// </summary>
        private void HandlePersonas(ViewModel targetViewModel, RiaFramework.RiaViewData.EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var personaViewModels = GetViewModelsWithEntityType(remainingDragViewModels, PersonaEntityName);
            if (CanHandlePersonas(personaViewModels, targetEntityId))
            {
                ExecuteDropOnRequirementOrRequirementNode(targetViewModel, ref remainingDragViewModels, personaViewModels, UseCaseModelServiceId,
                                                          DropPersonasOnRequirementOperationName,
                                                          out var referencedElement);
                AddSuccessMessageToOutputProvider(referencedElement,
                                                  personaViewModels.Count > 1, "Persona_To_Requirement_Added",
                                                  "Persona_To_Requirement_Added_WithRequirement",
                                                  "Personas_To_Requirement_Added",
                                                  "Personas_To_Requirement_Added_WithRequirement");
            }
        }
        
        /// <summary>
        /// Stakeholders are sent to the goal service with DropStakeholdersOnRequirement.
        /// </summary>
        private void HandleStakeholders(ViewModel targetViewModel, RiaFramework.RiaViewData.EntityId targetEntityId, ref List<ViewModel> remainingDragViewModels)
        {
            var stakeholderViewModels = GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityName);
            if (CanHandleStakeholders(stakeholderViewModels, targetEntityId))
            {
                ExecuteDropOnRequirementOrRequirementNode(targetViewModel,
                                                          ref remainingDragViewModels,
                                                          stakeholderViewModels, GoalModelServiceId,
                                                          DropStakeholdersOnRequirementOperationName,
                                                          out var referencedElement);
                AddSuccessMessageToOutputProvider(referencedElement, stakeholderViewModels.Count > 1,
                                                  "Stakeholder_To_Requirement_Added",
                                                  "Stakeholder_To_Requirement_Added_WithRequirement",
                                                  "Stakeholders_To_Requirement_Added",
                                                  "Stakeholders_To_Requirement_Added_WithRequirement");
            }
        }

        /// <summary>
        /// Runs the drop operation with the requirement as its context: a requirement node passes
        /// its requirement, whose name the success message gives.
        /// </summary>
        private void ExecuteDropOnRequirementOrRequirementNode(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels,
                                                               string modelServiceId, string dropOperationName, out string targetViewModelName)
        {
            var requirementNode = targetViewModel as RequirementNodeViewModel;
            // If the node's Requirement is null, the node itself is passed on as the operation's
            // target.
            ExecuteDropOn(requirementNode?.Requirement ?? targetViewModel, ref remainingDragViewModels, inputViewModels, modelServiceId, dropOperationName, out targetViewModelName);
            if (requirementNode?.Requirement != null)
            {
                targetViewModelName = requirementNode.Requirement.RequirementName;
            }
        }

        /// <summary>
        /// A view model whose EntityId is null skips the type comparison, leaving only the
        /// surrogate check to decide.
        /// </summary>
        private static bool IsRequirementOrReqRshipViewModel(ViewModel viewModel)
        {
            var viewModelType = viewModel.EntityId?.EntityTypeId;
            return (viewModelType != null
                && viewModelType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                   || SurrogateElementDropService.IsRequirementSurrogate(viewModel);
        }
        
        /// <summary>
        /// Requirement node requirements report RequirementName; any other view model falls back to
        /// the TryGetName extension.
        /// </summary>
        private string TryGetName(ViewModel viewModel)
        {
            if (viewModel is RequirementNodeRequirementViewModel requirementNode)
            {
                return requirementNode.RequirementName;
            }
            return viewModel.TryGetName();
        }

        
        /// <summary>
        /// Turns confirmation off in two cases and otherwise defers to the base class. The first is
        /// a requirement target whose drag holds only requirements or surrogates. The second is a
        /// requirement dialog receiving file products, which DropOn attaches inside the dialog
        /// without a service call.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
                                              DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Unwraps a node first so the requirement checks below test the requirement rather
            // than the tree node.
            if (targetViewModel is RequirementNodeViewModel requirementNodeViewModel)
            {
                targetViewModel = requirementNodeViewModel.Requirement;
            }

            // All is true for an empty list, so a requirement target with nothing left to drop
            // also counts here and disables confirmation.
            var isDropOnRequirementElement = IsRequirementOrReqRshipViewModel(targetViewModel)
                                             && remainingDragViewModels.All(IsRequirementOrReqRshipViewModel);
            
            // A single file product is enough: two file products and one goal dropped on a dialog
            // still disable confirmation.
            var isDropOnSelfEditableDialog = targetViewModel is RequirementDialogModel 
                                             && GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName).Any();

            return !isDropOnRequirementElement && !isDropOnSelfEditableDialog
                                               && base.IsConfirmEnabled(targetViewModel, remainingDragViewModels,
                                                                        dragDropPosition, dropType);
        }

        /// <summary>
        /// Builds one localized caption for each kind that passes its check, in DropOn's handler
        /// order. For example, two goals and one persona give the plural goal caption, then " &amp;
        /// ", then the singular persona caption. If no kind passes, the base caption is returned.
        /// </summary>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            // Here the target is handed to the surrogate service as it is, without the node
            // unwrapping that DropOn does.
            var targetEntityId = SurrogateElementDropService.GetRequirementId(targetViewModel);

            var messages = new List<string>();
            
            var fileProductViewModels = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (CanHandleFileProducts(fileProductViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(fileProductViewModels, "FileProduct_To_Requirement_ConfirmCaption",
                                               "FileProducts_To_Requirement_ConfirmCaption"));
            }
            
            var dropViewModels = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            if (CanHandleTestCases(dropViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(dropViewModels, "TestCase_To_Requirement_ConfirmCaption",
                                               "TestCases_To_Requirement_ConfirmCaption"));
            }            
            
            var useCaseViewModels = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            if (CanHandleUseCases(useCaseViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(useCaseViewModels, "UseCase_To_Requirement_ConfirmCaption",
                                               "UseCases_To_Requirement_ConfirmCaption"));
            }

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (CanHandleGoals(goalViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(goalViewModels, "Goal_To_Requirement_ConfirmCaption",
                                               "Goals_To_Requirement_ConfirmCaption"));
            }

            var personaViewModels = GetViewModelsWithEntityType(remainingDragViewModels, PersonaEntityName);
            if (CanHandlePersonas(personaViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(personaViewModels, "Persona_To_Requirement_ConfirmCaption",
                                               "Personas_To_Requirement_ConfirmCaption"));
            }            
            
            var stakeholderViewModels = GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityName);
            if (CanHandleStakeholders(stakeholderViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(stakeholderViewModels, "Stakeholder_To_Requirement_ConfirmCaption",
                                               "Stakeholders_To_Requirement_ConfirmCaption"));
            }            
            
            return messages.Any() ? string.Join(" & ", messages) : base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }
        
        /// <summary>
        /// Picks kinds exactly as GetConfirmCaption does but with question keys, and separates them
        /// with a blank line so each kind's question forms its own paragraph.
        /// </summary>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            var targetEntityId = SurrogateElementDropService.GetRequirementId(targetViewModel);
            
            var messages = new List<string>();

            var fileProductViewModels = GetViewModelsWithEntityType(remainingDragViewModels, FileProductEntityName);
            if (CanHandleFileProducts(fileProductViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(fileProductViewModels, "FileProduct_To_Requirement_ConfirmQuestion",
                                               "FileProducts_To_Requirement_ConfirmQuestion"));
            }

            var dropViewModels = GetViewModelsWithEntityType(remainingDragViewModels, TestCaseEntityName);
            if (CanHandleTestCases(dropViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(dropViewModels, "TestCase_To_Requirement_ConfirmQuestion",
                                               "TestCases_To_Requirement_ConfirmQuestion"));
            }

            var useCaseViewModels = GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityName);
            if (CanHandleUseCases(useCaseViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(useCaseViewModels, "UseCase_To_Requirement_ConfirmQuestion",
                                               "UseCases_To_Requirement_ConfirmQuestion"));
            }

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (CanHandleGoals(goalViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(goalViewModels, "Goal_To_Requirement_ConfirmQuestion",
                                               "Goals_To_Requirement_ConfirmQuestion"));
            }

            var personaViewModels = GetViewModelsWithEntityType(remainingDragViewModels, PersonaEntityName);
            if (CanHandlePersonas(personaViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(personaViewModels, "Persona_To_Requirement_ConfirmQuestion",
                                               "Personas_To_Requirement_ConfirmQuestion"));
            }
            
            var stakeholderViewModels = GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityName);
            if (CanHandleStakeholders(stakeholderViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(stakeholderViewModels, "Stakeholder_To_Requirement_ConfirmQuestion",
                                               "Stakeholders_To_Requirement_ConfirmQuestion"));
            }

            return messages.Any() ? string.Join("\n\n", messages) : base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Count() walks the sequence; more than one item picks the plural key, otherwise the
        /// singular key. Callers reach this only with at least one item, because every CanHandle
        /// check rejects an empty list.
        /// </summary>
        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage,
                                         string multipleDragViewModelsMessage)
        {
            return draggedViewModels.Count() > 1 ? LocalizationService.Localize(multipleDragViewModelsMessage)
                       : LocalizationService.Localize(singleDragViewModelMessage);
        }
        
        /// <summary>
        /// Each CanHandle check is false for an empty list and otherwise needs every item to allow
        /// the named relationship. Use cases, file products and goals are checked with the
        /// requirement as the source and the dragged item as the target.
        /// </summary>
        private bool CanHandleUseCases(IList<ViewModel> useCaseViewModels, EntityId targetEntityId)
        {
            return useCaseViewModels.Count > 0 && useCaseViewModels.All(uc => targetEntityId.CanCreateRelationship(
                                uc.EntityId, "UseCaseDerivedReqRshp", true));
        }
        
        /// <summary>
        /// Requirement as source and file product as target of RequirementAttachRship; one file
        /// product that fails rejects them all.
        /// </summary>
        private bool CanHandleFileProducts(IList<ViewModel> fileProductViewModels, EntityId targetEntityId)
        {
            return fileProductViewModels.Count > 0 && fileProductViewModels.All(fp => targetEntityId.CanCreateRelationship(
                fp.EntityId, "RequirementAttachRship", true));
        }
        
        /// <summary>
        /// Requirement as source and goal as target of GoalDerivedReqRshp.
        /// </summary>
        private bool CanHandleGoals(IList<ViewModel> goalViewModels, EntityId targetEntityId)
        {
            return goalViewModels.Count > 0 && goalViewModels.All(vm => targetEntityId.CanCreateRelationship(
                vm.EntityId, "GoalDerivedReqRshp", true));
        }
        
        /// <summary>
        /// The direction flips here: the persona is the source and the requirement the target of
        /// NeedsRship. Stakeholders and test cases below are checked the same way.
        /// </summary>
        private bool CanHandlePersonas(IList<ViewModel> personaViewModels, EntityId targetEntityId)
        {
            return personaViewModels.Count > 0 && personaViewModels.All(vm => vm.EntityId.CanCreateRelationship(
                targetEntityId, "NeedsRship", true));
        }
        
        /// <summary>
        /// Stakeholder as source and requirement as target of StakeholderReqInterestRelationship.
        /// </summary>
        private bool CanHandleStakeholders(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(
                targetEntityId, "StakeholderReqInterestRelationship", true));
        }
        
        /// <summary>
        /// Test case as source and requirement as target of TestCaseVerifyReqRshp; the same check
        /// also guards the reverse drop onto a requirement reference.
        /// </summary>
        private bool CanHandleTestCases(IList<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(
                targetEntityId, "TestCaseVerifyReqRshp", true));
        }
    }
}
