/*
 * Copies a property picked in a context element property dialog onto a PowerPoint bookmark mapping
 * and rebuilds the mapping's context navigation path from the dialog's entity tree.
 * ProcessSelection takes the first entity with a checked property and walks its parents up to the
 * top-most entity. It then creates one nested navigation path item for each entity below the top,
 * outermost first. The command is available only for text property bookmarks that have a context
 * element.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
  using System.Collections.Generic;
  using System.Linq;

  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaServiceInterface;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;


  [CommandPosition(1600)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class PowerPointBookmarkMappingViewSelectContextElementPropertyCommand : SelectFromDialogAndProcessCmd<PowerPointBookmarkMappingViewModel, SelectContextElementPropertyDialogModel>
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
    protected override string OperationId => "QuerySelectContextElementPropertyDialog";

    public override IEnumerable<ViewModel> ProcessSelection(PowerPointBookmarkMappingViewModel contextViewModel, SelectContextElementPropertyDialogModel dialogModel)
    {
      // The search runs over TopMostEntity and its SubEntities. The first entity with any checked
      // property wins, and within that entity its first checked property.
      var selectedEntity = dialogModel.TopMostEntity.WithChildren(et => et.SubEntities).Where(et => et.Properties.Any(p => p.IsChecked)).FirstOrDefault();
      SelectContextElementPropertyDialogEntityPropertyViewModel selectedProperty = null;

      if (selectedEntity != null)
      {
        selectedProperty = selectedEntity.Properties.Where(p => p.IsChecked).FirstOrDefault();
      }

      // The existing property is cleared before the null check, so confirming with nothing checked
      // leaves the mapping with no property.
      contextViewModel.ClearProperty();

      if (selectedProperty is null)
      {
        // ProcessSelection returns null on both paths; its whole effect is on contextViewModel.
        return null;
      }

      contextViewModel.PropertyName = selectedProperty.PropertyName;
      contextViewModel.PropertyKind = (int)selectedProperty.PropertyKind;
      contextViewModel.PropertyTypeKind = (int)selectedProperty.PropertyTypeKind;
      contextViewModel.ContextElementStereoTypeName = dialogModel.ContextElementStereoTypeName;
      contextViewModel.ContextElementStereoTypeId = dialogModel.ContextElementStereoTypeId;
      contextViewModel.ContextElementTypeFullName = dialogModel.ContextElementTypeFullName;
      contextViewModel.CalculatedPropertyFullTypeName = selectedProperty.CalculatedPropertyFullTypeName;
      contextViewModel.PropertyLocalizationKey = selectedProperty.LocalizationKey;

      var entities = new List<SelectContextElementPropertyDialogEntityViewModel>();
      var currentEntity = selectedEntity;
      // Collects the selected entity and its ancestors, deepest first, and stops at the first
      // parent that is not an entity view model. For example, C under B under top A gives [C, B,
      // A].
      while (currentEntity != null)
      {
        entities.Add(currentEntity);
        currentEntity = currentEntity.ParentViewModel as SelectContextElementPropertyDialogEntityViewModel;
      }

      var localizationKeyInfo = new List<LocalizationKeyInfo>();
      localizationKeyInfo.Add(new LocalizationKeyInfo(dialogModel.ContextElementTypeFullName, null, contextViewModel.ContextElementStereoTypeName));

      // The top-most entity is dropped, so it gets neither a localization entry nor a path item:
      // [C, B, A] becomes [C, B].
      _ = entities.Remove(dialogModel.TopMostEntity);
      PowerPointBookmarkMappingContextNavigationPathViewModel lastNavigationPathViewModel = null;
      // The loop iterates backwards, from the entity nearest the top down to the selected one.
      // With [C, B], B is created on the mapping and C is then created under B.
      for (var index = entities.Count - 1; index >= 0; index--)
      {
        var entity = entities[index];
        localizationKeyInfo.Add(new LocalizationKeyInfo(entity.LocalizationKey, entity.NavigationPath, null));

        // The first item hangs off the mapping itself, and each later one is created under the
        // previous item, forming a chain rather than siblings.
        var navigationPathViewModel = lastNavigationPathViewModel == null
            ? contextViewModel.CreateItemInContextNavigationPath(true)
            : lastNavigationPathViewModel.CreateItemInContextNavigationPath(true);

        navigationPathViewModel.NavigationProperty = entity.NavigationPath;
        navigationPathViewModel.EntityOrWrapperTypeFullName = entity.EntityOrWrapperTypeFullName;
        navigationPathViewModel.SourceArtifactPropertyName = entity.SourceArtifactPropertyName;
        navigationPathViewModel.ContextStereoTypeName = entity.StereoTypeName;
        navigationPathViewModel.LocalizationKey = entity.LocalizationKey;

        lastNavigationPathViewModel = navigationPathViewModel;
      }

      // Called after PropertyLocalizationKey and the path items have been set.
      contextViewModel.InitLocalizedPropertyName();

      return null;
    }

    public override void Execute(PowerPointBookmarkMappingViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool CanExecute(PowerPointBookmarkMappingViewModel contextViewModel)
    {
      // Besides the base check, the command requires a context element and the TextProperty
      // bookmark kind.
      return base.CanExecute(contextViewModel) && contextViewModel is not null && contextViewModel.ContextElementId != null && contextViewModel.BookmarkKindAsEnum == PowerPointBookmarkKind.TextProperty;
    }
  }
}
