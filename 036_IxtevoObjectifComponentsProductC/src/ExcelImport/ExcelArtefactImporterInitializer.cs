/*
 * Prepares one import pass over an uploaded file: it detects the file's culture, configures an
 * IArtefactImporter with the import flags, builds column-to-property settings from a mapping view
 * and later stores those settings on the file. Callers construct it, set the three public flags,
 * call Init, then GetMappedColumns, and call SaveFileProductSetting after the rows are imported.
 * Init fills Settings, which both GetMappedColumns and SaveFileProductSetting read, so calling
 * either before Init fails on a null Settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport
{
    public class ExcelArtefactImporterInitializer
    {
        private RiaSession Session { get; set; }
        private FileProduct File { get; set; }
        private IElement TargetOwner { get; set; }
        /// <summary>
        /// Import flags that must be set before Init, because InitArtefactImporter and
        /// CreateSettings copy them into the importer and into the stored settings.
        /// </summary>
        public bool CreateNewArtefacts { get; set; }
        public bool ChangeExistingArtefacts { get; set; }
        public bool IdentifiedByIdentifier { get; set; }
        private ArtefactsExcelMappingViewData MappingView { get; set; }
        private IArtefactImporter ArtefactImporter { get; set; }
        private string CsvSeparatorToUse { get; set; }
        
        public ExcelArtefactImporterInitializer(RiaSession session, FileProduct fileProduct, IElement targetOwner, ArtefactsExcelMappingViewData mapping, IArtefactImporter artefactImporter, string csvSeparatorToUse)
        {
            Session = session;
            TargetOwner = targetOwner;
            // Assigned before GetCultureInfo runs, because that method passes CsvSeparatorToUse to
            // the cells service that reads the file.
            CsvSeparatorToUse = csvSeparatorToUse;
            File = fileProduct;
            
            // Opens the file just to let the cells service for its extension report the culture,
            // and closes the stream again before the constructor returns.
            CurrentCultureInfo = GetCultureInfo(fileProduct);
            MappingView = mapping;
            WorkloadUnit = mapping.WorkloadUnit;
            DefaultStereoTypeName = mapping.DefaultStereoTypeForNewArtefactsName;
            ArtefactImporter = artefactImporter;
        }

        public void Init()
        {
            InitArtefactImporter();
            Settings = CreateSettings();
        }

        private CultureInfo CurrentCultureInfo { get; set; }
        private WorkloadUnit WorkloadUnit { get; set; }
        private string DefaultStereoTypeName { get; set; }

        
        public void InitArtefactImporter()
        {
            // The flag becomes a property name: "Identifier" when rows are matched by identifier,
            // otherwise the empty string.
            var identifiedBy = IdentifiedByIdentifier ? "Identifier" : string.Empty;
            ArtefactImporter.Init(Session, CurrentCultureInfo, identifiedBy, TargetOwner, WorkloadUnit, CreateNewArtefacts, ChangeExistingArtefacts, DefaultStereoTypeName);
        }

        /// <summary>
        /// Builds the settings from every property-to-column row of the mapping view, with the same
        /// flags and identification that were given to the importer.
        /// </summary>
        public ExcelColumnsToArtefactPropertiesMapping CreateSettings()
        {
            List<ArtefactPropertyToExcelColumnViewData> allMappings = MappingView.ArtefactPropertyToExcelColumnViews.Items;
            var identifiedBy = IdentifiedByIdentifier ? "Identifier" : string.Empty;
            return PropertyToColumnsViewToSettingsConverter.Convert(allMappings, TargetOwner, identifiedBy, WorkloadUnit, IdentifiedByIdentifier, 
                CreateNewArtefacts, ChangeExistingArtefacts, DefaultStereoTypeName, CsvSeparatorToUse);
        }
        
        public Dictionary<long, ExcelColumnToArtefactPropertyMapping> MappedColumns { get; private set; }
        public ExcelColumnsToArtefactPropertiesMapping Settings { get; private set; }

        /// <summary>
        /// Resolves each mapping to the column index of the Excel header with the same name, e.g. a
        /// mapping for header Title whose header view has ColumnIdx 2 gets key 2. Mappings without
        /// a property name are skipped, as are headers missing from the file. Two mappings on the
        /// same header would add the same key twice and throw.
        /// </summary>
        public Dictionary<long, ExcelColumnToArtefactPropertyMapping> GetMappedColumns()
        {
            var excelProperties = MappingView.ExcelPropertyViews.Items;
            var result = new Dictionary<long, ExcelColumnToArtefactPropertyMapping>();
            foreach (var columnToPropertyMapping in Settings.ExcelColumnToArtefactPropertyMappings)
            {
                if (string.IsNullOrEmpty(columnToPropertyMapping.ArtefactPropertyName))
                {
                    continue;
                }

                var excelProperty = excelProperties.FirstOrDefault(
                    excelPropertyData => excelPropertyData.HeaderName == columnToPropertyMapping.ColumnHeader);
                if (excelProperty != null)
                {
                    result.Add(excelProperty.ColumnIdx, columnToPropertyMapping);
                }
            }
            return result;
        }

        private CultureInfo GetCultureInfo(FileProduct fileProduct)
        {
            var cultureInfo = CultureInfo.GetCultureInfo("de-DE");
            using (Stream fileToUploadStream = fileProduct.GetFileStream(fileProduct.ContentIdentifier, FileAccess.Read))
            {
                cultureInfo = CellsService.GetCellsServiceFromExtension(fileProduct.FileExtension, CsvSeparatorToUse).GetCultureInfo(fileToUploadStream);
            }
            return cultureInfo;
        }
        
        /// <summary>
        /// Reuses the file's setting with the same key if there is one, so each file keeps one
        /// stored mapping per artefact type and a later import overwrites its XML.
        /// </summary>
        public void SaveFileProductSetting()
        {
            Type artefactType = ArtefactImporter.ArtefactType;

            string settingsXml = Settings.Serialize();
            var settingsKey = GetSettingsKey(artefactType);
            var setting = File.GetSettings(Session).FirstOrDefault(s => s.SettingKey == settingsKey);
            if (setting == null)
            {
                setting = new FileProductSetting(Session)
                {
                    Name = string.Empty,
                    StereoType = Session.GetGlobalStereoTypeByType(typeof(FileProductSetting)),
                    SettingKey = settingsKey,
                    FileProduct = File
                };
            }
                
            setting.SettingAsXml = settingsXml;
            Session.SaveOrUpdate(setting);
        }
        
        /// <summary>
        /// A type named Task, for example, yields the key ArtefactImportSetting_Task.
        /// </summary>
        private static string GetSettingsKey(Type artefactType) {
            return $"ArtefactImportSetting_{artefactType.Name}";
        }
    }
}
