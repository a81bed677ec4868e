/*
 * Lets the user choose the target specification for a relation group through a browser dialog. The
 * chosen entity id and name are written back onto the dialog model. SetupDialog makes
 * SystemSpecificationViewModel the only valid choice and disables reset. GetFilters limits the
 * tree to packages holding Specification-stereotyped elements and to Specification elements. The
 * relationship commands read the stored target id: adding a relationship is refused while it is
 * null, and it is the second half of the specification pair in the add command's filters.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class RelationGroupDialogSelectTargetSpecificationCommand : SelectFromDialogAndProcessCmd<RelationGroupDialogModel, SelectElementDialogModel>
  {
    protected override string ModelServiceId
    {
      get
      {
        return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
      }
    }

    protected override string OperationId
    {
      get
      {
        return "QueryBrowser";
      }
    }

    public override IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> ProcessSelection(RelationGroupDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      // An empty selection clears both the name and the id. That blocks the add-relationship
      // command until a target is chosen again.
      if (dialogModel.SelectedElement == null)
      {
        contextViewModel.TargetSpecificationName = string.Empty;
        contextViewModel.TargetSpecificationId = null;
      }
      else if (dialogModel.SelectedElement is SystemSpecificationViewModel selectedElement)
      {
        contextViewModel.TargetSpecificationId = selectedElement.EntityId;
        contextViewModel.TargetSpecificationName = selectedElement.Name;
      }
      // The result goes onto the context view model, so nothing is returned.
      return null;
    }

    protected override void SetupDialog(RelationGroupDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      dialogModel.AddValidViewModelType(typeof (SystemSpecificationViewModel));
      dialogModel.IsResetDisabled = true;
    }

    protected override IEnumerable<Filter> GetFilters(RelationGroupDialogModel contextViewModel)
    {
      // Browser filter: keeps only packages whose hierarchy contains an element with the
      // Specification stereotype.
      Filter browserFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        CollectionName = "Packages",
        Condition = new PredicateCondition()
        {
          PredicateType = "AnyElementInHierarchyHasStereotype",
          Param = "Specification"
        }
      };
      // Element filter: an element passes when it is a package or a Specification wrapper, joined
      // by OR.
      CombinedCondition modelElementCondition = new CombinedCondition();
      modelElementCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
      });
      modelElementCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification",
        CombinationOperatorToPreviousCondition = Operator.OR
      });
      Filter modelElementFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = modelElementCondition
      };
      return new Filter[2]
      {
        modelElementFilter,
        browserFilter
      };
    }
  }
}
