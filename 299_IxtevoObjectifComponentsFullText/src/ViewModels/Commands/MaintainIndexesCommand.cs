/*
 * Runs one full-text maintenance action chosen in the dialog model against a database, then reads
 * the database's full-text index info back for the caller. Execute dispatches through
 * ExecuteMaintainAction on the selected action. ChangeSettings builds a list that deletes every
 * existing index and creates every schema index, then recreates the indexes. Rebuild and
 * Reorganize act on the fixed catalog "mtDefault", and any other action starts a full population
 * of the existing indexes. Failures in the action propagate to the caller, while a failure in the
 * final read is only logged.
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
    public class MaintainIndexesCommand
    {
        #region Private members

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MaintainIndexesCommand));

        #endregion

        #region Public methods

        /// <summary>
        /// ScriptsExecuted becomes true only when the action returns without throwing; if
        /// ExecuteMaintainAction throws, no result is returned at all.
        /// </summary>
        public CreateIndexesCommandInfo Execute(DatabaseFulltextViewModel dialogModel)
        {
            CreateIndexesCommandInfo result = new CreateIndexesCommandInfo()
            {
                ScriptsExecuted = false
            };

            ExecuteMaintainAction(dialogModel);

            // Fixed five-second pause between the action and the read-back; it runs
            // unconditionally and blocks the calling thread.
            Thread.Sleep(5000);

            result.ScriptsExecuted = true;

            // A read failure is logged and swallowed, so the caller gets ScriptsExecuted true
            // while ExistingIndexes is not assigned by this call.
            try
            {
                Logger.InfoFormat("Maintain indexes - reading Full-Text info from {0} database", dialogModel.DatabaseName);

                result.ExistingIndexes = ServerReader.RetrieveFulltextIndexInfo(dialogModel.ConnectionInfo, dialogModel.DatabaseName);
            }
            catch (Exception ex)
            {
                Logger.Error(String.Format("Maintain indexes - reading Full-Text info from {0} database failed", dialogModel.DatabaseName), ex);
            }

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calls exactly one FulltextManager operation, chosen by the selected action; exceptions
        /// from that call are not caught here.
        /// </summary>
        private void ExecuteMaintainAction(DatabaseFulltextViewModel dialogModel)
        {
            // Catalog name used by the ChangeSettings, Rebuild and Reorganize branches; the
            // population branch does not pass it.
            string catalogName = "mtDefault";

            switch (dialogModel.SelectedManagementAction.Action)
            {
                case ManagementAction.ChangeSettings:
                    {
                        Logger.InfoFormat("Maintain indexes - preparing Full-Text index definitions for {0} database", dialogModel.DatabaseName);
                        IList<FulltextIndexDefinition> definitions = GetFullTextIndexDefinitions(dialogModel, catalogName);

                        bool createAccentSensitive = dialogModel.FullTextIndexSettings.CreateAccentSensitive;
                        var createAccentSensitiveInitialValue = dialogModel.FullTextIndexSettings.CreateAccentSensitiveInitialValue;
                        // Tells RecreateFulltextIndexes whether accent sensitivity differs from
                        // its value when the settings were loaded; for example, initial false and
                        // current true gives true.
                        bool isAccentSensitiveValueChanged = createAccentSensitiveInitialValue != createAccentSensitive;

                        Logger.InfoFormat("Maintain indexes - changing Full-Text index settings for {0} database", dialogModel.DatabaseName);
                        FulltextManager.RecreateFulltextIndexes(dialogModel.ConnectionInfo, dialogModel.DatabaseName, catalogName, isAccentSensitiveValueChanged, createAccentSensitive, definitions);
                    }
                    break;

                case ManagementAction.Rebuild:
                    {
                        Logger.InfoFormat("Maintain indexes - rebuilding Full-Text indexes for {0} database", dialogModel.DatabaseName);
                        // Rebuild passes the current accent-sensitivity choice, whereas Reorganize
                        // takes none.
                        FulltextManager.RebuildFulltextCatalog(dialogModel.ConnectionInfo, dialogModel.DatabaseName, catalogName, dialogModel.FullTextIndexSettings.CreateAccentSensitive);
                    }
                    break;

                case ManagementAction.Reorganize:
                    {
                        Logger.InfoFormat("Maintain indexes - reorganizing Full-Text indexes for {0} database", dialogModel.DatabaseName);
                        FulltextManager.ReorganizeFulltextCatalog(dialogModel.ConnectionInfo, dialogModel.DatabaseName, catalogName);
                    }
                    break;

                // Reached for StartPopulation and also for None or any other value, so None starts
                // a population too.
                default:
                    {
                        Logger.InfoFormat("Maintain indexes - starting population of Full-Text indexes for {0} database", dialogModel.DatabaseName);
                        FulltextManager.StartFullPopulation(dialogModel.ConnectionInfo, dialogModel.DatabaseName, dialogModel.ExistingFulltextIndexes);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a full replacement list: one Delete entry per existing index, identified by table
        /// name only, followed by one Create entry per schema index. For example, two existing and
        /// three schema indexes give five entries with the deletes first, and a table present in
        /// both lists appears once as Delete and once as Create.
        /// </summary>
        private IList<FulltextIndexDefinition> GetFullTextIndexDefinitions(DatabaseFulltextViewModel dialogModel, string catalogName)
        {
            List<FulltextIndexDefinition> result = new List<FulltextIndexDefinition>();

            foreach (FulltextIndexDetailInfo i in dialogModel.ExistingFulltextIndexes)
            {
                FulltextIndexDefinition indexDefinition = new FulltextIndexDefinition
                {
                    TableName = i.IndexTableName,
                    Status = FulltextIndexMergeStatus.Delete
                };

                result.Add(indexDefinition);
            }

            // A schema index whose table is not among EntityTables throws inside
            // GetFullTextIndexDefinition, aborting the whole list.
            foreach (MtIndexTableDefinition i in dialogModel.SchemaIndexes)
            {
                FulltextIndexDefinition indexDefinition = GetFullTextIndexDefinition(dialogModel, i, catalogName);
                indexDefinition.Status = FulltextIndexMergeStatus.Create;

                result.Add(indexDefinition);
            }

            return result;
        }

        /// <summary>
        /// Turns one schema index into a definition for its table. The definition is keyed by the
        /// table's primary key name and carries the stoplist, change tracking and column language
        /// from the dialog settings.
        /// </summary>
        private static FulltextIndexDefinition GetFullTextIndexDefinition(DatabaseFulltextViewModel dialogModel, MtIndexTableDefinition indexDefinition, string catalogName)
        {
            // Matches by exact table name; a missing table throws, so every schema index must name
            // a known entity table.
            EntityTableInfo tableInfo = dialogModel.EntityTables.FirstOrDefault(t => t.TableName == indexDefinition.Table);
            if (tableInfo == null)
            {
                throw new Exception("Could not resolve table.");
            }

            // Stoplist id 0 maps to SYSTEM and -1 to OFF; any other id takes the name of the first
            // stoplist with that id, and First throws if none matches. Tracking Auto, Manual and
            // Off map to their keywords, while OffNo, IsOff or any other value becomes OFF, NO
            // POPULATION.
            FulltextIndexDefinition ftIndexDefinition = new FulltextIndexDefinition
            {
                TableName = indexDefinition.Table,
                IndexName = tableInfo.PrimaryKeyName,
                CatalogName = catalogName,
                StoplistName = dialogModel.FullTextIndexSettings.SelectedStoplistId == 0 ? "SYSTEM" : (dialogModel.FullTextIndexSettings.SelectedStoplistId == -1 ? "OFF" : dialogModel.FulltextStoplists.First(s => s.Id == dialogModel.FullTextIndexSettings.SelectedStoplistId).Name),
                ChangeTracking = dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Auto ? "AUTO" : (dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Manual ? "MANUAL" : (dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Off ? "OFF" : "OFF, NO POPULATION")),
                Columns = new List<FulltextIndexColumnDefinition>()
            };

            // Each schema column yields one column definition, and all of them share the selected
            // language, which is null when none is selected.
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
