/*
 * Runs a project search from its command through to the result pane, and checks how search hits
 * show where they came from. The first test scripts the server's ExecuteSearch answer, runs the
 * search command, and then polls the pane recorder, because the result pane may open after Execute
 * has returned. The second test loads a result straight from view data. Both tests check the
 * singular or plural hit label that follows from the number of hits.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class FullTextSearchTests
    {
        /// <summary>
        /// The project is the entity of both the search and its result.
        /// </summary>
        private static readonly EntityId ProjectId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1);

        public FullTextSearchTests() => Component.Start();

        /// <summary>
        /// A requirement hit with the given id and name.
        /// </summary>
        private static SearchItemViewData Hit(string id, string name) =>
            new SearchItemViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Requirement", id, 1), Name = name };

        [Fact]
        public void SearchField_RunsTheSearchOnTheServerAndOpensTheHitsInABrowserPane()
        {
            var search = Component.Loaded<ProjectSearchViewModel>(new ProjectSearchViewData { EntityId = ProjectId });
            search.SearchString = "motor";
            search.SelectedStereoTypeId = new EntityId("StereoType", "3", 1);
            // Only ExecuteSearch gets a result, holding one hit. Any other operation gets null.
            Component.Server.OperationAnswer = operation => operation == "ExecuteSearch"
                ? new SearchResultViewData { EntityId = ProjectId, FoundItems = new ViewDataCollection<SearchItemViewData>(new List<SearchItemViewData> { Hit("7", "Motor") }) }
                : null;
            var command = Component.Command(search, typeof(ProjectSearchExtensionsSearchCommand));

            command.Execute(search, null);

            var watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 10 s. If the pane never opens, the loop still ends and
            // the asserts below fail, so the test does not hang.
            while (!Component.Panes.CallsOf("OpenBrowserPane").Any() && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            // Exactly one operation is sent, addressed as the service path followed by the
            // operation id.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.SearchService/ExecuteSearch" }, Component.Server.Operations);
            // The single input is the search view data, carrying the typed string.
            Assert.Equal("motor", ((ProjectSearchViewData)Component.Server.OperationInputs.Single()).SearchString);
            var result = Assert.IsType<SearchResultViewModel>(Component.Panes.CallsOf("OpenBrowserPane").Single()[0]);
            Assert.Equal("Motor", result.FoundItems.Single().Name);
            // One hit gives the singular label. The test below has two hits and gets the plural
            // label "Elements".
            Assert.Equal("SearchViewResultViewMode_Label_Element", result.ElementLocalizationString);
            // This is read only after the pane has opened, so by then the in-progress flag has
            // been cleared.
            Assert.False(search.IsSearchInProgress);
        }

        [Fact]
        public void Hit_FromAnotherProjectNamesItsSource()
        {
            var foreign = Hit("8", "Pump");
            foreign.IsExternalSearchResult = true;
            foreign.ContextName = "Other project";
            var result = Component.Loaded<SearchResultViewModel>(new SearchResultViewData
            {
                EntityId = ProjectId,
                FoundItems = new ViewDataCollection<SearchItemViewData>(new List<SearchItemViewData> { Hit("7", "Motor"), foreign })
            });

            // A hit from the searched project has no context text. The external hit's text
            // contains its context name, and Contains leaves the surrounding localized words
            // unchecked.
            Assert.Null(result.FoundItems.Single(i => i.Name == "Motor").ContextLocalization);
            Assert.Contains("Other project", result.FoundItems.Single(i => i.Name == "Pump").ContextLocalization);
            Assert.Equal("SearchViewResultViewMode_Label_Elements", result.ElementLocalizationString);
        }
    }
}
