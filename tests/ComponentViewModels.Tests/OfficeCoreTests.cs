/*
 * Tests how documents gain and order their chapters (document compositions) and which stereotypes
 * a document dialog offers. Tests load view models through Component and script the answers from
 * Component.Server. PickingView stands in for the user: it confirms the browser dialog with every
 * offered package selected. The checks read the recorded insert requests, the drop answers of the
 * tree droppable, and the validity flags of the stereotype dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class OfficeCoreTests
    {
        /// <summary>
        /// Every document id below uses this entity type; the manual and the appendix differ only
        /// by key.
        /// </summary>
        private const string Document = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document";
        private static readonly EntityId ManualId = new EntityId(Document, "1", 1);
        private static readonly EntityId AppendixId = new EntityId(Document, "2", 1);

        public OfficeCoreTests() => Component.Start();

        /// <summary>The user picks the appendix in the browser the command opens.</summary>
        private class PickingView : View, IViewService
        {
            /// <summary>
            /// The cast throws for any dialog other than the element browser. Selecting all
            /// packages and returning true confirms that choice.
            /// </summary>
            bool IViewService.ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel)
            {
                var browser = (SelectElementsDialogModel)viewModel;
                browser.SelectedElements = browser.Packages.ToList();
                return true;
            }
        }

        [Fact]
        public void SelectChildDocuments_AddsThePickedDocumentAsTheManualsLastChapter()
        {
            // The manual already has a child document at position 4 and a chapter (composition) at
            // position 7.
            var manual = Component.Loaded<DocumentViewModel>(new DocumentViewData
            {
                EntityId = ManualId,
                ChildDocuments = new LazyViewDataCollection<DocumentViewData>(new List<DocumentViewData> { new DocumentViewData { EntityId = new EntityId(Document, "3", 1), Position = 4 } }),
                ChildDocumentCompositions = new LazyViewDataCollection<DocumentCompositionViewData>(new List<DocumentCompositionViewData> { new DocumentCompositionViewData { EntityId = new EntityId("DocumentComposition", "4", 1), Position = 7 } })
            });
            // Every operation is answered with a browser that offers only the appendix.
            Component.Server.OperationAnswer = operation => new SelectElementsDialogData
            {
                EntityId = new EntityId("Browser", "5", 1),
                Packages = new ViewDataCollection<ViewData>(new List<ViewData> { new DocumentViewData { EntityId = AppendixId } })
            };
            var inserts = new List<InsertRequest>();
            // Each insert is recorded, given an id and returned as its own result, which lets the
            // command add it to the manual.
            Component.Server.InsertAnswer = request =>
            {
                inserts.Add(request);
                request.ViewDataToInsert.EntityId = new EntityId("DocumentComposition", "6", 1);
                return request.ViewDataToInsert;
            };
            // PickingView must be set before Execute, because the command opens the browser
            // through the view service.
            ViewModelService.SetViewService(new PickingView());

            Component.Command(manual, typeof(DocumentViewSelectChildDocumentCompositionsCommand)).Execute(manual, null);

            // Exactly one insert is expected, and its data is a composition.
            var chapter = Assert.IsType<DocumentCompositionViewData>(Assert.Single(inserts).ViewDataToInsert);
            // The new composition links the manual (client) to the appendix (server).
            Assert.Equal(ManualId, chapter.ClientElementId);
            Assert.Equal(AppendixId, chapter.ServerElementId);
            // Position 8 is one past the existing composition at 7; the child document at 4 has no
            // effect on it.
            Assert.Equal(8, chapter.Position);
            // The manual comes back with the same call, so it shows the new chapter in its place.
            Assert.Contains(inserts[0].AdditionalSubTreeRequests, subTree => subTree.ViewDataId == manual.ViewDataId);
            // The loaded composition plus the inserted one.
            Assert.Equal(2, manual.ChildDocumentCompositions.Count);
        }

        [Fact]
        public void Chapter_MovesOnlyAmongTheChaptersOfItsOwnDocument()
        {
            var chapter = Component.Loaded<DocumentCompositionViewModel>(new DocumentCompositionViewData { EntityId = new EntityId("DocumentComposition", "7", 1), OwnerEntityId = ManualId });
            var sibling = Component.Loaded<DocumentCompositionViewModel>(new DocumentCompositionViewData { EntityId = new EntityId("DocumentComposition", "8", 1), OwnerEntityId = ManualId });
            // The stranger belongs to the appendix, whereas the first two belong to the manual.
            var stranger = Component.Loaded<DocumentCompositionViewModel>(new DocumentCompositionViewData { EntityId = new EntityId("DocumentComposition", "9", 1), OwnerEntityId = AppendixId });
            var droppable = new TreeViewDocumentCompositionDroppable();

            Assert.True(droppable.IsDroppableAbove(chapter, sibling, DragDropType.Move));
            Assert.True(droppable.IsDroppableBelow(chapter, sibling, DragDropType.Move));
            Assert.False(droppable.IsDroppableAbove(chapter, stranger, DragDropType.Move));
            // Even a sibling only accepts a chapter above or below it, never on it.
            Assert.False(droppable.IsDroppableOn(chapter, sibling, DragDropType.Move));
        }

        [Fact]
        public void SelectContextStereoType_OffersEveryMatchingRootStereotype()
        {
            // Builds a stereotype whose name is its type plus its id, such as "Risk7".
            SystemStereoTypeSimpleViewData StereoType(string id, string hierarchicalId, string objectifType) => new SystemStereoTypeSimpleViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", id, 1), Name = objectifType + id, HierarchicalSuperStereotypeId = hierarchicalId, ObjectifType = objectifType,
            };
            // The context stereotype is a Requirement with the hierarchical id "1,".
            var document = Component.Loaded<DocumentDialogModel>(new DocumentDialogData
            {
                EntityId = ManualId, DocumentTemplateContextStereoTypeName = "Requirement", ContextStereoTypeHierarchicalId = "1,", ContextStereoTypeObjectifType = "Requirement",
            });
            // The offered list has root 1 ("1,"), a Risk root 7 ("7,") and stereotype 3 below 1
            // ("1,3,").
            Component.Server.OperationAnswer = operation => new SelectStereoTypeDialogData
            {
                StereoTypes = new ViewDataCollection<SystemStereoTypeSimpleViewData>(new List<SystemStereoTypeSimpleViewData> { StereoType("1", "1,", "Requirement"), StereoType("7", "7,", "Risk"), StereoType("3", "1,3,", "Requirement") }),
            };

            // QueryDialog returns the dialog without showing it, so its validity checks can be
            // read directly.
            var dialog = new DocumentDialogSelectContextStereoTypeCommand().QueryDialog(document);

            // Both Requirement stereotypes under "1," are valid, and the Risk one is not.
            Assert.Equal(new[] { true, false, true }, dialog.StereoTypes.Select(dialog.IsValidStereoType));
        }
    }
}
