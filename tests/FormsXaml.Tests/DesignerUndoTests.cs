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
    }
}
