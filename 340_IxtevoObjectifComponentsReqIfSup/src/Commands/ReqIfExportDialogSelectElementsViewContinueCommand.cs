/*
 * Moves the ReqIF export dialog from element selection to attribute mapping. It collects the
 * marked and locked element ids and gets a mapping view from the ReqIF service. It then resolves
 * enum types and inserts a DESC attribute into the file's type definitions, and builds mapping
 * rows in four categories for the selected stereotypes. Only after that does it hand the view to
 * the parent dialog model. A wait cursor is forced for the whole run and reset in the finally
 * block, even when a step throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
   [CommandPosition (300)]
   [CommandRequiredAccessRight (AccessKind.Create)]
   public class ReqIfExportDialogSelectElementsViewContinueCommand //Besser hier keine Info Bezüge, sonst sollte man service Operations schaffen
      : ProceedToNextViewCmd<ReqIfExportDialogSelectElementsViewModel, ReqIfExportDialogMappingViewModel>
   {
      /// <summary>
      /// Locked element ids enable the command on their own, with nothing marked; without them, at
      /// least one child returned by GetAllChildren(true) must have IsMarked set.
      /// </summary>
      public override bool CanExecute(ReqIfExportDialogSelectElementsViewModel contextViewModel)
      {
      
         if (contextViewModel == null)
         {
            return false;
         }

         if (contextViewModel.LockedElementIds != null && contextViewModel.LockedElementIds.Any())
         {
            return true;
         }
         return contextViewModel.GetAllChildren(true).Any(cur => cur.IsMarked);
      }

      private ReqIfExportDialogMappingViewModel QueryExportMappingView(
         ReqIfExportDialogSelectElementsViewModel contextViewModel, ReqIfExportDialogExchangeViewModel exchangeView)
      {
         // The service operation is addressed by type name and operation name strings, and its
         // result is cast directly, so any other returned view model type throws an
         // InvalidCastException here.
         var result = (ReqIfExportDialogMappingViewModel)ViewModelService.ExecuteOperation(
            "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService",
            "QueryExportMappingView", contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>());
       
         // The mapping view receives the selection view's export data view, which Execute later
         // reads SelectedMappingId from.
         result.ReqIfFileExportDataView = contextViewModel.ReqIfFileExportDataView;
        
         return result;
      }

      public override void Execute(ReqIfExportDialogSelectElementsViewModel contextViewModel, object contextView)
      {
         try
         {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
               typeof(ReqIfExportDialogSelectElementsViewModel));

            // The parent must be the export dialog model, otherwise the cast throws before the
            // cursor reset in finally runs.
            var exportDialogModel = (ReqIfExportDialogModel)contextViewModel.ParentViewModel;

            bool createNewReqIfExchange;
            // GetElementsToExport always sets createNewReqIfExchange to true.
            contextViewModel.ElementsToExport = GetElementsToExport(contextViewModel, exportDialogModel, out createNewReqIfExchange);

            var mappingView = QueryExportMappingView(contextViewModel, exportDialogModel.ExchangeView);
            mappingView.CreateNewReqIfExchange = createNewReqIfExchange;
            // Enum types are resolved before the DESC attributes are added, so the newly created
            // DESC definitions are not part of that lookup pass.
            UpdateAttributeDefinitionsWithEnumTypes(mappingView.ReqIfFileView);
            AddReqIfDESCAttribute(mappingView.ReqIfFileView);
            // A null SelectedMappingId means no existing mapping was chosen, so a new one is
            // flagged.
            mappingView.CreateNewMapping = mappingView.ReqIfFileExportDataView.SelectedMappingId == null;

            // Ids of marked elements and locked stereotypes are merged and deduplicated, e.g.
            // marked ["A","B"] plus locked ["B","C"] gives ["A","B","C"].
            var selectedStereotypeIds = GetSelectedStereotypeIds(contextViewModel).ToList();
            if (mappingView.LockedStereotypeIds != null) 
               selectedStereotypeIds.AddRange(mappingView.LockedStereotypeIds.Cast<string>());
            selectedStereotypeIds = selectedStereotypeIds.Distinct().ToList();
            // The same id list drives all four categories; each call appends rows only through its
            // own category's create function.
            BuildMappingRows(new MappingRowData
            {
               SelectedStereotypeIds = selectedStereotypeIds,
               StereotypeViews = mappingView.SpecificationStereoTypeViews,
               PropertyViews = mappingView.SpecificationPropertyViews,
               CreateMappingRowFunc = mappingView.CreateItemInSpecificationMappingRows
            }); 
            BuildMappingRows(new MappingRowData
            {
               SelectedStereotypeIds = selectedStereotypeIds,
               StereotypeViews = mappingView.RequirementStereoTypeViews,
               PropertyViews = mappingView.RequirementPropertyViews,
               CreateMappingRowFunc = mappingView.CreateItemInRequirementMappingRows
            }); 
            BuildMappingRows(new MappingRowData
            {
               SelectedStereotypeIds = selectedStereotypeIds,
               StereotypeViews = mappingView.RelationGroupStereoTypeViews,
               PropertyViews = mappingView.RelationGroupPropertyViews,
               CreateMappingRowFunc = mappingView.CreateItemInRelationGroupMappingRows
            }); 
            BuildMappingRows(new MappingRowData
            {
               SelectedStereotypeIds = selectedStereotypeIds,
               StereotypeViews = mappingView.RelationshipStereoTypeViews,
               PropertyViews = mappingView.RelationshipPropertyViews,
               CreateMappingRowFunc = mappingView.CreateItemInRelationshipMappingRows
            });

            exportDialogModel.ShowMappingView(mappingView);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// Adds one new attribute definition, initialised as DESC, to each spec object type,
      /// specification type and spec relation type, and moves it to the front; relation group types
      /// get none, and a second call would add a second DESC definition.
      /// </summary>
      private void AddReqIfDESCAttribute(ReqIfFileViewModel reqIfFileViewModel)
      {
         foreach (SpecObjectTypeViewModel specObjectTypeViewModel in reqIfFileViewModel.SpecObjectTypes)
         {
            AttributeDefinitionViewModel attributeDefinitionViewModel =
               ReqIfViewModelService.InitReqIfDescAttribute(specObjectTypeViewModel
                  .CreateItemInAttributeDefinitions(true));
            specObjectTypeViewModel.MoveAttributeDefinitionToStart(attributeDefinitionViewModel);
         }

         foreach (SpecificationTypeViewModel specObjectType in reqIfFileViewModel.SpecificationTypes)
         {
            AttributeDefinitionViewModel attributeDefinitionViewModel =
               ReqIfViewModelService.InitReqIfDescAttribute(specObjectType.CreateItemInAttributeDefinitions(true));
            specObjectType.MoveAttributeDefinitionToStart(attributeDefinitionViewModel);
         }
         
         foreach (SpecRelationTypeViewModel specRelationTypeViewModel in reqIfFileViewModel.SpecRelationTypes)
         {
            AttributeDefinitionViewModel attributeDefinitionViewModel =
               ReqIfViewModelService.InitReqIfDescAttribute(specRelationTypeViewModel
                  .CreateItemInAttributeDefinitions(true));
            specRelationTypeViewModel.MoveAttributeDefinitionToStart(attributeDefinitionViewModel);
         }
      }

      /// <summary>
      /// Marked ids come first, then locked ids; duplicates and nulls are dropped, e.g. marked [e1,
      /// e2] plus locked [e2, null] gives [e1, e2].
      /// </summary>
      private List<EntityId> GetElementsToExport(ReqIfExportDialogSelectElementsViewModel contextViewModel,
        ReqIfExportDialogModel exportDialogModel, out bool createNewReqIfExchange)
      {
         var markedElementIds = GetMarkedElements(contextViewModel).Select(cur => cur.EntityId).ToList();

         createNewReqIfExchange = true;
         var result = markedElementIds;

         if (contextViewModel.LockedElementIds != null)
         {
            result.AddRange(contextViewModel.LockedElementIds);
         }

         return result.Distinct().Where(cur => cur != null).ToList();
      }

      private IEnumerable<ViewModel> GetMarkedElements(ReqIfExportDialogSelectElementsViewModel contextViewModel)
      {
         // Uses IsMarkedThreeState, where a null state counts as unmarked, while CanExecute checks
         // IsMarked.
         return contextViewModel.GetAllChildren(true).Where(cur => cur.IsMarkedThreeState.GetValueOrDefault())
            .ToList();
      }
     

      /// <summary>
      /// For each stereotype in the flattened tree whose id is selected, one row is created. It
      /// first gets one attribute row per domain element property, then one per property type of
      /// the stereotype and its ancestors with enum value sub-rows, and finally the first
      /// current-state property row is moved to the start.
      /// </summary>
      private void BuildMappingRows(MappingRowData rowData)
      {
         
         foreach (ReqIfStereoTypeViewModel stereotypeView in FlattenStereotypes(rowData.StereotypeViews))
         {
            if (rowData.SelectedStereotypeIds.Any(cur => cur == stereotypeView.EntityId.Id))
            {
               SpecTypeMappingRowModel mappingRow = rowData.CreateMappingRowFunc.Invoke(true);
               mappingRow.StereoType = stereotypeView;
               foreach (ReqIfDomainElementPropertyViewModel propertyTypeViewModel in rowData.PropertyViews)
               {
                  mappingRow.CreateItemInAttributeDefinitionMappingRows(true).Property = propertyTypeViewModel;
               }

               foreach (ReqIfPropertyTypeViewModel propertyType in GetPropertyTypesRecursive(
                           stereotypeView))
               {
                  // A property owned by an ancestor stereotype is inherited; inherited
                  // current-state properties are skipped, so only the stereotype's own
                  // current-state property gets a row.
                  bool isFromParent = propertyType.ParentViewModel != stereotypeView;
                  if (propertyType.IsCurrentState && isFromParent)
                  {
                     continue;
                  }
                  AttributeDefinitionMappingRowModel attributeRow =
                     mappingRow.CreateItemInAttributeDefinitionMappingRows(true);
                  attributeRow.Property = propertyType;
                  foreach (ReqIfEnumValueViewModel enumValue in propertyType.EnumValues)
                  {
                     attributeRow.CreateItemInEnumValueMappingRows(true).EnumValue = enumValue;
                  }
               }
               
               // Try to Move Marked prop to top
               AttributeDefinitionMappingRowModel row = mappingRow.AttributeDefinitionMappingRows.FirstOrDefault(
                  cur => cur.Property is ReqIfPropertyTypeViewModel property &&
                         property.IsCurrentState);
               if (row != null)
               {
                  mappingRow.MoveAttributeDefinitionRowToStart(row);
               }
            }
         }
      }

      /// <summary>
      /// Bundles the inputs of one mapping category so BuildMappingRows can serve all four with the
      /// same code.
      /// </summary>
      private class MappingRowData
      {
         public IEnumerable<string> SelectedStereotypeIds { get; set; }
         public IEnumerable<ReqIfStereoTypeViewModel> StereotypeViews { get; set; }
         public IEnumerable<ReqIfDomainElementPropertyViewModel> PropertyViews { get; set; }
         public Func<bool, SpecTypeMappingRowModel> CreateMappingRowFunc { get; set; }
      }

      /// <summary>
      /// Gathers the attribute definitions of all four type groups and links each one with a
      /// non-empty EnumTypeIdentifier to the first enumeration with that Identifier; with no match
      /// EnumType becomes null, and definitions without an identifier are left unchanged.
      /// </summary>
      private void UpdateAttributeDefinitionsWithEnumTypes(ReqIfFileViewModel reqIfFileViewModel)
      {
         if (reqIfFileViewModel == null)
         {
            return;
         }

         var attributeDefinitions = new List<AttributeDefinitionViewModel>();

         attributeDefinitions.AddRange(reqIfFileViewModel.SpecObjectTypes.SelectMany(cur => cur.AttributeDefinitions));
         attributeDefinitions.AddRange(
             reqIfFileViewModel.SpecificationTypes.SelectMany(cur => cur.AttributeDefinitions));
         attributeDefinitions.AddRange(
            reqIfFileViewModel.SpecRelationTypes.SelectMany(cur => cur.AttributeDefinitions));
         attributeDefinitions.AddRange(
            reqIfFileViewModel.RelationGroupTypes.SelectMany(cur => cur.AttributeDefinitions));

         foreach (AttributeDefinitionViewModel attributeDefinition in attributeDefinitions)
         {
            if (!string.IsNullOrEmpty(attributeDefinition.EnumTypeIdentifier))
            {
               attributeDefinition.EnumType = reqIfFileViewModel.Enumerations.FirstOrDefault(cur =>
                  cur.Identifier == attributeDefinition.EnumTypeIdentifier);
            }
         }
      }

      /// <summary>
      /// Marked view models are inspected by reflection; only those whose type has a StereoTypeId
      /// property contribute, and its value is cast to EntityId. The iterator is lazy and runs when
      /// Execute calls ToList.
      /// </summary>
      private IEnumerable<string> GetSelectedStereotypeIds(
         ReqIfExportDialogSelectElementsViewModel contextViewModel)
      {
         foreach (ViewModel viewModel in GetMarkedElements(contextViewModel))
         {
            PropertyInfo propertyInfo = viewModel.GetType().GetProperty("StereoTypeId");
            if (propertyInfo != null)
            {
               yield return ((EntityId)propertyInfo.GetValue(viewModel)).Id;
            }
         }
      }

      /// <summary>
      /// Own property types come first, then those of each ancestor while the parent is a
      /// stereotype, e.g. C under B under A yields C's, then B's, then A's; the walk stops at the
      /// first non-stereotype parent.
      /// </summary>
      private IEnumerable<ReqIfPropertyTypeViewModel> GetPropertyTypesRecursive(
         ReqIfStereoTypeViewModel stereotypeView)
      {
         if (stereotypeView == null)
         {
            return Enumerable.Empty<ReqIfPropertyTypeViewModel>();
         }
         var result = new List<ReqIfPropertyTypeViewModel>(stereotypeView.PropertyTypes);
          result.AddRange(GetPropertyTypesRecursive(stereotypeView.ParentViewModel as ReqIfStereoTypeViewModel));

         return result;
      }

      /// <summary>
      /// All given stereotypes are listed before their descendants, e.g. roots [R1, R2] where R1
      /// has child X yield [R1, R2, X].
      /// </summary>
      private IEnumerable<ReqIfStereoTypeViewModel> FlattenStereotypes(
         IEnumerable<ReqIfStereoTypeViewModel> stereotypes)
      {
         var result = new List<ReqIfStereoTypeViewModel>(stereotypes);
         result.AddRange(stereotypes.SelectMany(cur => FlattenStereotypes(cur.SubStereotypes)));
         return result;
      }
   }
}
