/*
 * Extension methods on ActivityWithPortsViewModel for adding input or output activity ports
 * through a select-elements dialog. Two methods prepare the dialog: one gives its preloaded input,
 * the other its filters. AddActivityPorts consumes the dialog's selection. It drops invalid
 * selections and asks the activity dialog service once for default accepted states of the distinct
 * stereotypes. It then creates one port per selection with those states. Finally it saves the
 * first selection under a per-direction setting and updates and re-queries the activity. The same
 * setting name is read as the dialog's preload key and written after a selection, separately for
 * input and output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
    internal static class ActivityWithPortsViewModelService
    {
        /// <summary>
        /// This service and operation return default accepted port states for each requested
        /// stereotype.
        /// </summary>
        private static readonly string QueryAcceptedStatesModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";
        private static readonly string QueryAcceptedStatesOperationId = "QueryDefaultAcceptedStates";
        /// <summary>
        /// There is one setting key per direction, used both when building the dialog input and
        /// when saving the first selected element.
        /// </summary>
        private static readonly string AddInputActivityPortSettingName = "ActivityDialogAddInputActivityPortSetting";
        private static readonly string AddOutputActivityPortSettingName = "ActivityDialogAddOutputActivityPortSetting";

        internal static void AddActivityPorts(this ActivityWithPortsViewModel activityWithPortsModel, SelectElementsDialogModel dialogModel, bool isInput)
        {
            var stereoTypeIds = new List<EntityId>();
            // Selections that are not IElement, or that already have a port in the same direction,
            // are dropped. The list is materialised so both loops and FirstOrDefault see the same
            // elements.
            var selectedViewModels = dialogModel.SelectedElements.Where(vm => activityWithPortsModel.IsValidForActivityPort(vm, isInput)).ToList();

            // This collects distinct, non-null stereotype ids for a single service request; for
            // example, selections with stereotypes A, A and none yield just [A].
            foreach (var selectedViewModel in selectedViewModels)
            {
                var stereoTypeId = selectedViewModel.GetPropertyValue<EntityId>("StereoTypeId");
                if (stereoTypeId != null && !stereoTypeIds.Contains(stereoTypeId))
                {
                    stereoTypeIds.Add(stereoTypeId);
                }
            }

            // The default is empty so the port loop still works when no request is made or no
            // usable response comes back.
            IEnumerable<DefaultAcceptedStatesViewModel> defaultAcceptedStates = new List<DefaultAcceptedStatesViewModel>();
            // The service is called only when at least one selection has a stereotype.
            if (stereoTypeIds.Count > 0)
            {
                var request = new DefaultAcceptedStatesRequestViewModel();
                request.Init();
                request.IsInput = isInput;
                request.StereotypeIds = stereoTypeIds;
                // An activity without its own EntityId falls back to its OwnerEntityId as the
                // operation's owner.
                var ownerId = activityWithPortsModel.EntityId ?? activityWithPortsModel.OwnerEntityId;
                var response = ViewModelService.ExecuteOperation(QueryAcceptedStatesModelServiceId, QueryAcceptedStatesOperationId, activityWithPortsModel,
                        ownerId, new DefaultAcceptedStatesRequestViewModel[] { request }, new Filter[] { }, new ViewModel[] { }, false, null) as DefaultAcceptedStatesResponseViewModel;

                // The as-cast yields null for any other response type, in which case no default
                // states are applied.
                if (response != null)
                {
                    defaultAcceptedStates = response.DefaultAcceptedStates.ToList();
                }
            }

            foreach (var selectedViewModel in selectedViewModels)
            {
                // Properties are read by name through reflection because the selections are plain
                // ViewModels; a missing property or a value of the wrong type leaves the port
                // field null.
                var activityPortViewModel = activityWithPortsModel.CreateItemInActivityPorts(true);
                var elementId = selectedViewModel.EntityId;
                var elementName = selectedViewModel.GetPropertyValue<string>("Name");
                var stereoTypeId = selectedViewModel.GetPropertyValue<EntityId>("StereoTypeId");
                var stereoTypeName = selectedViewModel.GetPropertyValue<string>("StereoTypeName");
                activityPortViewModel.ElementId = elementId;
                activityPortViewModel.ElementName = elementName;
                activityPortViewModel.StereoTypeId = stereoTypeId;
                activityPortViewModel.StereoTypeName = stereoTypeName;
                activityPortViewModel.IsInput = isInput;

                // Stereotype ids are matched ignoring version, and the first matching default
                // wins.
                var defaultAcceptedState = defaultAcceptedStates.FirstOrDefault(vm => vm.StereotypeId.EqualsIgnoreVersion(stereoTypeId));
                if (defaultAcceptedState != null)
                {
                    // Each default accepted state is copied into a new state item on the port.
                    foreach (var acceptedActivityPortState in defaultAcceptedState.AcceptedStates)
                    {
                        var activityPortStateViewModel = activityPortViewModel.CreateItemInAcceptedActivityPortStates(true);
                        activityPortStateViewModel.StateElementName = acceptedActivityPortState.StateElementName;
                        activityPortStateViewModel.StateElementId = acceptedActivityPortState.StateElementId;
                        activityPortStateViewModel.Icon = acceptedActivityPortState.Icon;
                    }
                }
            }

            // Only the first remaining selection is saved, and only when it has a parent view
            // model.
            var firstSelectedViewModel = selectedViewModels.FirstOrDefault();
            if (firstSelectedViewModel != null && firstSelectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(firstSelectedViewModel, isInput ? AddInputActivityPortSettingName : AddOutputActivityPortSettingName);
            }

            var activityWithPortsModels = new List<ActivityWithPortsViewModel> { activityWithPortsModel };
            // The activity is passed as both the set to update and the set to query, then
            // refreshed.
            ViewModelService.UpdateAndQueryViewModels(activityWithPortsModels, activityWithPortsModels);
            ViewModelService.RefreshViewModel(activityWithPortsModel, 1);
        }

        /// <summary>
        /// An element is valid when its entity supertype id is IElement and the activity has no
        /// port with the same direction for that element, with ids compared ignoring version. For
        /// example, an element that is already an input port can still be added as an output.
        /// </summary>
        private static bool IsValidForActivityPort(this ActivityWithPortsViewModel activityWithPortsModel, ViewModel viewModel, bool isInput)
        {
            if (viewModel.EntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                return false;
            }

            bool activityPortAlreadyExists = activityWithPortsModel.ActivityPorts.Any(ap => ap.IsInput == isInput && ap.ElementId.EqualsIgnoreVersion(viewModel.EntityId));
            return !activityPortAlreadyExists;
        }

        /// <summary>
        /// This returns null when the property does not exist or its value is not a TValueType; the
        /// class constraint is what allows the null result.
        /// </summary>
        private static TValueType GetPropertyValue<TValueType>(this ViewModel contextViewModel, string propertyName) where TValueType : class
        {
            var propertyInfo = contextViewModel.GetPropertyInfo(propertyName);
            if (propertyInfo == null)
            {
                return null;
            }

            return propertyInfo.GetValue(contextViewModel) as TValueType;
        }

        private static PropertyInfo GetPropertyInfo(this ViewModel contextViewModel, String propertyName)
        {
            // Type.GetProperty searches public properties of the runtime type and throws
            // AmbiguousMatchException when more than one property has this name.
            return contextViewModel.GetType().GetProperty(propertyName);
        }

        internal static ViewModel GetInputViewModelOfSelectionDialogForAddingOfActivityPorts(this ActivityWithPortsViewModel activityWithPortsModel, bool isInput)
        {
            // The dialog input preloads the activity's owner entity and its children, and reads
            // the per-direction setting key.
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew();
            inputViewModel.PreLoadedEntityId = activityWithPortsModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = isInput ? AddInputActivityPortSettingName : AddOutputActivityPortSettingName;
            inputViewModel.LoadPreloadedEntityChildren = true;
            return inputViewModel;
        }

        internal static IEnumerable<Filter> GetSelectionDialogFiltersForAddingOfActivityPorts(this ActivityWithPortsViewModel activityWithPortsModel)
        {
            // Both filters cover IElement entities in every collection; they differ only in the
            // condition attached below.
            var filterForDestinationPackage = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // The first condition pairs an IElement type test with negated tests for
            // IDependsRelationship and Activity, so dependency relationships and activities are
            // excluded.
            var firstCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            firstCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"
            });
            firstCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship",
                Negate = true
            });
            firstCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                Negate = true
            });

            var filterForDestinationActivity = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // The second condition has three terms: the element is in the pattern hierarchy of the
            // activity's owner, or no element in its hierarchy is a Pattern, or it is an IPackage.
            var secondCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            secondCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = activityWithPortsModel.OwnerEntityId.Id,
                Negate = false
            });
            secondCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyIsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Negate = true
            });
            secondCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CombinationOperatorToPreviousCondition = Operator.OR,
                Negate = false
            });

            filterForDestinationPackage.Condition = firstCondition;
            filterForDestinationActivity.Condition = secondCondition;

            // The package filter is returned first and the activity filter second.
            return new Filter[] { filterForDestinationPackage, filterForDestinationActivity };
        }
    }
}
