/*
 * Creates full-text indexes for every schema index table of a database and then reads back which
 * indexes exist. Execute builds one definition per table, ordered by table name and all in the
 * catalog "mtDefault", taking stoplist, change tracking and language from the model's
 * FullTextIndexSettings. It hands the definitions to FulltextManager, waits five seconds and marks
 * the scripts as executed. A failure while reading the indexes back is logged, ExistingIndexes
 * stays unset and ScriptsExecuted stays true. Failures while building definitions or creating
 * indexes propagate to the caller.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

using log4net;

using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class CreateIndexesCommand
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CreateIndexesCommand));

        public CreateIndexesCommandInfo Execute(DatabaseFulltextViewModel dialogModel)
        {
            const string catalogName = "mtDefault";
            var info = new CreateIndexesCommandInfo { ScriptsExecuted = false };

            Logger.InfoFormat("Create indexes - preparing Full-Text index definitions for {0} database", dialogModel.DatabaseName);
            IList<FulltextIndexDefinition> ftiDefinitions = GetFullTextIndexDefinitions(dialogModel, catalogName);

            Logger.InfoFormat("Create indexes - creating Full-Text indexes for {0} database", dialogModel.DatabaseName);
            FulltextManager.CreateFulltextIndexes(dialogModel.ConnectionInfo, dialogModel.DatabaseName, catalogName, dialogModel.FullTextIndexSettings.CreateAccentSensitive, ftiDefinitions);

            // Blocks the calling thread for five seconds between creating the indexes and reading
            // them back.
            Thread.Sleep(5000);

            // Set before the read-back, so the caller learns the creation scripts ran even when
            // reading the indexes below fails.
            info.ScriptsExecuted = true;

            try
            {
                Logger.InfoFormat("Create indexes - reading Full-Text info from {0} database", dialogModel.DatabaseName);
                info.ExistingIndexes = ServerReader.RetrieveFulltextIndexInfo(dialogModel.ConnectionInfo, dialogModel.DatabaseName);
            }
            catch (Exception exception)
            {
                Logger.Error(string.Format("Create indexes - reading Full-Text info from {0} database failed", dialogModel.DatabaseName), exception);
            }
            return info;
        }

        private static IList<FulltextIndexDefinition> GetFullTextIndexDefinitions(DatabaseFulltextViewModel dialogModel, string catalogName )
        {
            var ftiDefinitions = new List<FulltextIndexDefinition>();
            // Tables are visited in table-name order, so the returned list is ordered the same
            // way.
            using (IEnumerator<MtIndexTableDefinition> enumerator = dialogModel.SchemaIndexes.OrderBy(i => i.Table).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MtIndexTableDefinition tableDefinition = enumerator.Current;
                    // Each schema table must match an entity table by exact name. The first
                    // unmatched table aborts the whole build with an exception, before any index
                    // is created.
                    EntityTableInfo entityTableInfo = dialogModel.EntityTables.FirstOrDefault(t => t.TableName == tableDefinition.Table);
                    
                    if (entityTableInfo == null)
                    {
                        throw new Exception("Could not resolve table.");
                    }
                    
                    // The index name is the entity table's primary key name. Stoplist id 0 maps to
                    // SYSTEM and -1 to OFF; any other id maps to the name of the stoplist with
                    // that id, and First throws if no stoplist has it. Tracking Auto, Manual and
                    // Off map to their keywords, and any other value gives OFF, NO POPULATION.
                    var fti = new FulltextIndexDefinition 
                    {
                        TableName = tableDefinition.Table,
                        IndexName = entityTableInfo.PrimaryKeyName,
                        Status = FulltextIndexMergeStatus.Create,
                        CatalogName = catalogName,
                        StoplistName = dialogModel.FullTextIndexSettings.SelectedStoplistId == 0 ? "SYSTEM" :
                                            dialogModel.FullTextIndexSettings.SelectedStoplistId == -1 ? "OFF" :
                                            dialogModel.FulltextStoplists.First(s => s.Id == dialogModel.FullTextIndexSettings.SelectedStoplistId).Name,
                        ChangeTracking = dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Auto ? "AUTO" : 
                        dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Manual ? "MANUAL" :
                        dialogModel.FullTextIndexSettings.SelectedTracking == ChangeTracking.Off ? "OFF" : "OFF, NO POPULATION",
                        Columns = new List<FulltextIndexColumnDefinition>()
                    };
                    
                    foreach (MtIndexColumnDefinition indexColumn in tableDefinition.IndexColumns)
                    {
                        // Every column gets the same language: the selected language's identifier,
                        // or null when no language is selected.
                        var fti2 = new FulltextIndexColumnDefinition 
                        {
                            ColumnName = indexColumn.Column,
                            IsFileIndex = indexColumn.IsFileIndex,
                            TypeColumnName = indexColumn.TypeColumn,
                            Language = dialogModel.FullTextIndexSettings.SelectedLanguage?.LanguageIdentifier
                        };

                        fti.Columns.Add(fti2);
                    }

                        ftiDefinitions.Add(fti);
                }
            }
            return ftiDefinitions;
        }
    }

    
}
