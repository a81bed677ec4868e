/*
 * Lets the user pick relationships in a browser dialog and records each new pick as a spec
 * relation reference on the relation-group dialog. Execute and QueryDialog both stop with an error
 * box while the source or target specification id is null. GetInputViewModels seeds the browser
 * with the owner entity and the settings key "RelationGroupDialogAddRelationshipSetting".
 * SetupDialog expands the preloaded entity and limits what can be selected. GetFilters narrows the
 * tree to relationships between the chosen specifications that are not yet referenced.
 * ProcessSelection copies each new selection into a reference and saves settings from the first
 * selected relationship under the same key.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(1200)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class RelationGroupDialogAddRelationshipCommand : SelectFromDialogAndProcessCmd<RelationGroupDialogModel, SelectRelationshipsDialogModel>
  {
    /// <summary>
    /// Holds the same text as the literal passed as the setting key in SaveSettings and
    /// GetInputViewModels, so the saved and the preloaded setting match.
    /// </summary>
    public const string SETTING_KEY = "RelationGroupDialogAddRelationshipSetting";

    protected override string ModelServiceId
    {
      get
      {
        return "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.BrowserService";
      }
    }

    protected override string OperationId
    {
      get
      {
        return "QuerySelectRelationshipsBrowser";
      }
    }

    /// <summary>
    /// Does nothing when no relationship was selected (null) or when the selected view model has no
    /// parent. Otherwise the settings are saved asynchronously, so the next browser opening can
    /// preload from them.
    /// </summary>
    private void SaveSettings(ViewModel selectedViewModel)
    {
      if (selectedViewModel == null)
        return;
      if (selectedViewModel.ParentViewModel != null)
        SelectElementSettingsService.SaveAsync(selectedViewModel, "RelationGroupDialogAddRelationshipSetting");
    }

    protected override IEnumerable<ViewModel> GetInputViewModels(RelationGroupDialogModel contextViewModel)
    {
      // A single browser info model is yielded. It preloads the owner entity and its children, and
      // uses the same setting key that SaveSettings writes to.
      QueryBrowserInfoModel browserInfoModel = new QueryBrowserInfoModel();
      // InitNew must run before the preload properties are assigned.
      browserInfoModel.InitNew(null);
      browserInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
      browserInfoModel.EntityToPreloadSettingKey = "RelationGroupDialogAddRelationshipSetting";
      browserInfoModel.LoadPreloadedEntityChildren = true;
      yield return browserInfoModel;
    }

    public override IEnumerable<ViewModel> ProcessSelection(RelationGroupDialogModel contextViewModel, SelectRelationshipsDialogModel dialogModel)
    {
      // The selection is filtered to dependency relationships only. This query is lazy: it is
      // enumerated here and again by FirstOrDefault further down.
      IEnumerable<SelectRelationshipDialogDependsRelationshipViewModel> relationshipDialogViewModels = dialogModel.SelectedElements.OfType<SelectRelationshipDialogDependsRelationshipViewModel>();
      using (IEnumerator<SelectRelationshipDialogDependsRelationshipViewModel> enumerator = relationshipDialogViewModels.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          SelectRelationshipDialogDependsRelationshipViewModel cur = enumerator.Current;
          // Duplicates are skipped by comparing entity ids while ignoring versions. A relationship
          // already referenced, even at another version, creates no second reference.
          if (!contextViewModel.SpecRelationReferences.Any<SpecRelationReferenceViewModel>(curRel => curRel.TargetDomainDependencyId.EqualsIgnoreVersion(cur.EntityId)))
          {
            SpecRelationReferenceViewModel specRelationReferenceViewModel = contextViewModel.CreateItemInSpecRelationReferences(true);
            // A relationship with a null or empty name is shown with the localized
            // "RelationGroup_Text_EmptyName" placeholder instead.
            specRelationReferenceViewModel.TargetDomainDependencyName = !string.IsNullOrEmpty(cur.DependsRelationshipName) ? cur.DependsRelationshipName : LocalizationService.Localize("RelationGroup_Text_EmptyName");
            specRelationReferenceViewModel.TargetDomainDependencyId = cur.EntityId;
            specRelationReferenceViewModel.StereoTypeName = cur.StereoTypeName;
            specRelationReferenceViewModel.StereoTypeId = cur.StereoTypeId;
            specRelationReferenceViewModel.ClientElementName = cur.ClientElementName;
            specRelationReferenceViewModel.ClientElementId = cur.ClientElementId;
            specRelationReferenceViewModel.StereoTypeHierarchy = cur.StereoTypeHierarchy;
            // The selection's own Name becomes the server element name.
            specRelationReferenceViewModel.ServerElementName = cur.Name;
            specRelationReferenceViewModel.ServerElementId = cur.ServerElementId;
          }
        }
      }
      // The dialog is marked dirty when anything at all was selected, even if every relationship
      // was a duplicate or not a dependency relationship.
      dialogModel.IsDirty = dialogModel.SelectedElements.Any<ViewModel>();
      // FirstOrDefault yields null for an empty selection, and SaveSettings then returns at once.
      this.SaveSettings(relationshipDialogViewModels.FirstOrDefault<SelectRelationshipDialogDependsRelationshipViewModel>());
      // The new references are added through the context view model, so no view models are handed
      // back.
      return Enumerable.Empty<ViewModel>();
    }

    public override SelectRelationshipsDialogModel QueryDialog(RelationGroupDialogModel contextViewModel)
    {
      // Without both specifications the relationship filters in GetFilters have no pair to
      // restrict to. In that case the user is told and null is returned instead of a dialog.
      if (contextViewModel.SourceSpecificationId == null || contextViewModel.TargetSpecificationId == null)
      {
        string caption = LocalizationService.Localize("GeneralSettings_Exception_ErrorCaption");
        string text1 = LocalizationService.Localize("RelationGroupDialogAddRelationshipCommand_Message_SourceAndTargetSpecificationMustBeSelected");
        ViewModelService.ViewService.ShowErrorMessageBox(caption, text1, contextViewModel);
        return null;
      }
      return base.QueryDialog(contextViewModel);
    }

    public override void Execute(RelationGroupDialogModel contextViewModel, object contextView)
    {
      if (contextViewModel.SourceSpecificationId == null || contextViewModel.TargetSpecificationId == null)
      {
        string text1 = LocalizationService.Localize("RelationGroupDialogAddRelationshipCommand_Message_SourceAndTargetSpecificationMustBeSelected");
        string caption = LocalizationService.Localize("GeneralSettings_Exception_ErrorCaption");
        // The same guard as QueryDialog, applied before the base command runs.
        ViewModelService.ViewService.ShowErrorMessageBox(text1, caption, contextView);
      }
      else
        base.Execute(contextViewModel, contextView);
    }

    protected override void SetupDialog(RelationGroupDialogModel contextViewModel, SelectRelationshipsDialogModel dialogModel)
    {
      // The preloaded entity is expanded only when one was set.
      if (dialogModel.PreloadedEntityId != null)
        BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
      // Only dependency relationship view models are valid selections, matching the OfType filter
      // in ProcessSelection.
      dialogModel.AddValidViewModelType(typeof (SelectRelationshipDialogDependsRelationshipViewModel));
    }

    protected override IEnumerable<Filter> GetFilters(RelationGroupDialogModel contextViewModel)
    {
      // The three requirement relationship wrapper types that the subtype condition below accepts.
      string[] source = new string[3]{ "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship" };
      // Worked example: source id "S1", target id "T1" and existing references "a" and "b" give
      // joinedViewModeIds "a|b", full_SpecPair "S1|T1?a|b" and spec_SpecPair "S1|T1". With no
      // references the first becomes "S1|T1?".
      List<string> viewModelIdList = contextViewModel.SpecRelationReferences.Select<SpecRelationReferenceViewModel, string>(view => view.TargetDomainDependencyId.Id).ToList<string>();
      string joinedViewModeIds = string.Join("|", viewModelIdList);
      string full_SpecPair = string.Empty;
      string spec_SpecPair = string.Empty;
      // When either specification's inner Id is null, both pair strings are left empty.
      if (contextViewModel.TargetSpecificationId.Id != null && contextViewModel.SourceSpecificationId.Id != null)
      {
        full_SpecPair = string.Format("{0}|{1}?{2}", contextViewModel.SourceSpecificationId.Id, contextViewModel.TargetSpecificationId.Id, joinedViewModeIds);
        spec_SpecPair = string.Format("{0}|{1}", contextViewModel.SourceSpecificationId.Id, contextViewModel.TargetSpecificationId.Id);
      }
      CombinedCondition reqIfPackageCondition = new CombinedCondition();
      // Package filter: a package passes when some element in its hierarchy has the Requirement
      // stereotype and a relationship leads to requirements in the two specifications, excluding
      // already referenced ids.
      reqIfPackageCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "AnyElementInHierarchyHasStereotype",
        Param = "Requirement"
      });
      reqIfPackageCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "AnyRelationshipHasRequirementsInSpecificationsWithoutIdsIn",
        Param = full_SpecPair,
        CombinationOperatorToPreviousCondition = Operator.AND
      });
      Filter reqIfPackageFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
        CollectionName = "Packages",
        Condition = reqIfPackageCondition
      };
      // Requirement filter: applies the same relationship-in-specifications test to requirements
      // in any collection.
      Filter requirementFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
        CollectionName = "*",
        Condition = new PredicateCondition()
        {
          PredicateType = "AnyRelationshipHasRequirementsInSpecificationsWithoutIdsIn",
          Param = full_SpecPair
        }
      };
      // Element filter: passes packages, requirements and the three relationship subtypes. It
      // combines these with AND conditions that the requirements lie in the specification pair and
      // that the element id is not among the existing references.
      CombinedCondition elementCondition = new CombinedCondition();
      elementCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
      });
      elementCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
        CombinationOperatorToPreviousCondition = Operator.OR
      });
      // The subtype alternatives are grouped in one nested condition, joined to the previous type
      // checks with OR.
      CombinedCondition subtypeCondition = new CombinedCondition()
      {
        CombinationOperatorToPreviousCondition = Operator.OR
      };
      foreach (string elementType in source)
      {
        subtypeCondition.AddSubCondition(new PredicateCondition()
        {
          PredicateType = "HasSubtypeName",
          Param = elementType,
          CombinationOperatorToPreviousCondition = Operator.OR
        });
      }
      elementCondition.AddSubCondition(subtypeCondition);
      elementCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "AreRequirementsInSpecifications",
        Param = spec_SpecPair,
        CombinationOperatorToPreviousCondition = Operator.AND
      });
      // Negate turns this into "id not in the list", which keeps already referenced relationships
      // out of the browser.
      elementCondition.AddSubCondition(new PredicateCondition()
      {
        PredicateType = "ElementHasIdIn",
        Param = joinedViewModeIds,
        CombinationOperatorToPreviousCondition = Operator.AND,
        Negate = true
      });
      Filter elementFilter = new Filter()
      {
        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
        CollectionName = "*",
        Condition = elementCondition
      };
      return new Filter[3]
      {
        reqIfPackageFilter,
        requirementFilter,
        elementFilter
      };
    }
  }
}
