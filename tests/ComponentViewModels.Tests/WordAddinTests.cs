/*
 * Checks that the Word add-in's bookmark tabs survive a round trip through their XML. Each test
 * fills in a tab, writes it with ToXml, and reads it back with FromXml under the bookmark name
 * "bm1" and the same maximum name length of 40. It then compares the tab that was read with the
 * one written, or checks that it is still valid.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;
using Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels;
using Xunit;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// 083 WordAddinViewModels: the bookmark editor's tabs, which the add-in stores in a bookmark's
    /// XML. Reading the document's context and the queries goes through the client's Office pipe and
    /// waits for Word.
    /// </summary>
    public class WordAddinTests
    {
        [Fact]
        public void QueryBookmark_ReadsBackTheQueryAndTableStyleItWasWrittenWith()
        {
            var tab = new QueryTabViewModel { MaxBookmarkNameLength = 40 };
            tab.AvailableQueries.Add(new QueryViewModel { Id = "q7", Name = "Open requirements", StereoTypeName = "QueryInstance" });
            tab.QueryId = "q7";
            // Index 1 of the shared table style list.
            tab.SelectedTableStyle = TableStyleTemplates.AvailableTableStyles[1];
            // A query id that is in AvailableQueries, together with a chosen style, makes the tab
            // valid.
            Assert.True(tab.IsValid);

            var read = QueryTabViewModel.FromXml("bm1", tab.ToXml(), 40);

            Assert.Equal("q7", read.QueryId);
            // Same() checks that reading maps the style back to the shared instance in
            // AvailableTableStyles, not to a copy.
            Assert.Same(TableStyleTemplates.AvailableTableStyles[1], read.SelectedTableStyle);
        }

        [Fact]
        public void QueryBookmark_IsWrittenAndReadBackBeforeTheQueriesAreLoaded()
        {
            // No AvailableQueries are added, yet the query id still round-trips.
            var tab = new QueryTabViewModel { MaxBookmarkNameLength = 40, QueryId = "q7" };
            tab.SelectedTableStyle = TableStyleTemplates.AvailableTableStyles[1];

            var read = QueryTabViewModel.FromXml("bm1", tab.ToXml(), 40);

            Assert.Equal("q7", read.QueryId);
        }

        [Fact]
        public void CollectionBookmark_ReadsBackTheCollectionItWasWrittenWith()
        {
            var tab = new ContextCollectionTabViewModel { MaxBookmarkNameLength = 40, CollectionName = "Requirements" };
            tab.DocumentTemplate = new KeyValuePair<string, string>("t1", "Template");

            var read = ContextCollectionTabViewModel.FromXml("bm1", tab.ToXml(), 40);

            Assert.Equal("Requirements", read.CollectionName);
            // Only the template's key is checked after reading, not its display text.
            Assert.Equal("t1", read.DocumentTemplate.Key);
        }

        [Fact]
        public void HistoryTableBookmark_IsValidOnceTableAndStyleAreChosen()
        {
            var tab = new HistoryTableTabViewModel { MaxBookmarkNameLength = 40, HistoryTableId = "1" };
            tab.SelectedTableStyle = TableStyleTemplates.AvailableTableStyles[1];
            Assert.True(tab.IsValid);

            var read = HistoryTableTabViewModel.FromXml("bm1", tab.ToXml(), 40);

            // A tab that was valid when written is valid again after reading.
            Assert.True(read.IsValid);
        }
    }
}
