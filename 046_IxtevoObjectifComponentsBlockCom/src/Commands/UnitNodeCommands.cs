/*
 * Diagram commands for the unit, quantity kind and block value type nodes, plus two selection
 * commands for the block value type dialog. Each node gets a popup delete-symbol command whose
 * confirmation question names the node's element. Each node also gets a re-route command that
 * forwards to ReRouteNodeLinksCommand. The two dialog commands build element filters and register
 * the view model type the dialog accepts. They preload the current choice, then write the user's
 * selection back into the dialog model's UnitPropertyView or QuantityKindPropertyView. Choosing a
 * unit while no quantity kind is set also copies that unit's quantity kind, found through
 * ViewModelService.QueryViewModel.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Delete-symbol command for a unit node; all three node delete commands share position 1000
    /// and the popup attribute.
    /// </summary>
    [CommandPosition(1000)]
	[PopupCommand()]
	public class UnitNodeViewDeleteSymbolCommand : DeleteViewCmd<UnitNodeViewModel>
	{
		protected override bool GetExecuteAsync(UnitNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(UnitNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

        protected override string GetConfirmCaption(UnitNodeViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("UnitNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Remove element";
            return result;
        }

        /// <summary>
        /// The question is a format string, and the unit name fills its {0} slot, for example "Are
        /// you sure you want to remove Meter?" for a unit named Meter.
        /// </summary>
        protected override string GetConfirmQuestion(UnitNodeViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("UnitNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@")) result = "Are you sure you want to remove {0}?";
            // string.Format throws FormatException if a localized text refers to an index above
            // {0}, and drops the name if it has no {0}.
            return string.Format(result, contextViewModel.Unit.Name);
        }

		public override void Execute(UnitNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}

    [CommandPosition(1000)]
    [PopupCommand()]
    public class QuantityKindNodeViewDeleteSymbolCommand : DeleteViewCmd<QuantityKindNodeViewModel>
    {
        protected override bool GetExecuteAsync(QuantityKindNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(QuantityKindNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(QuantityKindNodeViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("QuantityKindNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Remove element";
            return result;
        }

        /// <summary>
        /// Works like the unit variant, but the name comes from the node's QuantityKind.
        /// </summary>
        protected override string GetConfirmQuestion(QuantityKindNodeViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("QuantityKindNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@")) result = "Are you sure you want to remove {0}?";
            return string.Format(result, contextViewModel.QuantityKind.Name);
        }

        public override void Execute(QuantityKindNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    [CommandPosition(1000)]
    [PopupCommand()]
    public class BlockValueTypeNodeViewDeleteSymbolCommand : DeleteViewCmd<BlockValueTypeNodeViewModel>
    {
        public override bool CanExecute(BlockValueTypeNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(BlockValueTypeNodeViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("BlockValueTypeNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Remove element";
            return result;
        }

        protected override string GetConfirmQuestion(BlockValueTypeNodeViewModel contextViewModel, object contextView)
        {
            // The name placed into {0} is taken from the node's ValueType.
            string result = LocalizationService.Localize("BlockValueTypeNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@")) result = "Are you sure you want to remove {0}?";
            return string.Format(result, contextViewModel.ValueType.Name);
        }

        public override void Execute(BlockValueTypeNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(BlockValueTypeNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }

    /// <summary>
    /// The three re-route commands add nothing to ReRouteNodeLinksCommand; their overrides only
    /// call the base members.
    /// </summary>
    public class UnitNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<UnitNodeViewModel>
    {
        protected override bool GetExecuteAsync(UnitNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(UnitNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    public class QuantityKindNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<QuantityKindNodeViewModel>
    {
        protected override bool GetExecuteAsync(QuantityKindNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(QuantityKindNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    public class BlockValueTypeNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<BlockValueTypeNodeViewModel>
    {
        protected override bool GetExecuteAsync(BlockValueTypeNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(BlockValueTypeNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    /// <summary>
    /// Requires Create access and appears at position 400, before the quantity kind command at 500.
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Create)]
    [CommandPositionAttribute(400)]
    public class BlockValueTypeDialogSelectUnitCommand : SelectFromDialogAndProcessCmd<BlockValueTypeDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Returns two filters, and the element filter comes first. The element filter spans every
        /// collection ("*") of IElement and combines two IsOfType conditions with AND. The package
        /// filter limits the Packages collection with AnyElementInHierarchyHasStereotype and
        /// "Unit".
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(BlockValueTypeDialogModel contextViewModel)
        {
            Filter pkgFilter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "Packages" };
            pkgFilter.Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Unit" };
            Filter filter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            CombinedCondition cc = new CombinedCondition();
            cc.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            // CombinationOperatorToPreviousCondition joins this sub-condition to the one added
            // just before it, so the order of the AddSubCondition calls matters.
            cc.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit", CombinationOperatorToPreviousCondition = Operator.AND });
            filter.Condition = cc;
            return new Filter[] { filter, pkgFilter };
        }

        /// <summary>
        /// Registers UnitViewModel as the accepted view model type for the dialog, which the type
        /// test in ProcessSelection relies on.
        /// </summary>
        protected override void SetupDialog(BlockValueTypeDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelType(typeof(UnitViewModel));
            // Expands the browser to the preloaded entity only when an id is present; without an
            // id, the dialog opens unexpanded.
            if (dialogModel.PreloadedEntityId != null)
            {
            BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// When a unit is already chosen, returns one QueryBrowserInfoModel that carries that
        /// unit's id as PreLoadedEntityId; otherwise the base input is used.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(BlockValueTypeDialogModel contextViewModel)
        {
            // Both the property view and its UnitId must be non-null; either null falls through to
            // the base inputs.
            if (contextViewModel.UnitPropertyView != null && contextViewModel.UnitPropertyView.UnitId != null)
            {
                List<ViewModel> inputList = new List<ViewModel>() { new QueryBrowserInfoModel()
                    {
                        PreLoadedEntityId = contextViewModel.UnitPropertyView.UnitId
                    } };
                // FirstOrDefault here is the model built just above, which is initialized with a
                // null id before it is returned.
                inputList.FirstOrDefault().InitNew(null);
                return inputList;
            }
            else
            {
                return base.GetInputViewModels(contextViewModel);
            }
        }

        /// <summary>
        /// Updates the dialog model in place and always returns null. There are three cases: no
        /// selection clears UnitPropertyView, a non-unit selection changes nothing, and a
        /// UnitViewModel selection is applied.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(BlockValueTypeDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
                contextViewModel.UnitPropertyView = null;
            else
            {
                UnitViewModel selectedUnit = dialogModel.SelectedElement as UnitViewModel;

                if (selectedUnit != null)
                {
                    // A fresh unit property view is initialized with the dialog's EntityId and
                    // then filled with the selected unit's id and name. It replaces any earlier
                    // UnitPropertyView.
                    BlockValueTypeNodeUnitPropertyViewModel up = new BlockValueTypeNodeUnitPropertyViewModel();
                    up.InitNew(contextViewModel.EntityId);
                    up.UnitId = selectedUnit.EntityId;
                    up.SetUnitName(selectedUnit.Name);
                    contextViewModel.UnitPropertyView = up;

                    // A quantity kind is filled in only when none is set, so a choice the user
                    // already made is never overwritten by the unit's own kind.
                    if (contextViewModel.QuantityKindPropertyView == null)
                    {
                        // Looks up the unit's dialog model by the unit's EntityId to read its
                        // quantity kind. When the lookup returns null, the quantity kind stays
                        // unset.
                        UnitDialogModel ud = ViewModelService.QueryViewModel<UnitDialogModel>(selectedUnit.EntityId, 0, null);

                        if (ud != null)
                        {
                            BlockValueTypeNodeQuantityKindPropertyViewModel qp = new BlockValueTypeNodeQuantityKindPropertyViewModel();

                            // qp is created before this check, but it is initialized and assigned
                            // only when the unit has a QuantityKindId. For example, a unit with no
                            // quantity kind leaves QuantityKindPropertyView null.
                            if (ud.QuantityKindId != null)
                            {
                                qp.InitNew(contextViewModel.EntityId);
                                qp.QuantityKindId = ud.QuantityKindId;
                                qp.SetQuantityKindName(ud.QuantityKindName);

                                contextViewModel.QuantityKindPropertyView = qp;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The service id and operation name are the same for both dialog selection commands in
        /// this file.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }
    }

    /// <summary>
    /// Requires Create access and sits at position 500, after the unit command.
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Create)]
    [CommandPositionAttribute(500)]
    public class BlockValueTypeDialogSelectQuantityKindCommand : SelectFromDialogAndProcessCmd<BlockValueTypeDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Mirrors the unit filters, with QuantityKind as both the package stereotype parameter and
        /// the wrapper type in the second IsOfType condition.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(BlockValueTypeDialogModel contextViewModel)
        {
            Filter pkgFilter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "Packages" };
            pkgFilter.Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "QuantityKind" };
            Filter filter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            CombinedCondition cc = new CombinedCondition();
            cc.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            cc.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind", CombinationOperatorToPreviousCondition = Operator.AND });
            filter.Condition = cc;
            return new Filter[] { filter, pkgFilter };
        }

        /// <summary>
        /// Accepts only QuantityKindViewModel in the dialog and expands to the preloaded entity
        /// when one is set.
        /// </summary>
        protected override void SetupDialog(BlockValueTypeDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelType(typeof(QuantityKindViewModel));
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// A null selection clears QuantityKindPropertyView and a non-QuantityKindViewModel
        /// selection is ignored. Unlike the unit command, choosing a quantity kind never touches
        /// UnitPropertyView.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(BlockValueTypeDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
                contextViewModel.QuantityKindPropertyView = null;
            else
            {
                QuantityKindViewModel selectedQuantityKind = dialogModel.SelectedElement as QuantityKindViewModel;

                if (selectedQuantityKind != null)
                {
                    // Always replaces the current quantity kind property view, including one
                    // copied earlier from a selected unit.
                    BlockValueTypeNodeQuantityKindPropertyViewModel qp = new BlockValueTypeNodeQuantityKindPropertyViewModel();
                    qp.InitNew(contextViewModel.EntityId);
                    qp.QuantityKindId = selectedQuantityKind.EntityId;
                    qp.SetQuantityKindName(selectedQuantityKind.Name);
                    contextViewModel.QuantityKindPropertyView = qp;
                }
            }

            return null;
        }

        /// <summary>
        /// Preloads the dialog with the chosen quantity kind's id when there is one; otherwise it
        /// defers to the base inputs.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(BlockValueTypeDialogModel contextViewModel)
        {
            if (contextViewModel.QuantityKindPropertyView != null && contextViewModel.QuantityKindPropertyView.QuantityKindId != null)
            {
                List<ViewModel> inputList = new List<ViewModel>() { new QueryBrowserInfoModel()
                    {
                        PreLoadedEntityId = contextViewModel.QuantityKindPropertyView.QuantityKindId
                    } };
                inputList.FirstOrDefault().InitNew(null);
                return inputList;
            }
            else
            {
                return base.GetInputViewModels(contextViewModel);
            }
        }

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }
    }
}
