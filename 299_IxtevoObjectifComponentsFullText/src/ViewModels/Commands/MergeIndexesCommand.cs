/*
 * Brings a database's full-text indexes in line with the schema by applying only the differences,
 * then reads the index info back. Execute asks the dialog model for the indexes to create, update
 * and delete. It turns them into definitions tagged Create, Merge or Delete and hands them to
 * FulltextManager.MergeFulltextIndexes on the fixed catalog "mtDefault". After a five-second pause
 * it reads the index info back; a failure there is only logged, whereas failures while building or
 * applying definitions propagate to the caller.
 */
using log4net;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class MergeIndexesCommand
    {
        #region Private members

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MergeIndexesCommand));

        #endregion

        #region Public methods

        /// <summary>
        /// ScriptsExecuted becomes true only when MergeFulltextIndexes returns without throwing;
        /// any earlier exception leaves the caller with no result.
        /// </summary>
        public CreateIndexesCommandInfo Execute(DatabaseFulltextViewModel dialogModel)
        {
            string catalogName = "mtDefault";
            CreateIndexesCommandInfo result = new CreateIndexesCommandInfo()
            {
                ScriptsExecuted = false
            };

            Logger.InfoFormat("Update indexes - preparing Full-Text index definitions for {0} database", dialogModel.DatabaseName);
            IList<FulltextIndexDefinition> definitions = GetFullTextIndexDefinitions(dialogModel, catalogName);

            Logger.InfoFormat("Update indexes - updating Full-Text indexes for {0} database", dialogModel.DatabaseName);
            // Passes the current accent-sensitivity choice directly, with no comparison against
            // its initial value.
            FulltextManager.MergeFulltextIndexes(dialogModel.ConnectionInfo, dialogModel.DatabaseName, catalogName, dialogModel.FullTextIndexSettings.CreateAccentSensitive, definitions);

            // Unconditional five-second pause that blocks the calling thread before the read-back.
            Thread.Sleep(5000);

            result.ScriptsExecuted = true;

            // A read failure is logged and swallowed, so the caller gets ScriptsExecuted true
            // while ExistingIndexes is not assigned by this call.
            try
            {
                Logger.InfoFormat("Update indexes - reading Full-Text info from {0} database", dialogModel.DatabaseName);

                result.ExistingIndexes = ServerReader.RetrieveFulltextIndexInfo(dialogModel.ConnectionInfo, dialogModel.DatabaseName);
            }
            catch (Exception ex)
            {
                Logger.Error(String.Format("Update indexes - reading Full-Text info from {0} database failed", dialogModel.DatabaseName), ex);
            }

            return result;
        }

        /// <summary>
        /// Orders the result as deletes first, then updates tagged Merge, then creates. For
        /// example, one stale, two changed and one new index give four entries in that order.
        /// </summary>
        private IList<FulltextIndexDefinition> GetFullTextIndexDefinitions(DatabaseFulltextViewModel dialogModel, string catalogName)
        {
            List<FulltextIndexDefinition> result = new List<FulltextIndexDefinition>();
            IList<MtIndexTableDefinition> createIndexes = new List<MtIndexTableDefinition>();
            IList<MtIndexTableDefinition> updateIndexes = new List<MtIndexTableDefinition>();
            IList<FulltextIndexDetailInfo> deleteIndexes = new List<FulltextIndexDetailInfo>();

            // The model fills the three lists passed in, which start empty here; if all stay
            // empty, the definition list is empty too.
            dialogModel.EvaluateIndexDifferences(createIndexes, updateIndexes, deleteIndexes);

            foreach (FulltextIndexDetailInfo i in deleteIndexes)
            {
                FulltextIndexDefinition indexDefinition = new FulltextIndexDefinition
                {
                    TableName = i.IndexTableName,
                    Status = FulltextIndexMergeStatus.Delete
                };

                result.Add(indexDefinition);
            }

            foreach (MtIndexTableDefinition i in updateIndexes)
            {
                FulltextIndexDefinition indexDefinition = GetFullTextIndexDefinition(dialogModel, i, catalogName);
                // Merge combines Create, Delete and Update (value 28), so an updated index carries
                // all three flags.
                indexDefinition.Status = FulltextIndexMergeStatus.Merge;

                result.Add(indexDefinition);
            }

            foreach (MtIndexTableDefinition i in createIndexes)
            {
                FulltextIndexDefinition indexDefinition = GetFullTextIndexDefinition(dialogModel, i, catalogName);
                indexDefinition.Status = FulltextIndexMergeStatus.Create;

                result.Add(indexDefinition);
            }

            return result;
        }

        /// <summary>
        /// Uses the same table lookup, stoplist and change-tracking mapping as
        /// MaintainIndexesCommand, including throwing when the table or the stoplist id cannot be
        /// found.
        /// </summary>
        private static FulltextIndexDefinition GetFullTextIndexDefinition(DatabaseFulltextViewModel dialogModel, MtIndexTableDefinition indexDefinition, string catalogName)
        {
            // An unknown table throws and aborts the whole merge before anything is sent to the
            // server.
            EntityTableInfo tableInfo = dialogModel.EntityTables.FirstOrDefault(t => t.TableName == indexDefinition.Table);
            if (tableInfo == null)
            {
                throw new Exception("Could not resolve table.");
            }

            FulltextIndexDefinition ftIndexDefinition = new FulltextIndexDefinition
            {
                TableName = indexDefinition.Table,
                IndexName = tableInfo.PrimaryKeyName,
                CatalogName = catalogName,
                StoplistName = dialogModel.FullTextIndexSettings.SelectedStoplistId == 0 ? "SYSTEM" : (dialogModel.FullTextIndexSettings.SelectedStoplistId == -1 ? "OFF" : dialogModel.FulltextStoplists.First(s => s.Id == dialogModel.FullTextIndexSettings.SelectedStoplistId).Name),
                ChangeTracking = dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Auto ? "AUTO" : (dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Manual ? "MANUAL" : (dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Off ? "OFF" : "OFF, NO POPULATION")),
                Columns = new List<FulltextIndexColumnDefinition>()
            };

            // Each schema column yields one column definition sharing the selected language, which
            // is null when none is selected.
            foreach (MtIndexColumnDefinition mtColumnDefinition in indexDefinition.IndexColumns)
            {
                FulltextIndexColumnDefinition columnDefinition = new FulltextIndexColumnDefinition
                {
                    ColumnName = mtColumnDefinition.Column,
                    IsFileIndex = mtColumnDefinition.IsFileIndex,
                    TypeColumnName = mtColumnDefinition.TypeColumn,
                    Language = dialogModel.FullTextIndexSettings.SelectedLanguage?.LanguageIdentifier
                };

                ftIndexDefinition.Columns.Add(columnDefinition);
            }

            return ftIndexDefinition;
        }

        #endregion
    }
}
