/*
 * Deletes the deleted project revisions the user selected in the dialog, after a Yes/No
 * confirmation, and then cleans up revision stubs. Each per-project result and the stub result
 * become entries in a DatabaseCleanUpLogViewModel. After a confirmed run the log is also written
 * to a file under local application data, and it is returned to the caller in every case. Database
 * work goes through EntityRevisionCleanUpActions with the dialog's connection info, database name
 * and login. Progress, failures and timing are written to the log4net logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels.Commands
{
    public class DatabaseCleanUpDialogModelCleanUpSelectedRevisionsCommand
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityRevisionCleanUpActions));
        /// <summary>
        /// These are resource keys, turned into text by LocalizationManager only when the
        /// confirmation is shown.
        /// </summary>
        private static readonly string DeleteMessageTitle = "DatabaseCleanUpDialog_DeleteProjectRevision_ConfirmationTitle";
        private static readonly string DeleteMessageSingle = "DatabaseCleanUpDialog_DeleteProjectRevision_ConfirmationMessageSingle";
        private static readonly string DeleteMessageMulti = "DatabaseCleanUpDialog_DeleteProjectRevision_ConfirmationMessageMulti";
        
        public DatabaseCleanUpLogViewModel Execute(DatabaseCleanUpDialogModel dialogModel)
        {
            // Any previous run's log is dropped before the new run starts.
            dialogModel.DatabaseCleanUpLog = null;
            var deletedElementRevisionsToCleanUp = dialogModel.DeletedElementRevisionsToCleanUp
                .Where(i => i.IsSelected)
                .ToList();

            var deleteLog = new DatabaseCleanUpLogViewModel
            {
                DatabaseName = dialogModel.DatabaseName,
                ExecutingUser = dialogModel.Login
            };

            // With nothing selected there is no prompt, no database call and no log file, and the
            // log comes back with zero counts.
            if (deletedElementRevisionsToCleanUp.Count == 0)
            {
                return deleteLog;
            }

            string messageTitle = LocalizationManager.Instance.LocalizeString(DeleteMessageTitle);
            // One selected item uses the single-item message; two or more use the multi-item one.
            var userConfirmation = MessageBox.Show(
                LocalizationManager.Instance.LocalizeString(deletedElementRevisionsToCleanUp.Count > 1 ? DeleteMessageMulti : DeleteMessageSingle),
                messageTitle, 
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            
            // On No, nothing is deleted and no file is written; the returned log only carries the
            // cancel flag.
            if (userConfirmation != MessageBoxResult.Yes)
            {
                deleteLog.IsOperationCancelledByUser = true;
                return deleteLog;
            }

            ConnectionInfo connectionInfo = dialogModel.GetConnectionInfo();
            // Stub cleanup runs after the deletions, so the stub list it loads reflects the
            // database after those deletions.
            DeleteSelectedProjectRevisions(connectionInfo, dialogModel.DatabaseName, dialogModel.Login, deletedElementRevisionsToCleanUp, deleteLog);
            CleanUpDeletedRevisionStubs(connectionInfo, dialogModel.DatabaseName, dialogModel.Login, deleteLog);
            
            SaveLogToFile(deleteLog);
            
            return deleteLog;
        }
        
        /// <summary>
        /// Deletes each project revision separately, each inside its own try/catch, so a failure is
        /// logged and recorded and the loop moves on to the next item.
        /// </summary>
        private void DeleteSelectedProjectRevisions(ConnectionInfo connectionInfo, string databaseName, string login, List<DeletedElementRevisionViewModel> projectsToDelete, DatabaseCleanUpLogViewModel deleteLog)
        {
            if (projectsToDelete.Count == 0)
            {
                return;
            }

            var performanceWatch = new System.Diagnostics.Stopwatch();
            var allProjectsToDeleteCount = projectsToDelete.Count;
            var currentProjectIndex = 0;
            var actuallyDeletedProjectsCount = 0;
            
            _logger.Info($"CLEANUP REPORT: SELECTED PROJECTS TO DELETE => {allProjectsToDeleteCount}");
            foreach (DeletedElementRevisionViewModel projectToDelete in projectsToDelete)
            {
                // Items without an identifier get no log entry and do not advance the index, but
                // they still count in the total. With 5 selected, 1 without an id and 1 failing,
                // the report reads "DELETED 3 OF 5".
                if (projectToDelete.UniqueIdentifier is null)
                {
                    continue;
                }
                
                var elementRevisionInfo = new ElementRevisionInfo
                {
                    UniqueIdentifier = projectToDelete.UniqueIdentifier,
                    CreatingUser = projectToDelete.CreatingUser,
                    CreationDate = projectToDelete.CreationDate,
                    Name = projectToDelete.Name,
                    RemovalDate = projectToDelete.RemovalDate,
                    RemovingUser = projectToDelete.RemovingUser
                };

                try
                {
                    // The one stopwatch is started and stopped around each item, so Elapsed adds
                    // up only the time spent on the items.
                    performanceWatch.Start();
                    currentProjectIndex++;
                    _logger.Info($"CLEANUP REPORT: DELETING PROJECT {currentProjectIndex}/{allProjectsToDeleteCount} => '{projectToDelete.Name} ({projectToDelete.UniqueIdentifier})...'");
                    EntityRevisionCleanUpActions.CleanUpSelectedRevision(connectionInfo, databaseName, login, elementRevisionInfo);
                    _logger.Info($"CLEANUP REPORT: DELETING PROJECT {currentProjectIndex}/{allProjectsToDeleteCount} => '{projectToDelete.Name} ({projectToDelete.UniqueIdentifier}) FINISHED.'");
                    actuallyDeletedProjectsCount ++;
                    
                    // Only successful deletions add their identifier to
                    // RemovedProjectRevisionsIds.
                    deleteLog.AddLogEntry(
                        GetDeleteProjectLogEntry(elementRevisionInfo, null));
                    deleteLog.RemovedProjectRevisionsIds.Add(projectToDelete.UniqueIdentifier);
                }
                
                catch (Exception ex)
                {
                    _logger.Error($"CLEANUP REPORT: DELETING PROJECT {currentProjectIndex}/{allProjectsToDeleteCount} => '{projectToDelete.Name} ({projectToDelete.UniqueIdentifier}) FAILED WITH EXCEPTION:'", ex);
                    deleteLog.AddLogEntry(
                        GetDeleteProjectLogEntry(elementRevisionInfo, ex));
                }
                finally
                {
                    performanceWatch.Stop();
                }
            }

            // Counts are set after the loop, so they stay zero if the list is empty.
            deleteLog.ProjectRevisionsToDeleteCount = allProjectsToDeleteCount;
            deleteLog.RemovedProjectRevisionsCount = actuallyDeletedProjectsCount;
            // The time prints as floored minutes, two-digit seconds and three-digit milliseconds,
            // so 75.5 s becomes "1:15.500".
            _logger.Info($"CLEANUP REPORT: DELETED {actuallyDeletedProjectsCount} OF {allProjectsToDeleteCount} PROJECT(S) (EXECUTION TIME: {Math.Floor(performanceWatch.Elapsed.TotalMinutes)}:{performanceWatch.Elapsed.Seconds:D2}.{performanceWatch.Elapsed.Milliseconds:D3}).");
        }

        /// <summary>
        /// Loads the stub ids and cleans them all in one call, which produces one log entry for the
        /// whole batch.
        /// </summary>
        private void CleanUpDeletedRevisionStubs(ConnectionInfo connectionInfo, string databaseName, string activeLogin, DatabaseCleanUpLogViewModel deleteLog)
        {
            IList<Guid> deletedStubElementIds = 
                    EntityRevisionCleanUpActions.LoadProjectRevisionStubs(connectionInfo, databaseName, activeLogin);
            // When there are no stubs, no log entry is added.
            if (deletedStubElementIds.Count == 0)
            {
                return;
            }
            
            _logger.Info($"CLEANUP REPORT: CLEANING UP REVISION STUBS FOR {deletedStubElementIds.Count} PROJECT(S)");
            var stopwatch = new System.Diagnostics.Stopwatch();
            try
            {
                stopwatch.Start();
                _logger.Info("CLEANUP REPORT: CLEANING UP REVISION STUBS...'");
                EntityRevisionCleanUpActions.CleanupProjectRevisionStubs(connectionInfo, databaseName, activeLogin,
                    deletedStubElementIds);
                _logger.Info("CLEANUP REPORT: CLEANING UP REVISION STUBS FINISHED.'");

                deleteLog.AddLogEntry(
                    GetCleanupRevisionStubLogEntry());
            }
            catch (Exception ex)
            {
                _logger.Error("CLEANUP REPORT: CLEANING UP REVISION STUBS FAILED WITH EXCEPTION:'", ex);
                // A failure clears IsStubCleanUpCompleted on the log.
                deleteLog.IsStubCleanUpCompleted = false;
                
                deleteLog.AddLogEntry(
                    GetCleanupRevisionStubLogEntry(ex));
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Builds a log entry for one project. The text is stored unlocalized; the file later gets
        /// the entry's LocalizedLogText.
        /// </summary>
        private DatabaseCleanUpLogEntryViewModel GetDeleteProjectLogEntry(ElementRevisionInfo elementRevisionInfo, Exception thrownException = null)
        {
            var entry = new DatabaseCleanUpLogEntryViewModel
            {
                ProjectName = elementRevisionInfo.Name,
                UniqueIdentifier = elementRevisionInfo.UniqueIdentifier,
                HasErrors = thrownException != null
            };

            if (thrownException != null)
            {
                // LogText is pipe-separated: the _MESSAGE_ marker, a resource key, then the
                // project name and identifier as arguments.
                entry.LogText = $"_MESSAGE_|DatabaseCleanUp_LogEntry_DeleteFailed|{elementRevisionInfo.Name}|{elementRevisionInfo.UniqueIdentifier}";
                entry.Details.Add(
                    new DatabaseCleanUpLogEntryDetailViewModel
                    {
                        Message = thrownException.Message
                    });
                
                // Only one level of inner exception is recorded, and only when its message is not
                // empty.
                if(!string.IsNullOrEmpty(thrownException.InnerException?.Message))
                entry.Details.Add(
                    new DatabaseCleanUpLogEntryDetailViewModel
                    {
                        Message = thrownException.InnerException.Message
                    });
            }
            else
            {
                entry.LogText = $"_MESSAGE_|DatabaseCleanUp_LogEntry_DeletedSuccessfully|{elementRevisionInfo.Name}|{elementRevisionInfo.UniqueIdentifier}";
            }

            return entry;
        }

        /// <summary>
        /// The stub entry has empty project name and identifier because it covers all stubs at
        /// once, and its text has no arguments.
        /// </summary>
        private DatabaseCleanUpLogEntryViewModel GetCleanupRevisionStubLogEntry(Exception thrownException = null)
        {
            var entry = new DatabaseCleanUpLogEntryViewModel
            {
                ProjectName = string.Empty,
                UniqueIdentifier = string.Empty,
                HasErrors = thrownException != null
            };

            if (thrownException != null)
            {
                entry.LogText = "_MESSAGE_|DatabaseCleanUp_LogEntry_StubCleanUpFailed";
                entry.Details.Add(
                    new DatabaseCleanUpLogEntryDetailViewModel
                    {
                        Message = thrownException.Message
                    });

                if (!string.IsNullOrEmpty(thrownException.InnerException?.Message))
                    entry.Details.Add(
                        new DatabaseCleanUpLogEntryDetailViewModel
                        {
                            Message = thrownException.InnerException.Message
                        });
            }
            else
            {
                entry.LogText = $"_MESSAGE_|DatabaseCleanUp_LogEntry_StubCleanUpSuccessful";
            }

            return entry;
        }

        /// <summary>
        /// The file goes to LocalApplicationData\{company}\{product}\{release}\Logs\DatabaseCleanUp
        /// and holds JSON despite the .log extension.
        /// </summary>
        private void SaveLogToFile(DatabaseCleanUpLogViewModel logViewModel)
        {
            string specialFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string companyName = CompanyNameConverter.GetCompanyName();
            string productName = ProductNameConverter.GetProductName();
            string releaseVersion = ReleaseVersionConverter.GetReleaseVersion();

            // The timestamp is precise to the second, so two runs in the same second get the same
            // name, and File.CreateText overwrites the earlier file.
            string logFileName = $"DatabaseCleanUp_{DateTime.Now:yyyyMMddHHmmss}.log";
            string logFilePath = Path.Combine(specialFolderPath, companyName, productName, releaseVersion, "Logs",
                "DatabaseCleanUp", logFileName);
            
            logViewModel.SaveLogToFile(logFilePath);
        }
    }
}
