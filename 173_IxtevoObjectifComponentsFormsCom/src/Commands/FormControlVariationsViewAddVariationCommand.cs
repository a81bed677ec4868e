/*
 * Lets the user pick elements in a select-elements dialog and adds them as targets of a form's
 * variation relationship property. QueryDialog runs the browser service's select operation with
 * input from GetInputViewModels, filters from GetFilters and the refresh list. SetupDialog then
 * prepares the returned dialog, and if setup fails the dialog is disposed and the error rethrown.
 * ProcessSelection revives matching removed targets or creates new ones carrying the element's
 * name, stereotype data and variation point name. It then saves the first selected element under a
 * per-form setting key, the same key GetInputViewModels uses for preloading.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// A command that adds a relationship target, that is a variation.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class FormControlVariationsViewAddVariationCommand : SelectFromDialogAndProcessCmd<FormControlVariationsViewModel, SelectElementsDialogModel>
    {
        #region methods
        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(FormControlVariationsViewModel contextViewModel)
        {
            // Without a setting key, for example when the control is not inside a FormDialogModel,
            // no input view model is passed and nothing is preloaded.
            var settingKey = this.CreateSettingKey(contextViewModel);
            if (string.IsNullOrEmpty(settingKey))
            {
                return Enumerable.Empty<ViewModel>();
            }

            // The browser info names the setting key whose saved entity is preloaded and asks for
            // that entity's children as well.
            var browserInfo = new QueryBrowserInfoModel();
            browserInfo.InitNew(null);
            browserInfo.EntityToPreloadSettingKey = settingKey;
            browserInfo.LoadPreloadedEntityChildren = true;

            return new[] { browserInfo };
        }

        /// <summary>
        /// Joins the fixed prefix and the form entity id with an underscore, so an Id of X gives
        /// FormControlVariationsViewAddVariationSetting_X. A missing dialog returns null, and any
        /// exception while building the key, such as a null FormEntityId, also returns null.
        /// </summary>
        private string CreateSettingKey(FormControlVariationsViewModel contextViewModel)
        {
            try
            {
                var dialogModel = contextViewModel.TopMostViewModel as FormDialogModel;

                if (dialogModel == null)
                {
                    return null;
                }

                return string.Join("_", "FormControlVariationsViewAddVariationSetting", dialogModel.FormEntityId.Id);
            }
            catch (Exception)
            {
                // ignore if the key is not generated correctly just continue    
                return null;
            }
        }

        private void SaveSettings(FormControlVariationsViewModel contextViewModel, ViewModel selectedViewModel)
        {
            var settingKey = this.CreateSettingKey(contextViewModel);
            // Settings are saved only for a selection that has a parent view model and only when a
            // key could be built.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null && !string.IsNullOrEmpty(settingKey))
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.SelectElementSettingsService.SaveAsync(selectedViewModel, settingKey);
            }
        }

        /// <inheritdoc/>
        protected override IEnumerable<Filter> GetFilters(FormControlVariationsViewModel contextViewModel)
        {
            var rshipProperty = (QueryRelationshipPropertyViewModel)contextViewModel.PropertiesSource.Value;
            // excludedIds is the pipe-joined keys of the current non-removed targets. myIds is the
            // same list prefixed by "*?" and is used only by the two collection filters.
            var excludedIds = GetJoinedExistingEntityIds(rshipProperty);
            var myIds = string.Format("{0}?{1}", "*", excludedIds);

            // Both collection filters negate ElementChildrenContainsAllIdsIn over myIds, one for
            // the Packages collection of IPackage and one for the Variations collection of
            // VariationPoint.
            var packagesFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    CollectionName = "Packages",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = myIds,
                        Negate = true
                    },
                };

            var variationsFilter = new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint",
                    CollectionName = "Variations",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "ElementChildrenContainsAllIdsIn",
                        Param = myIds,
                        Negate = true
                    },
                };

            // The element condition negates ElementHasIdIn over the existing target keys. When the
            // property accepts one stereotype hierarchy, a second condition joined with AND also
            // requires that hierarchical id somewhere in the element's hierarchy.
            var elementCondition = new CombinedCondition();
            elementCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = excludedIds,
                    Negate = true
                });

            string stereotypeHierarchicalId = rshipProperty.GetUniqueAcceptedStereoTypeHierarchicalId();
            if (!string.IsNullOrEmpty(stereotypeHierarchicalId))
            {
                elementCondition.AddSubCondition(new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn",
                        Param = stereotypeHierarchicalId,
                        CombinationOperatorToPreviousCondition = Operator.AND
                    });
            }

            return new[]
                {
                    packagesFilter,
                    variationsFilter,
                    new Filter
                    {
                        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                        CollectionName = "*",
                        Condition = elementCondition
                    },
            };
        }

        /// <summary>
        /// Removed targets are left out, so their elements are not filtered away and can be picked
        /// again, after which ProcessSelection revives them. With no targets the result is an empty
        /// string.
        /// </summary>
        private static string GetJoinedExistingEntityIds(QueryRelationshipPropertyViewModel rshipProperty)
        {
            var existingIds = rshipProperty.Targets.Where(target => !target.IsRemoved).Select(target => target.Key).ToList();

            string joinedExistingIds = string.Join("|", existingIds);
            return joinedExistingIds;
        }

        /// <inheritdoc />
        protected override void SetupDialog(FormControlVariationsViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            QueryRelationshipPropertyViewModel rshipProperty = (QueryRelationshipPropertyViewModel)contextViewModel.PropertiesSource.Value;
            if (rshipProperty == null)
            {
                return;
            }

            if (dialogModel != null)
            {
                // When the property accepts one stereotype hierarchy, variation view models are
                // also registered as valid selections in the dialog.
                if (rshipProperty.GetUniqueAcceptedStereoTypeHierarchy() != null)
                {
                    dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.VariationViewModel");
                }

                // If the dialog came back with a preloaded entity, the browser is expanded with
                // that entity's children.
                if (dialogModel.PreloadedEntityId != null)
                {
                    BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
                }
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(FormControlVariationsViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            QueryRelationshipPropertyViewModel rshipProperty = (QueryRelationshipPropertyViewModel)contextViewModel.PropertiesSource.Value;
            var formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
            var newRelationshipTargets = new List<QueryRelationshipTargetViewModel>();
            var selectedElements = dialogModel.SelectedElements;

            // An empty or missing selection, or a control outside a FormDialogModel, adds nothing
            // and returns null.
            if (rshipProperty == null || formDialogModel == null || selectedElements == null || !selectedElements.Any())
            {
                return null;
            }

            foreach (ViewModel selectedElement in selectedElements)
            {
                // Targets are matched ignoring version, whether or not they are removed. A match
                // only has IsRemoved cleared, so reselecting an element never adds a second target
                // for it.
                QueryRelationshipTargetViewModel existingRelationshipTarget = rshipProperty.Targets.FirstOrDefault(target => target.TargetEntityId.EqualsIgnoreVersion(selectedElement.EntityId));

                // jump to existing IsRemoved=true item if one was found.
                if (existingRelationshipTarget != null && existingRelationshipTarget.TargetEntityId.EqualsIgnoreVersion(selectedElement.EntityId))
                {
                    existingRelationshipTarget.IsRemoved = false;

                    continue;
                }

                // CreateItemInTargets(true) supplies the new target. Its StereoTypeName,
                // StereoTypeHierarchy and Name are read by reflection, so the selected view
                // model's type must declare those properties, or GetProperty returns null and the
                // call throws.
                QueryRelationshipTargetViewModel relationshipTarget = rshipProperty.CreateItemInTargets(true);
                relationshipTarget.Key = selectedElement.EntityId.Id;
                relationshipTarget.TargetEntityId = selectedElement.EntityId;
                relationshipTarget.TypeName = selectedElement.GetType().FullName;
                relationshipTarget.StereoTypeName = (string)selectedElement.GetType().GetProperty("StereoTypeName").GetValue(selectedElement, null);
                relationshipTarget.StereoTypeHierarchy = (string)selectedElement.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedElement, null);

                // Try to fit into existing property. This event handling only applies for existing targets.
                if (selectedElement.ParentViewModel != null)
                {
                    // The parent view model's Name is used as the variation point name. If any
                    // existing target already has a "VariationPoint.Name" additional property with
                    // that value, that property is shared with the new target; otherwise a new
                    // read-only text property is created.
                    string variationPointName = (string)selectedElement.ParentViewModel.GetType().GetProperty("Name").GetValue(selectedElement.ParentViewModel, null);
                    QueryPropertyViewModel propertyToAssignValueTo = rshipProperty.Targets.SelectMany(target => target.AdditionalProperties).FirstOrDefault(property => property.Key == "VariationPoint.Name" && property.Value.Equals(variationPointName));

                    // use existing ones if existing
                    if (propertyToAssignValueTo != null)
                    {
                        relationshipTarget.AddAdditionalProperty(propertyToAssignValueTo);
                    }
                    else
                    {
                        var additionalPropertyForRship = relationshipTarget.CreateItemInAdditionalProperties(true);
                        additionalPropertyForRship.Key = "VariationPoint.Name";
                        additionalPropertyForRship.Value = variationPointName;
                        additionalPropertyForRship.IsReadOnly = true;
                        additionalPropertyForRship.PropertyTypeKind = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind.Text;
                    }
                }

                relationshipTarget.Name = (string)selectedElement.GetType().GetProperty("Name").GetValue(selectedElement, null);
                // IsCreated marks the target as new, and the remove command relies on it to take
                // the target out of the collection rather than only flag it.
                relationshipTarget.IsCreated = true;
                newRelationshipTargets.Add(relationshipTarget);
            }

            // Bindable properties are refreshed once after the loop, and the method returns null
            // whether or not anything was added.
            contextViewModel.FireBindablePropertiesChanged();

            // Only the first selected element is stored for preloading the next dialog.
            this.SaveSettings(contextViewModel, selectedElements.FirstOrDefault());

            return null;
        }

        /// <inheritdoc/>
        public override bool CanExecute(FormControlVariationsViewModel contextViewModel)
        {
            PropertySourceValueViewModel propertiesSource = contextViewModel.PropertiesSource;
            if (propertiesSource == null)
            {
                return false;
            }

            var rshipProperty = propertiesSource.Value as QueryRelationshipPropertyViewModel;
            if (rshipProperty == null)
            {
                return false;
            }

            // The command is offered only when the property source holds a relationship property
            // that is not read-only.
            return !rshipProperty.IsReadOnly;
        }

        /// <inheritdoc/>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <inheritdoc/>
        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        /// <inheritdoc />
        public override SelectElementsDialogModel QueryDialog(FormControlVariationsViewModel contextViewModel)
        {
            FormDialogModel formDialogModel = contextViewModel.GetThisOrParentViewModelOfType<FormDialogModel>();
            IEnumerable<ViewModel> inputViewModels = this.GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = this.GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = this.GetViewModelsToRefresh(contextViewModel);

            // The control must sit inside a FormDialogModel, because its ContextEntityId is passed
            // to the browser operation; without one, formDialogModel is null here.
            var dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, formDialogModel.ContextEntityId, inputViewModels, filters, viewModelsToRefresh);
            try
            {
                this.SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                // A dialog whose setup threw is disposed before the exception is rethrown, so
                // callers never receive a half-prepared dialog.
                this.OnDisposeDialog(dialogModel);
                throw;
            }
        }
        #endregion
    }
}
