/*
 * Builds the view data a user edits to map spreadsheet columns onto artefact properties. Generate
 * queries the result object from the session, builds the view for the StereoType property, reads
 * column headers and distinct cell values from the file stream, lists every artefact property
 * reported by the meta info service, and finally restores a mapping saved earlier as XML in the
 * file's settings. Work in progress is kept in private properties, chiefly ExcelMapping and
 * StereoTypePropertyView, so the later steps depend on the earlier ones having set them. The order
 * of calls inside Generate therefore matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport
{
    /// <summary>
    /// Builds an excel mapping view data.
    /// </summary>
    public class ExcelMappingGenerator
    {
        #region Properties

        /// <summary>
        /// The result under construction: Generate replaces it and every later step writes into it.
        /// </summary>
        private ArtefactsExcelMappingViewData ExcelMapping { get; set; }

        private IArtefactMetaInfoService MetaInfoService { get; set; }

        private RiaSession Session { get; set; }

        /// <summary>
        /// View of the StereoType property. HasStereoTypePropertyViewStereotypNameAsValue reads its
        /// values, so it must be set before saved settings are applied.
        /// </summary>
        private ArtefactPropertyViewData StereoTypePropertyView { get; set; }

        private string CsvSeparatorToUse { get; set; }

        /// <summary>
        /// Gets or sets the required row group level depth to import correctly for excel files with multi-level headers.
        /// </summary>
        /// <value>
        /// The required excel row group level depth to import correctly.
        /// </value>
        public int ExcelRowGroupLevelDepth { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelMappingGenerator"/> class.
        /// </summary>
        /// <param name="session">The session used to query additional model info.</param>
        /// <param name="metaInfoService">The meta information service.</param>
        /// <param name="csvSeparatorToUse">The CSV separator to use.</param>
        public ExcelMappingGenerator(RiaSession session, IArtefactMetaInfoService metaInfoService, string csvSeparatorToUse)
        {
            ExcelRowGroupLevelDepth = 0;

            Session = session;
            CsvSeparatorToUse = csvSeparatorToUse;
            MetaInfoService = metaInfoService;
            // The service is initialised once here with the session, before any
            // GetArtefactPropertyInfos or ArtefactType call made by the other methods.
            MetaInfoService.Init(Session);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Generates the excel mapping view data including existing excel columns.
        /// </summary>
        public ArtefactsExcelMappingViewData Generate(FileProduct excelFile)
        {
            // Each Generate call replaces the ExcelMapping of any previous call with what the
            // session returns.
            ExcelMapping = Session.QueryViewData<ArtefactsExcelMappingViewData>(null, 0);

            // Built first and stored because the settings step at the end compares the saved
            // default stereotype name against this view's values.
            StereoTypePropertyView = CreateStereoTypePropertyViewData();

            // Column views must exist before the settings step, which matches saved column headers
            // against them.
            FillExcelMappingWithInfosFromFile(excelFile);

            ExcelMapping.StereoTypeArtefactPropertyView = StereoTypePropertyView;
            // Property views must also exist before the settings step: saved property names are
            // looked up among them, and restoring returns without change when they are null.
            ExcelMapping.ArtefactPropertyViews = CreateArtefactPropertyViews();
            ExcelMapping.CsvSeparator = CsvSeparatorToUse;

            // Runs last because it sets the default stereotype name, IsMapped and the workload
            // unit on top of everything built above.
            FillExcelMappingByFileProductSettings(excelFile, StereoTypePropertyView);

            return ExcelMapping;
        }

        /// <summary>
        /// Returns the view of the property named StereoType when the meta info lists one,
        /// otherwise a newly constructed ArtefactPropertyViewData with none of its properties set
        /// here.
        /// </summary>
        public ArtefactPropertyViewData CreateStereoTypePropertyViewData()
        {
            var stereoTypePropertyInfo = GetStereoTypePropertyInfo(MetaInfoService);
            if (stereoTypePropertyInfo != null)
            {
                return CreateArtefactStereoTypePropertyViewData(stereoTypePropertyInfo);
            }
            return new ArtefactPropertyViewData();
        }

        public void FillExcelMappingByFileProductSettings(FileProduct excelFile, ArtefactPropertyViewData stereoTypePropertyView)
        {
            // determine if we have settings to recognize the excel columns and initialize all properties
            var settingsKey = CreateSettingsKey(MetaInfoService.ArtefactType);
            // Settings are keyed per artefact type name; if several settings share the key, only
            // the first is used.
            FileProductSetting settings = excelFile.GetSettings(Session).FirstOrDefault(setting => setting.SettingKey == settingsKey);

            // With no saved settings, the default stereotype falls back to the stereotype view's
            // default and the mapping is reported as not yet mapped.
            if (settings == null)
            {
                ExcelMapping.DefaultStereoTypeForNewArtefactsName = stereoTypePropertyView.DefaultValue;
                ExcelMapping.IsMapped = false;
            }
            else
            {
                // DeserializeFromXml yields null for blank XML and for any deserialization
                // failure; both are treated below exactly like missing settings.
                var mapping = ExcelColumnsToArtefactPropertiesMapping.DeserializeFromXml(settings.SettingAsXml);

                if (mapping == null)
                {
                    ExcelMapping.DefaultStereoTypeForNewArtefactsName = stereoTypePropertyView.DefaultValue;
                    ExcelMapping.IsMapped = false;
                    return;
                }

                // The saved default stereotype is kept only if it is still one of the current
                // stereotype values.
                SetDefaultStereoTypeName(mapping, stereoTypePropertyView);

                // When the saved column list is null, only the default stereotype and workload
                // unit are restored, yet IsMapped is still set to true.
                if (mapping.ExcelColumnToArtefactPropertyMappings != null)
                {
                    // map the settings
                    // build col/value mappings --> just the first mapping is used
                    // defining existing values
                    RestoreExistingValueMappingFromSettings(mapping.ExcelColumnToArtefactPropertyMappings);
                }

                ExcelMapping.WorkloadUnit = mapping.WorkloadUnit;
                ExcelMapping.IsMapped = true;
            }
        }

        #endregion

        #region  private methods

        /// <summary>
        /// Opens the Content stream read-only, picks a cells service by file extension, passing
        /// along the CSV separator, and builds one view per column plus one mapping view per
        /// column; the stream is disposed when the block ends.
        /// </summary>
        private void FillExcelMappingWithInfosFromFile(FileProduct excelFile)
        {
            // get the stream and process column information
            using (Stream stream = excelFile.GetFileStream("Content", FileAccess.Read))
            {
                var cellsServices = CellsService.GetCellsServiceFromExtension(excelFile.FileExtension, CsvSeparatorToUse);
                var infos = cellsServices.GetColumnInfosFromExcel(stream);

                // The mapping views are built from these filtered column views, so value mappings
                // exist only for the values kept by CreateExcelProperties and FillExistingValues.
                var viewData = CreateExcelProperties(infos);
                ExcelMapping.ExcelPropertyViews = viewData;
                ExcelMapping.ArtefactPropertyToExcelColumnViews = CreateArtefactMappings(viewData);
            }
        }

        /// <summary>
        /// One view per property info from the meta info service, with no filtering, so a
        /// StereoType property also appears here if it is listed.
        /// </summary>
        private ViewDataCollection<ArtefactPropertyViewData> CreateArtefactPropertyViews()
        {
            ViewDataCollection<ArtefactPropertyViewData> artefactPropertyViewDatas = new ViewDataCollection<ArtefactPropertyViewData>();
            foreach (ArtefactPropertyInfo artefactInfo in MetaInfoService.GetArtefactPropertyInfos())
            {
                var property = new ArtefactPropertyViewData()
                {
                    ArtefactPropertyName = artefactInfo.ArtefactPropertyName,
                    ArtefactPropertyUnit = artefactInfo.ArtefactPropertyUnit,
                    ArtefactDisplayKey = GetLocalizedArtefactPropertyName(artefactInfo),
                    DefaultValue = artefactInfo.DefaultValue,
                    PropertyValues = new Dictionary<long, string>(),
                    ParentStereotypeId = artefactInfo.ParentStereotypeId
                };

                // Without existing values the dictionary stays empty, and restoring then leaves
                // ValidateValueMapping false for that property.
                if (artefactInfo.ExistingPropertyValuesForMapping != null)
                {
                    property.PropertyValues = GetPropertyValues(artefactInfo);
                }

                artefactPropertyViewDatas.Items.Add(property);
            }
            return artefactPropertyViewDatas;
        }

        /// <summary>
        /// Resolves a property by name on the artefact type; for wrapper types it falls back to the
        /// same-named property on IDomainElement. Returns null when neither has it, otherwise the
        /// localization key of the found property.
        /// </summary>
        private string GetLocalizedArtefactPropertyName(ArtefactPropertyInfo artefactProperty)
        {
            if (artefactProperty == null || String.IsNullOrEmpty(artefactProperty.ArtefactPropertyName))
            {
                return null;
            }

            // Reflection lookup of a public property with exactly this name.
            var localizableProperty = MetaInfoService.ArtefactType.GetProperty(artefactProperty.ArtefactPropertyName);

            if (localizableProperty == null)
            {
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(MetaInfoService.ArtefactType))
                {
                    // if the artefact type is a wrapper (like the QualityGap) the needed property Comments is defined in the IDomainElement interface
                    localizableProperty = typeof(IDomainElement).GetProperty(artefactProperty.ArtefactPropertyName);
                }

                if (localizableProperty == null)
                {
                    return null;
                }
            }

            return localizableProperty.ToLocalizationKey();
        }

        /// <summary>
        /// Unlike CreateArtefactPropertyViews, this uses GetPropertyValuesFromExistingValues, so
        /// stereotype objects are keyed by their Id and labelled by their Name; ParentStereotypeId
        /// is not set.
        /// </summary>
        private ArtefactPropertyViewData CreateArtefactStereoTypePropertyViewData(ArtefactPropertyInfo stereoTypePropertyInfo)
        {
            var property = new ArtefactPropertyViewData()
            {
                ArtefactPropertyName = stereoTypePropertyInfo.ArtefactPropertyName,
                ArtefactPropertyUnit = stereoTypePropertyInfo.ArtefactPropertyUnit,
                ArtefactDisplayKey = GetLocalizedArtefactPropertyName(stereoTypePropertyInfo),
                DefaultValue = stereoTypePropertyInfo.DefaultValue,
                PropertyValues = new Dictionary<long, string>()
            };

            if (stereoTypePropertyInfo.ExistingPropertyValuesForMapping != null)
            {
                property.PropertyValues = GetPropertyValuesFromExistingValues(stereoTypePropertyInfo);
            }

            return property;
        }

        private ArtefactPropertyInfo GetStereoTypePropertyInfo(IArtefactMetaInfoService metaInfoService)
        {
            // Exact, case-sensitive name match; null when the meta info has no such property.
            return metaInfoService.GetArtefactPropertyInfos().FirstOrDefault(prop => prop.ArtefactPropertyName == "StereoType");
        }

        /// <summary>
        /// Keys: an enum uses its integer value with text TypeName_Value, an IStereoType uses Id
        /// and Name, and any other value gets a counter starting at 0 that only those other values
        /// advance. Dictionary.Add throws on a repeated key, e.g. enum value 0 followed by a plain
        /// value that also gets key 0.
        /// </summary>
        private Dictionary<long, string> GetPropertyValuesFromExistingValues(ArtefactPropertyInfo stereoTypePropertyInfos)
        {
            Dictionary<long, string> propertyValues = new Dictionary<long, string>();

            // IMPORTANT !!!
            // If this enumeration is changed the frontend doesn't work any longer
            // because the key for each enum value isn't used any longer.
            // Instead the enumeration value is used (integer from typeof(AbstractState).
            // Due to this and the import functionality not working for other metamodels
            // Enumeration values will be imported correctly for now, but not as stereotypes.
            int index = 0;
            foreach (var value in stereoTypePropertyInfos.ExistingPropertyValuesForMapping)
            {
                if (value is Enum)
                {
                    // Unboxing the object to int requires the enum's underlying type to be int.
                    int key = (int)value;
                    propertyValues.Add(key, value.GetType().Name + "_" + value);
                }
                else if (value is IStereoType)
                {
                    var stereotype = value as IStereoType;
                    propertyValues.Add(stereotype.Id, stereotype.Name);
                }
                else
                {
                    propertyValues.Add(index++, value.ToString());
                }
            }

            return propertyValues;
        }

        /// <summary>
        /// For each column whose header has a saved mapping to a property that still exists, this
        /// restores the property name and switches value validation on only for unit-less
        /// properties with listed values. Each distinct cell value then gets its saved target if
        /// that target is still allowed, otherwise a property value equal to the cell text,
        /// otherwise null.
        /// </summary>
        private void RestoreExistingValueMappingFromSettings(IEnumerable<ExcelColumnToArtefactPropertyMapping> columnToPropertyMappings)
        {
            // Returns without change when there is no mapping or no property views yet.
            if (ExcelMapping == null || ExcelMapping.ArtefactPropertyViews == null)
            {
                return;
            }

            foreach (var view in ExcelMapping.ArtefactPropertyToExcelColumnViews.Items)
            {
                var columnHeader = view.ColumnHeader;
                // Headers match exactly and case-sensitively; the first saved entry wins if a
                // header repeats.
                var columnMapping = columnToPropertyMappings.FirstOrDefault(artefact => artefact.ColumnHeader == columnHeader);

                if (columnMapping == null)
                {
                    continue;
                }

                string propertyNameFromSettings = columnMapping.ArtefactPropertyName;
                ArtefactPropertyViewData propertyViewFromSettings =
                    ExcelMapping.ArtefactPropertyViews.Items.FirstOrDefault(
                        prop => prop.ArtefactPropertyName == propertyNameFromSettings);

                if (propertyViewFromSettings == null)
                {
                    continue;
                }

                view.ArtefactPropertyName = propertyNameFromSettings;
                // For example, a property with unit "h", or one with an empty value dictionary, is
                // not validated.
                view.ValidateValueMapping = string.IsNullOrWhiteSpace(propertyViewFromSettings.ArtefactPropertyUnit) && propertyViewFromSettings.PropertyValues.Count > 0;

                var existingValueMappingsFromSettings = columnMapping.ExcelValueToArtefactValueMappings;
                // A column with an empty saved value list keeps its value mappings untouched.
                if (!existingValueMappingsFromSettings.Any())
                {
                    continue;
                }

                foreach (var existingValueMapping in view.ExistingValueMappings.Items)
                {
                    var existingExcelValueToArtefactValueMappingFromSettings = existingValueMappingsFromSettings.FirstOrDefault(prop => prop.ExcelValue == existingValueMapping.ExcelValue);

                    string propertyValue;

                    if (IsPropertyValueWithValueFromSettingsExisting(existingExcelValueToArtefactValueMappingFromSettings, propertyViewFromSettings))
                    {
                        propertyValue = existingExcelValueToArtefactValueMappingFromSettings.PropertyValue;
                    }
                    else
                    {
                        // Fallback: take the allowed value identical to the cell text, e.g. cell
                        // "High" maps to allowed value "High"; with no match the result is null.
                        propertyValue = propertyViewFromSettings.PropertyValues.Values.FirstOrDefault(prop => prop == existingValueMapping.ExcelValue);
                    }
                    // Written for every listed cell value, so a value with no match is cleared to
                    // null.
                    existingValueMapping.PropertyValue = propertyValue;
                }
            }
        }

        /// <summary>
        /// True only when a saved pair exists and its target is still among the property's allowed
        /// values.
        /// </summary>
        private static bool IsPropertyValueWithValueFromSettingsExisting(ExcelValueToArtefactValueMapping existingExcelValueToArtefactValueMappingFromSettings, ArtefactPropertyViewData fittingPropertyViewData)
        {
            return existingExcelValueToArtefactValueMappingFromSettings != null
                && fittingPropertyViewData.PropertyValues.Any(prop => prop.Value == existingExcelValueToArtefactValueMappingFromSettings.PropertyValue);
        }

        private void SetDefaultStereoTypeName(ExcelColumnsToArtefactPropertiesMapping settings, ArtefactPropertyViewData stereoTypePropertyView)
        {
            string settingsStereoTypeName = settings.DefaultStereoTypeForNewArtefactsName;

            if (HasStereoTypePropertyViewStereotypNameAsValue(settingsStereoTypeName))
            {
                ExcelMapping.DefaultStereoTypeForNewArtefactsName = settingsStereoTypeName;
            }
            else
            {
                // the defaultvalue of the property view contains the first possible option
                ExcelMapping.DefaultStereoTypeForNewArtefactsName = stereoTypePropertyView.DefaultValue;
            }
        }

        /// <summary>
        /// True only for a non-empty name that equals, case-sensitively, one of the values of
        /// StereoTypePropertyView.
        /// </summary>
        private bool HasStereoTypePropertyViewStereotypNameAsValue(string stereoTypeName)
        {
            bool isExisting = !string.IsNullOrEmpty(stereoTypeName);
            bool isStereoTypeValue = StereoTypePropertyView.PropertyValues.Any(asc => asc.Value == stereoTypeName);
            return isExisting && isStereoTypeValue;
        }

        /// <summary>
        /// One mapping view per column, with the header copied and one value mapping per kept cell
        /// value; PropertyValue is left unset until settings are restored.
        /// </summary>
        private static ViewDataCollection<ArtefactPropertyToExcelColumnViewData> CreateArtefactMappings(ViewDataCollection<ExcelPropertyViewData> excelPropertyViewDatas)
        {
            var viewCollection = new ViewDataCollection<ArtefactPropertyToExcelColumnViewData>();

            foreach (var excelProperty in excelPropertyViewDatas.Items)
            {
                ArtefactPropertyToExcelColumnViewData mappingView = new ArtefactPropertyToExcelColumnViewData()
                {
                    ColumnHeader = excelProperty.HeaderName,
                    ExistingValueMappings = new ViewDataCollection<PropertyValueToExcelValueMappingViewData>()
                };

                FillExistingValueMappings(excelProperty, mappingView);

                viewCollection.Add(mappingView);
            }

            return viewCollection;
        }

        private static void FillExistingValueMappings(ExcelPropertyViewData excelProperty, ArtefactPropertyToExcelColumnViewData artefactPropertyToExcelColumnViewData)
        {
            foreach (ExcelPropertyValueViewData existingvalue in excelProperty.ExistingValues.Items)
            {
                var existingValueMapping = new PropertyValueToExcelValueMappingViewData()
                {
                    ExcelValue = existingvalue.ExcelValue
                };

                artefactPropertyToExcelColumnViewData.ExistingValueMappings.Add(existingValueMapping);
            }
        }

        /// <summary>
        /// One view per column with its index and header; distinct values are listed only when the
        /// column has at most 20 representable values, so a column with 21 gets an empty list.
        /// </summary>
        private static ViewDataCollection<ExcelPropertyViewData> CreateExcelProperties(IEnumerable<ColumnInfo> columnInfos)
        {
            var viewCollection = new ViewDataCollection<ExcelPropertyViewData>();

            foreach (var columnInfo in columnInfos)
            {
                var excelPropertyViewData = new ExcelPropertyViewData
                {
                    ColumnIdx = columnInfo.ColumnIdx,
                    HeaderName = columnInfo.HeaderName,
                    ExistingValues = new ViewDataCollection<ExcelPropertyValueViewData>()
                };

                // Just add existing values and labels if there aren't many unique values
                if (columnInfo.ExistingRepresentableValues.Count() <= 20)
                {
                    FillExistingValues(columnInfo, excelPropertyViewData);
                }

                viewCollection.Add(excelPropertyViewData);
            }

            return viewCollection;
        }

        private static void FillExistingValues(ColumnInfo columnInfo, ExcelPropertyViewData excelPropertyViewData)
        {
            foreach (string value in columnInfo.ExistingRepresentableValues)
            {
                // Values longer than 100 characters are skipped, so a column may list fewer values
                // than it has.
                if (value.Length > 100)
                {
                    continue;
                }

                var datafromViewData = new ExcelPropertyValueViewData()
                {
                    ExcelValue = value
                };

                excelPropertyViewData.ExistingValues.Add(datafromViewData);
            }
        }

        /// <summary>
        /// For an artefact type named Task this yields ArtefactImportSetting_Task.
        /// </summary>
        private static string CreateSettingsKey(Type artefactType)
        {
            return $"ArtefactImportSetting_{artefactType.Name}";
        }

        /// <summary>
        /// Unlike GetPropertyValuesFromExistingValues, stereotype objects here get a counter key
        /// and their ToString text. A counter key can collide with a later enum value and make Add
        /// throw, e.g. a string at 0 followed by an enum with value 0.
        /// </summary>
        private Dictionary<long, string> GetPropertyValues(ArtefactPropertyInfo artefactPropertyInfo)
        {
            var propertyValues = new Dictionary<long, string>();
            int index = 0;

            foreach (var value in artefactPropertyInfo.ExistingPropertyValuesForMapping)
            {
                if (value is Enum)
                {
                    string translatedValue = value.GetType().Name + "_" + value;
                    // Enum values overwrite index, so a following non-enum value continues after
                    // that number; e.g. enum 5 then a string gives the string key 6.
                    index = (int)value; // the key should be the stereoTypeValue from the DB here (see also tbl_Stereotype.XmiID)
                    propertyValues.Add(index++, translatedValue);
                }
                else
                {
                    propertyValues.Add(index++, value.ToString());
                }
            }

            return propertyValues;
        }

        #endregion
    }
}
