/*
 * Lets the user pick a context element for a class diagram from a browser dialog and stores that
 * choice on the diagram's dialog model. The base class builds the selection dialog through the
 * browser service's QueryBrowser operation. These overrides supply the input model and the filters
 * for it. SetupDialog expands the tree to a preloaded entity, and ProcessSelection writes the
 * outcome back onto the class diagram dialog.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ClassDiagramDialogSelectClassDiagramContextCommand : SelectFromDialogAndProcessCmd<ClassDiagramDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowser";
        
        protected override void SetupDialog(ClassDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Without a preloaded entity the browser tree is left as the base built it.
            if (dialogModel.PreloadedEntityId != null)
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
        }

        protected override ViewModel GetInputViewModel(ClassDiagramDialogModel contextViewModel)
        {
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew(null);
            // Asks for the preloaded entity's children as well as the entity itself.
            inputViewModel.LoadPreloadedEntityChildren = true;
            return inputViewModel;
        }

        /// <summary>
        /// There are three outcomes. A valid selection sets the context id and name, an invalid one
        /// returns early and leaves the previous context untouched, and no selection clears both to
        /// null. Every path returns null, so no view models are handed back.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ClassDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                if (!dialogModel.SelectionIsValid)
                {
                    return null;
                }

                contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
                contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
            }
            else
            {
                contextViewModel.DiagramContextId = null;
                contextViewModel.DiagramContextName = null;
            }

            return null;
        }

        public override void Execute(ClassDiagramDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<Filter> GetFilters(ClassDiagramDialogModel contextViewModel)
        {
            var filters = new List<Filter>();
            // Builds a single filter keyed on the diagram's own entity id, over IElement in every
            // collection ('*'). The id is null when the dialog model or its EntityId is null.
            filters.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
            return filters;
        }
    }
}
