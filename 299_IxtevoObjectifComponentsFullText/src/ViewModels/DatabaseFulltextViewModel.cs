/*
 * Holds the state of a full-text configuration screen for one database: server and connection
 * details, languages, stoplists, document types, existing full-text indexes and the index
 * definitions the schema calls for. Callers fill the list properties, then call
 * EvaluateIndexDifferences. That method compares SchemaIndexes with ExistingFulltextIndexes table
 * by table and stores a merge status in FullTextIndexStatus. It then either copies the current
 * index's language, stoplist, accent and tracking settings into FullTextIndexSettings or only
 * rebuilds the language list. The language list is narrowed to ids the constructor reads from the
 * ftsLanguages configuration section, and setters raise change notifications, including for
 * properties derived from them, so bound views refresh.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Config;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    /// <summary>
    /// Derives from ValidableObject, whose FirePropertyChanged the setters here call to notify
    /// bindings.
    /// </summary>
    public class DatabaseFulltextViewModel : ValidableObject
    {
        /// <summary>
        /// Language ids taken from configuration. When the list is empty, FilterLanguages offers
        /// every available language. Only the constructor adds to it.
        /// </summary>
        private readonly IList<long> _predefinedLanguages = new List<long>();

        private ConnectionInfo _connectionInfo;
        private bool _isFullTextEnabled;
        private bool _areOfficeFiltersInstalled;
        private bool _isPdfFilterInstalled;
        private IList<FulltextLanguageInfo> _availableLanguages;
        private IList<FulltextLanguageInfo> _filteredLanguages;
        private string _machineName;
        private string _instanceName;
        private string _databaseName;
        private IList<FulltextDocumentTypeInfo> _fullTextDocumentTypes;
        private IList<FulltextStoplistInfo> _fulltextStopLists;
        private IList<FulltextIndexDetailInfo> _existingFulltextIndexes;
        private FulltextIndexMergeStatus _fulltextIndexStatus;
        private IList<MtIndexTableDefinition> _schemaIndexes;
        private IList<EntityTableInfo> _entityTables;
        private bool _createBackupExist;
        private FulltextIndexSettingsModel _fullTextIndexSettings;
        private IList<ChangeTrackingViewModel> _availableTrackingModes;
        private IList<MaintainActionViewModel> _availableManagementActions;
        private MaintainActionViewModel _selectedManagementAction;

        public DatabaseFulltextViewModel()
        {
            _availableManagementActions = new List<MaintainActionViewModel>();
            var noneAction = new MaintainActionViewModel(ManagementAction.None,
                LocalizationManager.Instance.LocalizeEnumValue(ManagementAction.None));

            // The section is optional. If it is missing or of another type, the pattern test fails
            // and the predefined list stays empty, which turns language filtering off.
            if (ConfigurationManager.GetSection("ftsLanguages") is FtsLanguagesSection ftsLanguagesSection)
            {
                foreach (FtsLanguageElement ftsLanguage in ftsLanguagesSection.FtsLanguages)
                {
                    // Negative ids are skipped and each id is kept once, so a section listing 10,
                    // 10 and -1 yields just 10.
                    if (ftsLanguage.LangId > -1 && !_predefinedLanguages.Contains(ftsLanguage.LangId))
                    {
                        _predefinedLanguages.Add(ftsLanguage.LangId);
                    }
                }
            }

            // Starts on the None action so IsActionSelected is false until a real action is
            // picked. The field is set directly, so no notification is raised here.
            _selectedManagementAction = noneAction;
            // Goes through the setter, so a notification is raised. InitSettings writes into this
            // object without a null check, so it must exist before EvaluateIndexDifferences runs.
            FullTextIndexSettings = new FulltextIndexSettingsModel();
        }

        public FulltextIndexSettingsModel FullTextIndexSettings
        {
            get => _fullTextIndexSettings;
            private set
            {
                _fullTextIndexSettings = value;
                FirePropertyChanged(nameof(FullTextIndexSettings));
            }
        }

        public bool IsFullTextEnabled
        {
            get => _isFullTextEnabled;
            set
            {
                // An unchanged value returns early so no redundant notification is raised. The
                // other scalar setters follow the same pattern.
                if (_isFullTextEnabled == value)
                {
                    return;
                }

                _isFullTextEnabled = value;
                FirePropertyChanged(nameof(IsFullTextEnabled));
            }
        }

        public bool AreOfficeFiltersInstalled
        {
            get => _areOfficeFiltersInstalled;
            set
            {
                if (_areOfficeFiltersInstalled == value)
                {
                    return;
                }

                _areOfficeFiltersInstalled = value;
                FirePropertyChanged(nameof(AreOfficeFiltersInstalled));
            }
        }

        public bool IsPdfFilterInstalled
        {
            get => _isPdfFilterInstalled;
            set
            {
                if (_isPdfFilterInstalled == value)
                {
                    return;
                }

                _isPdfFilterInstalled = value;
                FirePropertyChanged(nameof(IsPdfFilterInstalled));
            }
        }

        public IList<FulltextLanguageInfo> AvailableLanguages
        {
            get => _availableLanguages;
            set
            {
                // List properties replace the reference without an equality check, so every
                // assignment raises a notification, even one with the same list.
                _availableLanguages = value;
                FirePropertyChanged(nameof(AvailableLanguages));
            }
        }

        public IList<FulltextLanguageInfo> FilteredLanguages
        {
            get => _filteredLanguages;
            set
            {
                _filteredLanguages = value;
                FirePropertyChanged(nameof(FilteredLanguages));
            }
        }

        public IList<ChangeTrackingViewModel> AvailableTrackingModes
        {
            // A new list of four localized modes is built on every read, so items from two reads
            // are different objects. InitSettings therefore looks modes up by ChangeTrackingMode
            // rather than by reference.
            get => new List<ChangeTrackingViewModel>
            {
                new ChangeTrackingViewModel(ChangeTracking.Auto,
                    LocalizationManager.Instance.LocalizeEnumValue(ChangeTracking.Auto)),
                new ChangeTrackingViewModel(ChangeTracking.Manual,
                    LocalizationManager.Instance.LocalizeEnumValue(ChangeTracking.Manual)),
                new ChangeTrackingViewModel(ChangeTracking.Off,
                    LocalizationManager.Instance.LocalizeEnumValue(ChangeTracking.Off)),
                new ChangeTrackingViewModel(ChangeTracking.OffNo,
                    LocalizationManager.Instance.LocalizeEnumValue(ChangeTracking.OffNo))
            };
            set
            {
                _availableTrackingModes = value;
                FirePropertyChanged(nameof(AvailableTrackingModes));
            }
        }

        public IList<FulltextStoplistInfo> FulltextStoplists
        {
            get => _fulltextStopLists;
            set
            {
                _fulltextStopLists = value;
                FirePropertyChanged(nameof(FulltextStoplists));
            }
        }

        public IList<FulltextStoplistInfo> CombinedStoplists
        {
            get
            {
                // Built fresh on every read. Two fixed entries come first, the system stoplist
                // with Id 0 and Off with Id -1, followed by the stoplists read from the database.
                var combinedStopLists = new List<FulltextStoplistInfo>
                {
                    new FulltextStoplistInfo()
                    {
                        Id = 0L,
                        Name = LocalizationManager.Instance.LocalizeString("FulltextStoplistInfo_System")
                    },
                    new FulltextStoplistInfo()
                    {
                        Id = -1L,
                        Name = LocalizationManager.Instance.LocalizeString("FulltextStoplistInfo_Off")
                    }
                };

                // FulltextStoplists must be assigned before this is read, because AddRange throws
                // ArgumentNullException on a null collection.
                combinedStopLists.AddRange(FulltextStoplists);
                return combinedStopLists;
            }
        }

        public string MachineName
        {
            get => _machineName;
            set
            {
                if (_machineName == value)
                {
                    return;
                }

                _machineName = value;
                FirePropertyChanged(nameof(MachineName));
            }
        }

        public string InstanceName
        {
            get => _instanceName;
            set
            {
                if (_instanceName == value)
                {
                    return;
                }

                _instanceName = value;
                FirePropertyChanged(nameof(InstanceName));
            }
        }

        public ConnectionInfo ConnectionInfo
        {
            get => _connectionInfo;
            set
            {
                // Compared by reference, so assigning a different object with equal contents still
                // raises a notification.
                if (ReferenceEquals(_connectionInfo, value))
                {
                    return;
                }

                _connectionInfo = value;
                FirePropertyChanged(nameof(ConnectionInfo));
            }
        }

        public string DatabaseName
        {
            get => _databaseName;
            set
            {
                if (_databaseName == value)
                {
                    return;
                }

                _databaseName = value;
                FirePropertyChanged(nameof(DatabaseName));
            }
        }

        public IList<FulltextDocumentTypeInfo> FullTextDocumentTypes
        {
            get => _fullTextDocumentTypes;
            set
            {
                _fullTextDocumentTypes = value;
                FirePropertyChanged(nameof(FullTextDocumentTypes));
            }
        }

        public IList<FulltextIndexDetailInfo> ExistingFulltextIndexes
        {
            get => _existingFulltextIndexes;
            set
            {
                _existingFulltextIndexes = value;
                FirePropertyChanged(nameof(ExistingFulltextIndexes));
            }
        }

        public IList<MaintainActionViewModel> AvailableManagementActions
        {
            get
            {
                // Rebuilt on each read. None, Rebuild and Reorganize are always present and
                // ChangeSettings is always last, giving four or five entries.
                IList<MaintainActionViewModel> availableActions = new List<MaintainActionViewModel>();
                availableActions.Add(new MaintainActionViewModel(ManagementAction.None,
                    LocalizationManager.Instance.LocalizeEnumValue(ManagementAction.None)));
                availableActions.Add(new MaintainActionViewModel(ManagementAction.Rebuild,
                    LocalizationManager.Instance.LocalizeEnumValue(ManagementAction.Rebuild)));
                availableActions.Add(new MaintainActionViewModel(ManagementAction.Reorganize,
                    LocalizationManager.Instance.LocalizeEnumValue(ManagementAction.Reorganize)));

                // StartPopulation is offered only when the status is exactly UpToDate and the
                // tracking mode read from the existing index is set and is not Auto, for example
                // Manual or Off as mapped by InitSettings.
                if (FullTextIndexSettings != null && FullTextIndexStatus == FulltextIndexMergeStatus.UpToDate &&
                    FullTextIndexSettings?.SelectedTrackingModeInitialValue!=null &&
                    FullTextIndexSettings.SelectedTrackingModeInitialValue.ChangeTrackingMode != ChangeTracking.Auto)
                {
                    availableActions.Add(new MaintainActionViewModel(ManagementAction.StartPopulation,
                        LocalizationManager.Instance.LocalizeEnumValue(ManagementAction.StartPopulation)));
                }

                availableActions.Add(new MaintainActionViewModel(ManagementAction.ChangeSettings,
                    LocalizationManager.Instance.LocalizeEnumValue(ManagementAction.ChangeSettings)));
                
                return availableActions;
            }
            set
            {
                _availableManagementActions = value;
                FirePropertyChanged(nameof(AvailableManagementActions));
            }
        }

        public MaintainActionViewModel SelectedManagementAction
        {
            get => _selectedManagementAction;
            set
            {
                // No equality check here, so each assignment raises notifications for this
                // property and for the three flags derived from it.
                _selectedManagementAction = value;
                FirePropertyChanged(nameof(SelectedManagementAction));
                FirePropertyChanged(nameof(IsActionSelected));
                FirePropertyChanged(nameof(IsRebuildActionSelected));
                FirePropertyChanged(nameof(IsSettingActionSelected));
            }
        }

        /// <summary>
        /// A null selection counts as no action, the same as None.
        /// </summary>
        public bool IsActionSelected =>
            SelectedManagementAction != null && SelectedManagementAction.Action != ManagementAction.None;

        public bool IsRebuildActionSelected =>
            SelectedManagementAction != null && SelectedManagementAction.Action == ManagementAction.Rebuild;

        public bool IsSettingActionSelected =>
            SelectedManagementAction != null &&
            SelectedManagementAction.Action == ManagementAction.ChangeSettings;

        public FulltextIndexMergeStatus FullTextIndexStatus
        {
            get => _fulltextIndexStatus;
            set
            {
                if (_fulltextIndexStatus == value)
                {
                    return;
                }

                _fulltextIndexStatus = value;
                FirePropertyChanged(nameof(FullTextIndexStatus));
                // IndexesUpToDate is computed from this field, so its notification has to be
                // raised here too or bindings to it would go stale.
                FirePropertyChanged(nameof(IndexesUpToDate));
            }
        }

        public bool IndexesUpToDate => _fulltextIndexStatus == FulltextIndexMergeStatus.UpToDate; 

        public IList<MtIndexTableDefinition> SchemaIndexes
        {
            get => _schemaIndexes;
            set
            {
                _schemaIndexes = value;
                FirePropertyChanged(nameof(SchemaIndexes));
                Validate();
            }
        }

        public IList<EntityTableInfo> EntityTables
        {
            get => _entityTables;
            set
            {
                _entityTables = value;
                FirePropertyChanged(nameof(EntityTables));
                Validate();
            }
        }

        public bool CreateBackupExist
        {
            get => _createBackupExist;
            set
            {
                _createBackupExist = value;
                FirePropertyChanged(nameof(CreateBackupExist));
                Validate();
            }
        }

        public string ServerEdition { get; set; }
        public string ProductVersion { get; set; }
        public string ProductLevel { get; set; }

        public void Validate()
        {
        }

        /// <summary>
        /// SchemaIndexes, ExistingFulltextIndexes and AvailableLanguages must be set first, because
        /// they are enumerated without null checks. FulltextStoplists must also be set when an
        /// existing index has columns, since InitSettings then reads CombinedStoplists.
        /// </summary>
        public void EvaluateIndexDifferences()
        {
            // Starts from UpToDate and ORs in one flag for each non-empty list, so the status can
            // combine Create, Update and Delete.
            var result = FulltextIndexMergeStatus.UpToDate;

            IList<MtIndexTableDefinition> indexesToCreate = new List<MtIndexTableDefinition>();
            IList<MtIndexTableDefinition> indexesToModify = new List<MtIndexTableDefinition>();
            IList<FulltextIndexDetailInfo> indexesToDrop = new List<FulltextIndexDetailInfo>();

            var equalIndexes =
                EvaluateIndexDifferences(indexesToCreate, indexesToModify, indexesToDrop);

            if (indexesToCreate.Any())
            {
                result |= FulltextIndexMergeStatus.Create;
            }

            if (indexesToModify.Any())
            {
                result |= FulltextIndexMergeStatus.Update;
            }

            if (indexesToDrop.Any())
            {
                result |= FulltextIndexMergeStatus.Delete;
            }

            // Init is chosen only when every schema index would be created and none matched an
            // existing one. Example: schema tables A and B with no existing indexes gives Create
            // alone and no match, so Init. The same schema with A already matching gives Create
            // with a match, so Create stays.
            FullTextIndexStatus = (result == FulltextIndexMergeStatus.Create && !equalIndexes)
                ? FulltextIndexMergeStatus.Init
                : result;

            // In the Init state there is no existing index to read settings from, so only the
            // language list is built. InitSettings would find no existing index with columns.
            if (FullTextIndexStatus == FulltextIndexMergeStatus.Init)
            {
                FilterLanguages(false);
            }
            else
            {
                InitSettings();
            }
        }

        /// <summary>
        /// Reads the settings of the first existing index that has columns and copies them into
        /// FullTextIndexSettings. It then rebuilds the language list, keeping that index's
        /// language.
        /// </summary>
        private void InitSettings()
        {
            // When no existing index has at least one column there are no settings to read, so
            // only the language list is built.
            FulltextIndexDetailInfo currentDetailInfo = _existingFulltextIndexes
                .FirstOrDefault(i => i.IndexColumns.Any());
            if (currentDetailInfo == null)
            {
                FilterLanguages(false);
                return;
            }

            // The language comes from the first column only; the other columns of the index are
            // not inspected.
            FulltextIndexColumnDetailInfo currentColumnDetailInfo =
                currentDetailInfo.IndexColumns.First();

            long currentIndexLanguage = currentColumnDetailInfo.IndexLanguage;
            long? currentStoplist = currentDetailInfo.IndexStoplistId;
            bool catalogAccentSensitive = currentDetailInfo.IsCatalogAccent;
            string currentTrackingState = currentDetailInfo.IndexTrackingState;

            // Returns null when the stored language is not among AvailableLanguages, and that null
            // is then stored as the selection.
            var languageSetting =
                AvailableLanguages.FirstOrDefault(l => l.LanguageIdentifier == currentIndexLanguage);
            // The fixed entries with Id 0 and -1 are searched along with the database stoplists.
            var stoplistSetting = CombinedStoplists.FirstOrDefault(s => s.Id == currentStoplist);
            // Tracking state "A" maps to Auto and "M" to Manual. Any other value, including null,
            // maps to Off, so OffNo is never chosen here.
            var trackingSetting = currentTrackingState == @"A"
                ? AvailableTrackingModes.FirstOrDefault(t => t.ChangeTrackingMode == ChangeTracking.Auto)
                : currentTrackingState == @"M"
                    ? AvailableTrackingModes.FirstOrDefault(t => t.ChangeTrackingMode == ChangeTracking.Manual)
                    : AvailableTrackingModes.FirstOrDefault(t => t.ChangeTrackingMode == ChangeTracking.Off);

            // The initial-value properties and the current selection receive the same values, so
            // the settings start out matching the existing index. AvailableManagementActions reads
            // SelectedTrackingModeInitialValue afterwards.
            FullTextIndexSettings.CreateAccentSensitiveInitialValue = catalogAccentSensitive;
            FullTextIndexSettings.SelectedLanguageInitialValue = languageSetting;
            FullTextIndexSettings.SelectedStoplistInitialValue = stoplistSetting;
            FullTextIndexSettings.SelectedTrackingModeInitialValue = trackingSetting;

            FullTextIndexSettings.CreateAccentSensitive = catalogAccentSensitive;
            FullTextIndexSettings.SelectedLanguage = languageSetting;
            FullTextIndexSettings.SelectedStoplistId = stoplistSetting.Id;
            FullTextIndexSettings.SelectedTracking = trackingSetting.ChangeTrackingMode;

            // Passing true keeps the existing index's language in the list even when configuration
            // would filter it out.
            FilterLanguages(true);
        }

        /// <summary>
        /// Builds FilteredLanguages from AvailableLanguages, limited to the configured ids when any
        /// exist, optionally adding the existing index's language. Example: config ids 10 and 20,
        /// available 10, 20 and 30, index language 30. With true the result holds 10, 20 and 30;
        /// with false it holds only 10 and 20. The result is sorted by LanguageName, so the added
        /// entry does not stay first.
        /// </summary>
        private void FilterLanguages(bool watchSelectedLanguage)
        {
            bool filterPredefinedLanguages = _predefinedLanguages!=null && _predefinedLanguages.Any();
            
            // Retain selected language if user already created index with other language
            List<FulltextLanguageInfo> languages = new List<FulltextLanguageInfo>();
            if (watchSelectedLanguage && FullTextIndexSettings != null &&
                FullTextIndexSettings.SelectedLanguageInitialValue != null)
            {
                languages.Add(FullTextIndexSettings.SelectedLanguageInitialValue);
            }

            // Retain filtered languages or all
            foreach (var availableLanguage in AvailableLanguages.Where(l => !filterPredefinedLanguages || _predefinedLanguages.Contains(l.LanguageIdentifier)))
            {
                // The initial selection came from AvailableLanguages, so Contains finds it and it
                // is not added twice.
                if (!languages.Contains(availableLanguage))
                {
                    languages.Add(availableLanguage);
                }
            }

            FilteredLanguages = languages.OrderBy(l => l.LanguageName).ToList();
        }

        /// <summary>
        /// Sorts each schema index into create, modify or unchanged by matching its Table against
        /// IndexTableName. Every existing index that no schema entry claimed goes into the drop
        /// list. Returns true when at least one schema index matched an existing index with equal
        /// columns. The caller's lists are only appended to, never cleared.
        /// </summary>
        public bool EvaluateIndexDifferences(IList<MtIndexTableDefinition> indexesToCreate,
            IList<MtIndexTableDefinition> indexesToModify,
            IList<FulltextIndexDetailInfo> indexesToDrop)
        {
            bool createSetting = false;
            // Works on a copy, so removals mark existing indexes as claimed without changing
            // ExistingFulltextIndexes.
            var existingIndexes = _existingFulltextIndexes.ToList();

            foreach (var schemaIndex in _schemaIndexes)
            {
                // Table names are compared with case-sensitive string equality, unlike column
                // names in AreIndexColumnsEqual. A second schema entry for the same table finds
                // its index already removed and goes to the create list.
                var existingIndex = existingIndexes.FirstOrDefault(ei => ei.IndexTableName == schemaIndex.Table);

                if (existingIndex == null)
                {
                    indexesToCreate.Add(schemaIndex);
                }
                else if (!AreIndexColumnsEqual(schemaIndex, existingIndex))
                {
                    indexesToModify.Add(schemaIndex);
                    existingIndexes.Remove(existingIndex);
                }
                else
                {
                    createSetting = true;
                    existingIndexes.Remove(existingIndex);
                }
            }

            // Example: schema A and B, existing A with equal columns plus C. A is claimed, B goes
            // to create and C to drop, and the method returns true.
            foreach (var remainingIndex in existingIndexes)
            {
                indexesToDrop.Add(remainingIndex);
            }

            return createSetting;
        }


        /// <summary>
        /// Two indexes are equal when they have the same column count and every schema column finds
        /// an existing column with the same name, ignoring case, and the same file-index shape. A
        /// matched existing column is not consumed, so matching relies on names and the count
        /// alone.
        /// </summary>
        internal bool AreIndexColumnsEqual(MtIndexTableDefinition schemaIndex,
            FulltextIndexDetailInfo existingIndex)
        {
            if (schemaIndex.IndexColumns.Count != existingIndex.IndexColumns.Count)
            {
                return false;
            }

            foreach (MtIndexColumnDefinition schemaColumn in schemaIndex.IndexColumns)
            {
                var existingColumn = existingIndex.IndexColumns
                    .FirstOrDefault(ec =>
                        ec.IndexColumnName.Equals(schemaColumn.Column, StringComparison.InvariantCultureIgnoreCase));
                if (existingColumn == null)
                {
                    return false;
                }

                // On the existing side, a column counts as a file index when it has a non-blank
                // type column name, and this must agree with the schema's IsFileIndex.
                bool existingIsType = !string.IsNullOrWhiteSpace(existingColumn.IndexTypeColumnName);
                if (schemaColumn.IsFileIndex != existingIsType)
                {
                    return false;
                }

                // For file-index columns the type column names must also match, ignoring case. For
                // plain columns the type column is not compared.
                if (schemaColumn.IsFileIndex &&
                    !schemaColumn.TypeColumn.Equals(existingColumn.IndexTypeColumnName,
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
