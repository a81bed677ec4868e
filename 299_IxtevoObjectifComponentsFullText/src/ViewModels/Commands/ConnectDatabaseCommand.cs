/*
 * Connects the full-text manager dialog to the chosen database. It reads the server's full-text
 * information, builds a DatabaseFulltextViewModel from that data and from the dialog's index
 * tables, and stores the result on the dialog. If the server reader returns null, the dialog is
 * left untouched and false is returned. Otherwise the new model evaluates its index differences
 * before it is attached, and the dialog is marked as connected.
 */
using System.Linq;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class ConnectDatabaseCommand
    {
        public bool Execute(FullTextManagerViewModel dialogModel)
        {
            
            ConnectionInfo info = dialogModel.GetConnectionInfo();

            SqlServerInfo serverInfo = ServerReader.RetrieveFulltextInfo(info, dialogModel.DatabaseName);

            if (serverInfo == null)
            {
                return false;
            }
            
            // Office filters count as installed when a .docx document type is listed, and the PDF
            // filter when .pdf is listed; both are false when the type list is null. Languages are
            // filtered through IsReadableLanguageName and then sorted by name.
            var databaseModel = new DatabaseFulltextViewModel
            {
                ConnectionInfo = dialogModel.GetConnectionInfo(),
                IsFullTextEnabled = serverInfo.IsFullTextInstalled == FullTextState.Installed,
                DatabaseName = dialogModel.DatabaseName,
                MachineName = serverInfo.MachineName,
                ServerEdition = serverInfo.Edition,
                ProductVersion = serverInfo.ProductVersion,
                ProductLevel = serverInfo.ProductLevel,
                InstanceName = serverInfo.InstanceName,
                AreOfficeFiltersInstalled = (serverInfo.FulltextDocumentTypes != null && serverInfo.FulltextDocumentTypes.FirstOrDefault(dt => dt.DocumentType == ".docx") != null), 
                IsPdfFilterInstalled = (serverInfo.FulltextDocumentTypes != null && serverInfo.FulltextDocumentTypes.FirstOrDefault(dt => dt.DocumentType == ".pdf") != null),
                FullTextDocumentTypes = serverInfo.FulltextDocumentTypes,
                AvailableLanguages = serverInfo.FulltextLanguages.Where(l => IsReadableLanguageName(l.LanguageName)).OrderBy(l => l.LanguageName).ToList(),
                ExistingFulltextIndexes = serverInfo.ExistingFulltextIndexes,
                SchemaIndexes = dialogModel.IndexTables,
                EntityTables = serverInfo.EntityTables,
                FulltextStoplists = serverInfo.FulltextStoplists
                
            };

            // Runs only once every property above is populated, and before the model becomes
            // visible on the dialog.
            databaseModel.EvaluateIndexDifferences();
            dialogModel.DatabaseFullTextInfo = databaseModel;
            dialogModel.IsDatabaseConnected = true;

            
            return true;
        }

        /// <summary>
        /// A name is kept unless int.TryParse accepts it. For example, "1033" is dropped while
        /// "English" is kept.
        /// </summary>
        private static bool IsReadableLanguageName(string languageName)
        {
            int i;
            return !(int.TryParse(languageName, out i));
        }
    }
}
