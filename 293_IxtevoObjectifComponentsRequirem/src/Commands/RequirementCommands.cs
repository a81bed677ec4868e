/*
 * These commands act on requirements and related items. The add command asks the browser service
 * for a selection dialog and builds server-side filters so the requirement's existing SatisfiedBy
 * elements are left out. It then registers the accepted view-model types and turns each valid pick
 * into a new SatisfiedBy entry. The remove command drops the selected entry. The edit command
 * locks the requirement before opening its dialog in a floating pane. The diagram command opens a
 * dialog and, depending on the user's choice, a diagram window, using the _dialogModel field that
 * is filled while base.Execute runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaFilter.ConditionBase;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Command for choosing elements that are to be added to the 'SatisfiedBy' list of a requirement
    /// </summary>
    [CommandPosition(5500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddSatisfiesReqRshipCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is used twice: GetInputViewModel reads it to preload the browser, and
        /// SaveSettings writes it. The browser can therefore open near the element chosen in the
        /// previous selection.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddSatisfiesReqRshipSetting";

        /// <summary>
        /// View models are matched by the full name of their runtime type. SetupDialog registers
        /// each name as valid, and ProcessSelection drops any selected item whose type name is not
        /// in this list. The class entry is a literal string, so it matches only if the runtime
        /// type has exactly that full name.
        /// </summary>
        private static readonly IEnumerable<string> ValidViewModelTypes = new List<string>()
        {
            typeof(ArtifactTreeViewItemModel).FullName,
            typeof(BlockViewModel).FullName,
            typeof(BlockOperationViewModel).FullName,
            typeof(BlockInterfaceViewModel).FullName,
            typeof(BlockInterfaceOperationViewModel).FullName,
            typeof(UseCaseViewModel).FullName,
            typeof(BlockAggregationViewModel).FullName,
            "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel",
            typeof(DirectoryProductViewModel).FullName,
            typeof(FileProductViewModel).FullName,
            typeof(SystemPackageViewModel).FullName,
            typeof(ElementGroupViewModel).FullName
        };
        /// <summary>
        /// These names are joined with commas into one parameter. The parameter feeds the
        /// stereotype predicate of the Packages filter, for example
        /// "Artifact,Block,...,ElementGroup".
        /// </summary>
        private static readonly IEnumerable<string> ValidStereotypes = new List<string>()
        {
            // all allowd stereotypes and their subtypes
            "Artifact",
            "Block",
            "BlockOperation",
            "BlockInterface",
            "BlockInterfaceOperation",
            "Class",
            "BlockAggregation",
            "UseCase",
            "DirectoryProduct",
            "FileProduct",
            "Package",
            "ElementGroup"
        };

        /// <summary>
        /// GetFilters turns each name into one IsOfType predicate inside the filter for the "*"
        /// collection.
        /// </summary>
        private static readonly IEnumerable<string> ValidEntityTypes = new List<string>()
        {
            // all directly allowd entityTypes
            "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase"


        };

        /// <summary>
        /// Defines which service processes the command.
        /// </summary>
        protected override string ModelServiceId { get => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }

        /// <summary>
        /// Defines which operation of the service processes the command.
        /// </summary>
        protected override string OperationId { get => "QueryBrowserForSelectElements"; }

        /// <summary>
        /// Define what kind of model is requested from the service
        /// </summary>
        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            // The input asks the browser to preload the requirement's owner and its children. It
            // also passes the settings key that the service uses to find a stored element to
            // preload.
            var input = new QueryBrowserInfoModel();
            input.InitNew(null);
            input.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            input.EntityToPreloadSettingKey = SETTING_KEY;
            input.LoadPreloadedEntityChildren = true;
            return input;
        }

        /// <summary>
        /// Define the filters (these will be sent to the server as part of the InputModel ('QueryBrowserInfoModel') and used server side).
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // preload all entityIds as strings for simple comparison
            var satisfiedByEntityIds = contextViewModel.SatisfiedBy.Select(view => view.ElementId.Id);
            // The ids are joined with pipes for the predicates below. For example, SatisfiedBy
            // entries with ids "a" and "b" give "a|b".
            var joinedExistingSatisfiesReqRshipEntityIds = string.Join("|", satisfiedByEntityIds);

            // A package is kept when some element in its hierarchy has a listed stereotype AND the
            // negated children-contains predicate holds for the joined ids. The ids go into that
            // predicate with the prefix shown.
            var subEntityFilter = new CombinedCondition();
            subEntityFilter.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = string.Join(",", ValidStereotypes)
            });
            // excludes the already assigend satisfiedByRelationships
            subEntityFilter.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = $"*?{joinedExistingSatisfiesReqRshipEntityIds}",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            // The first filter is limited to the Packages collection in the IPackage context.
            // Filters are yielded lazily, so the id list is built when the caller starts
            // enumerating.
            yield return new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "Packages", Condition = subEntityFilter };

            // One negated ElementHasIdIn predicate is created once. The loop below then adds this
            // same instance to the condition on every pass.
            var directEntityFilter = new CombinedCondition();
            // excludes the already assigend satisfiedByRelationships
            var elementEntityFilter = new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = joinedExistingSatisfiesReqRshipEntityIds,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            };

            foreach (string typeName in ValidEntityTypes)
            {
                // combinedCondition refers to the same object as directEntityFilter. Both
                // AddSubCondition calls therefore add to one condition. Each pass appends an
                // IsOfType predicate joined by OR, then the id predicate joined by AND. With 13
                // type names, this adds 26 subconditions.
                var combinedCondition = directEntityFilter;
                combinedCondition.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = typeName,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                directEntityFilter.AddSubCondition(elementEntityFilter);
            }

            // The second filter applies to every collection ("*") in the IElement context.
            yield return new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = directEntityFilter };
        }

        /// <summary>
        /// To setup the dialogModel properly (the RequirementDialogModel - the contextViewModel and parent - is already there).
        /// Called by the base method when the dialogModel has been determined and before context elements are selected by the command.
        /// </summary>
        protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // The browser is expanded only when the returned dialog carries a preloaded entity id.
            // Otherwise no expansion is done.
            if (dialogModel.PreloadedEntityId != null)
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);

            // These are the same names that ProcessSelection later uses to filter the picks, so
            // what the dialog accepts matches what gets processed.
            foreach (string validType in ValidViewModelTypes)
                dialogModel.AddValidViewModelTypeFullName(validType);
        }

        /// <summary>
        /// Contains the actions to perform with the selection.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // A null or empty selection returns at once. No entry is created and no setting is
            // saved.
            if (dialogModel.SelectedElements == null || !dialogModel.SelectedElements.Any())
                return null;

            // Picks whose runtime type name is not listed are skipped without notice. ToList fixes
            // the result, so the loop and SaveSettings see the same items.
            var actualSelectedElements = dialogModel.SelectedElements
                .Where(vm => ValidViewModelTypes.Contains(vm.GetType().FullName)).ToList();
            foreach (ViewModel selectedElement in actualSelectedElements)
            {
                // Each kept pick creates a new SatisfiedBy entry on the requirement dialog model,
                // which is then filled in below.
                var view = contextViewModel.CreateItemInSatisfiedBy(true);

                // The owner and ElementId point to the picked element, while ServerElementId
                // points to the requirement that is being edited.
                view.SetOwnerEntityId(selectedElement.EntityId);
                view.ElementId = selectedElement.EntityId;
                view.ServerElementId = contextViewModel.EntityId;
                // Name, StereoTypeName and StereoTypeHierarchy are read by reflection on the
                // runtime type. A valid type needs public properties with these exact names. If
                // one is missing, GetProperty returns null and the GetValue call throws a
                // NullReferenceException. If a value is not a string, the cast throws.
                view.ElementName = (string)selectedElement.GetType().GetProperty("Name").GetValue(selectedElement, null);
                view.SetElementStereoTypeName((string)selectedElement.GetType().GetProperty("StereoTypeName").GetValue(selectedElement));
                view.ElementStereotypeHierarchy = (string)selectedElement.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedElement);
            }

            // Only the first kept pick is saved as the preload setting. If every pick was filtered
            // out, null is passed and nothing is saved.
            SaveSettings(actualSelectedElements.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // The save runs only when the element has a parent view model, and it is started
            // through SaveAsync.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
        }

        /// <summary>
        /// Queries the dialog model for selecting elements, sets context and also returns it.
        /// Can be used by commandExtensions to edit the model and show afterwards. 
        /// </summary>
        public override SelectElementsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return QueryDialog(contextViewModel, true);
        }
    }

    /// <summary>
    /// Command for removing an atom from the satisfied by list
    /// </summary>
    [CommandPosition(5600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveSatisfiesReqRshipCommand : ViewModelCommand<RequirementDialogModel>
    {
        /// <inheritdoc/>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // Nothing happens when no entry is selected. CanExecute also disables the command in
            // that case and when the context is null.
            if (contextViewModel.SelectedSatisfiedByView != null)
                contextViewModel.RemoveItemFromSatisfiedBy(contextViewModel.SelectedSatisfiedByView);
        }

        /// <inheritdoc/>
        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedSatisfiedByView != null;
        }
    }

    /// <summary>
    /// This command edits a Requirement. It runs the LockService "Lock" operation for
    /// DevianceContextEntityId, queries the requirement dialog, makes it editable and opens it in a
    /// floating pane.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementCommandsEditRequirementCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Whether the command is redirected is decided by DefaultCommandExtension, based on the
        /// deviance context entity and whether modifier keys are held.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override string RedirectionDescriptionLocalizationKey
        {
            get
            {
                return "RedirectionDescription_UpdateElementWithDefaultDialog";
            }
        }
        /// <summary>
        /// This service and operation make up the lock call that Init runs before the dialog is
        /// queried.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "Lock";
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A wait cursor is forced for the lock and the query. It is reset after the pane
            // opens, or after Init returns null.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            // A null result means the lock failed. In that case no pane is opened.
            RequirementDialogModel dialogModel = Init(contextViewModel, contextView);

            if (dialogModel != null)
            {
                WpfViewService.PaneService.OpenFloatingPane(dialogModel, false, null);
            }

            ViewModelService.CursorService.ResetOverrideCursor();
        }

        public RequirementDialogModel Init(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // The lock runs first. If it throws a MultiUserException, the dialog is never
                // queried.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId);

                var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(DevianceContextEntityId, 0);

                // The dialog is made editable because the lock was taken just before.
                dialogModel.IsReadOnly = false;

                return dialogModel;
            }
            catch (MultiUserException commandException)
            {
                // The lock failure is reported through ErrorProvider. Init then returns null,
                // which Execute treats as a cancel.
                ErrorProvider.Instance.AddError(new MultiUserError(commandException));
                // base editor could not be locked; we tried it. So actions is cancled
                return null;
            }



        }
    }

    /// <summary>
    /// Command for confirmation and deletion of a selected activity to requirement relationship
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")]
    public class ActivityRealizeReqRshipCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// GetExecuteAsync, CanExecute and Execute only forward to the base class. What sets this
        /// delete command apart is its localized confirmation text and its element-name lookup.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
           return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        /// <summary>
        /// Caption and question come from fixed localization keys, so every activity-realize
        /// relationship gets the same confirmation text.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ActivityRealizeReqRshipCommandsDeleteCommand_ConfirmCaption").ToString();
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ActivityRealizeReqRshipCommandsDeleteCommand_ConfirmQuestion").ToString();
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
            return;
        }

        /// <summary>
        /// The element name for the confirmation comes from the context view model together with
        /// DevianceContextEntityId.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }
    }

    /// <summary>
    /// This is the default command for a RequirementsDiagram and needs only read access. It shows
    /// the update dialog, and if the user set OpenDiagram, it also opens the diagram window in the
    /// document host.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<RequirementsDiagramDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Filled by UpdateDialogModel while base.Execute runs, so Execute can read the dialog
        /// choice afterwards. It is cleared at the start of each call.
        /// </summary>
        private RequirementsDiagramDialogModel _dialogModel;

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The field is cleared first. Otherwise, a run in which base.Execute never calls
            // UpdateDialogModel would act on the dialog from an earlier run.
            _dialogModel = null;
            base.Execute(contextViewModel, contextView);

            // The diagram opens only if a dialog was captured and its OpenDiagram flag is set.
            if (_dialogModel != null && _dialogModel.OpenDiagram)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(_dialogModel));
            }
        }

        public override void UpdateDialogModel(ViewModel contextViewModel, RequirementsDiagramDialogModel dialogModel, bool executeAsync)
        {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);

            // The dialog is stored after the base update has run, so Execute reads the updated
            // state.
            _dialogModel = dialogModel;
        }

        /// <summary>
        /// The window model is queried with the dialog model as its context. This is public and
        /// static, so it can be called without a command instance.
        /// </summary>
        public static RequirementsDiagramWindowModel GetDiagramModel(RequirementsDiagramDialogModel dialogModel)
        {
            return ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(dialogModel, 1);
        }

        protected override void SetupDialog(ViewModel contextViewModel, RequirementsDiagramDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Because this command needs only read access, users without write access still get
            // the dialog, but it is forced to read-only.
            if (!dialogModel.HasWriteAccessKind)
                dialogModel.IsReadOnly = true;
        }
    }

    /// <summary>
    /// Command for opening an organization performance chart instance.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationPerformanceChartInstanceCommandsShowCommand : 
        GenericProceedToNextViewCmd<OrganizationPerformanceChartViewModel>
    {
        /// <summary>
        /// A null view model opens nothing.
        /// </summary>
        protected override void ShowView(OrganizationPerformanceChartViewModel viewModelToShow)
        {
            if (viewModelToShow != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The cursor is reset in a finally block, so the wait cursor is also cleared when
            // base.Execute throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
