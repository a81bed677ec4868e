/*
 * Persists per-user, per-project settings for product dialogs, with operations chosen by a string
 * id in ExecuteCommand. Each public save method resolves the same chain from the session's
 * database user to the context entity, its project and then the project user, and returns null
 * with nothing saved if any link is missing. Once it has a project user, the method looks up that
 * user's existing settings row, overwrites its fields from the input view data or creates a new
 * row linked to the user, and passes the row to session.SaveOrUpdate. The combined operations
 * first record the recently used path and then save the download settings, through helpers that
 * take the resolved project user. Every public save method returns null.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    /// <summary>
    /// Implements IModelService and holds no fields, so each call works only on the session and
    /// arguments passed in.
    /// </summary>
    public class ProductSettingsService : IModelService
    {
        /// <summary>
        /// Accepts any IElement as context, unlike the file and directory variants, which need a
        /// specific product type; the first input view data must be a dialog view data, or the
        /// helper throws.
        /// </summary>
        public ViewData SaveRecentlyUsedPathSetting(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A session with no database user ends the call here, with nothing written.
            DatabaseUser currentDatabaseUser = session.GetDatabaseUserOrDefault();
            if (currentDatabaseUser == null) return null;

            var currentObject = contextEntity as IElement;
            if (currentObject == null) return null;

            // GetElementContext may return something other than a Project; the as cast turns that
            // into null, and the call ends without saving.
            var currentProject = currentObject.GetElementContext(session) as Project;
            if (currentProject == null) return null;

            // Null when the database user has no project user for this project, in which case no
            // setting is recorded.
            ProjectUser currentProjectUser = currentDatabaseUser.GetProjectUser(currentProject);
            if (currentProjectUser == null) return null;

            SaveRecentlyUsedPathSetting(session, currentProjectUser, inputViewDatas);

            return null;
        }


        /// <summary>
        /// Repeats the find-or-create steps of the private overload that takes a ProjectUser, but
        /// inline, and requires a FileProduct as context.
        /// </summary>
        public ViewData SaveFileProductDownloadSettings(RiaSession session, object contextEntity, FileProductDownloadSettingsViewData inputViewData, IEnumerable<Filter> filter)
        {
            DatabaseUser currentDatabaseUser = session.GetDatabaseUserOrDefault();
            if (currentDatabaseUser == null) return null;

            var currentObject = contextEntity as FileProduct;
            if (currentObject == null) return null;

            var currentProject = currentObject.GetElementContext(session) as Project;
            if (currentProject == null) return null;

            ProjectUser currentProjectUser = currentDatabaseUser.GetProjectUser(currentProject);
            if (currentProjectUser == null) return null;

//copy from the settings from the client to the server as there may be concurrent operation on the databse 
//meanwhile the settings from the client may not be up to date
 
            FileProductDownloadSettings currentFileProductDownloadSettings = currentProjectUser.GetFileProductDownloadSettings(session).FirstOrDefault();

            // FirstOrDefault means only the first settings row of this project user is updated;
            // any further rows keep their old values.
            if (currentFileProductDownloadSettings != null)
            {
                currentFileProductDownloadSettings.UseWorkingFolders = inputViewData.UseWorkingFolders;
            }
            else
            {
                // A new row gets an empty name, the global stereotype registered for its type and
                // a link to the project user before the flag is copied in.
                currentFileProductDownloadSettings = new FileProductDownloadSettings(session);
                currentFileProductDownloadSettings.Name = string.Empty;
                currentFileProductDownloadSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(FileProductDownloadSettings));
                currentFileProductDownloadSettings.ProjectUser = currentProjectUser;
        
                currentFileProductDownloadSettings.UseWorkingFolders = inputViewData.UseWorkingFolders;
            }

            // Both branches end here, so SaveOrUpdate receives either the modified existing row or
            // the newly created one.
            session.SaveOrUpdate(currentFileProductDownloadSettings);

            return null;
        }

        /// <summary>
        /// Requires a DirectoryProduct as context and hands the find-or-create work to the private
        /// helper once the project user is resolved.
        /// </summary>
        public ViewData SaveDirectoryProductDownloadSettings(RiaSession session, object contextEntity, DirectoryProductDownloadSettingsViewData inputViewData, IEnumerable<Filter> filter)
        {
            DatabaseUser currentDatabaseUser = session.GetDatabaseUserOrDefault();
            if (currentDatabaseUser == null) return null;

            var currentObject = contextEntity as DirectoryProduct;
            if (currentObject == null) return null;

            var currentProject = currentObject.GetElementContext(session) as Project;
            if (currentProject == null) return null;

            ProjectUser currentProjectUser = currentDatabaseUser.GetProjectUser(currentProject);
            if (currentProjectUser == null) return null;

            SaveDirectoryProductDownloadSettings(session, currentProjectUser, inputViewData);

            return null;
        }

        /// <summary>
        /// Stores the two check-in options on the project user's first check-in settings row,
        /// creating that row on the first save.
        /// </summary>
        public ViewData SaveDirectoryProductCheckInSettings(RiaSession session, object contextEntity, DirectoryProductCheckInSettingsViewData inputViewData, IEnumerable<Filter> filter)
        {
            DatabaseUser currentDatabaseUser = session.GetDatabaseUserOrDefault();
            if (currentDatabaseUser == null) return null;

            var currentObject = contextEntity as DirectoryProduct;
            if (currentObject == null) return null;

            var currentProject = currentObject.GetElementContext(session) as Project;
            if (currentProject == null) return null;

            ProjectUser currentProjectUser = currentDatabaseUser.GetProjectUser(currentProject);
            if (currentProjectUser == null) return null;

            // Only the first row returned is changed; with none, the else branch builds a new one.
            DirectoryProductCheckInSettings currentDirectoryProductCheckInSettings = currentProjectUser.GetDirectoryProductCheckInSettings(session).FirstOrDefault();
            if (currentDirectoryProductCheckInSettings != null)
            {
                currentDirectoryProductCheckInSettings.ImportNewProducts = inputViewData.ImportNewProducts;
                currentDirectoryProductCheckInSettings.IncludeEmptyDirectories = inputViewData.IncludeEmptyDirectories;
            }
            else
            {
                // The new row is linked to the project user and given an empty name and the global
                // stereotype for its type, then receives the same two option values as the update
                // branch.
                currentDirectoryProductCheckInSettings = new DirectoryProductCheckInSettings(session);
                currentDirectoryProductCheckInSettings.ProjectUser = currentProjectUser;
                currentDirectoryProductCheckInSettings.Name = string.Empty;
                currentDirectoryProductCheckInSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(DirectoryProductCheckInSettings));
                currentDirectoryProductCheckInSettings.ImportNewProducts = inputViewData.ImportNewProducts;
                currentDirectoryProductCheckInSettings.IncludeEmptyDirectories = inputViewData.IncludeEmptyDirectories;
            }

            session.SaveOrUpdate(currentDirectoryProductCheckInSettings);

            return null;
        }

        /// <summary>
        /// Matches the operation id by exact, case-sensitive string comparison. For
        /// single-view-data operations the first input is cast explicitly, so a first item of
        /// another type throws InvalidCastException, while an empty sequence passes null on to the
        /// method.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData view = null;

            if (operationId == "SaveRecentlyUsedPathSetting")
            {
                view = SaveRecentlyUsedPathSetting(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveFileProductDownloadSettings")
            {
                view = SaveFileProductDownloadSettings(session, contextEntity, (FileProductDownloadSettingsViewData)inputViewDatas.FirstOrDefault(),
                    filter);
            }
            else if (operationId == "SaveDirectoryProductDownloadSettings")
            {
                view = SaveDirectoryProductDownloadSettings(session, contextEntity, (DirectoryProductDownloadSettingsViewData)inputViewDatas.FirstOrDefault(),
                    filter);
            }
            else if (operationId == "SaveDirectoryProductCheckInSettings")
            {
                view = SaveDirectoryProductCheckInSettings(session, contextEntity, (DirectoryProductCheckInSettingsViewData)inputViewDatas.FirstOrDefault(),
                    filter);
            }
            else if (operationId == "SaveCompareDirectorySettings")
            {
                view = SaveCompareDirectorySettings(session, contextEntity, (CompareDirectorySettingsViewData)inputViewDatas.FirstOrDefault(),
                    filter);
            }
            else if (operationId == "SaveDirectoryProductDownloadAndRecentlyUsedPathSettings")
            {
                // The combined operations receive the whole sequence, because they need both a
                // dialog view data and a download settings view data from it.
                view = SaveDirectoryProductDownloadAndRecentlyUsedPathSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveFileProductDownloadAndRecentlyUsedPathSettings")
            {
                view = SaveFileProductDownloadAndRecentlyUsedPathSettings(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Throws a plain Exception naming the id, so an unmatched operation never returns
                // silently.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return view;
        }


        /// <summary>
        /// Uses the same resolution chain but accepts any IElement as context; saves the three
        /// compare-directory view flags.
        /// </summary>
        public ViewData SaveCompareDirectorySettings(RiaSession session, object contextEntity, CompareDirectorySettingsViewData inputViewData, IEnumerable<Filter> filter)
        {
            DatabaseUser currentUserDatabaseUser = session.GetDatabaseUserOrDefault();

            if (currentUserDatabaseUser == null) return null;

            var parent = contextEntity as IElement;

            if (parent == null) return null;

            var currentProject = parent.GetElementContext(session) as Project;

            if (currentProject == null) return null;

            ProjectUser currentUser = currentUserDatabaseUser.GetProjectUser(currentProject);

            if (currentUser == null) return null;

            // Only the first compare settings row of the project user is read and changed.
            CompareDirectorySettings CompareDirectorySetting = currentUser.GetCompareDirectorySetting(session).FirstOrDefault();
            if (CompareDirectorySetting != null)
            {
                CompareDirectorySetting.AllColumnsVisible = inputViewData.AllColumnsVisible;
                CompareDirectorySetting.IsFilteringUnchangedProducts = inputViewData.IsFilteringUnchangedProducts;
                CompareDirectorySetting.IsRequirementsExpanded = inputViewData.IsRequirementsExpanded;
            }
            else
            {
                // When no row exists, one is created with an empty name, the global stereotype for
                // its type and the project user link, then filled with the same three flags.
                CompareDirectorySetting = new CompareDirectorySettings(session);
                CompareDirectorySetting.Name = string.Empty;
                CompareDirectorySetting.StereoType = session.GetGlobalStereoTypeByType(typeof(CompareDirectorySettings));
                CompareDirectorySetting.ProjectUser = currentUser;
                CompareDirectorySetting.AllColumnsVisible = inputViewData.AllColumnsVisible;
                CompareDirectorySetting.IsFilteringUnchangedProducts = inputViewData.IsFilteringUnchangedProducts;
                CompareDirectorySetting.IsRequirementsExpanded = inputViewData.IsRequirementsExpanded;
            }

            session.SaveOrUpdate(CompareDirectorySetting);

            return null;
        }

        /// <summary>
        /// Records the dialog path first, then finds the download settings view data anywhere in
        /// the sequence through OfType, whereas the dialog view data must be the first item.
        /// </summary>
        public ViewData SaveDirectoryProductDownloadAndRecentlyUsedPathSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DatabaseUser currentDatabaseUser = session.GetDatabaseUserOrDefault();
            if (currentDatabaseUser == null) return null;

            var currentObject = contextEntity as DirectoryProduct;
            if (currentObject == null) return null;

            var currentProject = currentObject.GetElementContext(session) as Project;
            if (currentProject == null) return null;

            ProjectUser currentProjectUser = currentDatabaseUser.GetProjectUser(currentProject);
            if (currentProjectUser == null) return null;

            SaveRecentlyUsedPathSetting(session, currentProjectUser, inputViewDatas);

            DirectoryProductDownloadSettingsViewData inputViewData =
                inputViewDatas.OfType<DirectoryProductDownloadSettingsViewData>().FirstOrDefault();

            // Thrown after SaveRecentlyUsedPathSetting has already passed any new path entry to
            // SaveOrUpdate; this method does nothing to undo that step.
            if (inputViewData == null)
            {
                throw new ArgumentException("DirectoryProductDownloadSettingsViewData could not be found.", "inputViewDatas");
            }

            SaveDirectoryProductDownloadSettings(session, currentProjectUser, inputViewData);

            return null;
        }

        /// <summary>
        /// File counterpart of the combined directory save: requires a FileProduct as context and a
        /// FileProductDownloadSettingsViewData somewhere in the inputs.
        /// </summary>
        public ViewData SaveFileProductDownloadAndRecentlyUsedPathSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DatabaseUser currentDatabaseUser = session.GetDatabaseUserOrDefault();
            if (currentDatabaseUser == null) return null;

            var currentObject = contextEntity as FileProduct;
            if (currentObject == null) return null;

            var currentProject = currentObject.GetElementContext(session) as Project;
            if (currentProject == null) return null;

            ProjectUser currentProjectUser = currentDatabaseUser.GetProjectUser(currentProject);
            if (currentProjectUser == null) return null;

            SaveRecentlyUsedPathSetting(session, currentProjectUser, inputViewDatas);

            FileProductDownloadSettingsViewData inputViewData =
                inputViewDatas.OfType<FileProductDownloadSettingsViewData>().FirstOrDefault();

            if (inputViewData == null)
            {
                throw new ArgumentException("FileProductDownloadSettingsViewData could not be found.", "inputViewDatas");
            }

            // Resolves to the private overload, because currentProjectUser is typed as
            // ProjectUser.
            SaveFileProductDownloadSettings(session, currentProjectUser, inputViewData);

            return null;
        }

        /// <summary>
        /// Find-or-create for the project user's file download settings row; only UseWorkingFolders
        /// is copied from the view data.
        /// </summary>
        private void SaveFileProductDownloadSettings(RiaSession session, ProjectUser currentProjectUser, FileProductDownloadSettingsViewData inputViewData)
        {
            FileProductDownloadSettings currentFileProductDownloadSettings = currentProjectUser.GetFileProductDownloadSettings(session).FirstOrDefault();

            if (currentFileProductDownloadSettings != null)
            {
                currentFileProductDownloadSettings.UseWorkingFolders = inputViewData.UseWorkingFolders;
            }
            else
            {
                currentFileProductDownloadSettings = new FileProductDownloadSettings(session);
                currentFileProductDownloadSettings.Name = string.Empty;
                currentFileProductDownloadSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(FileProductDownloadSettings));
                currentFileProductDownloadSettings.ProjectUser = currentProjectUser;
                currentFileProductDownloadSettings.UseWorkingFolders = inputViewData.UseWorkingFolders;
            }

            session.SaveOrUpdate(currentFileProductDownloadSettings);
        }

        /// <summary>
        /// Copies all four directory download options; both branches set the same four fields, so a
        /// new row and an updated row hold the same option values.
        /// </summary>
        private void SaveDirectoryProductDownloadSettings(RiaSession session, ProjectUser currentProjectUser, DirectoryProductDownloadSettingsViewData inputViewData)
        {
            DirectoryProductDownloadSettings currentDirectoryProductDownloadSettings = currentProjectUser.GetDirectoryProductDownloadSettings(session).FirstOrDefault();
            if (currentDirectoryProductDownloadSettings != null)
            {
                currentDirectoryProductDownloadSettings.UseWorkingFolders = inputViewData.UseWorkingFolders;
                currentDirectoryProductDownloadSettings.RecursiveCheckOut = inputViewData.RecursiveCheckOut;
                currentDirectoryProductDownloadSettings.RecursiveDownload = inputViewData.RecursiveDownload;
                currentDirectoryProductDownloadSettings.EmptyDirectories = inputViewData.EmptyDirectories;
            }
            else
            {
                currentDirectoryProductDownloadSettings = new DirectoryProductDownloadSettings(session);
                currentDirectoryProductDownloadSettings.Name = string.Empty;
                currentDirectoryProductDownloadSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(DirectoryProductDownloadSettings));
                currentDirectoryProductDownloadSettings.ProjectUser = currentProjectUser;
                currentDirectoryProductDownloadSettings.UseWorkingFolders = inputViewData.UseWorkingFolders;
                currentDirectoryProductDownloadSettings.RecursiveCheckOut = inputViewData.RecursiveCheckOut;
                currentDirectoryProductDownloadSettings.RecursiveDownload = inputViewData.RecursiveDownload;
                currentDirectoryProductDownloadSettings.EmptyDirectories = inputViewData.EmptyDirectories;
            }

            session.SaveOrUpdate(currentDirectoryProductDownloadSettings);
        }

        /// <summary>
        /// Adds the dialog's local path to the project user's recently used paths unless it is
        /// already known, removing one entry, the one with the lowest Id, when five or more are
        /// stored.
        /// </summary>
        public void SaveRecentlyUsedPathSetting(RiaSession session, ProjectUser currentProjectUser, IEnumerable<ViewData> inputViewDatas)
        {
            string localPath;
            string currentUserWorkingFolderPath;

            // Only the first view data is checked; First throws InvalidOperationException on an
            // empty sequence, and a first item of another type reaches the ArgumentException
            // below.
            GetDirectoryProductDialogViewData inputViewDataGetDirectoryProductDialog = inputViewDatas.First() as GetDirectoryProductDialogViewData;
            GetFileProductDialogViewData inputViewDataGetFileProductDialog = inputViewDatas.First() as GetFileProductDialogViewData;

            if (inputViewDataGetDirectoryProductDialog != null)
            {
                localPath = inputViewDataGetDirectoryProductDialog.LocalPath;
                currentUserWorkingFolderPath = inputViewDataGetDirectoryProductDialog.CurrentUserWorkingFolderPath;
            }
            else if (inputViewDataGetFileProductDialog != null)
            {
                localPath = inputViewDataGetFileProductDialog.LocalPath;
                currentUserWorkingFolderPath = inputViewDataGetFileProductDialog.CurrentUserWorkingFolderPath;
            }
            else
            {
                throw new ArgumentException("There is neither GetDirectoryProductDialogViewData nor GetFileProductDialogViewData to be found.", "inputViewDatas");
            }

            List<RecentlyUsedPathSetting> recentlyUsedPathSettings = currentProjectUser.GetRecentlyUsedPathSettings(session).ToList();
            bool isPathNameNew = true;
            foreach (RecentlyUsedPathSetting recentlyUsedPathSetting in recentlyUsedPathSettings)
            {
                // A path counts as known if it matches any stored entry, or if it equals the
                // working folder path while at least one entry exists; with no stored entries the
                // loop never runs, so even the working folder path is added.
                if (recentlyUsedPathSetting.FilePath == localPath || currentUserWorkingFolderPath == localPath)
                {
                    isPathNameNew = false;
                    break;
                }
            }

            if (isPathNameNew)
            {

                // Example: with five entries of Ids 4, 9, 12, 17 and 30, the list is sorted in
                // ascending order, Id 4 is removed and the new entry is added, leaving five. Only
                // one entry is removed per call, so a list already longer than five keeps its
                // length.
                if (recentlyUsedPathSettings.Count() >= 5)
                {
                    recentlyUsedPathSettings.Sort((RecentlyUsedPathSetting item1, RecentlyUsedPathSetting item2) =>
                    {
                        return item1.Id.CompareTo(item2.Id);
                    });
                    // Removal goes through the entity's Instance; the local list still holds the
                    // removed item but is not read again.
                    recentlyUsedPathSettings.First().Instance.Remove();
                }

                if (currentProjectUser != null)
                {
                    // The new entry gets an empty name on both the setting and its Instance, the
                    // global stereotype for its type and the project user link, and FilePath holds
                    // the dialog's local path.
                    RecentlyUsedPathSetting currentRecentlyUsedPathSetting = new RecentlyUsedPathSetting(session);
                    currentRecentlyUsedPathSetting.Name = string.Empty;
                    currentRecentlyUsedPathSetting.StereoType = session.GetGlobalStereoTypeByType(typeof(RecentlyUsedPathSetting));
                    currentRecentlyUsedPathSetting.ProjectUser = currentProjectUser;
                    currentRecentlyUsedPathSetting.Instance.Name = string.Empty;
                    currentRecentlyUsedPathSetting.FilePath = localPath;

                    session.SaveOrUpdate(currentRecentlyUsedPathSetting);
                }
            }
        }
    }
}
