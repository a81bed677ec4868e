/*
 * Builds and refreshes the dialog data for importing artefacts from an Excel or CSV file product,
 * dispatched through three operation ids. CreateDialogAndMappingsFromFile checks import rights and
 * resolves one or two artefact meta info services from the input settings. It seeds dialog options
 * and the CSV separator from a setting stored on the file, then generates master and optional
 * detail column mappings. RefreshMappingsFromFile regenerates those mappings from an existing
 * mapping dialog, reusing its separator. GetImportInfo only reads a dialog kept in the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    public class ExcelImportDialogService : IModelService
    {
        /// <summary>
        /// Passed to VerifyExportImportRights; only CreateDialogAndMappingsFromFile uses it.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        /// <summary>
        /// Shared instance state, set by the public operations and read by InitDialogs, the
        /// settings reader and the private overload. Those helpers need it set before they run.
        /// </summary>
        public RiaSession Session { get; set; }
        public FileProduct ExcelFile { get; set; }

        /// <summary>
        /// Maps each operation id to its method; an unknown id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            if (operationId == "CreateDialogAndMappingsFromFile")
            {
                viewData = CreateDialogAndMappingsFromFile(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetImportInfo")
            {
                viewData = GetImportInfo(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshMappingsFromFile")
            {
                viewData = RefreshMappingsFromFile(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }
            return viewData;
        }

        /// <summary>
        /// is used to get the dialog from the session.
        /// </summary>
        public ViewData GetImportInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData dialog = null;
            // The boolean result is ignored, so the method returns whatever the lookup leaves in
            // dialog, including when the key is absent.
            session.TryGetExtendedSessionData<ViewData>("ArtefactsFromExcelDialogData", out dialog);
            return dialog;
        }

        /// <summary>
        /// regenerates the mappings of the mapping dialog from the file.
        /// </summary>
        public ViewData RefreshMappingsFromFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Takes the first mapping dialog data among the inputs, whatever its position; Master
            // must be set, while Detail is optional.
            ArtefactsExcelMappingDialogData mappingDialog = inputViewDatas.OfType<ArtefactsExcelMappingDialogData>().FirstOrDefault();
            if (mappingDialog == null)
            {
                throw new Exception("inputViewData must be of type ArtefactsExcelMappingDialogData");
            }
            if (mappingDialog.Master == null)
            {
                throw new Exception("invalid mapping dialog data");
            }

            var fileProduct = contextEntity as FileProduct;
            if (fileProduct == null)
            {
                throw new Exception("_MESSAGE_|FileProduct_Exception_ContextEntityIsNotFileProduct");
            }

            string masterArtefactTypeFullName = mappingDialog.Master.ArtefactTypeFullName;
            // A missing Detail gives a null type name, so no detail service is looked up and no
            // detail mapping is rebuilt.
            string detailArtefactTypeFullName = mappingDialog.Detail?.ArtefactTypeFullName;

            // verify meta info services
            IArtefactMetaInfoService masterMetaInfoService;
            if (!ArtefactMetaInfoServicesFactory.TryGetArtefactMetaInfoService(masterArtefactTypeFullName, out masterMetaInfoService))
            {
                throw new Exception($"_MESSAGE_|ArtefactType_Exception_ArtefactMetaInfoServicNotFound|<{masterArtefactTypeFullName}>");
            }

            IArtefactMetaInfoService detailMetaInfoService = null;
            if (!string.IsNullOrEmpty(detailArtefactTypeFullName) && !ArtefactMetaInfoServicesFactory.TryGetArtefactMetaInfoService(detailArtefactTypeFullName, out detailMetaInfoService))
            {
                throw new Exception($"_MESSAGE_|ArtefactType_Exception_ArtefactMetaInfoServicNotFound|<{detailArtefactTypeFullName}>");
            }

            // Must be set before the generators run, since they receive Session and are given
            // ExcelFile to generate from.
            Session = session;
            ExcelFile = fileProduct;
            var csvSeparator = mappingDialog.Master.CsvSeparator;
            // The separator comes from the incoming Master, which CreateDialogAndMappingsFromFile
            // filled from the file's settings. Blank or whitespace-only values fall back to a
            // semicolon, so " " becomes ";".
            if (string.IsNullOrWhiteSpace(csvSeparator))
            {
                csvSeparator = ';'.ToString();
            }

            ExcelMappingGenerator masterMappingGenerator = new ExcelMappingGenerator(Session, masterMetaInfoService, csvSeparator);
            // Generate returns a fresh mapping that replaces Master, so the type name is written
            // back afterwards; without that step it would be lost.
            mappingDialog.Master = masterMappingGenerator.Generate(ExcelFile);
            mappingDialog.Master.ArtefactTypeFullName = masterArtefactTypeFullName;
            // The extension check ignores case, so ".CSV" and ".csv" both set IsCsvFile.
            mappingDialog.IsCsvFile = ExcelFile.FileExtension.ToLowerInvariant() == ".csv";

            if (detailMetaInfoService != null)
            {
                // The detail generator uses row group level depth 1, while the master keeps the
                // generator's default.
                var detailMappingGenerator = new ExcelMappingGenerator(Session, detailMetaInfoService, csvSeparator) { ExcelRowGroupLevelDepth = 1 };
                mappingDialog.Detail = detailMappingGenerator.Generate(ExcelFile);
                mappingDialog.Detail.ArtefactTypeFullName = detailArtefactTypeFullName;
            }

            return mappingDialog;
        }

        /// <param name="inputViewDatas">First data is always from SWQ and the second one is optional and comes from combo-box</param>
        public ViewData CreateDialogAndMappingsFromFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Runs before any input is inspected, so a caller without the right fails even when
            // the input is invalid.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT);
            // At most two import settings are accepted: the first is the master type, and an
            // optional second is the detail type.
            if (inputViewDatas.OfType<ArtefactImportSettingViewData>().Count() > 2)
            {
                throw new Exception("There are more than 2 ArtefactImportSettings. Debug here!");
            }

            var fileProduct = contextEntity as FileProduct;
            if (fileProduct == null)
            {
                throw new Exception("_MESSAGE_|FileProduct_Exception_ContextEntityIsNotFileProduct");
            }

            ArtefactImportSettingViewData artType1 = inputViewDatas.OfType<ArtefactImportSettingViewData>().FirstOrDefault();
            // The detail setting is the last one only when exactly two are given; with one
            // setting, artType2 stays null.
            ArtefactImportSettingViewData artType2 = inputViewDatas.OfType<ArtefactImportSettingViewData>().Count() == 2 ? inputViewDatas.OfType<ArtefactImportSettingViewData>().LastOrDefault() : null;

            if (artType1 == null || string.IsNullOrEmpty(artType1.ArtefactName))
            {
                throw new Exception($"_MESSAGE_|ArtefactType_Exception_ArtefactType|");
            }

            IArtefactMetaInfoService artType1MetaInfoService;
            if (!ArtefactMetaInfoServicesFactory.TryGetArtefactMetaInfoService(artType1.ArtefactName, out artType1MetaInfoService))
            {
                throw new Exception($"_MESSAGE_|ArtefactType_Exception_ArtefactMetaInfoServicNotFound|<{artType1.ArtefactName}>");
            }

            // Reference comparison: if the same instance is passed twice, the import is treated as
            // master-only.
            if (artType2 == artType1)
            {
                artType2 = null;
            }

            IArtefactMetaInfoService artType2MetaInfoService = null;
            // A detail setting with an empty name is skipped without error, leaving the detail
            // service null and producing no Detail mapping.
            if (artType2 != null && !string.IsNullOrEmpty(artType2.ArtefactName) && !ArtefactMetaInfoServicesFactory.TryGetArtefactMetaInfoService(artType2.ArtefactName, out artType2MetaInfoService))
            {
                throw new Exception($"_MESSAGE_|ArtefactType_Exception_ArtefactMetaInfoServicNotFound|<{artType2.ArtefactName}>");
            }

            Session = session;
            ExcelFile = fileProduct;
            // The private overload does not set type names on the mappings, so they are filled in
            // below.
            var importDialog = CreateDialogAndMappingsFromFile(artType1MetaInfoService, artType2MetaInfoService);
            if (importDialog.MappingDialog.Master != null && artType1 != null)
            {
                importDialog.MappingDialog.Master.ArtefactTypeFullName = artType1.ArtefactName;
            }

            if (importDialog.MappingDialog.Detail != null && artType2 != null)
            {
                importDialog.MappingDialog.Detail.ArtefactTypeFullName = artType2.ArtefactName;
            }

            importDialog.ArtefactTypeFullName = artType1.ArtefactName; // Important: this is the type of the object that is imported e.g. Element, not the one on the Mapping
            // The owner type and the identifier flag come from the master service, matching the
            // imported type set above.
            importDialog.OwnerTypeFullName = artType1MetaInfoService.OwnerType.FullName;
            importDialog.HasIdentifier = artType1MetaInfoService.HasIdentifier;
            return importDialog;
        }

        /// <summary>
        /// Order matters here. Settings are read first because they supply the separator that both
        /// generators need. The master mapping is generated next and stores that separator, which
        /// RefreshMappingsFromFile later reads back from Master.
        /// </summary>
        private ArtefactsFromExcelDialogData CreateDialogAndMappingsFromFile(IArtefactMetaInfoService masterMetaInfoService, IArtefactMetaInfoService detailMetaInfoService)
        {
            if (masterMetaInfoService == null)
            {
                throw new Exception();
            }

            var importDialog = InitDialogs();
            string csvSeparatorFromSettings;
            SetImportDialogSettingsFromFileProductSettings(importDialog, masterMetaInfoService, out csvSeparatorFromSettings);
            if (string.IsNullOrWhiteSpace(csvSeparatorFromSettings))
            {
                csvSeparatorFromSettings = ';'.ToString();
            }

            ExcelMappingGenerator masterMappingGenerator = new ExcelMappingGenerator(Session, masterMetaInfoService, csvSeparatorFromSettings);
            importDialog.MappingDialog.Master = masterMappingGenerator.Generate(ExcelFile);
            importDialog.MappingDialog.Master.CsvSeparator = csvSeparatorFromSettings;
            importDialog.MappingDialog.IsCsvFile = ExcelFile.FileExtension.ToLowerInvariant() == ".csv";

            // Without a detail service, the dialog carries only a master mapping.
            if (detailMetaInfoService == null)
            {
                return importDialog;
            }

            // The detail type name is assigned by the public caller after this method returns.
            var detailMappingGenerator = new ExcelMappingGenerator(Session, detailMetaInfoService, csvSeparatorFromSettings) { ExcelRowGroupLevelDepth = 1 };
            importDialog.MappingDialog.Detail = detailMappingGenerator.Generate(ExcelFile);
            return importDialog;
        }

        private ArtefactsFromExcelDialogData InitDialogs()
        {
            // Both view datas are queried with the Excel file as context, and the mapping dialog
            // is attached to the import dialog.
            ArtefactsFromExcelDialogData importDialog = ViewDataServiceFactory.QueryViewData<ArtefactsFromExcelDialogData>(Session, ExcelFile);
            importDialog.MappingDialog = ViewDataServiceFactory.QueryViewData<ArtefactsExcelMappingDialogData>(Session, ExcelFile);
            return importDialog;
        }

        private void SetImportDialogSettingsFromFileProductSettings(ArtefactsFromExcelDialogData importDialog, IArtefactMetaInfoService masterMetaInfoService, out string csvSeparatorFromSettings)
        {
            // The key uses the master type's short Name: a type named Requirement gives
            // ArtefactImportSetting_Requirement. The first setting with that key wins.
            var settingsKey = $"ArtefactImportSetting_{masterMetaInfoService.ArtefactType.Name}";
            FileProductSetting artefactImportSettings = ExcelFile.GetSettings(Session).FirstOrDefault(setting => setting.SettingKey == settingsKey);

            // With no stored setting, identify, create and change are all enabled and the
            // separator is null, which the caller turns into a semicolon.
            if (artefactImportSettings == null)
            {
                importDialog.IdentifiedByIdentifier = true;
                importDialog.CreateNewArtefacts = true;
                importDialog.ChangeExistingArtefacts = true;
                csvSeparatorFromSettings = null;
                return;
            }

            // A stored setting supplies the three flags and the separator from its XML; the target
            // owner is restored only if its id is present.
            var artefactImportSettingsObject = ExcelColumnsToArtefactPropertiesMapping.DeserializeFromXml(artefactImportSettings.SettingAsXml);
            importDialog.IdentifiedByIdentifier = artefactImportSettingsObject.IdentifiedByIdentifier;
            importDialog.CreateNewArtefacts = artefactImportSettingsObject.CreateNewArtefacts;
            importDialog.ChangeExistingArtefacts = artefactImportSettingsObject.ChangeExistingArtefacts;
            csvSeparatorFromSettings = artefactImportSettingsObject.CsvSeparator;

            if (artefactImportSettingsObject.TargetOwnerId == null)
            {
                return;
            }

            EntityId targetOwnerId =
                EntityId.FromXmlString(artefactImportSettingsObject.TargetOwnerId);

            // The stored id's type name decides the branch: Activity ids fill the activity fields,
            // and any other id is loaded as an IElement and fills the package fields. If the
            // entity does not load, the selection is left empty.
            if (targetOwnerId.EntityTypeId == typeof(Activity).FullName)
            {
                Activity selectedActivity = EntityService.QueryEntity<Activity>(Session, targetOwnerId);
                if (selectedActivity == null)
                {
                    return;
                }
                importDialog.SelectedActivityId = targetOwnerId;
                importDialog.SelectedActivityName = selectedActivity.Name;
            }
            else
            {
                IElement selectedOwner = EntityService.QueryEntity<IElement>(Session, targetOwnerId);
                if (selectedOwner == null)
                {
                    return;
                }
                importDialog.SelectedPackageName = selectedOwner.Name;
                importDialog.SelectedPackageId = targetOwnerId;
            }

        }
    }
}
