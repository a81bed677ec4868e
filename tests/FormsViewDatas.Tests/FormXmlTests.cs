/*
 * Round-trips form layouts through FormToXmlSerializer: a layout built in code is serialized to an
 * XML string, read back, and the result compared. The tests cover several cases. Buttons must keep
 * their subclasses. A Cancel button in a 2.0.0 layout must be read as a Close button. Sizing must
 * fall back to Fixed when its attribute is missing. Maximum sizes must survive. A tab control
 * without pages must not swallow the control after it. A binding without a key must not stop
 * serialization.
 */
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace FormsViewDatas.Tests
{
    public class FormXmlTests
    {
        /// <summary>
        /// Builds an Edit layout in a document pane with the given version, empty control and
        /// button collections, and the given buttons in order.
        /// </summary>
        private static FormLayoutViewData Layout(string version, params FormLayoutButtonViewData[] buttons)
        {
            var layout = new FormLayoutViewData
            {
                Title = "Edit",
                LayoutVersion = version,
                ContainerType = FormLayoutContainerKind.DocumentPane,
                Buttons = new ViewDataCollection<FormLayoutButtonViewData>(),
                Controls = new ViewDataCollection<FormControlViewData>(),
            };
            foreach (var button in buttons)
                layout.Buttons.Add(button);
            return layout;
        }

        [Fact]
        public void LayoutReadsBackAsWritten()
        {
            // The Close and Help buttons are written with their own subclasses. Reading back must
            // keep their order and the Close button's subclass.
            var xml = FormToXmlSerializer.Serialize(Layout(null,
                new FormLayoutCloseButtonViewData { Type = FormLayoutButtonType.Close, CloseCaption = "Close", CancelCaption = "Cancel" },
                new FormLayoutHelpButtonViewData { Type = FormLayoutButtonType.Help, Caption = "?" }), false);

            var read = FormToXmlSerializer.Deserialize(xml, false, true);

            Assert.Equal("Edit", read.Title);
            Assert.Equal(FormLayoutContainerKind.DocumentPane, read.ContainerType);
            Assert.Equal(new[] { FormLayoutButtonType.Close, FormLayoutButtonType.Help }, read.Buttons.Items.Select(b => b.Type).ToArray());
            Assert.IsType<FormLayoutCloseButtonViewData>(read.Buttons.Items[0]);
        }

        [Fact]
        public void CancelButtonOfA200LayoutIsUpgradedToACloseButton()
        {
            // The layout carries version 2.0.0 and a plain Cancel button. Reading it back must
            // yield a single Close button whose CancelCaption holds the old Caption.
            var xml = FormToXmlSerializer.Serialize(Layout("2.0.0",
                new FormLayoutButtonViewData { Type = FormLayoutButtonType.Cancel, Caption = "Cancel" }), false, true);

            var read = FormToXmlSerializer.Deserialize(xml, false);

            var close = Assert.IsType<FormLayoutCloseButtonViewData>(Assert.Single(read.Buttons.Items));
            Assert.Equal(FormLayoutButtonType.Close, close.Type);
            Assert.Equal("Cancel", close.CancelCaption);
        }

        [Fact]
        public void ControlWithoutSizingIsFixedSizedWhileAutoSizingReadsBackAsAuto()
        {
            var layout = Layout(null);
            layout.Controls.Add(new FormControlButtonViewData { Caption = "OK", HorizontalSizing = CellSizingKind.Auto, VerticalSizing = CellSizingKind.Auto });
            var xml = FormToXmlSerializer.Serialize(layout, false);
            // Auto sizing is written as an attribute. Removing only the horizontal one shows that
            // a missing attribute reads as Fixed, while the vertical Auto is kept.
            Assert.Contains(" HorizontalSizing=\"Auto\"", xml);

            var read = FormToXmlSerializer.Deserialize(xml.Replace(" HorizontalSizing=\"Auto\"", ""), false);

            var button = Assert.IsType<FormControlButtonViewData>(Assert.Single(read.Controls.Items));

            Assert.Equal(CellSizingKind.Fixed, button.HorizontalSizing);
            Assert.Equal(CellSizingKind.Auto, button.VerticalSizing);
        }

        [Fact]
        public void MaxWidthAndMaxHeightReadBackAsWritten()
        {
            var layout = Layout(null);
            // Both limits are set on one button to check that each is written and read back
            // unchanged.
            layout.Controls.Add(new FormControlButtonViewData { Caption = "OK", MaxWidth = 200, MaxHeight = 40 });

            var read = FormToXmlSerializer.Deserialize(FormToXmlSerializer.Serialize(layout, false), false);

            var button = Assert.IsType<FormControlButtonViewData>(Assert.Single(read.Controls.Items));
            Assert.Equal(200, button.MaxWidth);
            Assert.Equal(40, button.MaxHeight);
        }

        [Fact]
        public void TabControlWithoutPagesKeepsTheControlAfterItAsItsSibling()
        {
            var layout = Layout(null);
            // The tab control's page collection is empty. The button added after it must return as
            // the next sibling at the same level, not nested inside the tab control.
            layout.Controls.Add(new FormControlTabControlViewData { TabPages = new ViewDataCollection<FormControlTabPageViewData>() });
            layout.Controls.Add(new FormControlButtonViewData { Caption = "OK" });

            var read = FormToXmlSerializer.Deserialize(FormToXmlSerializer.Serialize(layout, false), false);

            Assert.Equal(new[] { typeof(FormControlTabControlViewData), typeof(FormControlButtonViewData) }, read.Controls.Items.Select(c => c.GetType()).ToArray());
        }

        [Fact]
        public void BindingWithoutKeyBeforeAnAlwaysRequestedBindingDoesNotStopSaving()
        {
            var layout = Layout(null);
            var button = new FormControlButtonViewData { Caption = "OK", Bindings = new ViewDataCollection<BindingViewData>() };
            // The first binding has no Key. Serialization must not stop there and must still write
            // the later binding's key.
            button.Bindings.Add(new BindingViewData { Name = "Name" });
            button.Bindings.Add(new BindingViewData { Key = "AlwaysRequestedProperty_Name", Name = "Name" });
            layout.Controls.Add(button);

            Assert.Contains("AlwaysRequestedProperty_Name", FormToXmlSerializer.Serialize(layout, false));
        }
    }
}
