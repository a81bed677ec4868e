namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Implements the standard delete command for the Block.
    /// 
    /// This class has been annotated with a set of attributes.
    /// Some are required for all commands, others are optional and can be omitted if not needed.
    /// 
    /// The following attributes are required:
    /// - [CommandPositionAttribute()] makes the command visible in the context menus and defines the position among other commands.
    /// - [GenericCommandForEntityType()] ties the command to the Block. It appears in the context menus of this entity type and its diagrams.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(1500)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    public class BlockCommandsDeleteCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericDeleteViewCmd
    {
        /// <summary>
        /// Delegates to the base so the delete runs in whatever mode the framework decides; kept as
        /// an override point for this entity type.
        /// </summary>
        protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return (base.CanExecute(contextViewModel));
        }

        protected override string GetConfirmCaption(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            string customCaption = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("BlockCommandsDeleteCommand_ConfirmCaption");
            if (customCaption.StartsWith("@"))
            {
                // In case no custom caption has been declared for this command.
                // In that case localize returns the text name, but prefixed with an "@".
                customCaption = "Delete Block";
            }

            return customCaption;
        }

        protected override string GetConfirmQuestion(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            string customQuestion = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("BlockCommandsDeleteCommand_ConfirmQuestion");
            if (customQuestion.StartsWith("@"))
            {
                // In case no custom question has been declared for this command.
                // In that case localize returns the text name, but prefixed with an "@".
                customQuestion = "Are you sure you want to delete the block?";
            }

            return customQuestion;
        }

        /// <summary>
        /// Replaces the framework's default delete: the Block is deleted only when no element still
        /// uses it, otherwise the user gets an error listing the usages and nothing is removed.
        /// </summary>
        public override void DeleteViewModel(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, bool executeAsync)
        {
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SimpleElementViewModel elementVm = new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SimpleElementViewModel();
            // The element is identified by DevianceContextEntityId rather than by the context view
            // model, so the command also works when invoked from a diagram whose context view
            // model is not the Block itself.
            elementVm.Init(DevianceContextEntityId);

            // A null result, meaning the service did not return an ElementUsageContextViewModel,
            // is treated like "no usages" and the delete goes ahead.
            ElementUsageContextViewModel elementReferences = GetElementUsages(elementVm);
            if (elementReferences != null && elementReferences.UsageEntries.Count > 0)
            {
                // Do not delete anything and rather inform the user of the references of this Block
                WriteBlockUsagesError(elementVm, elementReferences);
                return;
            }

            DeleteElement(elementVm);
        }

        /// <summary>
        /// Builds a fresh SimpleElementViewModel from DevianceContextEntityId instead of using the
        /// one passed in, so the passed view model is not what gets sent to the service.
        /// </summary>
        private void DeleteElement(Ixtevo.RiaFramework.RiaViewModel.ViewModel viewModel)
        {
            // Deletion always runs asynchronously, regardless of GetExecuteAsync, while the usage
            // query that decides whether to delete runs synchronously.
            bool executeAsync = true;

            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> viewModelsToBeRefreshed = new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SimpleElementViewModel simpleViewModel = new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SimpleElementViewModel();
            simpleViewModel.Init(DevianceContextEntityId);
            // No input view models are passed and the refresh list is empty, so no view is
            // refreshed by this call.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", simpleViewModel, System.Linq.Enumerable.Empty<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(), viewModelsToBeRefreshed, executeAsync, null);
        }

        /// <summary>
        /// Writes one error into the ErrorProvider naming the Block and all its usages, e.g. "Part
        /// 'wheel' of Block 'Car', Port 'p1'" joined with ", ".
        /// </summary>
        private void WriteBlockUsagesError(Ixtevo.RiaFramework.RiaViewModel.ViewModel blockViewModel, ElementUsageContextViewModel blockUsages)
        {
            System.Collections.Generic.List<string> rememberUsages = new System.Collections.Generic.List<string>();
            foreach (ElementUsageContextEntryViewModel elementUsageContextEntry in blockUsages.UsageEntries)
            {
                // Entries with an owner are written as "stereotype 'name' of ownerStereotype
                // 'ownerName'"; entries without an owner drop the "of ..." part.
                if (elementUsageContextEntry.ElementOwnerId != null)
                {
                    rememberUsages.Add(string.Format("{0} '{1}' of {2} '{3}'",
                        elementUsageContextEntry.ElementStereoTypeName,
                        elementUsageContextEntry.ElementName,
                        elementUsageContextEntry.ElementOwnerStereoTypeName,
                        elementUsageContextEntry.ElementOwnerName));
                }
                else
                {
                    rememberUsages.Add(string.Format("{0} '{1}'",
                        elementUsageContextEntry.ElementStereoTypeName,
                        elementUsageContextEntry.ElementName));
                }
            }

            System.Collections.Generic.List<string> argumentList = new System.Collections.Generic.List<string>();

            // The name is read by reflection because the parameter is typed as the base ViewModel;
            // without a "Name" property the first message argument is an empty string.
            System.Reflection.PropertyInfo? blockNameProperty = blockViewModel.GetType().GetProperty("Name");
            argumentList.Add(blockNameProperty != null ? (string)blockNameProperty.GetValue(blockViewModel, null) : string.Empty);
            argumentList.Add(string.Join(", ", rememberUsages));

            // Argument order matters: index 0 is the Block name, index 1 the joined usage list,
            // matching the placeholders of the localized message.
            string message = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("BlockComponent_Exceptions_CouldNotDeleteUsedBlock", argumentList);
            Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(new Ixtevo.RiaFramework.RiaViewModel.GeneralError(message, ""));
        }

        private ElementUsageContextViewModel? GetElementUsages(Ixtevo.RiaFramework.RiaViewModel.ViewModel element)
        {
            // Must run synchronously because the caller decides on the returned usages before
            // deleting.
            bool executeAsync = false;
            System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> viewModelsToBeRefreshed = System.Linq.Enumerable.Empty<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
            // The element is passed both as context and as input view model of the operation.
            var inputViewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                "GetElementUsages",
                element,
                element,
                viewModelsToBeRefreshed,
                executeAsync,
                null);
            return inputViewModel as ElementUsageContextViewModel;
        }

        /// <summary>
        /// Tries to get the element name for this command.
        /// It is usually connected with the context view model.
        /// In situations where there is no direct connection with the context view model,
        /// you need to implement this method for all affected commands.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="elementName"></param>
        /// <returns>true, if element name was found</returns>
        public override bool TryGetElementName(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, out string? elementName)
        {
            return global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Tells the framework to check references before deleting, in addition to the usage check
        /// done in DeleteViewModel.
        /// </summary>
        public override bool DeleteWithReferencesCheck { get { return true; } }

        public override bool TryGetElementNameAndReferences(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, out string? elementName, out System.Collections.Generic.IList<Ixtevo.RiaFramework.RiaViewModel.ElementReferenceInfo>? referenceNameWithStereoType)
        {
            return global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
