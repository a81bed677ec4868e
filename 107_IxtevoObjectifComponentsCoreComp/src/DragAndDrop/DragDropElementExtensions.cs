/*
 * Static helpers that drag-and-drop handlers use to decide whether a drop is allowed. Type checks
 * compare either a view model's runtime class name or its entity type id with fixed full-name
 * strings, so view models and entities from other components can be recognised without their
 * types. Access checks combine the view models' read and write flags with functional-scope
 * creation rights from ApplicationService.WorkspaceMenu. Those scope checks grant the right when
 * the menu is absent, when no project is active, or when the element belongs to a context other
 * than the active one. CanCreateRelationship joins session, access and scope checks for a
 * relationship between two entities, and TryGetEntityId reads ids from properties looked up by
 * name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    public static class DragDropElementExtensions
    {
        /// <summary>
        /// These view model names are compared with Type.FullName by IsViewModel, so if the named
        /// class is renamed or moved to another namespace, every check built on them quietly
        /// returns false.
        /// </summary>
        public const string PackageViewModelFullName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
        public const string ElementGroupViewModelFullName = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel";
        public const string ContainsReqRshipFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
        public const string DependsReqRshipFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship";
        public const string DerivedReqRshipFullName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship";

        /// <summary>
        /// This is the access kind the target needs for a drop into an element group.
        /// CheckElementGroupDropRight tests for it, and TreeViewDiagramDroppable reports it as the
        /// required target access.
        /// </summary>
        public static AccessKind ElementGroupDropRight { get; } = AccessKind.Write;

        /// <summary>
        /// A null id gives false. Otherwise the id itself is asked whether it holds
        /// ElementGroupDropRight, with false passed as the second argument of HasAccessKind.
        /// </summary>
        public static bool CheckElementGroupDropRight(this EntityId contextEntityId)
        {
            return contextEntityId != null && contextEntityId.HasAccessKind(ElementGroupDropRight, false);
        }

        /// <summary>
        /// A package target needs write access on both the dragged and the target view model. An
        /// element group target needs only read access on the dragged one and write access on the
        /// group. Any other target, or a null view model or entity id on either side, gives false.
        /// </summary>
        public static bool CanExecuteMoveOnPackageOrElementGroup(this ViewModel dragViewModel, ViewModel targetViewModel)
        {
            if (dragViewModel == null || dragViewModel.EntityId == null ||
                targetViewModel == null || targetViewModel.EntityId == null)
            {
                return false;
            }

            if (targetViewModel.IsViewModel(PackageViewModelFullName))
            {
                return dragViewModel.HasWriteAccessKind && targetViewModel.HasWriteAccessKind;
            }

            if (targetViewModel.IsViewModel(ElementGroupViewModelFullName))
            {
                return dragViewModel.HasReadAccessKind && targetViewModel.HasWriteAccessKind;
            }

            return false;
        }

        /// <summary>
        /// This is the element group branch of CanExecuteMoveOnPackageOrElementGroup on its own, so
        /// a package target gives false here.
        /// </summary>
        public static bool CanExecuteMoveOnElementGroup( this ViewModel dragViewModel, ViewModel targetViewModel)
        {
            if (dragViewModel == null || dragViewModel.EntityId == null ||
                targetViewModel == null || targetViewModel.EntityId == null)
            {
                return false;
            }

            return targetViewModel.IsViewModel(ElementGroupViewModelFullName) && (dragViewModel.HasReadAccessKind &&
                                                                                 targetViewModel.HasWriteAccessKind);
            
        }

        public static bool IsElementGroupTreeViewModel(this ViewModel viewModel)
        {
            return viewModel != null && viewModel.IsViewModel(ElementGroupViewModelFullName);
        }
       
        /// <summary>
        /// This returns true when the entity id of context's parent view model equals
        /// modelToCompare's entity id, with the version ignored. It returns false when context, its
        /// parent or the parent's id is null.
        /// </summary>
        public static bool HasSameParent(this ViewModel context, ViewModel modelToCompare)
        {
            if (context == null ||
                context.ParentViewModel == null || context.ParentViewModel.EntityId == null)
            {
                return false;
            }

            return context.ParentViewModel.EntityId.EqualsIgnoreVersion(modelToCompare.EntityId);
        }

        /// <summary>
        /// The match is exact on the runtime class's full name, so a subclass of the expected type
        /// does not match.
        /// </summary>
        public static bool IsViewModel(this ViewModel viewModel, string expectedViewModelType)
        {
            return viewModel != null && IsViewModel(viewModel.GetType(), expectedViewModelType);
        }

        public static bool IsViewModel(Type viewModelType, string expectedViewModelType)
        {
            return viewModelType != null && viewModelType.FullName == expectedViewModelType;
        }

        /// <summary>
        /// This checks the entity type id carried by the view model, not the view model class, so
        /// different view model classes showing the same kind of entity all match.
        /// </summary>
        public static bool IsEntity(this ViewModel targetViewModel, string fullTypeName)
        {
            return targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == fullTypeName;
        }

        public static bool IsElementGroupEntity(this ViewModel targetViewModel)
        {
            return targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup";
        }
        /// <summary>
        /// This succeeds only when the view model class matches fullTypeName and the view model has
        /// an entity id. In every other case the out value is null.
        /// </summary>
        public static bool TryGetContextViewModelEntityId(this ViewModel targetViewModel, string fullTypeName, out EntityId entityId)
        {
            entityId = targetViewModel.IsViewModel(fullTypeName) ? targetViewModel.EntityId : null;
            return entityId != null;
        }

        /// <summary>
        /// A diagram node shows its element through GraphNodeViewModel.SemanticElementId rather
        /// than through its own EntityId. A class-name match on a view model that is not a
        /// GraphNodeViewModel still gives false with a null id.
        /// </summary>
        public static bool TryGetNodeSemanticElement(this ViewModel targetViewModel, string expectedNodeType, out EntityId entityId)
        {
            entityId = null;
            if (targetViewModel == null || targetViewModel.GetType().FullName != expectedNodeType)
            {
                return false;
            }

            var graphViewModel = targetViewModel as GraphNodeViewModel;
            entityId = graphViewModel == null ? null : graphViewModel.SemanticElementId;
            return entityId != null;
        }

        /// <summary>
        /// Unlike TryGetContextViewModelEntityId, this compares the entity type id rather than the
        /// view model class.
        /// </summary>
        public static bool TryGetContextEntityId(this ViewModel targetViewModel, string fullTypeName, out EntityId entityId)
        {
            entityId = null;
            if (targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == fullTypeName)
            {
                entityId = targetViewModel.EntityId;
            }
            return entityId != null;
        }
        /// <summary>
        /// The named public property is read through reflection on the runtime type. A missing
        /// property, a null value or a value that is not an EntityId all give false with a null out
        /// value.
        /// </summary>
        public static bool TryGetEntityId(this ViewModel viewModel, string propertyName, out EntityId entityId)
        {
            entityId = null;
            if (viewModel == null || String.IsNullOrEmpty(propertyName))
            {
                return false;
            }
            PropertyInfo propertyInfo = viewModel.GetType().GetProperty(propertyName);
            if (propertyInfo != null)
            {
                entityId = propertyInfo.GetValue(viewModel, null) as EntityId;
            }

            return entityId != null;
        }

        /// <summary>
        /// Only a RequirementDialogModel whose IsReadOnly property reads true gives true. The boxed
        /// property value is cast straight to bool.
        /// </summary>
        public static bool IsReadOnlyRequirementDialogModel(this ViewModel viewModel)
        {
            Type viewModelType = viewModel.GetType();

            if (viewModelType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel")
            {
                PropertyInfo info = viewModelType.GetProperty("IsReadOnly");

                if (info != null)
                {
                    return (bool)info.GetValue(viewModel, null);
                }
            }

            return false;
        }

        /// <summary>
        /// This is the extension form for a bare type name and passes no stereotype id.
        /// </summary>
        public static bool HasFunctionalScopeRightToCreate(this string fullTypeName)
        {
            return HasFunctionalScopeRightToCreate(fullTypeName, null);
        }

        /// <summary>
        /// When there is no workspace menu or no active project, creation is allowed. Otherwise the
        /// menu decides for the given stereotype.
        /// </summary>
        public static bool HasFunctionalScopeRightToCreateStereoType(string stereoTypeName)
        {
            if (ApplicationService.WorkspaceMenu == null)
                return true;

            return !ApplicationService.WorkspaceMenu.HasActiveProject() ||
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType(stereoTypeName);
        }

        /// <summary>
        /// Restrictions apply only inside the active project's context. The long contextId is
        /// turned into a string and compared with the menu's context id: contextId 42 is checked
        /// against the stereotype only when the active id is "42". A missing active id, or any
        /// other id, allows creation.
        /// </summary>
        public static bool HasFunctionalScopeRightToCreateStereoTypeInContext(string stereoTypeName, long contextId)
        {
            if (ApplicationService.WorkspaceMenu == null)
                return true;

            var currentContextId = ApplicationService.WorkspaceMenu.GetActiveProjectContextId();

            if (currentContextId == null)
                return true;

            if (currentContextId != contextId.ToString())
                return true;

            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType(stereoTypeName);
        }

        /// <summary>
        /// The menu is asked about the type or one of its sub-stereotypes. A null stereotypeId is
        /// passed through unchanged by the single-argument overload.
        /// </summary>
        public static bool HasFunctionalScopeRightToCreate(string fullTypeName, string stereoTypeId)
        {
            if (ApplicationService.WorkspaceMenu == null)
                return true;

            return !ApplicationService.WorkspaceMenu.HasActiveProject() ||
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(fullTypeName, stereoTypeId);
        }

        /// <summary>
        /// This mirrors HasFunctionalScopeRightToCreateStereoTypeInContext, but checks a type and
        /// stereotype id instead of a stereotype name.
        /// </summary>
        public static bool HasFunctionalScopeRightToCreateInContext(string fullTypeName, string stereoTypeId, long contextId)
        {
            if (ApplicationService.WorkspaceMenu == null)
                return true;

            var currentContextId = ApplicationService.WorkspaceMenu.GetActiveProjectContextId();

            if (currentContextId == null)
                return true;

            if (currentContextId != contextId.ToString())
                return true;

            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(fullTypeName, stereoTypeId);
        }

        /// <summary>
        /// Each of the following wrappers fixes one entity or relationship type full name and
        /// checks it with HasFunctionalScopeRightToCreate, with no stereotype id.
        /// </summary>
        public static bool HasFunctionScopeRightToCreateGoalDerivedUseCaseRshp()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp");
        }

        public static bool HasFunctionScopeRightToCreateICommunicatesRelationship()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.EntityComponent.Entities.ICommunicatesRelationship");
        }

        public static bool HasFunctionScopeRightToCreateDirectoryProduct()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct");
        }

        public static bool HasFunctionScopeRightToCreateFileProduct()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct");
        }

        public static bool HasFunctionScopeRightToCreatePackage()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
        }

        public static bool HasFunctionScopeRightToCreateTestCaseVerifyReqRshp()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp");
        }

        public static bool HasFunctionScopeRightToCreateTestCaseVerifyUseCaseRshp()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp");
        }

        public static bool HasFunctionScopeRightToCreateTestCaseAttachRship()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship");
        }

        public static bool HasFunctionScopeRightToCreateUseCaseAttachRship()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseAttachRship");
        }

        public static bool HasFunctionScopeRightToCreateRequirementAttachRship()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship");
        }

        public static bool HasFunctionScopeRightToCreateActivityPort()
        {
            return HasFunctionalScopeRightToCreate("Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort");
        }

        /// <summary>
        /// The client needs write access plus the scope right for the stereotype in the client's
        /// own context. The server needs only read access. A null id on either side skips that
        /// side's checks, so two null ids give true.
        /// </summary>
        public static bool CanCreateRelationship(this EntityId clientEntityId, EntityId serverEntityId, string stereoTypeName, bool checkEntityInCurrentSession = true)
        {
            // The session check runs only when both ids are present and the caller has not turned
            // it off. If either entity is outside the current session context, the answer is
            // false.
            if (checkEntityInCurrentSession && clientEntityId != null && serverEntityId != null)
            {
                if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(clientEntityId) ||
                    !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(serverEntityId))
                {
                    return false;
                }
            }

            // Because && binds tighter than ||, a null client passes without the scope check.
            var hasWriteAccessKind = clientEntityId == null ||
                                     clientEntityId.HasWriteAccessKind() &&
                                     HasFunctionalScopeRightToCreateStereoTypeInContext(stereoTypeName, clientEntityId.ContextId);

            var hasReadAccessKind = serverEntityId == null || serverEntityId.HasReadAccessKind();

            return hasWriteAccessKind && hasReadAccessKind;
        }

        public static bool IsEntity(this EntityId entityId, string entityTypeName)
        {
            // The null-conditional operator gives null for a null id, so a null id matches only a
            // null entityTypeName.
            return entityId?.EntityTypeId == entityTypeName;
        }
    }
}
