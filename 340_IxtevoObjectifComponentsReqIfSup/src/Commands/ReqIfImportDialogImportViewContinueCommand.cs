/*
 * Moves the ReqIF import dialog from the import step to the mapping step. Execute asks the
 * ReqIfService for a mapping view model and copies the chosen file path, package ids and mapping
 * choice into it. It then loads the ReqIF file, rejects any type that lacks an identifier, and
 * puts a generated description attribute definition first on several type kinds. Next it builds a
 * tree of mapping rows for each type, attribute definition and enum value, and the parent dialog
 * switches to the mapping view. A busy cursor is held for the whole sequence and reset in finally,
 * also after an early return or an exception.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Continue to select the Mappings to configure Mappings
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ReqIfImportDialogImportViewContinueCommand : ViewModelCommand<ReqIfImportDialogImportViewModel>
    {
        /// <summary>
        /// Enables the command only when the base checks pass, a mapping is selected, the file path
        /// is non-empty and the listed target package ids are set.
        /// </summary>
        public override bool CanExecute(ReqIfImportDialogImportViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;

            return contextViewModel.SelectedMapping != null &&
                   !string.IsNullOrEmpty(contextViewModel.FilePath) &&
                   contextViewModel.RequirementsPackageId != null &&
                   contextViewModel.StatemachinesPackageId != null &&
                   contextViewModel.RelationGroupsPackageId != null &&
                   contextViewModel.ReqIfExchangePackageId != null &&
                   contextViewModel.RelationGroupsPackageId != null;
        }

        public override void Execute(ReqIfImportDialogImportViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ReqIfImportDialogImportViewModel));
                // The parent is cast directly, so a parent of any other type makes the cast throw
                // before any work is done.
                ReqIfImportDialogModel reqIfImportDialogModel = (ReqIfImportDialogModel) contextViewModel.ParentViewModel;

                //initialize the import mapping view
                ReqIfImportDialogMappingViewModel importMappingView = QueryImportMappingView(contextViewModel);
                importMappingView.FilePath = contextViewModel.FilePath;
                importMappingView.StatemachinesPackageId = contextViewModel.StatemachinesPackageId;
                importMappingView.RelationGroupsPackageId = contextViewModel.RelationGroupsPackageId;
                importMappingView.ReqIfExchangePackageId = contextViewModel.ReqIfExchangePackageId;
                importMappingView.RequirementsPackageId = contextViewModel.RequirementsPackageId;
                importMappingView.SpecificationsPackageId = contextViewModel.SpecificationsPackageId;

                // CanExecute guarantees a non-null SelectedMapping, so a missing id means the
                // selection is treated as a new mapping named after it; otherwise the existing
                // mapping is passed on by id.
                if (contextViewModel.SelectedMappingId == null)
                {
                    importMappingView.CreateNewMapping = true;
                    importMappingView.NewMappingName = contextViewModel.SelectedMapping.Name;
                }
                else
                {
                    importMappingView.SelectedMappingId = contextViewModel.SelectedMappingId;
                }

                //load reqif file
                importMappingView.ReqIfFileView = ReqIfViewModelService.LoadReqIfFile(contextViewModel, out bool fileExtractable);
                importMappingView.IsReqIfArchive = fileExtractable;
                
                // When the loader returns no file view, the command ends here without showing the
                // mapping view; finally still resets the cursor.
                if (importMappingView.ReqIfFileView == null)
                {
                    return;
                }

                // Runs before any rows are built, so a single blank identifier aborts the whole
                // step with an exception and the mapping view is never shown.
                VerifySpecTypes(importMappingView.ReqIfFileView);

                // This must come before row building so the inserted description attribute
                // definition becomes the first attribute row of each affected type.
                AddReqIfDESCAttribute(importMappingView.ReqIfFileView);

                // Each of the four MappingRowData blocks pairs one type collection from the file
                // with the matching row factory on the mapping view; the attribute selector reads
                // the same AttributeDefinitions property for every kind.
                MappingRowData<SpecificationTypeViewModel> specificationMappingRow = new MappingRowData<SpecificationTypeViewModel>
                {
                    CreateMappingRowFunc = importMappingView.CreateItemInSpecificationMappingRows,
                    SpecTypes = importMappingView.ReqIfFileView.SpecificationTypes,
                    GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions
                };
                BuildMappingRows(specificationMappingRow);

                MappingRowData<SpecObjectTypeViewModel> reqMappingRow = new MappingRowData<SpecObjectTypeViewModel>
                {
                    CreateMappingRowFunc = importMappingView.CreateItemInRequirementMappingRows,
                    SpecTypes = importMappingView.ReqIfFileView.SpecObjectTypes,
                    GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions
                };
                BuildMappingRows(reqMappingRow);

                MappingRowData<RelationGroupTypeViewModel> relGrpMappingRow = new MappingRowData<RelationGroupTypeViewModel>
                {
                    CreateMappingRowFunc = importMappingView.CreateItemInRelationGroupMappingRows,
                    SpecTypes = importMappingView.ReqIfFileView.RelationGroupTypes,
                    GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions
                };
                BuildMappingRows(relGrpMappingRow);

                MappingRowData<SpecRelationTypeViewModel> relMappingRow = new MappingRowData<SpecRelationTypeViewModel>
                {
                    CreateMappingRowFunc = importMappingView.CreateItemInRelationshipMappingRows,
                    SpecTypes = importMappingView.ReqIfFileView.SpecRelationTypes,
                    GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions
                };
                BuildMappingRows(relMappingRow);

                // This is reached only when the file loaded and every type passed verification.
                reqIfImportDialogModel.ShowMappingView(importMappingView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Holds what BuildMappingRows needs for one kind of ReqIF type: the types to map, the
        /// factory that adds a top-level row to the mapping view, and a selector for a type's
        /// attribute definitions. This lets all four kinds share one row builder.
        /// </summary>
        private class MappingRowData<SpecType> where SpecType : ViewModel, IIdentifiableViewModel
        {
            public IEnumerable<SpecType> SpecTypes { get; set; }
            public Func<bool, SpecTypeMappingRowModel> CreateMappingRowFunc { get; set; }
            public Func<SpecType, IEnumerable<AttributeDefinitionViewModel>> GetAttributeDefinitionsFunc { get; set; }
        }

        /// <summary>
        /// Checks the four type collections in turn. Null, empty and whitespace-only identifiers
        /// all count as blank, and Any stops at the first one found.
        /// </summary>
        private void VerifySpecTypes(ReqIfFileViewModel reqIfFileViewModel)
        {
            if (reqIfFileViewModel.SpecObjectTypes.Any(cur => string.IsNullOrWhiteSpace(cur.Identifier)) ||
                reqIfFileViewModel.SpecificationTypes.Any(cur => string.IsNullOrWhiteSpace(cur.Identifier)) ||
                reqIfFileViewModel.SpecRelationTypes.Any(cur => string.IsNullOrWhiteSpace(cur.Identifier)) ||
                reqIfFileViewModel.RelationGroupTypes.Any(cur => string.IsNullOrWhiteSpace(cur.Identifier)))
            {
                throw new Exception(LocalizationService.Localize("ReqIfSupportComponent_Exceptions_IdentifiableWithoutIdentifier"));
            }
        }

        /// <summary>
        /// For each spec object type, specification type and spec relation type, creates a new
        /// attribute definition on that type, has the service set it up as the description
        /// attribute and moves it to the front of the type's list. Relation group types are left
        /// unchanged.
        /// </summary>
        private void AddReqIfDESCAttribute(ReqIfFileViewModel reqIfFileViewModel)
        {
            foreach (SpecObjectTypeViewModel specObjectType in reqIfFileViewModel.SpecObjectTypes)
            {
                AttributeDefinitionViewModel reqIfDescAttributeDef
                    = ReqIfViewModelService.InitReqIfDescAttribute(specObjectType.CreateItemInAttributeDefinitions(true));
                specObjectType.MoveAttributeDefinitionToStart(reqIfDescAttributeDef);
            }

            foreach (SpecificationTypeViewModel specType in reqIfFileViewModel.SpecificationTypes)
            {
                AttributeDefinitionViewModel reqIfDescAttributeDef
                    = ReqIfViewModelService.InitReqIfDescAttribute(specType.CreateItemInAttributeDefinitions(true));
                specType.MoveAttributeDefinitionToStart(reqIfDescAttributeDef);
            }

            foreach (SpecRelationTypeViewModel specRelationType in reqIfFileViewModel.SpecRelationTypes)
            {
                AttributeDefinitionViewModel reqIfDescAttributeDef
                    = ReqIfViewModelService.InitReqIfDescAttribute(specRelationType.CreateItemInAttributeDefinitions(true));
                specRelationType.MoveAttributeDefinitionToStart(reqIfDescAttributeDef);
            }
        }

        /// <summary>
        /// Runs the QueryImportMappingView operation of ReqIfService, passing the import view model
        /// as both context and argument and no view models to refresh; the result is cast, so a
        /// result of another type throws.
        /// </summary>
        private ReqIfImportDialogMappingViewModel QueryImportMappingView(ReqIfImportDialogImportViewModel importViewModel)
        {
            bool getValuesRawAcrossNetwork = false;
            IEnumerable<ViewModel> viewModelsToRefresh = Enumerable.Empty<ViewModel>();

            return (ReqIfImportDialogMappingViewModel) ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService",
                "QueryImportMappingView", importViewModel, importViewModel, viewModelsToRefresh,
                getValuesRawAcrossNetwork);
        }

        /// <summary>
        /// Adds one row per type, below it one row per attribute definition in the type's own
        /// order, and below each enumeration-typed attribute one row per enum value. Example:
        /// attributes [DESC, Status] where Status has values at Index 2 and Index 1 give a type row
        /// with DESC and Status rows, and Status gets the Index 1 row before the Index 2 row.
        /// </summary>
        private void BuildMappingRows<SpecType>(MappingRowData<SpecType> rowData)
            where SpecType : ViewModel, IIdentifiableViewModel
        {
            foreach (SpecType specType in rowData.SpecTypes)
            {
                SpecTypeMappingRowModel currentSpecTypeMappingRow = rowData.CreateMappingRowFunc(true);
                currentSpecTypeMappingRow.ReqIfObject = specType;

                foreach (AttributeDefinitionViewModel attributeDefinition in
                    rowData.GetAttributeDefinitionsFunc(specType))
                {
                    AttributeDefinitionMappingRowModel currentAttributeDefMappingRow =
                        currentSpecTypeMappingRow.CreateItemInAttributeDefinitionMappingRows(true);
                    currentAttributeDefMappingRow.ReqIfObject = attributeDefinition;

                    if (attributeDefinition.EnumType != null)
                    {
                        // Sorting by Index keeps enum rows in the enumeration's index order,
                        // whatever the order of the Values collection.
                        foreach (DatatypeDefinitionEnumerationValueModel enumVal in attributeDefinition.EnumType.Values
                                     .OrderBy(cur => cur.Index))
                        {
                            EnumValueMappingRowModel enumValueMappingRow =
                                currentAttributeDefMappingRow.CreateItemInEnumValueMappingRows(true);
                            enumValueMappingRow.ReqIfObject = enumVal;
                        }
                    }
                }

                // The lookup runs after all attribute rows exist and takes the first row whose
                // identifier the service recognizes as the current-state attribute; types without
                // such a row keep their order.
                AttributeDefinitionMappingRowModel stateMappingRow = currentSpecTypeMappingRow
                    .AttributeDefinitionMappingRows.FirstOrDefault(cur =>
                        ReqIfViewModelService.IsCurrentStateAttribute(cur.ReqIfObject.Identifier));

                // Moving this row to the start also places it ahead of the description attribute
                // row that AddReqIfDESCAttribute put first.
                if (stateMappingRow != null)
                {
                    // Move current state to check if it matches the reqif mapping entrys specification
                    currentSpecTypeMappingRow.MoveAttributeDefinitionRowToStart(stateMappingRow);
                }
            }
        }
    }
}
