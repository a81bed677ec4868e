/*
 * Tests variation point and variation view models: creating a point from a system package, listing
 * a point's variations, creating, editing and deleting them, and the variation dialog's save and
 * save-and-new commands. Tests set the server's InitAnswer, InsertAnswer, QueryAnswer or
 * OperationAnswer and the view's dialog or confirm answer, run a command, and check what the
 * server, view and panes recorded. Point() loads a point with a chosen list of variations, all
 * under the shared PointId.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewModels;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class VariationTests
    {
        private const string PointType = "Ixtevo.Objectif.Components.EntityComponent.Entities.VariationPoint";
        private const string VariationType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Variation";
        /// <summary>
        /// All access, so commands on a point aren't blocked by access rights; the edit test swaps
        /// in Read access only in its dialog data.
        /// </summary>
        private static readonly EntityId PointId = new EntityId(PointType, "2", 1) { ElementAccessKind = AccessKind.All };

        public VariationTests() => Component.Start();

        /// <summary>
        /// Variation ids count up from 10 in list order. For example, Point("Electric", "Diesel")
        /// gives ids "10" and "11", both with All access.
        /// </summary>
        private static VariationPointViewModel Point(params string[] variations) => Component.Loaded<VariationPointViewModel>(new VariationPointViewData
        {
            EntityId = PointId,
            Name = "Drive",
            Variations = new ViewDataCollection<VariationViewData>(variations.Select((name, i) =>
                new VariationViewData { EntityId = new EntityId(VariationType, (10 + i).ToString(), 1) { ElementAccessKind = AccessKind.All }, Name = name }).ToList())
        });

        [Fact]
        public void SystemPackage_CreatesAVariationPointThroughItsDialogAmongThePackagesChildren()
        {
            // A system package created directly and initialised on package "1", rather than loaded
            // through Component.
            var package = new Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel();
            package.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Package", "1", 1), null);
            // Init requests are answered with dialog data owned by the package.
            Component.Server.InitAnswer = request => new VariationPointDialogData { OwnerEntityId = package.EntityId };
            // The insert answer reuses the name typed into the inserted dialog data for the new
            // point.
            Component.Server.InsertAnswer = request => new VariationPointViewData { EntityId = PointId, Name = ((VariationPointDialogData)request.ViewDataToInsert).Name };
            Component.View.DialogAnswer = true;
            var command = Component.Command(package, typeof(SystemPackageCommandExtensionCreateVariationPointCommand));

            // Cleared after the command lookup, so Single() below counts only dialogs shown by
            // Execute.
            Component.View.ShownDialogs.Clear();
            command.Execute(package, null);

            var dialog = Assert.IsType<VariationPointDialogModel>(Component.View.ShownDialogs.Single());
            // The init asks for VariationPointDialogData under the package as owner.
            Assert.Equal(typeof(VariationPointDialogData).FullName, Component.Server.Inits.Single().ResultViewDataTypeId);
            Assert.Equal(package.EntityId, Component.Server.Inits.Single().OwnerEntityId);
            // Confirming the dialog inserts the dialog data itself.
            Assert.IsType<VariationPointDialogData>(Component.Server.Inserted.Single());
        }

        [Fact]
        public void VariationPoint_ShowsItsVariationsInItsTree()
        {
            var point = Point("Electric", "Diesel");

            // SubElements keeps the order the variations were given in.
            Assert.Equal(new[] { "Electric", "Diesel" }, point.SubElements.Cast<VariationViewModel>().Select(v => v.Name));
            // Every variation's parent is the point.
            Assert.All(point.Variations, v => Assert.Same(point, v.ParentViewModel));
        }

        [Fact]
        public void VariationPoint_CreatesAVariationThroughTheVariationDialog()
        {
            var point = Point("Electric");
            // The new variation's dialog is initialised under the point.
            Component.Server.InitAnswer = request => new VariationDialogData { OwnerEntityId = PointId };
            // The inserted variation gets id "20", which doesn't clash with the ids from Point().
            Component.Server.InsertAnswer = request => new VariationViewData { EntityId = new EntityId(VariationType, "20", 1), Name = ((VariationDialogData)request.ViewDataToInsert).Name };
            Component.View.DialogAnswer = true;

            Component.Command(point, typeof(VariationPointViewCreateVariationCommand)).Execute(point, null);

            Assert.IsType<VariationDialogModel>(Component.View.ShownDialogs.Single());
            // The point held one variation and now holds two, after the confirmed insert.
            Assert.Equal(2, point.Variations.Count);
        }

        [Fact]
        public void VariationPoint_EditDialogSavesOnlyWhenConfirmedAndIsReadOnlyWithoutWriteRight()
        {
            var point = Point();
            // The dialog data request gets Read access, which makes the dialog read-only; every
            // other query gets the point's own view data.
            Component.Server.QueryAnswer = request => request.ViewDataId.ViewDataTypeId == typeof(VariationPointDialogData).FullName
                ? new VariationPointDialogData { EntityId = new EntityId(PointType, "2", 1) { ElementAccessKind = AccessKind.Read }, Name = "Drive" }
                : (ViewData)new VariationPointViewData { EntityId = PointId, Name = "Drive" };
            var edit = Component.Command(point, typeof(VariationPointViewEditCommand));

            // The first run is cancelled.
            Component.View.DialogAnswer = false;
            edit.Execute(point, null);
            // A cancelled dialog sends nothing to the server.
            Assert.Empty(Component.Server.Updated);
            Assert.True(((VariationPointDialogModel)Component.View.ShownDialogs.Single()).IsReadOnly);

            Component.View.DialogAnswer = true;
            edit.Execute(point, null);
            // Single() also proves that the cancelled first run added no update.
            Assert.IsType<VariationPointDialogData>(Component.Server.Updated.Single());
        }

        [Fact]
        public void Variation_IsDeletedOnlyAfterConfirmation()
        {
            var point = Point("Electric");
            var variation = point.Variations.Single();
            var delete = Component.Command(variation, typeof(VariationViewDeleteCommand));

            // The first delete is refused at the confirmation.
            Component.View.ConfirmAnswer = false;
            delete.Execute(variation, null);
            Assert.Empty(Component.Server.Deleted);

            Component.View.ConfirmAnswer = true;
            delete.Execute(variation, null);
            // The delete is sent by the variation's ViewDataId.
            Assert.Equal(variation.ViewDataId, Component.Server.Deleted.Single());
        }

        [Fact]
        public void VariationDialog_SaveInsertsANewVariationUnderItsPointAndClosesTheDialog()
        {
            var point = Point();
            Component.Server.InitAnswer = request => new VariationDialogData { OwnerEntityId = PointId };
            // Creates the dialog under the point through the server init, which InitAnswer
            // answers.
            var dialog = ViewModelService.InitViewModel<VariationDialogModel>(point, 0, null);
            dialog.Name = "Hybrid";
            var view = new object();

            Component.Command(dialog, typeof(VariationDialogSaveCommand)).Execute(dialog, view);

            // The dialog has no EntityId, so saving inserts it instead of updating it.
            Assert.Equal("Hybrid", ((VariationDialogData)Component.Server.Inserted.Single()).Name);
            Assert.Same(view, Component.View.Closed.Single());
            // After saving, the dialog is no longer dirty.
            Assert.False(dialog.IsDirty);
        }

        [Fact]
        public void VariationDialog_SaveAndNewSavesAndPutsAFreshDialogIntoTheWindow()
        {
            var point = Point();
            Component.Server.InitAnswer = request => new VariationDialogData { OwnerEntityId = PointId };
            var dialog = ViewModelService.InitViewModel<VariationDialogModel>(point, 0, null);
            dialog.Name = "Hybrid";
            // The single server operation returns fresh, empty dialog data for the next variation.
            Component.Server.OperationAnswer = operation => new VariationDialogData { OwnerEntityId = PointId };

            Component.Command(dialog, typeof(VariationDialogSaveAndNewCommand)).Execute(dialog, null);

            // Saving and initialising the next dialog happen in one DialogService operation, not
            // in separate insert and init calls.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService/InsertAndInitViewData" }, Component.Server.Operations);
            Assert.Equal("Hybrid", ((VariationDialogData)Component.Server.OperationInputs.Single()).Name);
            // The window is switched from the old dialog (argument 0) to a new one (argument 1).
            var switched = Component.Panes.CallsOf("ChangeWindowDataContext").Single();
            Assert.Same(dialog, switched[0]);
            var fresh = Assert.IsType<VariationDialogModel>(switched[1]);
            Assert.NotSame(dialog, fresh);
            // The new dialog stays under the same point.
            Assert.Same(point, fresh.ParentViewModel);
        }
    }
}
