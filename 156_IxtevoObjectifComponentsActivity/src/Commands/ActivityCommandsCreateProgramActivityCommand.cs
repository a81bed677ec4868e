/*
 * Adds, below an ordinary activity, a local reference to a public activity or a milestone chosen
 * from a project in the same program. Execute first builds the selection dialog through
 * QueryDialog, which checks the context activity and asks the browser service for a tree narrowed
 * by five filters. After the user confirms, ProcessSelection checks the choice and asks the remote
 * activity service to create the reference. Once the dialog model exists, either Execute or
 * QueryDialog disposes it. IsVisible, QueryDialog and IsDevianceEntityMilestone share milestone
 * detection through IsMilestone, which reads the pipe-separated stereotype hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Dialogs;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandPositionAttribute(2800)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [IsSessionContextIndependent]
    public class ActivityCommandsCreateProgramActivityCommand : GenericExecuteWithDialogCmd<SelectProgramActivityFromProjectDialogModel>, IGenericConfigurableCommand
    {
        /// <summary>
        /// Shown only for ordinary activities that are not milestones. The four known view model
        /// types are tested in this order, and the first match decides. Any other context falls
        /// back to the cached stereotype of the context entity, and its ActivityKind is not
        /// checked.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            if(contextViewModel is PatternActivityViewModel patternActivity)
            {
                return patternActivity.ActivityKind == EntityEnums.ActivityKind.Activity && !IsMilestone(patternActivity.StereoTypeHierarchy);
            }
            else if (contextViewModel is ActivityRealizeActivityViewModel activityRealizePatternActivity)
            {
                return activityRealizePatternActivity.ActivityKind == EntityEnums.ActivityKind.Activity && !IsMilestone(activityRealizePatternActivity.StereoTypeHierarchy);
            }
            else if (contextViewModel is ActivityViewModel activity)
            {
                return activity.ActivityKind == EntityEnums.ActivityKind.Activity && !IsMilestone(activity.StereoTypeHierarchy);
            }
            else if(contextViewModel is ActivityTreeViewModel activityTreeViewModel)
            {
                return activityTreeViewModel.ActivityKind == EntityEnums.ActivityKind.Activity && !IsMilestone(activityTreeViewModel.StereoTypeHierarchy);
            }
            else
            {
                return !IsDevianceEntityMilestone();
            }
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectProgramActivityFromProject";
        
        /// <summary>
        /// Interactive path: a null dialog from QueryDialog ends the command silently. The finally
        /// block disposes the dialog whether the user confirms, cancels, or ProcessSelection
        /// throws. The reference is created only when ShowDialog returns true.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var vm = QueryDialog(contextViewModel);
            if (vm == null) return;
            try
            {
                if (ViewModelService.ViewService.ShowDialog(vm, contextView))
                {
                    var dialogModel = vm;
                    ProcessSelection(dialogModel, contextViewModel);
                }
            }
            finally
            {
                OnDisposeDialog(vm);
            }
        }

        /// <summary>
        /// Checks the context entity before any server query: a deleted entity, a kind other than
        /// Activity, or a milestone stereotype each raise an exception carrying a resource key. The
        /// browser operation then runs with empty input and refresh lists and the filters from
        /// GetFilters.
        /// </summary>
        public override SelectProgramActivityFromProjectDialogModel QueryDialog(ViewModel contextViewModel)
        {
            var contextActivity = ViewModelService.QueryViewModel<ActivityInfoViewModel>
                (DevianceContextEntityId);
            if (contextActivity == null)
            {
                throw new Exception("MultiUserException_EntityDeleted");
            }

            if (contextActivity.ActivityKind != EntityEnums.ActivityKind.Activity)
            {
                throw new Exception("ActivityCommands_Exception_ActivityCommandsCreateProgramActivityCommand");
            }

            if (IsMilestone(contextActivity.StereoTypeHierarchy))
            {
                throw new Exception("ActivityComponent_Exceptions_ActivityCannotBeCreatedBelowMilestone");
            }

            IEnumerable<ViewModel> inputViewModels = new List<ViewModel>();
            var filters = GetFilters();
            IEnumerable<ViewModel> viewModelsToRefresh = new List<ViewModel>();
            SelectProgramActivityFromProjectDialogModel vm = (SelectProgramActivityFromProjectDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, filters, viewModelsToRefresh);
            if (vm == null) return null;
            
            // If SetupDialog fails, the dialog is disposed here and the exception rethrown,
            // because the caller never receives the instance and could not dispose it.
            try
            {
                SetupDialog(contextViewModel, vm);
                return vm;
            }
            catch
            {
                OnDisposeDialog(vm);
                throw;
            }
        }

        /// <summary>
        /// Execute operation on server and update view for given view model.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, SelectProgramActivityFromProjectDialogModel dialogModel, bool executeAsync)
        {
            // Non-interactive path: the given dialog model goes straight to ProcessSelection, so
            // the same type, visibility and null-result checks apply as on the interactive path.
            var returnValue = ProcessSelection(dialogModel, contextViewModel);
            return returnValue;
        }

        protected override void SetupDialog(ViewModel contextViewModel, SelectProgramActivityFromProjectDialogModel dialogModel)
        {
            // Limits the selection to activity view models. ProcessSelection still rechecks the
            // type and throws if anything else is selected.
            dialogModel.AddValidViewModelType(typeof(CoreActivityViewModel));
        }        
        
        /// <summary>
        /// Service and operation that create the reference. They are kept apart from ModelServiceId
        /// and OperationId, which only drive the browser query in QueryDialog.
        /// </summary>
        private string ProcessSelectionServiceId = @"Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RemoteActivityService";
        private string ProcessSelectionOperationId = @"CreateLocalActivityReference";
        public ViewModel ProcessSelection(SelectProgramActivityFromProjectDialogModel dialogModel, ViewModel contextViewModel)
        {
            if (!(dialogModel.SelectedElement is CoreActivityViewModel))
            {
                throw new Exception(LocalizationService.Localize(@"SelectElementOrActivity_SelectedElementIsNotActivity"));
            }

            var selectedActivityViewModel = dialogModel.SelectedElement as CoreActivityViewModel;
            // A non-public element passes only if its hierarchy ends with "Milestone|Activity".
            // For example, a non-public element with hierarchy "Activity" is rejected. A
            // non-public "Activity|Milestone" is also rejected here, even though IsMilestone would
            // return true for it.
            if (!selectedActivityViewModel.IsPublic && !selectedActivityViewModel.StereoTypeHierarchy.EndsWith("Milestone|Activity"))
            {
                throw new Exception(LocalizationService.Localize(@"SelectElementOrActivity_SelectedElementIsNotPublic"));
            }

            // Sends the context entity id and the selected element to the remote service. A null
            // result is treated as an invalid selection and raises an exception.
            ViewModel vm = ViewModelService.ExecuteOperation(ProcessSelectionServiceId, ProcessSelectionOperationId,
                    contextViewModel, DevianceContextEntityId, dialogModel.SelectedElement, new List<ViewModel>(), false);
            if (vm == null)
            {
                throw new Exception(LocalizationService.Localize(@"SelectProgramActivityFromProject_Message_ActivityNotValid").ToString());
            }

            // Reached only after a successful server call: the context view model is marked clean
            // and the working flag is cleared.
            contextViewModel.IsDirty = false;
            IsWorking = false;

            return vm;
        }

        /// <summary>
        /// Define which list of viewmodels should be refreshed when this command has been successfully executed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, SelectProgramActivityFromProjectDialogModel inputViewModel)
        {
            List<ViewModel> viewModelToReturn = new List<ViewModel>() { contextViewModel };
            return viewModelToReturn;
        }


        /// <summary>
        /// All five filters are sent together with the browser query. They keep projects in the
        /// program, keep elements whose hierarchy holds a public element or a Milestone stereotype,
        /// and exclude template organizations, template projects and packages.
        /// </summary>
        private IEnumerable<Filter> GetFilters()
        {
            return new Filter[] {ProjectIsInProgramFilter,
                            AnyActivityInHierarchyIsPublicFilter,
                            OrganizationsWithoutTemplatesFilter,
                            ProjectsWithoutTemplatesFilter,
                            NoPackagesFilter};
        }

        private Filter ProjectIsInProgramFilter
        {
            get
            {
                var filter =  new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                    CollectionName = "*",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "ProjectIsInProgram"
                    }
                };

                return filter;
            }
        }

        private Filter AnyActivityInHierarchyIsPublicFilter
        {
            get
            {
                // The two predicates are joined with OR, so an element passes if any element in
                // its hierarchy is public or has the Milestone stereotype. ProcessSelection still
                // checks the selected element itself, so passing this filter does not guarantee
                // acceptance.
                var combinedCondition = new CombinedCondition();
                combinedCondition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyIsPublic"
                });
                combinedCondition.AddSubCondition(new PredicateCondition()
                {
                    CombinationOperatorToPreviousCondition = Operator.OR,
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Milestone"
                });

                var filter = new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = combinedCondition
                };

                return filter;
            }
        }

        private Filter NoPackagesFilter
        {
            get
            {
                // Negate turns the IsOfType predicate into an exclusion of package elements.
                var filter = new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                        Negate = true
                    }
                };

                return filter;
            }
        }

        private Filter ProjectsWithoutTemplatesFilter
        {
            get
            {
                // Unlike the wildcard filters, this one applies only to the Projects collection.
                // The organization filter below applies only to ChildOrganizations.
                var filter = new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",                    
                    CollectionName = "Projects",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "IsTemplateProject",
                        Negate = true
                    }
                };

                return filter;
            }
        }

        private Filter OrganizationsWithoutTemplatesFilter
        {
            get
            {
                var filter = new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                    CollectionName = "ChildOrganizations",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "IsTemplateOrganization",
                        Negate = true
                    }
                };

                return filter;
            }
        }

        /// <summary>
        /// Matches whole segments only: "Milestone|Activity" splits into Milestone and Activity and
        /// returns true, while "Milestones|Activity" returns false. Null or empty returns false.
        /// </summary>
        private bool IsMilestone(string stereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return false;
            }

            var stereoTypes = stereoTypeHierarchy.Split('|');
            return stereoTypes.Contains("Milestone");
        }

        /// <summary>
        /// Looks up the context entity's stereotype in the cache by its id. A missing stereotype or
        /// a blank hierarchy counts as not a milestone.
        /// </summary>
        private bool IsDevianceEntityMilestone()
        {
            var stereoType = StereoTypeCacheHelper.GetCachedStereoTypeById(DevianceContextEntityId.StereoTypeId);
            var stereoTypeHierarchy = stereoType?.StereoTypeHierarchy;
            return !string.IsNullOrWhiteSpace(stereoTypeHierarchy) && IsMilestone(stereoTypeHierarchy);
        }

        /// <summary>
        /// After the base checks pass, requires a non-null context, create access on its entity id,
        /// and workspace permission to create an Activity or one of its sub-stereotypes. Failing
        /// any step disables the command.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            if (contextViewModel == null || !contextViewModel.EntityId.HasCreateAccessKind() || !ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"))
            {
                return false;
            }
            return true;
        }
    }
}
