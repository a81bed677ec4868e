using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace FormsXaml.Tests
{
    public class DesignerUndoTests
    {
        private static FormLayoutViewModel Layout(string title)
        {
            var layout = new FormLayoutViewData
            {
                Title = title,
                Buttons = new ViewDataCollection<FormLayoutButtonViewData>(),
                Controls = new ViewDataCollection<FormControlViewData>(),
            };
            return FormToXmlSerializer.Serialize(layout, true).Deserialize(true);
        }

        // The form designer records each edited layout; undo brings back the one before, redo the
        // one undone.
        [Fact]
        public void UndoRestoresThePreviousLayoutAndRedoTheUndoneOne()
        {
            var history = new DesignerUndoHelper();
            history.Add(Layout("Before"), Enumerable.Empty<FormReferenceViewModel>());
            history.Add(Layout("After"), Enumerable.Empty<FormReferenceViewModel>());

            Assert.Equal("Before", history.Undo().Layout.Title);
            Assert.False(history.IsUndoPossible);
            Assert.Equal("After", history.Redo().Layout.Title);
        }

        // With the history full (50 steps), an edit after an undo replaces the undone step, so the
        // next undo goes back to the step before it.
        [Fact]
        public void EditAfterUndoOnFullHistoryDropsTheUndoneLayout()
        {
            var history = new DesignerUndoHelper();
            for (var i = 0; i < 50; i++)
                history.Add(Layout("Step" + i), Enumerable.Empty<FormReferenceViewModel>());

            Assert.Equal("Step48", history.Undo().Layout.Title);
            history.Add(Layout("Edited"), Enumerable.Empty<FormReferenceViewModel>());

            Assert.Equal("Step48", history.Undo().Layout.Title);
            Assert.Equal("Edited", history.Redo().Layout.Title);
        }
    }
}
