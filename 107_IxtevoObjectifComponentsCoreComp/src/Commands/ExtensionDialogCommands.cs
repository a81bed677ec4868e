/*
 * Four commands serve the extension dialog model. Three of them open a browser selection dialog on
 * the browser service's "QueryBrowser" operation and write the chosen element's id and name into
 * the model: the request schema, the response schema and the main script. Each preloads the
 * currently assigned id through GetInputViewModel, limits the acceptable view model types in
 * SetupDialog, builds one filter in GetFilters, and clears its id and name pair when nothing is
 * selected. The schema commands also copy the context type from the first schema picked. The
 * fourth command builds the whole extension dialog through the extension service and makes it
 * read-only without write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  /// <summary>
  /// Assigns the request schema. It shares EntityOrWrapperType and the context stereotype fields
  /// with the response schema command, so a schema picked through either command fixes the context
  /// type for both.
  /// </summary>
  [CommandPosition(2100)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ExtensionDialogAssignRequestSchemaCommand : SelectFromDialogAndProcessCmd<ExtensionDialogModel, SelectElementDialogModel>
  {
    #region OverriddenData

    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowser"; }
    }

    #endregion OverriddenData

    /// <summary>
    /// The current RequestSchemaId, which may be null, is handed to the browser as the preloaded
    /// entity, and InitNew is called before the model is returned.
    /// </summary>
    protected override ViewModel GetInputViewModel(ExtensionDialogModel contextViewModel)
    {
      QueryBrowserInfoModel qbi = new QueryBrowserInfoModel
      {
        PreLoadedEntityId = contextViewModel.RequestSchemaId
      };

      qbi.InitNew();
      return qbi;
    }

    /// <summary>
    /// When the dialog carries a preloaded id, the browser is expanded to that element so the
    /// current assignment is visible on opening.
    /// </summary>
    protected override void SetupDialog(ExtensionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      // Only elements whose view model is an ExtensionSchemaViewModel count as a valid selection.
      dialogModel.AddValidViewModelType(typeof(ExtensionSchemaViewModel));

      if (dialogModel.PreloadedEntityId != null)
      {
        Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
      }
    }

    public override IEnumerable<ViewModel> ProcessSelection(ExtensionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      // Confirming with no element selected unassigns the schema: both id and name are set to
      // null.
      if (dialogModel.SelectedElement == null)
      {
        contextViewModel.RequestSchemaId = null;
        contextViewModel.RequestSchemaName = null;
        return null;
      }

      // The context type is read from the selected schema only while none is set. Later selections
      // keep the existing EntityOrWrapperType and stereotype, even if the new schema has a
      // different one.
      if (string.IsNullOrEmpty(contextViewModel.EntityOrWrapperType))
      {
        // The result of QueryViewModel is used without a null check.
        ExtensionSchemaContextTypeViewModel contextTypeViewModel = ViewModelService.QueryViewModel<ExtensionSchemaContextTypeViewModel>(dialogModel.SelectedElement);
        contextViewModel.EntityOrWrapperType = contextTypeViewModel.EntityOrWrapperType;
        contextViewModel.ContextStereoTypeId = contextTypeViewModel.ContextStereoTypeId;
        contextViewModel.ContextStereoTypeName = contextTypeViewModel.ContextStereoTypeName;
      }

      contextViewModel.RequestSchemaId = dialogModel.SelectedElement.EntityId;
      contextViewModel.RequestSchemaName = dialogModel.SelectedElement.TryGetName();

      return null;
    }

    /// <summary>
    /// The filter works over IElement in every collection ("*"). Each sub-condition carries the
    /// operator that joins it to the one before it: is a package, OR has an ExtensionSchema in its
    /// hierarchy, AND is NOT itself an ExtensionSchema.
    /// </summary>
    protected override IEnumerable<Filter> GetFilters(ExtensionDialogModel contextViewModel)
    {
      Filter filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
      };

      CombinedCondition conditionBuffer = new CombinedCondition();

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "AnyElementInHierarchyIsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema",
        CombinationOperatorToPreviousCondition = Operator.AND, Negate = true,
      });

      // The Equals condition on EntityOrWrapperType is added only once a context type is known.
      // Example: before any schema is assigned the filter has three sub-conditions; after one is
      // assigned it has four.
      if (!string.IsNullOrEmpty(contextViewModel.EntityOrWrapperType))
      {
        conditionBuffer.AddSubCondition(new PredicateCondition
        {
          PredicateType = "Equals",
          PropertyName = "EntityOrWrapperType",
          Param = contextViewModel.EntityOrWrapperType,
          CombinationOperatorToPreviousCondition = Operator.OR,
        });
      }

      filter.Condition = conditionBuffer;
      // As an iterator, the method builds the filter only when the result is enumerated, and it
      // reads contextViewModel at that moment.
      yield return filter;
    }
  }


  /// <summary>
  /// Same flow as the request schema command, but it reads and writes ResponseSchemaId and
  /// ResponseSchemaName.
  /// </summary>
  [CommandPosition(2200)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ExtensionDialogAssignResponseSchemaCommand : SelectFromDialogAndProcessCmd<ExtensionDialogModel, SelectElementDialogModel>
  {
    #region OverriddenData

    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowser"; }
    }

    #endregion OverriddenData

    /// <summary>
    /// Preloads the current ResponseSchemaId, so the browser opens at the assigned response schema.
    /// </summary>
    protected override ViewModel GetInputViewModel(ExtensionDialogModel contextViewModel)
    {
      QueryBrowserInfoModel qbi = new QueryBrowserInfoModel
      {
        PreLoadedEntityId = contextViewModel.ResponseSchemaId
      };

      qbi.InitNew();
      return qbi;
    }

    protected override void SetupDialog(ExtensionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      dialogModel.AddValidViewModelType(typeof(ExtensionSchemaViewModel));

      if (dialogModel.PreloadedEntityId != null)
      {
        Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
      }
    }


    /// <summary>
    /// A null selection clears only the response schema pair. The request schema and the context
    /// type stay as they are.
    /// </summary>
    public override IEnumerable<ViewModel> ProcessSelection(ExtensionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      if (dialogModel.SelectedElement == null)
      {
        contextViewModel.ResponseSchemaId = null;
        contextViewModel.ResponseSchemaName = null;
        return null;
      }

      // Skipped when the request schema command has already set the context type, because both
      // commands write the same fields.
      if (string.IsNullOrEmpty(contextViewModel.EntityOrWrapperType))
      {
        ExtensionSchemaContextTypeViewModel contextTypeViewModel = ViewModelService.QueryViewModel<ExtensionSchemaContextTypeViewModel>(dialogModel.SelectedElement);
        contextViewModel.EntityOrWrapperType = contextTypeViewModel.EntityOrWrapperType;
        contextViewModel.ContextStereoTypeId = contextTypeViewModel.ContextStereoTypeId;
        contextViewModel.ContextStereoTypeName = contextTypeViewModel.ContextStereoTypeName;
      }

      contextViewModel.ResponseSchemaId = dialogModel.SelectedElement.EntityId;
      contextViewModel.ResponseSchemaName = dialogModel.SelectedElement.TryGetName();

      return null;
    }

    /// <summary>
    /// The conditions are the same as for the request schema, so both schema pickers offer the same
    /// elements for the same context type.
    /// </summary>
    protected override IEnumerable<Filter> GetFilters(ExtensionDialogModel contextViewModel)
    {
      Filter filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
      };

      CombinedCondition conditionBuffer = new CombinedCondition();

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "AnyElementInHierarchyIsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema",
        CombinationOperatorToPreviousCondition = Operator.AND, Negate = true,
      });

      if (!string.IsNullOrEmpty(contextViewModel.EntityOrWrapperType))
      {
        conditionBuffer.AddSubCondition(new PredicateCondition
        {
          PredicateType = "Equals",
          PropertyName = "EntityOrWrapperType",
          Param = contextViewModel.EntityOrWrapperType,
          CombinationOperatorToPreviousCondition = Operator.OR,
        });
      }

      filter.Condition = conditionBuffer;
      yield return filter;
    }
  }

  /// <summary>
  /// Assigns the main script: a FileProduct element found in relation to the extension itself.
  /// </summary>
  [CommandPosition(2300)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ExtensionDialogAssignMainScriptCommand : SelectFromDialogAndProcessCmd<ExtensionDialogModel, SelectElementDialogModel>
  {
    #region OverriddenData

    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowser"; }
    }

    #endregion OverriddenData

    /// <summary>
    /// GetFilters reads EntityId.Id, so this command also depends on the same non-null EntityId.
    /// </summary>
    public override bool CanExecute(ExtensionDialogModel contextViewModel)
    {
      //Disable Assign Command for local mode extension since its only releaseable and the reference is not saved.
      return contextViewModel.EntityId != null;
    }

    /// <summary>
    /// The current MainScriptId becomes the browser's preloaded entity.
    /// </summary>
    protected override ViewModel GetInputViewModel(ExtensionDialogModel contextViewModel)
    {
      QueryBrowserInfoModel qbi = new QueryBrowserInfoModel
      {
        PreLoadedEntityId = contextViewModel.MainScriptId
      };

      qbi.InitNew();
      return qbi;
    }

    protected override void SetupDialog(ExtensionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      // The valid type is registered by its full name string, not by a Type object.
      dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");

      if (dialogModel.PreloadedEntityId != null)
      {
        Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
      }
    }

    /// <summary>
    /// Unlike the schema commands, picking a script never touches EntityOrWrapperType or the
    /// stereotype fields.
    /// </summary>
    public override IEnumerable<ViewModel> ProcessSelection(ExtensionDialogModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      if (dialogModel.SelectedElement == null)
      {
        contextViewModel.MainScriptId = null;
        contextViewModel.MainScriptName = null;
        return null;
      }

      contextViewModel.MainScriptId = dialogModel.SelectedElement.EntityId;
      contextViewModel.MainScriptName = dialogModel.SelectedElement.TryGetName();
      return null;
    }

    /// <summary>
    /// The sub-conditions are joined in order: any element in the hierarchy has stereotype
    /// FileProduct, OR it is a parent of this extension, AND it does NOT have stereotype
    /// FileProduct, OR it lies in the child hierarchy of this extension.
    /// </summary>
    protected override IEnumerable<Filter> GetFilters(ExtensionDialogModel contextViewModel)
    {
      Filter filter = new Filter
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
      };

      CombinedCondition conditionBuffer = new CombinedCondition();

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "AnyElementInHierarchyHasStereotype",
        Param = "FileProduct",
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsParentOf",
        Param = contextViewModel.EntityId.Id,
        CombinationOperatorToPreviousCondition = Operator.OR,
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "HasStereoType",
        Param = "FileProduct",
        CombinationOperatorToPreviousCondition = Operator.AND, Negate = true,
      });

      conditionBuffer.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsInChildHierarchyOf",
        Param = contextViewModel.EntityId.Id,
        CombinationOperatorToPreviousCondition = Operator.OR,
      });

      filter.Condition = conditionBuffer;
      yield return filter;
    }
  }

  /// <summary>
  /// The default command for Extension entities. It needs both Write and Read access and opens the
  /// extension dialog for editing.
  /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Extension")]
  [DefaultCommand]
  [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
  public class ExtensionCommandsEditCommand : GenericUpdateViewWithDialogCmd<ExtensionDialogModel>
  {
    /// <summary>
    /// The service and operation that build the edit dialog model in QueryDialog.
    /// </summary>
    private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService";
    private const string OperationId = "QueryExtensionDialogForEdit";

    /// <summary>
    /// Runs the service operation with the context view model and two empty lists. The "as" cast
    /// gives null for any other result type, and that case is raised as a NullReferenceException;
    /// otherwise SetupDialog runs before the model is returned.
    /// </summary>
    public override ExtensionDialogModel QueryDialog(ViewModel contextViewModel)
    {
      ExtensionDialogModel dialogModel = ViewModelService.ExecuteOperation(
        ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>()) as ExtensionDialogModel;

      if (dialogModel == null)
      {
        throw new System.NullReferenceException("Cannot create ExtensionDialog");
      }
      SetupDialog(contextViewModel, dialogModel);
      return dialogModel;
    }

    /// <summary>
    /// The base setup runs first, then the dialog becomes read-only when write access is missing.
    /// IsReadOnly is only ever set to true here and never reset to false.
    /// </summary>
    protected override void SetupDialog(ViewModel contextViewModel, ExtensionDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);

      if (!dialogModel.HasWriteAccessKind)
      {
        dialogModel.IsReadOnly = true;
      }
    }
  }
}
