/*
 * Holds the result of one cleanup run: database name, executing user, cancel and stub flags,
 * planned and removed counts, removed identifiers and the log entries. Scalar setters raise change
 * notification only when the value really changes. LogEntries is observable, so bound lists update
 * as AddLogEntry runs. SaveLogToFile re-localizes the entries and writes them as indented JSON
 * through the DatabaseCleanUpLog data object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.DataObjects;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels
{
    public class DatabaseCleanUpLogViewModel : ViewModelBase
    {
        #region [ Fields ]

        private string _databaseName;
        private string _executingUser;
        private bool _isOperationCanceledByUser;
        private bool _isStubCleanUpCompleted;

        private ObservableCollection<DatabaseCleanUpLogEntryViewModel> _logEntries;
        private long _projectRevisionsToDeleteCount;
        private long _removedProjectRevisionsCount;
        /// <summary>
        /// This field and the entry collection are created once in the constructor, and callers
        /// change only their contents.
        /// </summary>
        private readonly List<string> _removedProjectRevisionsIds;
        
        #endregion


        #region [ Constructor(s) ]

        public DatabaseCleanUpLogViewModel()
        {
            _removedProjectRevisionsIds = new List<string>();
            _logEntries = new ObservableCollection<DatabaseCleanUpLogEntryViewModel>();
        }
        
        #endregion
        
        
        #region [ Properties ]

        public string DatabaseName
        {
            get => _databaseName;

            set
            {
                // Equal values, compared by string content, raise no PropertyChanged, so bindings
                // are not refreshed needlessly.
                if (_databaseName == value)
                {
                    return;
                }

                _databaseName = value;
                FirePropertyChanged(nameof(DatabaseName));
            }
        }

        public string ExecutingUser
        {
            get => _executingUser;

            set
            {
                if (_executingUser == value)
                {
                    return;
                }

                _executingUser = value;
                FirePropertyChanged(nameof(ExecutingUser));
            }
        }

        public bool IsOperationCancelledByUser
        {
            get => _isOperationCanceledByUser;

            set
            {
                if (_isOperationCanceledByUser == value)
                {
                    return;
                }

                _isOperationCanceledByUser = value;
                FirePropertyChanged(nameof(IsOperationCancelledByUser));
            }
        }

        public bool IsStubCleanUpCompleted
        {
            get => _isStubCleanUpCompleted;

            set
            {
                if (_isStubCleanUpCompleted == value)
                {
                    return;
                }

                _isStubCleanUpCompleted = value;
                FirePropertyChanged(nameof(IsStubCleanUpCompleted));
            }
        }

        /// <summary>
        /// Get-only, so the list the UI binds to is never replaced; callers add entries through
        /// AddLogEntry.
        /// </summary>
        public ObservableCollection<DatabaseCleanUpLogEntryViewModel> LogEntries => _logEntries;

        public long ProjectRevisionsToDeleteCount
        {
            get => _projectRevisionsToDeleteCount;

            set
            {
                if (_projectRevisionsToDeleteCount == value)
                {
                    return;
                }

                _projectRevisionsToDeleteCount = value;
                FirePropertyChanged(nameof(ProjectRevisionsToDeleteCount));
            }
        }

        public long RemovedProjectRevisionsCount
        {
            get => _removedProjectRevisionsCount;

            set
            {
                if (_removedProjectRevisionsCount == value)
                {
                    return;
                }

                _removedProjectRevisionsCount = value;
                FirePropertyChanged(nameof(RemovedProjectRevisionsCount));
            }
        }

        /// <summary>
        /// A plain list, so adding identifiers raises no change notification; it is also not
        /// written by SaveLogToFile.
        /// </summary>
        public List<string> RemovedProjectRevisionsIds => _removedProjectRevisionsIds;
        
        #endregion

        #region [ Methods ]

        public void AddLogEntry(DatabaseCleanUpLogEntryViewModel entryToAdd)
        {
            _logEntries.Add(entryToAdd);
        }

        /// <summary>
        /// Each entry fills its own localized texts, which SaveLogToFile reads afterward.
        /// </summary>
        public void LocalizeEntries()
        {
            foreach (var entry in LogEntries)
            {
                entry.LocalizeEntry();
            }
        }

        /// <summary>
        /// Only DatabaseName, ExecutingUser and the entries reach the file; counts, flags and
        /// removed ids do not. Any exception while building or writing is caught, so this never
        /// throws to its caller, and the caller gets no sign that the save failed.
        /// </summary>
        public void SaveLogToFile(string logFileFullPath)
        {
            try
            {
                var log = new DatabaseCleanUpLog
                {
                    DatabaseName = this.DatabaseName,
                    ExecutingUser = this.ExecutingUser
                };
                // Entries are localized at save time, so the file uses texts produced just before
                // writing rather than the raw _MESSAGE_ strings.
                LocalizeEntries();

                foreach (var entry in LogEntries)
                {
                    // UniqueIdentifier is written as ProjectIdentifier and the localized log text
                    // as Info, and each detail's localized message becomes one additional message.
                    var logEntry = new DatabaseCleanUpLogEntry
                    {
                        ProjectName = entry.ProjectName,
                        ProjectIdentifier = entry.UniqueIdentifier,
                        Info = entry.LocalizedLogText
                    };
                    
                    foreach (var detail in entry.Details)
                    {
                        logEntry.AdditionalMessages.Add(detail.LocalizedMessage);
                    }
                    
                    log.Entries.Add(logEntry);
                }
                
                // File.CreateText replaces an existing file, and the using block closes the writer
                // so the JSON is flushed.
                using (var file = File.CreateText(logFileFullPath))
                {
                    var serializer = JsonSerializer.Create(new JsonSerializerSettings
                    {
                        Formatting = Formatting.Indented
                    });
                    serializer.Serialize(file, log);
                }
            }
            catch (Exception)
            {
                // ignored 
            }
        }
        
        #endregion
    }
}
