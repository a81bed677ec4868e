/*
 * Holds the full-text index settings a user edits (accent sensitivity, language, stoplist and
 * change tracking) next to the values they started from, and keeps SettingsChanged current. Every
 * setter of an initial or current value recomputes SettingsChanged through UpdateSettingsState,
 * which compares the two sets. SettingsChanged raises a notification only when its value flips.
 * The current stoplist and tracking mode are stored as an id and an enum, while their initial
 * values are objects, so comparisons go through each object's Id and ChangeTrackingMode.
 */
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    public class FulltextIndexSettingsModel : ObservableObject
    {
        private bool _settingsChanged;

        // initial values
        private bool _createAccentSensitiveInitialValue;
        private FulltextStoplistInfo _selectedStoplistInitialValue;
        private ChangeTrackingViewModel _selectedTrackingModeInitialValue;
        private FulltextLanguageInfo _selectedLanguageInitialValue;

        // current values

        private bool _createAccentSensitive;
        private long _selectedStoplistId;
        private ChangeTracking _selectedTracking;
        private FulltextLanguageInfo _selectedLanguage;


        /// <summary>
        /// Unlike the other setters, both accent-sensitivity setters notify and recompute even when
        /// the value is unchanged.
        /// </summary>
        public bool CreateAccentSensitiveInitialValue
        {
            get { return _createAccentSensitiveInitialValue; }
            set
            {
                _createAccentSensitiveInitialValue = value;
                FirePropertyChanged("CreateAccentSensitiveInitialValue");
                UpdateSettingsState();
            }
        }

        public FulltextLanguageInfo SelectedLanguageInitialValue
        {
            get { return _selectedLanguageInitialValue; }

            set
            {
                // Skips only when == finds the same value. LanguagesEqual below compares by
                // LanguageIdentifier instead, so a different instance with the same identifier
                // still notifies but does not count as a change.
                if ((_selectedLanguageInitialValue == value))
                {
                    return;
                }

                _selectedLanguageInitialValue = value;
                FirePropertyChanged("SelectedLanguageInitialValue");
                UpdateSettingsState();
            }
        }

        public ChangeTrackingViewModel SelectedTrackingModeInitialValue
        {
            get { return _selectedTrackingModeInitialValue; }

            set
            {
                if ((_selectedTrackingModeInitialValue == value))
                {
                    return;
                }

                _selectedTrackingModeInitialValue = value;
                FirePropertyChanged("SelectedTrackingModeInitialValue");
                UpdateSettingsState();
            }
        }

        public FulltextStoplistInfo SelectedStoplistInitialValue
        {
            get { return _selectedStoplistInitialValue; }

            set
            {
                if ((_selectedStoplistInitialValue == value))
                {
                    return;
                }

                _selectedStoplistInitialValue = value;
                FirePropertyChanged("SelectedStoplistInitialValue");
                UpdateSettingsState();
            }
        }

        public bool CreateAccentSensitive
        {
            get { return _createAccentSensitive; }
            set
            {
                _createAccentSensitive = value;
                FirePropertyChanged("CreateAccentSensitive");
                UpdateSettingsState();
            }
        }

        public FulltextLanguageInfo SelectedLanguage
        {
            get { return _selectedLanguage; }

            set
            {
                if ((_selectedLanguage == value))
                {
                    return;
                }

                _selectedLanguage = value;
                FirePropertyChanged("SelectedLanguage");
                UpdateSettingsState();
            }
        }

        public ChangeTracking SelectedTracking
        {
            get { return _selectedTracking; }
            set
            {
                if (_selectedTracking == value)
                {
                    return;
                }
                _selectedTracking = value;
                FirePropertyChanged("SelectedTracking");
                UpdateSettingsState();
            }
        }

        /// <summary>
        /// CreateIndexesCommand turns 0 into the SYSTEM stoplist and -1 into OFF, and looks up any
        /// other value as a stoplist id.
        /// </summary>
        public long SelectedStoplistId
        {
            get { return _selectedStoplistId; }
            set
            {
                if (_selectedStoplistId == value)
                {
                    return;
                }
                _selectedStoplistId = value;
                FirePropertyChanged("SelectedStoplistId");
                UpdateSettingsState();
            }
        }

        public bool SettingsChanged
        {
            get { return _settingsChanged; }
            set
            {
                if (_settingsChanged == value)
                {
                    return;
                }
                _settingsChanged = value;
                FirePropertyChanged("SettingsChanged");
            }
        }

        /// <summary>
        /// Example: initial stoplist Id 5 and SelectedStoplistId 5, with equal language, tracking
        /// and accent flags, gives false. Making CreateAccentSensitive differ from its initial
        /// value turns the result true.
        /// </summary>
        private void UpdateSettingsState()
        {
            SettingsChanged =  !LanguagesEqual()
                            || !StoplistsEqual()
                            || !TrackingModeEqual()
                            || CreateAccentSensitiveInitialValue != CreateAccentSensitive;
        }

        /// <summary>
        /// Two null languages count as equal and a null on only one side as different; otherwise
        /// the LanguageIdentifier values decide.
        /// </summary>
        private bool LanguagesEqual()
        {
            if (SelectedLanguageInitialValue == null)
                return SelectedLanguage == null;

            if (SelectedLanguage == null)
                return false;

            return SelectedLanguageInitialValue.LanguageIdentifier == SelectedLanguage.LanguageIdentifier;
        }

        /// <summary>
        /// With no initial stoplist this is always false, so SettingsChanged stays true whatever
        /// SelectedStoplistId holds.
        /// </summary>
        private bool StoplistsEqual()
        {
            return SelectedStoplistInitialValue != null
                && SelectedStoplistInitialValue.Id == SelectedStoplistId;
        }

        /// <summary>
        /// Likewise, a null initial tracking mode always counts as a difference.
        /// </summary>
        private bool TrackingModeEqual()
        {
            return SelectedTrackingModeInitialValue != null
                && SelectedTrackingModeInitialValue.ChangeTrackingMode == SelectedTracking;
        }
    }
}
