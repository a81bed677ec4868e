/*
 * Exports how the selected functional scopes configure each stereotype to an Excel workbook, then
 * opens that workbook. SetupDialog preselects the window's own scope in the selection dialog.
 * ProcessSelection checks that at least one scope is selected, asks for a target path and runs
 * Export under a busy cursor. Export has the backstage service calculate the scope configurations,
 * builds command views bottom-up through included scopes, then turns the result into one column
 * per scope and a recursive row tree of stereotypes, access rights and commands.
 * NameAccessRightKey is shared between columns and rows as the first, non-scope column, and every
 * per-scope loop skips it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Runs from the functional scope configuration window and needs only read access.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class
        FunctionalScopeConfigurationWindowExportToExcelCommand :
            SelectFromDialogAndProcessCmd<FunctionalScopeConfigurationWindowModel, AssignableFunctionalScopesDialogModel>
    {
        /// <summary>
        /// Key of the leading name column in both the column dictionary and each row's Data. A
        /// scope Id equal to this text would make columnInfos.Add throw in CreateColumnInfos.
        /// </summary>
        private string NameAccessRightKey = "NameOrAccessRight";
        /// <summary>
        /// Service and operation that Export calls to get the calculated configurations of the
        /// selected scopes.
        /// </summary>
        private const string SERVICE = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService";
        private const string OPERATION = "GetCalculatedFunctionalScopeConfigs";

        /// <summary>
        /// Row background values used for stereotype header rows and for access-right rows.
        /// </summary>
        private long _argbStereoTypeBackgroundColor = -6503;
        private long _argbAccessRightBackgroundColor = -3380;

        /// <summary>
        /// Service and operation identifiers handed to the base dialog command.
        /// </summary>
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "BrowseAssignableFunctionalScopes";

        /// <summary>
        /// Every path returns null, so the command yields no view models; its result is the written
        /// file.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(FunctionalScopeConfigurationWindowModel contextViewModel,
            AssignableFunctionalScopesDialogModel dialogModel)
        {
            List<AssignableFunctionalScopeViewModel> selectedFunctionalScopes =
                dialogModel.FunctionalScopes.Where(fs => fs.IsSelected).ToList();
            // With nothing selected, an error goes to the output and no file dialog is shown.
            if (!selectedFunctionalScopes.Any())
            {
                OutputProvider.Instance.AddMessage(MessageType.Error,
                    LocalizationService.BuildMessage("FunctionalScopeConfigurationPane_Error_NoFunctionalScopesSelected"));
                return null;
            }

            string fileName = contextViewModel.Name;
            // fileName starts as the window's name and receives the chosen path through ref;
            // nothing happens if the dialog returns false.
            if (WpfViewService.ApplicationService.ShowSaveFileDialog(
                    LocalizationService.Localize("FunctionalScopeConfigurationPane_SaveFileDialogFilter"), ref fileName))
            {
                if (string.IsNullOrEmpty(fileName)) return null;

                // Export catches its own exceptions, so control comes back here and the cursor is
                // reset after both success and failure.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(FunctionalScopeViewModel));
                Export(contextViewModel, selectedFunctionalScopes, fileName);
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return null;
        }

        private void Export(FunctionalScopeConfigurationWindowModel contextViewModel,
            List<AssignableFunctionalScopeViewModel> selectedFunctionalScopes, string filePath)
        {
            // Start time for the duration message written after a successful export.
            DateTime start = DateTime.Now;
            try
            {
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("FunctionalScopeExcelExport_Output_CalculatingFunctionalScopes"));
                
                // Sorting by name fixes the order of the scope columns. If the service returns
                // nothing usable, the exception lands in the catch below and the export is
                // reported as failed.
                List<CalculatedFunctionalScopeConfigViewModel> calculatedFunctionalScopes =
                    (ViewModelService.ExecuteOperation(SERVICE, OPERATION, contextViewModel,
                            selectedFunctionalScopes, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>(),
                            false) as CalculatedFunctionalScopesCollectionViewModel).CalculatedFunctionalScopes
                    .OrderBy(fs => fs.Name).ToList();

                // Forbidden stereotypes are read from the first scope only and then applied to
                // every column. An empty result makes First throw, which is also handled by the
                // catch.
                List<string> forbiddenStereoTypeIds = calculatedFunctionalScopes.First()
                    .CalculatedStereotypeConfigurations.Where(sc => sc.IsForbiddenStereoType).Select(sc => sc.StereoTypeId.Id).ToList();

                var culture = LocalizationService.GetCurrentCulture();
                // Must run before any rows are built, because command rows read
                // GenericCommandViewsForExport, which this step fills and merges.
                AddCommandsToFunctionalScopes(calculatedFunctionalScopes, culture);

                // Appends the success marker to the "calculating" message that was added above.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("FunctionalScopeExcelExport_Output_ExportToExcel"));

                List<CachedStereoTypeViewModel> stereoTypes = GetValidStereoTypes(contextViewModel);
                // Lookup from scope Id to stereotype Id to configuration, used for every cell.
                // Duplicate Ids in either level make ToDictionary throw.
                Dictionary<string, Dictionary<string, FunctionalScopeConfigurationStereoTypeViewModel>>
                    calculatedStereoTypeConfigurations = calculatedFunctionalScopes
                        .ToDictionary(fs => fs.Id,
                            fs => fs.CalculatedStereotypeConfigurations.ToDictionary(sc => sc.StereoTypeId.Id,
                                sc => sc));
                
                var columnInfos = CreateColumnInfos(calculatedFunctionalScopes);
                // Only root stereotypes (those without a super stereotype) are passed in; their
                // descendants are added by the recursion.
                var reportRowDatas = CreateHierarchicalReportRowDatas(
                    stereoTypes.Where(st => st.SuperStereoTypeId == null).ToList(), columnInfos,
                    calculatedStereoTypeConfigurations, forbiddenStereoTypeIds); 
                CreateExcelFile(contextViewModel, columnInfos, reportRowDatas,
                    filePath);

                OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("OutputProvider_Duration",
                    (DateTime.Now - start).ToString()));

                // Opens the saved file with the application the shell associates with it.
                System.Diagnostics.Process.Start(filePath);
            }
            catch (Exception exception)
            {
                // The failure marker goes onto the last open progress message, and the exception
                // itself is sent to the error provider.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Failed"));
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Builds the name column first, followed by one column per scope keyed by scope Id and
        /// titled with the scope name. Scope cells are filled with text marks by the row builders.
        /// </summary>
        private Dictionary<string, ReportColumnInfo> CreateColumnInfos(
            List<CalculatedFunctionalScopeConfigViewModel> calculatedFunctionalScopes)
        {
            var columnInfos = new Dictionary<string, ReportColumnInfo>();
            ReportColumnInfo columnInfoNameAccessRight = new ReportColumnInfo
            {
                Key = NameAccessRightKey, DisplayName = LocalizationService.Localize("FunctionalScopeExport_ColumnInfo_NameAccessRightColumnDisplayName"),
                CellStyleFormat = ReportCellStyleFormat.Text, Datatype = ReportCellDataType.String
            };
            columnInfos.Add(NameAccessRightKey, columnInfoNameAccessRight);
            
            foreach (CalculatedFunctionalScopeConfigViewModel calcFunctionalScope in calculatedFunctionalScopes)
            {
                ReportColumnInfo columnInfo = new ReportColumnInfo
                {
                    Key = calcFunctionalScope.Id, DisplayName = calcFunctionalScope.Name,
                    CellStyleFormat = ReportCellStyleFormat.Text, Datatype = ReportCellDataType.EmbeddedImage
                };
                columnInfos.Add(calcFunctionalScope.Id, columnInfo);
            }

            return columnInfos;
        }

        /// <summary>
        /// Recursive, depth-first. Each stereotype, taken by name, becomes a row whose children
        /// are, in order: its access-right rows, its command rows, then rows for its sub
        /// stereotypes. The sub stereotypes come from the workspace menu cache and are not filtered
        /// against GetValidStereoTypes. Each stereotype reached must have an entry in every scope's
        /// dictionary, or the indexers below throw and the export fails.
        /// </summary>
        private List<HierarchicalReportRowData> CreateHierarchicalReportRowDatas(List<CachedStereoTypeViewModel> stereoTypes,
            Dictionary<string, ReportColumnInfo> columnInfos, Dictionary<string, Dictionary<string, FunctionalScopeConfigurationStereoTypeViewModel>> calculatedStereoTypeConfigurations,
            List<string> forbiddenStereoTypeIds)
        {
            List<HierarchicalReportRowData> reportRowDatas = new List<HierarchicalReportRowData>();
            
            foreach (CachedStereoTypeViewModel stereoType in stereoTypes.OrderBy(st => st.Name))
            {
                // Cast throws if the cache returns an entry that is not a
                // CachedStereoTypeViewModel.
                List<CachedStereoTypeViewModel> subStereoTypes =
                    ApplicationService.WorkspaceMenu.GetSubStereotypesFromCache(stereoType.Id)
                        .Cast<CachedStereoTypeViewModel>()
                        .ToList();
                
                HierarchicalReportRowData reportRowData =
                    CreateReportRowDataForStereoType(stereoType, columnInfos, calculatedStereoTypeConfigurations, forbiddenStereoTypeIds);
                reportRowData.ChildRows.AddRange(CreateCommandsTypeReportRowData(stereoType, columnInfos, calculatedStereoTypeConfigurations));
                reportRowData.ChildRows.AddRange(CreateHierarchicalReportRowDatas(subStereoTypes, columnInfos,
                    calculatedStereoTypeConfigurations, forbiddenStereoTypeIds));
                reportRowDatas.Add(reportRowData);
            }

            return reportRowDatas;
        }

        /// <summary>
        /// Header row for one stereotype: its name in the name column, bold, with the stereotype
        /// background. It has no values in the scope columns.
        /// </summary>
        private HierarchicalReportRowData CreateReportRowDataForStereoType(CachedStereoTypeViewModel stereoType,
            Dictionary<string, ReportColumnInfo> columnInfos, Dictionary<string, Dictionary<string, FunctionalScopeConfigurationStereoTypeViewModel>> calculatedStereoTypeConfigurations,
            List<string> forbiddenStereoTypeIds)
        {
            HierarchicalReportRowData reportRowData = new HierarchicalReportRowData
            {
                Data = new Dictionary<string, dynamic>(), ChildRows = new List<HierarchicalReportRowData>()
            };
            reportRowData.Data.Add(NameAccessRightKey, stereoType.Name);
            reportRowData.BackgroundColor = _argbStereoTypeBackgroundColor;
            reportRowData.RowWeight = ReportRowWeight.Bold;

            // A stereotype that is forbidden in the first scope gets no access-right rows, but it
            // can still have command and sub-stereotype rows added by the caller.
            if (!forbiddenStereoTypeIds.Contains(stereoType.Id))
            {
                // Six rows in a fixed order: List, Read, Write, Create, Delete, ChangeState.
                reportRowData.ChildRows.Add(CreateAccessRightReportRow(AccessKind.List,
                    LocalizationService.Localize("FunctionalScopeExport_AccessRight_List"), stereoType, columnInfos, calculatedStereoTypeConfigurations));
                reportRowData.ChildRows.Add(CreateAccessRightReportRow(AccessKind.Read,
                    LocalizationService.Localize("FunctionalScopeExport_AccessRight_Read"), stereoType, columnInfos, calculatedStereoTypeConfigurations));
                reportRowData.ChildRows.Add(CreateAccessRightReportRow(AccessKind.Write,
                    LocalizationService.Localize("FunctionalScopeExport_AccessRight_Write"), stereoType, columnInfos, calculatedStereoTypeConfigurations));
                reportRowData.ChildRows.Add(CreateAccessRightReportRow(AccessKind.Create,
                    LocalizationService.Localize("FunctionalScopeExport_AccessRight_Create"), stereoType, columnInfos, calculatedStereoTypeConfigurations));
                reportRowData.ChildRows.Add(CreateAccessRightReportRow(AccessKind.Delete,
                    LocalizationService.Localize("FunctionalScopeExport_AccessRight_Delete"), stereoType, columnInfos, calculatedStereoTypeConfigurations));
                reportRowData.ChildRows.Add(CreateAccessRightReportRow(AccessKind.ChangeState,
                    LocalizationService.Localize("FunctionalScopeExport_AccessRight_ChangeState"), stereoType, columnInfos,
                    calculatedStereoTypeConfigurations));
            }

            return reportRowData;
        }

        /// <summary>
        /// One row per access kind. Each scope column gets "✓" when that scope's calculated
        /// AccessKind for the stereotype has the flag, and a space otherwise. Example: a scope
        /// whose calculated value is List and Read is ticked in the List and Read rows and blank in
        /// Write, Create, Delete and ChangeState.
        /// </summary>
        private HierarchicalReportRowData CreateAccessRightReportRow(AccessKind accessKind, string accessRightDisplayName,
            CachedStereoTypeViewModel stereoType, Dictionary<string, ReportColumnInfo> columnInfos,
            Dictionary<string, Dictionary<string, FunctionalScopeConfigurationStereoTypeViewModel>> calculatedStereoTypeConfigurations)
        {
            HierarchicalReportRowData reportRowData = new HierarchicalReportRowData
            {
                Data = new Dictionary<string, dynamic>(), ChildRows = new List<HierarchicalReportRowData>()
            };
            reportRowData.Data.Add(NameAccessRightKey, accessRightDisplayName);
            reportRowData.BackgroundColor = _argbAccessRightBackgroundColor;
            // Skips the name column so that only scope Ids are used as keys into the configuration
            // lookup.
            foreach (string columnInfoKey in columnInfos.Keys.Where(k => k != NameAccessRightKey))
            {
                string value = calculatedStereoTypeConfigurations[columnInfoKey][stereoType.Id].AccessKind
                    .HasFlag(accessKind)
                    ? "✓"
                    : " ";
                reportRowData.Data.Add(columnInfoKey, value);
            }

            return reportRowData;
        }

        /// <summary>
        /// One row per command of the stereotype. The command list comes from the first scope's
        /// configuration, and each scope is matched by FullName.
        /// </summary>
        private List<HierarchicalReportRowData> CreateCommandsTypeReportRowData(CachedStereoTypeViewModel stereoType,
            Dictionary<string, ReportColumnInfo> columnInfos, Dictionary<string, Dictionary<string, FunctionalScopeConfigurationStereoTypeViewModel>> calculatedStereoTypeConfigurations)
        {
            List<HierarchicalReportRowData> reportRowDataCollection = new List<HierarchicalReportRowData>();

            // OrderBy on a bool puts commands with an original owner stereotype (false sorts
            // first) ahead of the stereotype's own commands. ContextMenuWeight then orders the
            // commands within each group.
            foreach (FunctionalScopeConfigurationCommandViewModel command in calculatedStereoTypeConfigurations
                         .First().Value[stereoType.Id].GenericCommandViewsForExport
                         .OrderBy(c => c.OriginalOwnerStereoType == null).ThenBy(c => c.ContextMenuWeight))
            {
                HierarchicalReportRowData reportRowData = new HierarchicalReportRowData
                {
                    Data = new Dictionary<string, dynamic>(), ChildRows = new List<HierarchicalReportRowData>()
                };
                if (command.OriginalOwnerStereoType != null)
                {
                    // Commands taken from another stereotype are prefixed with that owner's name
                    // in parentheses, for example "(Owner) Open".
                    reportRowData.Data.Add(NameAccessRightKey, "(" + command.OriginalOwnerStereoType.Name + ") " + command.LocalizedName);
                }
                else
                {
                    reportRowData.Data.Add(NameAccessRightKey, command.LocalizedName);
                }
                
                foreach (string columnInfoKey in columnInfos.Keys.Where(k => k != NameAccessRightKey))
                {
                    // "✓" when the command is not hidden in that scope. Find returns null if the
                    // scope lacks a command with this FullName, and reading IsHidden would then
                    // throw.
                    string value = !calculatedStereoTypeConfigurations[columnInfoKey][stereoType.Id].GenericCommandViewsForExport
                        .Find(c => c.FullName == command.FullName).IsHidden
                        ? "✓"
                        : " ";
                    reportRowData.Data.Add(columnInfoKey, value);
                }
                
                reportRowDataCollection.Add(reportRowData);
            }

            return reportRowDataCollection;
        }

        /// <summary>
        /// Keeps the cached stereotypes whose Id appears anywhere in the window's configuration
        /// tree, including new stereotypes and nested sub stereotypes. The result follows the
        /// cache's order, and the caller re-sorts it by name.
        /// </summary>
        private List<CachedStereoTypeViewModel> GetValidStereoTypes(FunctionalScopeConfigurationWindowModel contextViewModel)
        {
            List<CachedStereoTypeViewModel> allStereoTypes = GetAllStereoTypes();
            
            List<FunctionalScopeConfigurationStereoTypeViewModel> validStereoTypeConfigurations =
                new List<FunctionalScopeConfigurationStereoTypeViewModel>();
            var all =
                contextViewModel.StereotypeConfigurations
                    .Concat(contextViewModel.NewStereoTypes).ToList();
            AddValidStereoTypeConfigurations(
                all,
                validStereoTypeConfigurations);

            return allStereoTypes
                .Where(st => validStereoTypeConfigurations.Select(sc => sc.StereoTypeId.Id).Contains(st.Id)).ToList();
        }

        /// <summary>
        /// Flattens a configuration tree into the accumulator. Each level is added before its sub
        /// stereotypes are visited, and duplicates are not removed.
        /// </summary>
        private void AddValidStereoTypeConfigurations(List<FunctionalScopeConfigurationStereoTypeViewModel> stereoTypeConfigurations,
            List<FunctionalScopeConfigurationStereoTypeViewModel> validStereoTypeConfigurations)
        {
            validStereoTypeConfigurations.AddRange(stereoTypeConfigurations);
            foreach (FunctionalScopeConfigurationStereoTypeViewModel stereoTypeConfiguration in stereoTypeConfigurations)
            {
                AddValidStereoTypeConfigurations(stereoTypeConfiguration.SubStereoTypes.ToList(),
                    validStereoTypeConfigurations);
            }
        }

        /// <summary>
        /// The stereotypes come from the cache of the active project or workspace organization. Any
        /// other context throws, and Export reports that throw as a failed export.
        /// </summary>
        private List<CachedStereoTypeViewModel> GetAllStereoTypes()
        {
            ViewModel activeContext = WorkspaceService.GetActiveContext();
            if (activeContext is ProjectViewModel project)
            {
                return project.StereoTypeCache.ToList();
            }
            if (activeContext is WorkspaceOrganizationViewModel organization)
            {
                return organization.StereoTypeCache.ToList();
            }

            throw new Exception(LocalizationService.Localize("FunctionalScopeExport_Exception_NoStereoTypesFound"));
        }

        /// <summary>
        /// Post-order over the included-scope tree: included scopes get their command views built
        /// and merged first. Only after that does the parent build its own views and merge the
        /// children's views into them.
        /// </summary>
        private void AddCommandsToFunctionalScopes(List<CalculatedFunctionalScopeConfigViewModel> calculatedFunctionalsScopes, System.Globalization.CultureInfo currentCulture)
        {
            foreach (CalculatedFunctionalScopeConfigViewModel functionalScope in calculatedFunctionalsScopes)
            {
                // Recursing before handling this scope means each child has already absorbed its
                // own includes when the parent merges it.
                AddCommandsToFunctionalScopes(functionalScope.IncludedCalculatedFunctionalScopeConfigs.ToList(), currentCulture);
                
                FunctionalScopeUtil.FindCommandsAndCreateViews(functionalScope.CalculatedStereotypeConfigurations, currentCulture.IetfLanguageTag, true);
                // Only directly included scopes are merged here, because deeper levels were
                // already folded into them by the recursion.
                MergeCommandsOfFunctionalScopes(functionalScope, functionalScope.IncludedCalculatedFunctionalScopeConfigs.ToList());
            }
        }

        /// <summary>
        /// For each included scope and each of the parent's stereotype configurations, finds the
        /// child command with the same FullName and hands it to MergeIsHiddenCommand on the
        /// parent's command.
        /// </summary>
        private void MergeCommandsOfFunctionalScopes(CalculatedFunctionalScopeConfigViewModel parentFunctionalScope, List<CalculatedFunctionalScopeConfigViewModel> childFunctionalScopes)
        {
            if (!childFunctionalScopes.Any()) return;
            foreach (CalculatedFunctionalScopeConfigViewModel childFunctionalScope in childFunctionalScopes)
            {
                Dictionary<string, FunctionalScopeConfigurationStereoTypeViewModel> childStereoType = childFunctionalScope.CalculatedStereotypeConfigurations
                    .ToDictionary(sc => sc.StereoTypeId.Id, sc => sc);
                
                foreach (FunctionalScopeConfigurationStereoTypeViewModel parentStereoType in parentFunctionalScope.CalculatedStereotypeConfigurations)
                {
                    // The child must have a configuration for every stereotype the parent has;
                    // otherwise the dictionary indexer throws KeyNotFoundException.
                    FunctionalScopeConfigurationStereoTypeViewModel childStereoTypeConfiguration =
                        childStereoType[parentStereoType.StereoTypeId.Id];
                    foreach (FunctionalScopeConfigurationCommandViewModel command in parentStereoType
                                 .GenericCommandViewsForExport)
                    {
                        // Find gives null when the child has no matching command, and that null is
                        // passed to MergeIsHiddenCommand as is.
                        FunctionalScopeConfigurationCommandViewModel commandToMerge =
                            childStereoTypeConfiguration.GenericCommandViewsForExport.Find(
                                c => c.FullName == command.FullName);
                        command.MergeIsHiddenCommand(commandToMerge);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the hierarchical report as an Excel workbook at filePath and returns the saved
        /// file's details, or null if the file does not exist afterwards. Export ignores this
        /// return value.
        /// </summary>
        private FileInfoViewModel CreateExcelFile(FunctionalScopeConfigurationWindowModel contextViewModel,
            Dictionary<string, ReportColumnInfo> columnInfos, List<HierarchicalReportRowData> reportRowDatas,
            string filePath)
        {
            // Fixed 150-wide columns with no size-to-content, grey borders, a light grey group-row
            // colour and default text colours.
            int columnWidth = 150;
            bool isColumnSizeToFitContent = false;
            Color? borderColor = (Color?)new ColorConverter().ConvertFromString("#666666");
            Color? groupRowColor = (Color?)new ColorConverter().ConvertFromString("#f2f2f2");
            Color? headerTextColor = null;
            Color? rowTextColor = null;
            var generator = new ExcelReportGenerator(columnWidth, isColumnSizeToFitContent, borderColor, groupRowColor,
                headerTextColor, rowTextColor);

            double fontSize;
            string fontFamily;
            // Font family and size come from the defaults for the window's entity and are applied
            // to the whole export.
            DefaultFontService.GetDefaultFontFamilyAndSize(contextViewModel.EntityId, out fontFamily, out fontSize);

            var file = new FileInfo(filePath);
            // FileMode.Create overwrites an existing file, and the stream is closed before the
            // file is checked below.
            using (var stream = new FileStream(file.FullName, FileMode.Create))
            {
                generator.ExportHierarchical(columnInfos, reportRowDatas,
                    stream, fontFamily, fontSize);
            }

            if (file.Exists)
            {
                return new FileInfoViewModel
                {
                    FilePath = file.FullName, Name = file.Name, FileSizeInBytes = file.Length
                };
            }

            return null;
        }

        /// <summary>
        /// Marks the scope whose Id equals the window's Id as selected, so the current scope is
        /// checked when the dialog opens. If there is no match, nothing is preselected.
        /// </summary>
        protected override void SetupDialog(FunctionalScopeConfigurationWindowModel contextViewModel, AssignableFunctionalScopesDialogModel dialogModel)
        {
            AssignableFunctionalScopeViewModel firstSelectedFunctionalScope =
                dialogModel.FunctionalScopes.FirstOrDefault(fs => fs.Id == contextViewModel.Id);
            if (firstSelectedFunctionalScope != null)
            {
                firstSelectedFunctionalScope.IsSelected = true;
            }

            base.SetupDialog(contextViewModel, dialogModel);
        }

        /// <summary>
        /// Delegates to the base command, which shows the dialog and then calls ProcessSelection.
        /// </summary>
        public override void Execute(FunctionalScopeConfigurationWindowModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
