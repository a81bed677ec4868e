/*
 * Turns the Excel import dialog's mapping view into an importer setup and a lookup from sheet
 * column to property mapping. InitArtefactImporterAndCreateSettings runs three steps in order. It
 * first initialises the given importer with the workbook's culture and the dialog's options. It
 * then builds an ExcelColumnsToArtefactPropertiesMapping from the view's property-to-column rows,
 * and finally matches those rows to the sheet's columns by header text. During conversion, rows
 * without a column header and value pairs without a property value are dropped. Rows still set to
 * the "Artefact_Uninitialized" placeholder are cleared, so the column lookup later skips them.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    public class ExcelImportInitFacade
    {
        public static ExcelColumnsToArtefactPropertiesMapping InitArtefactImporterAndCreateSettings(
            RiaSession session,
            ArtefactsFromExcelDialogData importDialog,
            FileProduct fileProduct,
            IElement targetOwner,
            IArtefactImporter masterImporter,
            ArtefactsExcelMappingViewData mappingView,
            out Dictionary<long, ExcelColumnToArtefactPropertyMapping> mappedColumns
        )
        {
            // The importer is set up before the settings are built. Settings creation itself does
            // not read from the importer.
            InitArtefactImporter(session, importDialog, fileProduct, targetOwner, masterImporter, mappingView);
            var mappings = CreateSettings(importDialog, targetOwner, mappingView);
            var excelColumns = mappingView.ExcelPropertyViews.Items;
            // The out dictionary is keyed by the sheet's ColumnIdx, so callers can go straight
            // from a column to its property mapping.
            mappedColumns = GetMappedColumns(mappings, excelColumns);
            return mappings;
        }

        public static void InitArtefactImporter(
            RiaSession session,
            ArtefactsFromExcelDialogData importDialog,
            FileProduct fileProduct,
            IElement targetOwner,
            IArtefactImporter masterImporter,
            ArtefactsExcelMappingViewData mappingView
        )
        {
            var cultureInfo = GetCultureInfo(fileProduct);
            // The importer gets "Identifier" only when the dialog both asks to identify by
            // identifier and has one. CreateSettings tests IdentifiedByIdentifier alone. With
            // IdentifiedByIdentifier true and HasIdentifier false, the importer gets an empty
            // string while the settings' IdentifiedBy is "Identifier".
            var identifier = importDialog.IdentifiedByIdentifier && importDialog.HasIdentifier ? nameof(Artifact.Identifier) : string.Empty;
            var workloadUnit = mappingView.WorkloadUnit;
            var defaultStereoTypeName = mappingView.DefaultStereoTypeForNewArtefactsName;
            masterImporter.Init(session, cultureInfo, identifier, targetOwner, workloadUnit, importDialog.CreateNewArtefacts, importDialog.ChangeExistingArtefacts,
                defaultStereoTypeName);
        }

        /// <summary>
        /// Reads the property-to-column rows, identification flag, default stereotype name and
        /// workload unit from the dialog and view. It hands them to
        /// ConvertToColumnsToPropertiesMapping and returns a new settings object each call.
        /// </summary>
        public static ExcelColumnsToArtefactPropertiesMapping CreateSettings(ArtefactsFromExcelDialogData importDialog, IElement targetOwner, ArtefactsExcelMappingViewData mappingView)
        {
            var propertyToExcelColumns = mappingView.ArtefactPropertyToExcelColumnViews.Items;
            var identifier = importDialog.IdentifiedByIdentifier ? nameof(Artifact.Identifier) : string.Empty;
            var defaultStereoTypeForNewArtefactsName = mappingView.DefaultStereoTypeForNewArtefactsName;
            var workloadUnit = mappingView.WorkloadUnit;
            return ConvertToColumnsToPropertiesMapping(
                propertyToExcelColumns, targetOwner, identifier, workloadUnit, importDialog.IdentifiedByIdentifier,
                importDialog.CreateNewArtefacts, importDialog.ChangeExistingArtefacts,
                defaultStereoTypeForNewArtefactsName);
        }

        /// <summary>
        /// Maps each usable property mapping to the index of the sheet column whose HeaderName
        /// exactly equals its ColumnHeader; this is a case-sensitive ordinal comparison, and the
        /// first match wins. Mappings with no matching column are dropped. Dictionary.Add throws
        /// ArgumentException if two mappings resolve to the same column index, for example two
        /// mappings sharing one header.
        /// </summary>
        public static Dictionary<long, ExcelColumnToArtefactPropertyMapping> GetMappedColumns(
            ExcelColumnsToArtefactPropertiesMapping excelColumnsToArtefactPropertiesMapping,
            IEnumerable<ExcelPropertyViewData> excelPropertyDatas
        )
        {
            var mappedColumns = new Dictionary<long, ExcelColumnToArtefactPropertyMapping>();
            foreach (var columnToPropertyMapping in excelColumnsToArtefactPropertiesMapping.ExcelColumnToArtefactPropertyMappings)
            {
                // Skips mappings that were never assigned a property, including those nulled by
                // InvalidateUninitializedPropertiesMapping.
                if (string.IsNullOrEmpty(columnToPropertyMapping.ArtefactPropertyName))
                {
                    continue;
                }

                var excelDataMatchingToMapping = excelPropertyDatas
                    .FirstOrDefault(excelPropertyData => excelPropertyData.HeaderName == columnToPropertyMapping.ColumnHeader);

                if (excelDataMatchingToMapping != null)
                {
                    mappedColumns.Add(excelDataMatchingToMapping.ColumnIdx, columnToPropertyMapping);
                }
            }

            return mappedColumns;
        }

        private static ExcelColumnsToArtefactPropertiesMapping ConvertToColumnsToPropertiesMapping(
            IEnumerable<ArtefactPropertyToExcelColumnViewData> propertyToExcelColumns,
            IElement owner,
            string identifier,
            WorkloadUnit workloadUnit,
            bool identifiedByIdentifier,
            bool createNewArtefacts, bool changeExistingArtefacts,
            string defaultStereoTypeForNewArtefactsName
        )
        {
            // The owner is stored in the settings as the string form of an EntityId XML element,
            // built from its runtime type, id text and version.
            var targetOwnerEntityId = new EntityId(owner.GetType(), owner.Id.ToString(), owner.Version);
            XElement targetOwnerEntityIdAsXml = targetOwnerEntityId.ToXmlElement();
            var columnsToPropertiesMapping = new ExcelColumnsToArtefactPropertiesMapping
            {
                ExcelColumnToArtefactPropertyMappings = new List<ExcelColumnToArtefactPropertyMapping>(),
                TargetOwnerId = targetOwnerEntityIdAsXml.ToString(),
                IdentifiedBy = identifier,
                WorkloadUnit = workloadUnit,
                IdentifiedByIdentifier = identifiedByIdentifier,
                CreateNewArtefacts = createNewArtefacts,
                ChangeExistingArtefacts = changeExistingArtefacts,
                DefaultStereoTypeForNewArtefactsName = defaultStereoTypeForNewArtefactsName
            };
            foreach (var propertyToColumn in propertyToExcelColumns)
            {
                var mapping = ConvertToColumnToPropertyMapping(propertyToColumn);
                // Only a null header drops a row; an empty-string header is kept.
                if (mapping.ColumnHeader != null)
                {
                    columnsToPropertiesMapping.ExcelColumnToArtefactPropertyMappings.Add(mapping);
                }
            }

            // Runs after all rows are added. Placeholder rows stay in the list with a null
            // property name instead of being removed.
            InvalidateUninitializedPropertiesMapping(columnsToPropertiesMapping);

            return columnsToPropertiesMapping;
        }

        private static void InvalidateUninitializedPropertiesMapping(ExcelColumnsToArtefactPropertiesMapping propertiesMapping)
        {
            // The comparison is exact, so any other spelling of the placeholder is left as a real
            // property name.
            foreach (var mapping in propertiesMapping.ExcelColumnToArtefactPropertyMappings.Where(
                         mapping => mapping.ArtefactPropertyName == "Artefact_Uninitialized"))
            {
                mapping.ArtefactPropertyName = null;
            }
        }

        private static ExcelColumnToArtefactPropertyMapping ConvertToColumnToPropertyMapping(ArtefactPropertyToExcelColumnViewData propertyToColumn)
        {
            var columnToPropertyMapping = new ExcelColumnToArtefactPropertyMapping
            {
                ColumnHeader = propertyToColumn.ColumnHeader,
                ArtefactPropertyName = propertyToColumn.ArtefactPropertyName,
                ExcelValueToArtefactValueMappings = new List<ExcelValueToArtefactValueMapping>()
            };
            // Each offered value mapping is copied into a new ExcelValueToArtefactValueMapping.
            // Pairs whose PropertyValue is null are left out, while a null ExcelValue is kept.
            foreach (var availableValueMapping in propertyToColumn.ExistingValueMappings.Items)
            {
                var valuesMapping = ConvertToExcelValuesToArtefactValuesMapping(availableValueMapping);
                if (valuesMapping.PropertyValue != null)
                {
                    columnToPropertyMapping.ExcelValueToArtefactValueMappings.Add(valuesMapping);
                }
            }

            return columnToPropertyMapping;
        }

        private static ExcelValueToArtefactValueMapping ConvertToExcelValuesToArtefactValuesMapping(PropertyValueToExcelValueMappingViewData availableValueMapping)
        {
            return new ExcelValueToArtefactValueMapping
            {
                ExcelValue = availableValueMapping.ExcelValue,
                PropertyValue = availableValueMapping.PropertyValue
            };
        }

        /// <summary>
        /// Reads the culture from the file product's "Content" stream through ExcelCellsService.
        /// The stream is opened read-only and disposed before the culture is returned. The de-DE
        /// value assigned first is replaced by the service result.
        /// </summary>
        private static CultureInfo GetCultureInfo(FileProduct fileProduct)
        {
            CultureInfo currentCultureInfo = CultureInfo.GetCultureInfo("de-DE");
            using (Stream fileStream = fileProduct.GetFileStream("Content", FileAccess.Read))
            {
                CellsService cellService = new ExcelCellsService();
                currentCultureInfo = cellService.GetCultureInfo(fileStream);
            }
            return currentCultureInfo;
        }
    }
}
