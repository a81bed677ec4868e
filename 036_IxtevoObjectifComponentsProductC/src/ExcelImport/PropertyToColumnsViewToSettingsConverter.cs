/*
 * Turns the mapping dialog's property-to-column rows into the
 * ExcelColumnsToArtefactPropertiesMapping settings object that the import uses and later
 * serializes onto the file. Convert copies the flags and the owner's identity, converts each row
 * with its value mappings, drops rows without a column header and value mappings without a
 * property value, and finally clears the property name of rows named Artefact_Uninitialized so
 * they count as unmapped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport
{
    public static class PropertyToColumnsViewToSettingsConverter
    {
        public static ExcelColumnsToArtefactPropertiesMapping Convert(
            IEnumerable<ArtefactPropertyToExcelColumnViewData> propertyToExcelColumns, IElement owner, string identifier, 
            WorkloadUnit workloadUnit, bool identifiedByIdentifier, bool createNewArtefacts, bool changeExistingArtefacts,
            string defaultStereoTypeForNewArtefactsName, string csvSeparator)
        {
            // The owner is kept as the string form of its EntityId XML, built from its runtime
            // type, id and version.
            XElement entityId = new EntityId(owner.GetType(), owner.Id.ToString(), owner.Version).ToXmlElement();
            var result = new ExcelColumnsToArtefactPropertiesMapping
            {
                ExcelColumnToArtefactPropertyMappings = new List<ExcelColumnToArtefactPropertyMapping>(),
                TargetOwnerId = entityId.ToString(),
                IdentifiedBy = identifier,
                WorkloadUnit = workloadUnit,
                IdentifiedByIdentifier = identifiedByIdentifier,
                CreateNewArtefacts = createNewArtefacts,
                ChangeExistingArtefacts = changeExistingArtefacts,
                DefaultStereoTypeForNewArtefactsName = defaultStereoTypeForNewArtefactsName,
                CsvSeparator = csvSeparator
            };
            
            foreach (ArtefactPropertyToExcelColumnViewData propertyToColumn in propertyToExcelColumns)
            {
                ExcelColumnToArtefactPropertyMapping mapping = ConvertToColumnToPropertyMapping(propertyToColumn);
                // Rows without a column header are dropped, while rows with a header but no
                // property name are kept.
                if (mapping.ColumnHeader != null)
                {
                    result.ExcelColumnToArtefactPropertyMappings.Add(mapping);
                }
            }

            // Runs after all rows are added; the cleared names make GetMappedColumns skip these
            // rows later.
            InvalidateUninitializedPropertiesMapping(result);
            
            return result;
        }

        private static void InvalidateUninitializedPropertiesMapping(
            ExcelColumnsToArtefactPropertiesMapping propertiesMapping) {
            foreach (var specialMapping in propertiesMapping.ExcelColumnToArtefactPropertyMappings
                .Where(mapping => mapping.ArtefactPropertyName == "Artefact_Uninitialized"))
            {
                // Only the name is cleared; the row and its column header stay in the settings.
                specialMapping.ArtefactPropertyName = null;
            }
        }

        private static ExcelColumnToArtefactPropertyMapping ConvertToColumnToPropertyMapping(
            ArtefactPropertyToExcelColumnViewData propertyToColumn)
        {
            var result = new ExcelColumnToArtefactPropertyMapping
            {
                ColumnHeader = propertyToColumn.ColumnHeader,
                ArtefactPropertyName = propertyToColumn.ArtefactPropertyName,
                ExcelValueToArtefactValueMappings = new List<ExcelValueToArtefactValueMapping>()
            };

            // Value mappings whose property value is null are dropped, so only Excel values with a
            // target value get translated.
            foreach (PropertyValueToExcelValueMappingViewData availableValueMapping 
                in propertyToColumn.ExistingValueMappings.Items)
            {
                ExcelValueToArtefactValueMapping mapping = ConvertToExcelValuesToArtefactValuesMapping(availableValueMapping);
                if (mapping.PropertyValue != null)
                {
                    result.ExcelValueToArtefactValueMappings.Add(mapping);
                }
            }
            return result;
        }

        private static ExcelValueToArtefactValueMapping ConvertToExcelValuesToArtefactValuesMapping(
            PropertyValueToExcelValueMappingViewData availableValueMapping)
        {
            return new ExcelValueToArtefactValueMapping
            {
                ExcelValue = availableValueMapping.ExcelValue,
                PropertyValue = availableValueMapping.PropertyValue
            };
        }
    }
}
