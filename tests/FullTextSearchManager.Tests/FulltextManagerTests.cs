/*
 * Checks two parts of the full-text index manager without a database: the CREATE FULLTEXT INDEX
 * statement built from an index definition, and the comparison a database view model makes between
 * the indexes it found and the ones the schema asks for. The first test compares the whole
 * generated text line by line. The second feeds empty index lists and a single language, then
 * reads the resulting flag and the filtered language list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Xunit;

namespace FullTextSearchManager.Tests
{
    public class FulltextManagerTests
    {
        [Fact]
        public void CreateIndexStatementNamesColumnsKeyStoplistAndTracking()
        {
            // The table name holds a closing bracket, so the test also covers quoting: inside a
            // bracketed identifier it must come out doubled, so "Doc]s" becomes [Doc]]s].
            var index = new FulltextIndexDefinition
            {
                TableName = "Doc]s",
                IndexName = "PK_Docs",
                StoplistName = "SYSTEM",
                ChangeTracking = "AUTO",
                Columns = new List<FulltextIndexColumnDefinition>
                {
                    new FulltextIndexColumnDefinition { ColumnName = "Title", Language = 1031 },
                    new FulltextIndexColumnDefinition { ColumnName = "Content", IsFileIndex = true, TypeColumnName = "Extension" },
                },
            };

            // Joining with a trailing empty string makes the statement end in a newline. Every
            // column line but the last ends in a comma, and the file column carries TYPE COLUMN
            // instead of LANGUAGE.
            var expected = string.Join(Environment.NewLine,
                "CREATE FULLTEXT INDEX ON [Doc]]s]",
                "(",
                "    [Title] LANGUAGE 1031,",
                "    [Content] TYPE COLUMN [Extension]",
                ")",
                "KEY INDEX [PK_Docs]",
                "WITH",
                " STOPLIST SYSTEM, CHANGE_TRACKING AUTO;",
                "");
            // The database name passed in does not appear anywhere in the expected text.
            Assert.Equal(expected, FulltextManager.CreateFullTextIndexQuery("Objectif", index));
        }

        [Fact]
        public void DatabaseWithoutIndexesAndSchemaWithoutIndexesIsUpToDateAndListsLanguages()
        {
            // A fresh localization manager is installed through the static Instance before the
            // view model is used.
            LocalizationManager.Instance = new LocalizationManager();
            var model = new DatabaseFulltextViewModel
            {
                AvailableLanguages = new List<FulltextLanguageInfo> { new FulltextLanguageInfo { LanguageIdentifier = 1031, LanguageName = "German" } },
                ExistingFulltextIndexes = new List<FulltextIndexDetailInfo>(),
                SchemaIndexes = new List<MtIndexTableDefinition>(),
                FulltextStoplists = new List<FulltextStoplistInfo>(),
            };

            // With nothing existing and nothing asked for by the schema, there is no difference,
            // so the indexes count as up to date.
            model.EvaluateIndexDifferences();

            Assert.True(model.IndexesUpToDate);
            // The one available language passes the filter even though no stoplists are present.
            Assert.Equal(new[] { "German" }, model.FilteredLanguages.Select(l => l.LanguageName));
        }
    }
}
