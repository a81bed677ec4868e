/*
 * Tests the query grid's rows, its add-record save, two cell comparers used for filtering, and
 * reordering command items in the query instance dialog. Rows and command items are built and
 * initialised here rather than loaded. Edits go out through Component's recorded server, and the
 * comparers and position command are checked by their results alone.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Comparer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class QueryTests
    {
        private const string Requirement = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

        public QueryTests() => Component.Start();

        // Rows are made here rather than loaded: under Mono the factory cannot scan QueryViewModels
        // (its tree view models hold WPF collections), so it registers no view model for a row.
        private static QueryGridViewModel Grid()
        {
            // The grid gets only an entity id, which the new row below takes as its own.
            return Component.Loaded<QueryGridViewModel>(new QueryGridViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance", "1", 1),
            });
        }

        [Fact]
        public void QueryGridRow_ShowsItsCellUnderTheColumnKeyAndSendsAnEditedCellOnUpdate()
        {
            var row = new RowViewModel();
            row.Init(new EntityId(Requirement, "20", 1), null);
            // Cells are stored by column key in Values.
            row.Values = new Dictionary<string, object> { { "Name", "Login" } };

            // The indexer reads the cell for the key.
            Assert.Equal("Login", row["Name"]);

            row["Name"] = "Logout";
            // Sends the row's edited state to the server; the test then expects exactly one
            // update.
            ViewModelService.UpdateViewModel(row, false);

            var sent = Assert.IsType<RowViewData>(Component.Server.Updated.Single());
            // The sent view data carries the value written through the indexer.
            Assert.Equal("Logout", sent.Values["Name"]);
        }

        [Fact]
        public void QueryGrid_SavesTheRowEnteredInItsAddRecordThroughTheQueryGridService()
        {
            var grid = Grid();
            var newRow = new RowViewModel { IsEntityToCreateRow = true };
            // The new row takes the grid's entity id and has the grid as its parent.
            newRow.InitNew(grid.EntityId, grid);
            newRow.Values = new Dictionary<string, object> { { "Name", "Register" } };
            // Setting it as the grid's add-record row is what the save command picks up.
            grid.EntityToCreateRow = newRow;

            new QueryGridViewSaveEntityToCreateCommand().Execute(grid, "view");

            // Exactly one operation, SaveEntityToCreate on the query grid service, must be called.
            Assert.Equal("Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService/SaveEntityToCreate", Component.Server.Operations.Single());
            // OfType picks the row among the operation inputs, which may hold other kinds of data.
            var sentRow = Component.Server.OperationInputs.OfType<RowViewData>().Single();
            Assert.True(sentRow.IsEntityToCreateRow);
            Assert.Equal("Register", sentRow.Values["Name"]);
        }

        [Fact]
        public void QueryGrid_FiltersNumberWithUnitCellsByTheirNumberWithBlankCellsFirst()
        {
            var comparer = new NumberWithUnitComparer();

            // Compared by leading number, 2 comes before 10, whereas plain string order would put
            // "10 h" first because '1' sorts before '2'.
            Assert.True(comparer.Compare("2 h", "10 h") < 0);
            Assert.True(comparer.Compare("", "2 h") < 0);
            // A null cell sorts before any number, in the same way as the empty string above.
            Assert.True(comparer.Compare("10 h", null) > 0);
        }

        [Fact]
        public void QueryGrid_FiltersAssignedResourcesCellByTheNameOfItsSecondResource()
        {
            // The evaluator flattens two resources to "initial,name,initial,name".
            Assert.Equal(0, new Ixtevo.Objectif.Components.QueryComponent.QueryXaml.AssignedResourceInitialsComparer().Compare("ab,Anna,cd,Carl", "Carl"));
        }

        [Fact]
        public void QueryInstanceDialog_MovesTheSelectedCommandItemBehindTheNearestOneByPosition()
        {
            var dialog = new QueryInstanceDialogModel();
            // No id and no parent; the dialog only serves as the container of the items.
            dialog.InitNew(null, null);
            // Listed out of order and with gaps: the nearest after 10 is 20, listed last.
            var items = new[] { 0, 10, 30, 20 }.Select(position =>
            {
                var item = new QueryCommandItemViewModel();
                item.InitNew(null, dialog);
                item.Position = position;
                dialog.AddCommandItem(item);
                return item;
            }).ToList();
            // Selects the item at position 10.
            items[1].IsSelected = true;

            // The dialog's own command: under Mono the client's command scan stops at QueryViewModels'
            // first type holding WPF collections, so the dialog lists none of its commands here.
            ((IViewModelCommand)new QueryInstanceDialogIncreaseCommandPositionCommand()).Execute(dialog, "view");

            // Items are compared in position order after the move: the item at 10 now sits at 20,
            // and the item that held 20 comes before it.
            Assert.Equal(new[] { items[0], items[3], items[1], items[2] }, dialog.CommandItems.OrderBy(item => item.Position));
            // The moved item takes the nearest higher position, 20, not the next listed one, 30.
            Assert.Equal(20, items[1].Position);
        }
    }
}
