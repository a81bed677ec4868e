/*
 * Converts a form layout tree to indented XML and back for layout version 2.0.4. Serialize opens a
 * Layout root element and writes the root properties. SerializeRecursive then walks every panel in
 * a fixed order: shared control properties, type-specific properties, an optional Layout.Buttons
 * block, then the Labels, Bindings, Localizations and Conditions blocks, then each child control
 * as its own element. Deserialize repeats that walk with one forward-only XmlReader, so each
 * reader method expects the reader on its element and leaves it just past what it consumed. A
 * failure in either direction is rethrown wrapped in a plain Exception that carries a message key.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions
{
    /// <summary>
    /// This class implements the (de-)serialization logic for a form layout version 2.0.4.
    /// </summary>
    [SupportedLayoutVersion("2.0.4")]
    internal sealed class FormXmlSerializer_2_0_4 : FormXmlSerializerBase
    {
        #region Serialization methods
        /// <summary>
        /// Serializes the passed <see cref="FormLayoutViewData"/> instance to an XML <c>string</c>.
        /// </summary>
        /// <param name="formLayout">The <see cref="FormLayoutViewData"/> instance to be converted into an XML string.</param>
        /// <param name="serializeDesignerProperties">Whether to serialize the designer properties.</param>
        /// <returns>An XML string based on the passed <see cref="FormLayoutViewData"/>.</returns>
        public override string Serialize(FormLayoutViewData formLayout, bool serializeDesignerProperties)
        {
            // Any exception raised by the writer or by the view data is caught below and rethrown
            // wrapped, so a half-built string is never returned to the caller.
            try
            {
                var serializer = new StringBuilder();
                // Indent only adds whitespace between elements. Deserialize sets IgnoreWhitespace,
                // so this indentation is skipped again when the string is read back.
                var settings = new XmlWriterSettings() { Indent = true };

                using (var writer = XmlWriter.Create(serializer, settings))
                {
                    // WriteStartDocument emits the XML declaration. Deserialize rejects input
                    // whose first node is not an XmlDeclaration, so without this call the output
                    // could not be read back by this class.
                    writer.WriteStartDocument();

                    writer.WriteStartElement("Layout");
                    // Version is the first root property. Deserialize reads it first, with strict
                    // forced on, and throws unless the string equals LayoutVersion.ToString()
                    // exactly.
                    this.SerializeProperty("Version", LayoutVersion, writer);
                    this.SerializeProperty("Title", formLayout.Title, writer);
                    this.SerializeProperty("AllowSaveAndNew", formLayout.AllowSaveAndNew, writer);
                    this.SerializeProperty("ContainerType", formLayout.ContainerType, writer);
                    // The layout is itself a panel. The recursive walk therefore writes its shared
                    // properties, Orientation, buttons, sub-element blocks and children onto this
                    // same Layout element before it is closed on the next line.
                    this.SerializeRecursive(LayoutVersion, formLayout, writer, "Layout", serializeDesignerProperties);
                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }

                // The using block has disposed the writer by this point, which flushes any
                // buffered output into the StringBuilder. Reading the builder inside the block
                // could miss the final end tags.
                return serializer.ToString();
            }
            catch (Exception ex)
            {
                // The message is a fixed key, and the original failure is kept as InnerException.
                // Callers must look there for the actual cause and its position.
                throw new Exception("_MESSAGE_|Forms_XmlSerializer_SerializeFailed", ex);
            }
        }

        /// <summary>
        /// Writes the properties that every control shares, in one fixed order.
        /// DeserializeFormControlProperties reads the same set, so a property added here also needs
        /// a matching read there to survive a round trip.
        /// </summary>
        private void SerializeFormControlProperties(FormControlViewData formControl, XmlWriter writer, bool serializeDesignerProperties)
        {
            // A null or empty Name is replaced by CreateUniqueName() in the output only. The
            // generated name is written but not assigned back to the control object.
            this.SerializeProperty("Name", string.IsNullOrEmpty(formControl.Name) ? formControl.CreateUniqueName() : formControl.Name, writer);
            this.SerializeProperty("HorizontalSizing", formControl.HorizontalSizing, writer);
            this.SerializeProperty("VerticalSizing", formControl.VerticalSizing, writer);
            this.SerializeProperty("HorizontalAlignment", formControl.HorizontalAlignment, writer);
            this.SerializeProperty("VerticalAlignment", formControl.VerticalAlignment, writer);
            this.SerializeProperty("IsEnabled", formControl.IsEnabled, writer);
            this.SerializeProperty("IsVisible", formControl.IsVisible, writer);
            this.SerializeProperty("MinWidth", formControl.MinWidth, writer);
            this.SerializeProperty("Width", formControl.Width, writer);
            this.SerializeProperty("MaxWidth", formControl.MaxWidth, writer);
            this.SerializeProperty("MinHeight", formControl.MinHeight, writer);
            this.SerializeProperty("Height", formControl.Height, writer);
            this.SerializeProperty("MaxHeight", formControl.MaxHeight, writer);
            this.SerializeProperty("ToolTip", formControl.ToolTip, writer);
        }

        /// <summary>
        /// Overload chosen when the argument's static type is labeled. It writes the shared set,
        /// then adds ControlSizing, which the labeled reader overload reads back.
        /// </summary>
        private void SerializeFormControlProperties(FormControlLabeledViewData formControlLabeled, XmlWriter writer, bool serializeDesignerProperties)
        {
            // The explicit cast to FormControlViewData makes overload resolution pick the base
            // overload. Without it, this call would resolve to this same method and recurse
            // forever.
            this.SerializeFormControlProperties(formControlLabeled as FormControlViewData, writer, serializeDesignerProperties);
            this.SerializeProperty("ControlSizing", formControlLabeled.ControlSizing, writer);
        }

        /// <summary>
        /// Writes a Layout.Buttons block only when the layout has at least one button. A null or
        /// empty collection writes nothing, and the reader then creates no Buttons collection
        /// either.
        /// </summary>
        private void SerializeLayoutButtons(FormLayoutViewData formLayout, XmlWriter writer, bool serializeDesignerProperties)
        {
            if (formLayout.Buttons == null || formLayout.Buttons.Items.Count == 0)
            {
                return;
            }

            writer.WriteStartElement("Layout.Buttons");
            // Keeps only the first button of each Type, in first-appearance order. For buttons
            // typed Close, Help, Close, the output holds the first Close and the Help button. The
            // reader drops repeated types in the same way.
            var buttons = formLayout.Buttons.Items.GroupBy(btn => btn.Type).Select(grp => grp.First());
            foreach (var button in buttons)
            {
                writer.WriteStartElement("LayoutButton");

                this.SerializeFormControlProperties(button, writer, serializeDesignerProperties);
                // Type is written after the shared properties, but the reader reads it before
                // them, because on reading it decides which button class is created.
                this.SerializeProperty("Type", button.Type, writer);
                this.SerializeProperty("Caption", button.Caption, writer);
                this.SerializeProperty("IsDefault", button.IsDefault, writer);

                // On reading, the button class is chosen from Type alone. Url is therefore
                // restored only when Type is Help, and the two captions only when Type is Close.
                if (button is FormLayoutHelpButtonViewData)
                {
                    this.SerializeProperty("Url", ((FormLayoutHelpButtonViewData)button).Url, writer);
                }
                else if (button is FormLayoutCloseButtonViewData)
                {
                    this.SerializeProperty("CancelCaption", ((FormLayoutCloseButtonViewData)button).CancelCaption, writer);
                    this.SerializeProperty("CloseCaption", ((FormLayoutCloseButtonViewData)button).CloseCaption, writer);
                }

                // Buttons carry their own binding, localization and condition blocks, named with
                // the LayoutButton prefix, e.g. LayoutButton.Bindings.
                this.SerializeAllBindingTypes(button, writer, "LayoutButton");

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the child blocks that follow a control's properties: Labels first, for labeled
        /// controls only, then bindings, localizations and conditions. DeserializeSubElements reads
        /// them in this same order and only looks for each block at the reader's current position,
        /// so changing the order on either side breaks the round trip.
        /// </summary>
        private void SerializeSubElements(FormControlViewData formControl, XmlWriter writer, bool serializeDesignerProperties, string currentElementName)
        {
            if (formControl is FormControlLabeledViewData)
            {
                this.SerializeLabels((FormControlLabeledViewData)formControl, writer, serializeDesignerProperties, currentElementName);
            }

            this.SerializeAllBindingTypes(formControl, writer, currentElementName);
        }

        private void SerializeLabels(FormControlLabeledViewData formControlLabeled, XmlWriter writer, bool serializeDesignerProperties, string currentElementName)
        {
            if (formControlLabeled.Labels == null || formControlLabeled.Labels.Items.Count == 0)
            {
                return;
            }

            // The element name carries the owner as a prefix, e.g. TextBox.Labels for an owner
            // named TextBox. A null or empty owner gives plain Labels. The reader only checks that
            // the name ends with Labels, so both forms are read.
            writer.WriteStartElement(!string.IsNullOrEmpty(currentElementName) ? string.Format("{0}.{1}", currentElementName, "Labels") : "Labels");
            foreach (var label in formControlLabeled.Labels.Items)
            {
                writer.WriteStartElement("Label");

                // Labels are controls themselves. Each one gets the full shared property set, its
                // own text and layout properties, and its own blocks named Label.Bindings,
                // Label.Localizations and Label.Conditions.
                this.SerializeFormControlProperties(label, writer, serializeDesignerProperties);
                this.SerializeProperty("Location", label.Location, writer);
                this.SerializeProperty("Caption", label.Caption, writer);
                this.SerializeProperty("Visibility", label.Visibility, writer);
                this.SerializeProperty("TextAlignment", label.TextAlignment, writer);
                this.SerializeProperty("TextVerticalAlignment", label.TextVerticalAlignment, writer);
                this.SerializeProperty("Bold", label.Bold, writer);
                this.SerializeProperty("Italic", label.Italic, writer);
                this.SerializeAllBindingTypes(label, writer, "Label");

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The three blocks are written in the order the reader expects them. Each reader step
        /// consumes its block only if the reader is sitting on it, so a block written out of
        /// sequence would not be picked up where it belongs.
        /// </summary>
        private void SerializeAllBindingTypes(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            this.SerializeBindings(formControl, writer, currentElementName);
            this.SerializeLocalizations(formControl, writer, currentElementName);
            this.SerializeConditions(formControl, writer, currentElementName);
        }

        private void SerializeBindings(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            // Nothing is written when there are no bindings, or when every binding lacks a Key or
            // a Name, so an empty Bindings element is never produced. For example, a single
            // binding with an empty Key and the Name Caption makes this method return here.
            if (formControl.Bindings == null || formControl.Bindings.Items.Count == 0 ||
                formControl.Bindings.Items.All(binding => string.IsNullOrEmpty(binding.Key) || string.IsNullOrEmpty(binding.Name)))
            {
                return;
            }

            // The block name follows the prefix rule, e.g. LayoutButton.Bindings. A null prefix
            // gives plain Bindings. The reader accepts both, because it only tests the suffix.
            writer.WriteStartElement(currentElementName != null ? string.Format("{0}.{1}", currentElementName, "Bindings") : "Bindings");
            // Bindings missing a Key or a Name are skipped one by one. This matches the reader,
            // which keeps a binding only when both Target and Source are present.
            foreach (var binding in formControl.Bindings.Items.Where(binding => !string.IsNullOrEmpty(binding.Key) && !string.IsNullOrEmpty(binding.Name)))
            {
                // Example: given AlwaysRequestedProperty_1 and AlwaysRequestedProperty_2, both
                // with the Name Title, the lookup returns the first binding for both. The second
                // one fails the reference comparison and is skipped.
                if (binding.Key.StartsWith("AlwaysRequestedProperty_") &&
                    formControl.Bindings.Items.FirstOrDefault(bind => bind.Key != null && bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == binding.Name) != binding)
                {
                    // Only serialize the first always requested property with the same name. The other ones will not have any meaning anyway.
                    continue;
                }

                writer.WriteStartElement("Binding");
                // Key is written as Target and Name as Source. The reader maps them back the same
                // way and looks Target up as a property of the control's runtime class.
                this.SerializeProperty("Target", binding.Key, writer);
                this.SerializeProperty("Source", binding.Name, writer);
                // ContextIsSource is written only when it has a value. A null value is therefore
                // simply absent from the XML.
                if (binding.ContextIsSource.HasValue)
                {
                    this.SerializeProperty("ContextIsSource", binding.ContextIsSource.Value, writer);
                }

                // DefaultValue is written only when it is flagged as set and is not null. Its
                // runtime type goes with it as DefaultValueType, and the reader passes that type
                // string to the converter together with the value. For an int default, the Int32
                // type is written next to the value.
                if (binding.IsDefaultValueSet && binding.DefaultValue != null)
                {
                    this.SerializeProperty("DefaultValue", binding.DefaultValue, writer);
                    this.SerializeProperty("DefaultValueType", binding.DefaultValue.GetType(), writer);
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private void SerializeLocalizations(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            // Returns without writing when the collection is null or empty. A non-empty collection
            // whose targets are all filtered out below still produces an empty Localizations
            // element.
            if (formControl.Localizations == null || formControl.Localizations.Items.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(currentElementName != null ? string.Format("{0}.{1}", currentElementName, "Localizations") : "Localizations");
            // Targets without a Name, or without any values, are skipped. Each remaining target
            // becomes a LocalizationTarget element holding one Localization element per remaining
            // entry.
            foreach (var target in formControl.Localizations.Items.Where(target => !string.IsNullOrEmpty(target.Name) && target.Values != null && target.Values.Items.Count > 0))
            {
                writer.WriteStartElement("LocalizationTarget");
                this.SerializeProperty("Name", target.Name, writer);

                // Entries lacking a Culture or a Value are dropped, so every written Localization
                // carries both properties.
                foreach (var localization in target.Values.Items.Where(localizations => localizations.Culture != null && localizations.Value != null))
                {
                    writer.WriteStartElement("Localization");
                    this.SerializeProperty("Culture", localization.Culture, writer);
                    
                    if (localization.Value != null)
                    {
                        this.SerializeProperty("Value", localization.Value, writer);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private void SerializeConditions(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            // Same shape as localizations: targets without a Name or without conditions are
            // skipped, and each remaining target holds its Condition elements.
            if (formControl.Conditions == null || formControl.Conditions.Items.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(currentElementName != null ? string.Format("{0}.{1}", currentElementName, "Conditions") : "Conditions");
            foreach (var target in formControl.Conditions.Items.Where(
                target => !string.IsNullOrEmpty(target.Name) && target.Conditions != null && target.Conditions.Items.Count > 0))
            {
                writer.WriteStartElement("ConditionTarget");
                this.SerializeProperty("Name", target.Name, writer);
                // A missing default is written as an empty string rather than left out, so every
                // ConditionTarget carries a DefaultValue property.
                if (target.DefaultValue != null)
                {
                    this.SerializeProperty("DefaultValue", target.DefaultValue, writer);
                }
                else
                {
                    this.SerializeProperty("DefaultValue", string.Empty, writer);
                }

                // A condition is written only when it has both a BoundPropertyName and a
                // ValueToCompare. ValueToSet may be null, and is then written as an empty string.
                foreach (var condition in target.Conditions.Items.Where(con => con.BoundPropertyName != null && con.ValueToCompare != null))
                {
                    writer.WriteStartElement("Condition");
                    if (condition.ValueToSet != null)
                    {
                        this.SerializeProperty("ValueToSet", condition.ValueToSet, writer);
                    }
                    else
                    {
                        this.SerializeProperty("ValueToSet", string.Empty, writer);
                    }

                    this.SerializeProperty("BoundPropertyName", condition.BoundPropertyName, writer);
                    this.SerializeProperty("Operator", condition.Operator, writer);
                    this.SerializeProperty("ValueToCompare", condition.ValueToCompare, writer);

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one panel's content into an element that the caller has already opened and will
        /// close. The order is: shared properties, Orientation, properties specific to the panel
        /// kind, sub-element blocks, then each child as its own element. The reader's
        /// DeserializeRecursive expects exactly this order.
        /// </summary>
        private void SerializeRecursive(Version layoutVersion, FormControlPanelViewData formPanel, XmlWriter writer, string currentElementName, bool serializeDesignerProperties)
        {
            this.SerializeFormControlProperties(formPanel, writer, serializeDesignerProperties);
            this.SerializeProperty("Orientation", formPanel.Orientation, writer);

            // At most one of tab page, group box or layout applies, and they are tested in that
            // order. A plain panel writes none of these extras.
            var tabPage = formPanel as FormControlTabPageViewData;
            if (tabPage != null)
            {
                this.SerializeProperty("Header", tabPage.Header, writer);

                // The tab page Uuid is written only when designer properties are requested and the
                // Uuid has a value. The reader reads it back as a Guid with strict off, and only
                // when its own designer flag is set.
                if (serializeDesignerProperties && tabPage.AttachedDesignerProperties != null)
                {
                    if (tabPage.AttachedDesignerProperties.Uuid.HasValue)
                    {
                        this.SerializeProperty("AttachedDesignerProperty.Uuid", tabPage.AttachedDesignerProperties.Uuid, writer);
                    }
                }
            }
            else
            {
                var groupBox = formPanel as FormControlGroupBoxViewData;
                if (groupBox != null)
                {
                    this.SerializeProperty("Header", groupBox.Header, writer);
                    this.SerializeProperty("Style", groupBox.Style, writer);
                }
                else
                {
                    // Only a layout/panel can have buttons.
                    var layout = formPanel as FormLayoutViewData;
                    // Buttons are written before the sub-element blocks, because after leaving the
                    // layout's start tag the reader looks for Layout.Buttons first and only then
                    // for binding blocks.
                    if (layout != null)
                    {
                        this.SerializeLayoutButtons(layout, writer, serializeDesignerProperties);
                    }
                }
            }

            // Block names take the panel's short technical name as their prefix. Panels never
            // reach the Labels step unless they are labeled controls.
            this.SerializeSubElements(formPanel, writer, serializeDesignerProperties, formPanel.GetShortTechnicalName());

            // Each child becomes an element named by its short technical name. The reader
            // dispatches on that same name, so the two must agree for every control type.
            foreach (var control in formPanel.Controls.Items)
            {
                // Panels write their own shared properties inside SerializeRecursive. They are
                // excluded from the property write just below so those properties are not written
                // twice on one element.
                var isPanel = typeof(FormControlPanelViewData).IsAssignableFrom(control.GetType());
                var isSerializedPreviously = false;
                // The element opened here is closed in one of three places: the panel branch, the
                // tab control branch, or the common tail at the end of the loop body.
                writer.WriteStartElement(control.GetShortTechnicalName());
                if (!isPanel)
                {
                    // The cast selects the labeled overload, so labeled controls also get
                    // ControlSizing.
                    var labeledControl = control as FormControlLabeledViewData;
                    if (labeledControl != null)
                    {
                        this.SerializeFormControlProperties(labeledControl, writer, serializeDesignerProperties);
                    }
                    else
                    {
                        this.SerializeFormControlProperties(control, writer, serializeDesignerProperties);
                    }
                }

                // The chain below writes the properties specific to each control type. A control
                // takes the first branch whose type test succeeds.
                var buttonControl = control as FormControlButtonViewData;
                if (buttonControl != null)
                {
                    this.SerializeProperty("Caption", buttonControl.Caption, writer);
                }
                else
                {
                    var checkBoxControl = control as FormControlCheckBoxViewData;
                    if (checkBoxControl != null)
                    {
                        this.SerializeProperty("Caption", checkBoxControl.Caption, writer);
                        this.SerializeProperty("IsChecked", checkBoxControl.IsChecked, writer);
                    }
                    else
                    {
                        var comboBoxControl = control as FormControlComboBoxViewData;
                        if (comboBoxControl != null)
                        {
                            this.SerializeProperty("IsMandatory", comboBoxControl.IsMandatory, writer);
                            this.SerializeProperty("ValidationError", comboBoxControl.ValidationError, writer);                            
                        }
                        else
                        {
                            var dateTimeBoxControl = control as FormControlDateTimeBoxViewData;
                            if (dateTimeBoxControl != null)
                            {
                                // On reading, Value, MinValue and MaxValue are read with strict
                                // forced off, whatever flag the caller passes.
                                this.SerializeProperty("Value", dateTimeBoxControl.Value, writer);
                                this.SerializeProperty("MinValue", dateTimeBoxControl.MinValue, writer);
                                this.SerializeProperty("MaxValue", dateTimeBoxControl.MaxValue, writer);
                                this.SerializeProperty("Type", dateTimeBoxControl.Type, writer);
                                this.SerializeProperty("IsReadOnly", dateTimeBoxControl.IsReadOnly, writer);
                                this.SerializeProperty("IsMandatory", dateTimeBoxControl.IsMandatory, writer);
                            }
                            else
                            {
                                var imageControl = control as FormControlImageViewData;
                                if (imageControl != null)
                                {
                                    // Image data is written as a byte array and read back as
                                    // byte[], also with strict forced off.
                                    this.SerializeProperty("Data", imageControl.Data, writer);
                                    this.SerializeProperty("ScaleImage", imageControl.ScaleImage, writer);
                                    this.SerializeProperty("ShowBorder", imageControl.ShowBorder, writer);
                                }
                                else
                                {
                                    var linkControl = control as FormControlLinkViewData;
                                    if (linkControl != null)
                                    {
                                        this.SerializeProperty("IsReadOnly", linkControl.IsReadOnly, writer);
                                        this.SerializeProperty("Value", linkControl.Value, writer);
                                    }
                                    else
                                    {
                                        var textBlockControl = control as FormControlTextBlockViewData;
                                        if (textBlockControl != null)
                                        {
                                            this.SerializeProperty("Caption", textBlockControl.Caption, writer);
                                            this.SerializeProperty("IsMultiLine", textBlockControl.IsMultiLine, writer);
                                            this.SerializeProperty("ShowBorder", textBlockControl.ShowBorder, writer);
                                        }
                                        else if (isPanel)
                                        {
                                            // A nested panel is written through the recursive call
                                            // and closed right here. The flag stops the common
                                            // tail from writing its sub-elements and closing the
                                            // element a second time.
                                            isSerializedPreviously = true;
                                            var innerPanel = (FormControlPanelViewData)control;
                                            this.SerializeRecursive(layoutVersion, innerPanel, writer, innerPanel.GetShortTechnicalName(), serializeDesignerProperties);
                                            writer.WriteEndElement();
                                        }
                                        else
                                        {
                                            var tabControlControl = control as FormControlTabControlViewData;
                                            if (tabControlControl != null)
                                            {
                                                // The tab control writes its own sub-elements and
                                                // closes its own element, so it sets the same flag.
                                                isSerializedPreviously = true;
                                                // This branch is reached only when isPanel is false,
                                                // so the tab control's shared properties were
                                                // already written above. Here it adds TabOrderHash
                                                // and, when designer properties are requested and
                                                // present, the shown tab page's Uuid.
                                                this.SerializeProperty("TabOrderHash", tabControlControl.TabOrderHash, writer);
                                                if (serializeDesignerProperties && tabControlControl.AttachedDesignerProperties != null)
                                                {
                                                    if (tabControlControl.AttachedDesignerProperties.ShownTabPageUuid.HasValue)
                                                    {
                                                        this.SerializeProperty("AttachedDesignerProperty.ShownTabPageUuid", tabControlControl.AttachedDesignerProperties.ShownTabPageUuid, writer);
                                                    }
                                                }

                                                // The tab control's blocks use the fixed prefix
                                                // TabControl. They are followed by one TabPage
                                                // element per page, each written recursively as a
                                                // panel.
                                                this.SerializeSubElements(tabControlControl, writer, serializeDesignerProperties, "TabControl");
                                                foreach (var tabPageControl in tabControlControl.TabPages.Items)
                                                {
                                                    // The element name is fixed to TabPage, which the
                                                    // reader maps to a tab page object.
                                                    writer.WriteStartElement("TabPage");
                                                    this.SerializeRecursive(layoutVersion, tabPageControl, writer, "TabPage", serializeDesignerProperties);
                                                    writer.WriteEndElement();
                                                }

                                                writer.WriteEndElement();
                                            }
                                            else
                                            {
                                                var textBoxControl = control as FormControlTextBoxViewData;
                                                if (textBoxControl != null)
                                                {
                                                    this.SerializeProperty("Text", textBoxControl.Text, writer);
                                                    this.SerializeProperty("IsReadOnly", textBoxControl.IsReadOnly, writer);
                                                    this.SerializeProperty("IsMultiLine", textBoxControl.IsMultiLine, writer);
                                                    this.SerializeProperty("IsMandatory", textBoxControl.IsMandatory, writer);
                                                    this.SerializeProperty("ValidationError", textBoxControl.ValidationError, writer);                                                    
                                                    this.SerializeProperty("MaxLength", textBoxControl.MaxLength, writer);
                                                }
                                                else
                                                {
                                                    var memoControl = control as FormControlMemoViewData;
                                                    if (memoControl != null)
                                                    {
                                                        this.SerializeProperty("Text", memoControl.Text, writer);
                                                        this.SerializeProperty("IsReadOnly", memoControl.IsReadOnly, writer);
                                                        this.SerializeProperty("IsMandatory", memoControl.IsMandatory, writer);
                                                        this.SerializeProperty("MaxLength", memoControl.MaxLength, writer);
                                                    }
                                                    else
                                                    {
                                                        var referenceControl = control as FormControlReferenceViewData;
                                                        if (referenceControl != null)
                                                        {
                                                            this.SerializeProperty("IsSelectButtonVisible", referenceControl.IsSelectButtonVisible, writer);
                                                            this.SerializeProperty("IsNavigationButtonVisible", referenceControl.IsNavigationButtonVisible, writer);
                                                            this.SerializeProperty("NavigationKind", referenceControl.NavigationKind, writer);
                                                        }
                                                        else
                                                        {
                                                            var referringElementsControl = control as FormControlReferringElementsViewData;
                                                            if (referringElementsControl != null)
                                                            {
                                                                this.SerializeProperty("Sorting", referringElementsControl.Sorting, writer);
                                                            }
                                                            else
                                                            {
                                                                var referencesControl = control as FormControlReferencesViewData;
                                                                if (referencesControl != null)
                                                                {
                                                                    this.SerializeProperty("IsAddButtonWithCreateVisible", referencesControl.IsAddButtonWithCreateVisible, writer);
                                                                    this.SerializeProperty("IsAddButtonVisible", referencesControl.IsAddButtonVisible, writer);
                                                                    this.SerializeProperty("IsRemoveButtonVisible", referencesControl.IsRemoveButtonVisible, writer);
                                                                    this.SerializeProperty("Sorting", referencesControl.Sorting, writer);
                                                                }
                                                                else
                                                                {
                                                                    // Separator, state and placeholder controls have no
                                                                    // type-specific properties. They still go through
                                                                    // the common tail, which writes their sub-elements
                                                                    // and closes the element.
                                                                    if (control is FormControlSeparatorViewData || control is FormControlStateViewData ||
                                                                        control is FormControlPlaceholderViewData)
                                                                    {
                                                                        // Nothing to be done here ...
                                                                    }
                                                                    else
                                                                    {
                                                                        var variationsControl = control as FormControlVariationsViewData;
                                                                        if (variationsControl != null)
                                                                        {
                                                                            this.SerializeProperty("IsAddButtonVisible", variationsControl.IsAddButtonVisible, writer);
                                                                            this.SerializeProperty("IsRemoveButtonVisible", variationsControl.IsRemoveButtonVisible, writer);
                                                                            this.SerializeProperty("SourceType", variationsControl.SourceType, writer);
                                                                        }
                                                                        else
                                                                        {
                                                                            // History, test steps and checked list box controls
                                                                            // have no type-specific properties either. Any other
                                                                            // type falls through to SerializeCustomControl,
                                                                            // which is called while the child's start tag is
                                                                            // still open.
                                                                            if (control is FormControlHistoryViewData || control is FormControlTestStepsViewData ||
                                                                                control is FormControlCheckedListBoxViewData)
                                                                            {
                                                                                // Nothing to be done for these elements ...
                                                                            }
                                                                            else
                                                                            {
                                                                                this.SerializeCustomControl(control, writer);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Common tail for leaf controls: sub-element blocks prefixed with the control's
                // short technical name, then the element end. Panels and the tab control have
                // already done both.
                if (!isSerializedPreviously && !isPanel)
                {
                    this.SerializeSubElements(control, writer, serializeDesignerProperties, control.GetShortTechnicalName());
                    writer.WriteEndElement();
                }
            }
        }

        #endregion

        #region Deserialization methods
        /// <summary>
        /// Deserializes the passed XML <c>string</c> into a new <see cref="FormLayoutViewData"/> instance based on the complete layout.
        /// </summary>
        /// <param name="serializedData">The XML <c>string</c> to be converted into a <see cref="FormLayoutViewData"/> instance.</param>
        /// <param name="deserializeDesignerProperties">Whether to deserialize the designer properties.</param>
        /// <param name="strict">If <c>true</c>, all bindings present in the XML have to be valid.</param>
        /// <returns>A <see cref="FormLayoutViewData"/> instance based on the passed XML <c>string</c>.</returns>
        public override FormLayoutViewData Deserialize(string serializedData, bool deserializeDesignerProperties, bool strict = false)
        {
            // As in Serialize, any failure is rethrown wrapped with a message key, so a malformed
            // document never hands a partly filled layout back to the caller.
            try
            {
                // The root layout is created up front with an empty Controls collection, because
                // the recursive reader adds children straight into it.
                var layout = new FormLayoutViewData() { Controls = new ViewDataCollection<FormControlViewData>() };
                // IgnoreWhitespace hides the indentation written by Serialize, so each Read lands
                // on the next declaration, element or end tag.
                var settings = new XmlReaderSettings() { IgnoreWhitespace = true };

                using (XmlReader reader = XmlReader.Create(new StringReader(serializedData), settings))
                {
                    // The first node must be the XML declaration. A document that starts directly
                    // with Layout is rejected with the reader's line and position.
                    reader.Read();
                    if (reader.NodeType != XmlNodeType.XmlDeclaration)
                    {
                        throw new XmlException(string.Format("Expected to read XmlDeclaration but found {0} instead.", reader.NodeType), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    // With whitespace ignored, the node after the declaration must be the Layout
                    // root element.
                    reader.Read();
                    if (reader.Name != "Layout")
                    {
                        throw new XmlException(string.Format("Expected to read element Layout but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    layout.LayoutVersion = this.DeserializeProperty<string>("Version", string.Empty, "Layout", reader, true);
                    if (LayoutVersion.ToString() != layout.LayoutVersion)
                    {
                        throw new XmlException(string.Format("LayoutVersion {0} is not supported.", layout.LayoutVersion), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    // The remaining root properties come from the same Layout start tag, before
                    // DeserializeRecursive moves past it.
                    layout.Title = this.DeserializeProperty<string>("Title", null, "Layout", reader, strict);
                    layout.AllowSaveAndNew = this.DeserializeProperty("AllowSaveAndNew", true, "Layout", reader, strict);
                    layout.ContainerType = this.DeserializeProperty("ContainerType", FormLayoutContainerKind.ModalDialog, "Layout", reader, strict);
                    // The layout is passed in as an existing panel. This skips the overload that
                    // builds a panel from the element name, which only knows Panel, TabPage and
                    // GroupBox.
                    this.DeserializeRecursive(layout, reader, deserializeDesignerProperties, strict);
                }

                return layout;
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|Forms_XmlSerializer_DeserializeFailed", ex);
            }
        }

        /// <summary>
        /// Reads the same property set that SerializeFormControlProperties writes. The reader must
        /// still be on the control's start tag, because callers only call ReadStartElement
        /// afterwards.
        /// </summary>
        private void DeserializeFormControlProperties(FormControlViewData formControl, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            // A generated name replaces a missing or empty one, so every deserialized control has
            // a non-empty Name.
            formControl.Name = this.DeserializeProperty<string>("Name", null, null, reader, strict);
            if (string.IsNullOrEmpty(formControl.Name))
            {
                // The name has to be created. Otherwise the validation behaviors won't work.
                formControl.Name = formControl.CreateUniqueName();
            }

            formControl.HorizontalSizing = this.DeserializeProperty("HorizontalSizing", CellSizingKind.Fixed, null, reader, strict);
            formControl.VerticalSizing = this.DeserializeProperty("VerticalSizing", CellSizingKind.Fixed, null, reader, strict);
            formControl.HorizontalAlignment = this.DeserializeProperty("HorizontalAlignment", HorizontalAlignmentKind.Left, null, reader, strict);
            formControl.VerticalAlignment = this.DeserializeProperty("VerticalAlignment", VerticalAlignmentKind.Top, null, reader, strict);
            formControl.IsEnabled = this.DeserializeProperty("IsEnabled", true, null, reader, strict);
            formControl.IsVisible = this.DeserializeProperty("IsVisible", true, null, reader, strict);
            // The six size limits are read as nullable longs with a null default and strict forced
            // off, whatever the caller passes.
            formControl.Width = this.DeserializeProperty<long?>("Width", null, null, reader, strict: false);
            formControl.MinWidth = this.DeserializeProperty<long?>("MinWidth", null, null, reader, strict: false);
            formControl.Height = this.DeserializeProperty<long?>("Height", null, null, reader, strict: false);
            formControl.MinHeight = this.DeserializeProperty<long?>("MinHeight", null, null, reader, strict: false);
            formControl.MaxWidth = this.DeserializeProperty<long?>("MaxWidth", null, null, reader, strict: false);
            formControl.MaxHeight = this.DeserializeProperty<long?>("MaxHeight", null, null, reader, strict: false);
            formControl.ToolTip = this.DeserializeProperty<string>("ToolTip", null, null, reader, strict);
        }

        private void DeserializeFormControlProperties(FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            // The cast picks the base overload. Without it, this method would call itself.
            this.DeserializeFormControlProperties(formControlLabeled as FormControlViewData, reader, deserializeDesignerProperties, strict);
            formControlLabeled.ControlSizing = this.DeserializeProperty("ControlSizing", ControlSizingKind.Control, null, reader, strict);
        }

        /// <summary>
        /// Consumes a buttons block when the reader is on an element whose name ends with Buttons,
        /// e.g. Layout.Buttons. Otherwise the reader is not moved and Buttons is left as it was.
        /// </summary>
        private void DeserializeLayoutButtons(FormLayoutViewData formLayout, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Buttons"))
            {
                formLayout.Buttons = new ViewDataCollection<FormLayoutButtonViewData>();
                reader.Read();

                // Loops while the reader is on a LayoutButton, or on a Buttons-suffixed node that
                // is not an end tag. Any other element name ends the loop without an error. A
                // Buttons-suffixed start tag inside the block reaches the else branch and throws.
                while ((reader.Name == "LayoutButton" || reader.Name.EndsWith("Buttons")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "LayoutButton")
                    {
                        // Type is read strictly and first, because it decides the class: Close and
                        // Help get their subclasses, and every other type gets the base button
                        // class.
                        var buttonType = this.DeserializeProperty("Type", FormLayoutButtonType.CheckOut, "LayoutButton", reader, true);
                        FormLayoutButtonViewData formButton;
                        switch (buttonType)
                        {
                            case FormLayoutButtonType.Close: formButton = new FormLayoutCloseButtonViewData(); break;
                            case FormLayoutButtonType.Help: formButton = new FormLayoutHelpButtonViewData(); break;
                            default: formButton = new FormLayoutButtonViewData(); break;
                        }

                        // The shared properties come from the same start tag, before
                        // ReadStartElement moves inside the element.
                        this.DeserializeFormControlProperties(formButton, reader, deserializeDesignerProperties, strict);
                        formButton.Type = buttonType;
                        formButton.Caption = this.DeserializeProperty<string>("Caption", null, "LayoutButton", reader, strict);
                        formButton.IsDefault = this.DeserializeProperty("IsDefault", false, "LayoutButton", reader, strict);

                        var formButtonHelp = formButton as FormLayoutHelpButtonViewData;
                        if (formButtonHelp != null)
                        {
                            formButtonHelp.Url = this.DeserializeProperty<string>("Url", null, "LayoutButton (of type HelpButton)", reader, strict);
                        }

                        var formButtonClose = formButton as FormLayoutCloseButtonViewData;
                        if (formButtonClose != null)
                        {
                            formButtonClose.CancelCaption = this.DeserializeProperty<string>("CancelCaption", null, "LayoutButton (of type CloseButton)", reader, strict);
                            formButtonClose.CloseCaption = this.DeserializeProperty<string>("CloseCaption", null, "LayoutButton (of type CloseButton)", reader, strict);
                        }

                        // Moves past the button's start tag. For a self-closing element this
                        // consumes the whole element, and the end tag check below then finds
                        // nothing to close.
                        reader.ReadStartElement();

                        this.DeserializeAllBindingTypes(formButton, reader, strict);

                        // A button whose type is already present is still read in full, so the
                        // reader stays in step, but it is not added. For Close, Help, Close, the
                        // layout ends up with two buttons.
                        if (formLayout.Buttons.Items.All(btn => btn.Type != formButton.Type))
                        {
                            // Only add buttons of buttons of the same type if they are not already in the collection.
                            formLayout.Buttons.Add(formButton);
                        }

                        // Closes the button element only when it had content and the reader
                        // stopped on its end tag.
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("LayoutButton"))
                        {
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw new XmlException(string.Format("Expected child LayoutButton but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }
                }

                // Consumes the block's end tag, leaving the reader on the next sibling, where the
                // layout's binding blocks may follow.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Buttons"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Counterpart of SerializeSubElements: labels are looked for only on labeled controls,
        /// then bindings, localizations and conditions follow in that fixed order.
        /// </summary>
        private void DeserializeSubElements(FormControlViewData formControl, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            if (formControl is FormControlLabeledViewData)
            {
                this.DeserializeLabels((FormControlLabeledViewData)formControl, reader, deserializeDesignerProperties, strict);
            }

            this.DeserializeAllBindingTypes(formControl, reader, strict);
        }

        private void DeserializeLabels(FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            // Whenever a Labels block is present, the Labels collection is replaced by a new one,
            // not merged with an existing one.
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Labels"))
            {
                formControlLabeled.Labels = new ViewDataCollection<FormControlLabelViewData>();
                reader.Read();

                while ((reader.Name == "Label" || reader.Name.EndsWith("Labels")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "Label")
                    {
                        var label = new FormControlLabelViewData();
                        // A label is read like any control: shared properties and its own text
                        // properties from its start tag, then its own binding blocks.
                        this.DeserializeFormControlProperties(label, reader, deserializeDesignerProperties, strict);
                        label.Caption = this.DeserializeProperty<string>("Caption", null, "Label", reader, strict);
                        label.Visibility = this.DeserializeProperty("Visibility", VisibilityKind.Visible, "Label", reader, strict);

                        label.TextAlignment = this.DeserializeProperty("TextAlignment", LabelTextAlignmentKind.Right, "Label", reader, strict);
                        label.TextVerticalAlignment = this.DeserializeProperty("TextVerticalAlignment", LabelTextVerticalAlignmentKind.Center, "Label", reader, strict);
                        label.Bold = this.DeserializeProperty("Bold", true, "Label", reader, strict);
                        label.Italic = this.DeserializeProperty("Italic", false, "Label", reader, strict);
                        // Location is always read with strict on, whatever the caller passes.
                        label.Location = this.DeserializeProperty("Location", LabelLocationKind.Left, "Label", reader, true);

                        // Moves inside the Label element so its blocks can be read. For a
                        // self-closing Label this consumes it entirely.
                        reader.ReadStartElement();

                        this.DeserializeAllBindingTypes(label, reader, strict);

                        formControlLabeled.Labels.Add(label);

                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Label"))
                        {
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw new XmlException(string.Format("Expected child Label but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Labels"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Each call consumes its block only when the reader is on it. Controls that lack some or
        /// all blocks pass through with the reader unmoved.
        /// </summary>
        private void DeserializeAllBindingTypes(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            this.DeserializeBindings(formControl, reader, strict);
            this.DeserializeLocalizations(formControl, reader, strict);
            this.DeserializeConditions(formControl, reader, strict);
        }

        /// <summary>
        /// Rebuilds the Bindings collection from a Bindings-suffixed block. Each Binding's
        /// properties come from its start tag, and a binding is kept only when both Target and
        /// Source are present.
        /// </summary>
        private void DeserializeBindings(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Bindings"))
            {
                formControl.Bindings = new ViewDataCollection<BindingViewData>();
                reader.Read();

                while ((reader.Name == "Binding" || reader.Name.EndsWith("Bindings")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "Binding")
                    {
                        var target = this.DeserializeProperty<string>("Target", null, "Binding", reader, strict);
                        var source = this.DeserializeProperty<string>("Source", null, "Binding", reader, strict);
                        // ContextIsSource and DefaultValueType are read with strict forced off.
                        // ContextIsSource is read as a nullable bool with a null default.
                        var contextIsSource = this.DeserializeProperty<bool?>("ContextIsSource", default, "Binding", reader, strict: false);
                        var defaultValue = this.DeserializeProperty<string>("DefaultValue", null, "Binding", reader, strict);
                        var defaultValueType = this.DeserializeProperty<string>("DefaultValueType", null, "Binding", reader, strict: false);

                        if (target != null && source != null)
                        {
                            // Example: given AlwaysRequestedProperty_1 and
                            // AlwaysRequestedProperty_2, both with the Source Title, only the
                            // first becomes a binding. The second element is consumed and the loop
                            // moves on to the next node.
                            if (target.StartsWith("AlwaysRequestedProperty_") &&
                                formControl.Bindings.Items.FirstOrDefault(
                                    bind => bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == source) != null)
                            {
                                // Only add the first always requested property with the same name.
                                // The other ones will not have any meaning anyway.
                                reader.ReadStartElement();
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
                                {
                                    reader.ReadEndElement();
                                }

                                continue;
                            }

                            var binding = new BindingViewData { Key = target, Name = source, ContextIsSource = contextIsSource };

                            if (contextIsSource.HasValue)
                            {
                                binding.ContextIsSource = contextIsSource;
                            }

                            // Target is resolved by reflection on the control's runtime class. In
                            // strict mode an unknown property throws. Otherwise the property stays
                            // null, and the default value is converted with a null target type.
                            var targetPropertyInfo = formControl.GetType().GetProperty(target);
                            if (targetPropertyInfo == null && strict)
                            {
                                throw new XmlException(string.Format("There is no property called {0} for the control {1}.", target, formControl.GetType().Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                            }

                            if (defaultValue != null)
                            {
                                binding.IsDefaultValueSet = true;
                                // The default value stays a raw string when the control's type is
                                // FormControlComboBoxViewData or
                                // FormControlCheckedListBoxViewData, or a type those derive from.
                                // Otherwise it is converted to the target property type, with enum
                                // values kept as their name and an empty value read as null, as
                                // the 2.0.3 reader does.
                                binding.DefaultValue = !formControl.GetType().IsAssignableFrom(typeof(FormControlComboBoxViewData)) && !formControl.GetType().IsAssignableFrom(typeof(FormControlCheckedListBoxViewData)) ?
                                    FormToXmlSerializer.ConvertStringToTargetType(defaultValue, targetPropertyInfo != null ? targetPropertyInfo.PropertyType : null, strict: strict, dontConvertEnum: true, returnNullOnEmpty: true, defaultValueType: defaultValueType) :
                                    defaultValue;
                                // DefaultValueType is stored as the raw string read from the XML,
                                // separately from the converted DefaultValue.
                                binding.DefaultValueType = defaultValueType;
                            }

                            formControl.Bindings.Add(binding);
                        }

                        // Every Binding element is moved past, whether or not a binding was kept,
                        // so dropped bindings do not stall the loop.
                        reader.ReadStartElement();

                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
                        {
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw new XmlException(string.Format("Expected child Binding but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Bindings"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Rebuilds Localizations, grouping entries by target name. LocalizationTarget elements
        /// that repeat a name merge into one target, and within a target only the first value for
        /// each culture string is kept.
        /// </summary>
        private void DeserializeLocalizations(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Localizations"))
            {
                formControl.Localizations = new ViewDataCollection<LocalizationTargetViewData>();
                reader.Read();

                while ((reader.Name == "LocalizationTarget" || reader.Name.EndsWith("Localizations")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "LocalizationTarget")
                    {
                        // The target name is read from the LocalizationTarget start tag before
                        // Read steps to its first Localization child.
                        var target = this.DeserializeProperty<string>("Name", null, "LocalizationTarget", reader, strict);
                        reader.Read();

                        // The inner loop runs over consecutive Localization elements. It stops at
                        // the target's end tag or at any node with a different name.
                        while (reader.Name == "Localization" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.Name == "Localization")
                            {
                                // A missing Culture falls back to the en culture passed as the
                                // default.
                                var culture = this.DeserializeProperty("Culture", CultureInfo.GetCultureInfo("en"), "Localization", reader, strict);
                                var value = this.DeserializeProperty<string>("Value", null, "Localization", reader, strict);

                                // Entries under a target without a name are read past but not
                                // stored.
                                if (!string.IsNullOrEmpty(target))
                                {
                                    var targetPropertyInfo = formControl.GetType().GetProperty(target);
                                    if (targetPropertyInfo == null && strict)
                                    {
                                        throw new XmlException(string.Format("There is no property called {0} for the control {1}.", target, formControl.GetType().Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                                    }

                                    // A localized value is not a binding: an enum value is parsed to the enum itself, as the
                                    // 2.0.3 reader does.
                                    var convertedValue = FormToXmlSerializer.ConvertStringToTargetType(value, targetPropertyInfo != null ? targetPropertyInfo.PropertyType : null, strict: strict, dontConvertEnum: false, returnNullOnEmpty: false);

                                    if (target != null && culture != null)
                                    {
                                        // Targets are looked up by name, so two LocalizationTarget
                                        // elements both named Caption end up as one target holding
                                        // both sets of values.
                                        var targetCollection = formControl.Localizations.Items.FirstOrDefault(locTarget => locTarget.Name == target);
                                        if (targetCollection == null)
                                        {
                                            targetCollection = new LocalizationTargetViewData() { Name = target, Values = new ViewDataCollection<LocalizationViewData>() };
                                            formControl.Localizations.Add(targetCollection);
                                        }

                                        // Cultures are compared as strings through
                                        // CultureInfo.ToString(), e.g. en. A second en value for
                                        // the same target is discarded.
                                        if (targetCollection.Values.Items.All(localization => localization.Culture != culture.ToString()))
                                        {
                                            // Enum results are stored with IsEnumValue set. Any
                                            // other result, including null, is stored as returned
                                            // by the converter.
                                            var convertedEnum = convertedValue as Enum;
                                            if (convertedEnum != null)
                                            {
                                                targetCollection.Values.Add(
                                                    new LocalizationViewData() { Culture = culture.ToString(), Value = convertedEnum, IsEnumValue = true });
                                            }
                                            else
                                            {
                                                targetCollection.Values.Add(new LocalizationViewData() { Culture = culture.ToString(), Value = convertedValue });
                                            }
                                        }
                                    }
                                }

                                // Moves past the Localization start tag. For a self-closing
                                // element this already reaches the next node. Otherwise the end
                                // tag is consumed just below.
                                reader.Read();

                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Localization")
                                {
                                    reader.ReadEndElement();
                                }
                            }
                            else
                            {
                                throw new XmlException(string.Format("Expected child Localization but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                            }
                        }
                    }
                    else
                    {
                        throw new XmlException(string.Format("Expected child LocalizationTarget but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    // Closes the target element when the inner loop stopped on its end tag.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("LocalizationTarget"))
                    {
                        reader.ReadEndElement();
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Localizations"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Rebuilds Conditions grouped by target name. A target's DefaultValue is taken from the
        /// condition that first creates it, and later ConditionTarget elements with the same name
        /// only append their conditions.
        /// </summary>
        private void DeserializeConditions(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Conditions"))
            {
                formControl.Conditions = new ViewDataCollection<ConditionTargetViewData>();
                reader.Read();
                while ((reader.Name == "ConditionTarget" || reader.Name.EndsWith("Conditions")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "ConditionTarget")
                    {
                        var target = this.DeserializeProperty<string>("Name", null, "ConditionTarget", reader, strict);
                        // Name and DefaultValue both come from the ConditionTarget start tag,
                        // before Read steps to its first Condition.
                        var defaultValue = this.DeserializeProperty<string>("DefaultValue", null, "ConditionTarget", reader, strict);
                        reader.Read();

                        while (reader.Name == "Condition" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.Name == "Condition")
                            {
                                var boundPropertyName = this.DeserializeProperty<string>("BoundPropertyName", null, "Condition", reader, strict);
                                var op = this.DeserializeProperty("Operator", ConditionOperatorKind.Equality, "ConditionTarget", reader, strict);
                                var valueToCompare = this.DeserializeProperty<string>("ValueToCompare", null, "Condition", reader, strict);
                                var valueToSet = this.DeserializeProperty<string>("ValueToSet", null, "Condition", reader, strict);

                                // Conditions under an unnamed target, or without a
                                // BoundPropertyName, are read past and dropped.
                                if (!string.IsNullOrEmpty(target))
                                {
                                    var targetPropertyInfo = formControl.GetType().GetProperty(target);
                                    if (targetPropertyInfo == null && strict)
                                    {
                                        throw new XmlException(string.Format("There is no property called {0} for the control {1}.", target, formControl.GetType().Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                                    }

                                    // Condition values keep enum values as their name, as the 2.0.3 reader does.
                                    var convertedValueToSet = FormToXmlSerializer.ConvertStringToTargetType(valueToSet, targetPropertyInfo != null ? targetPropertyInfo.PropertyType : null, strict: strict, dontConvertEnum: true, returnNullOnEmpty: false);
                                    // The default value is converted once for each condition, but
                                    // it is stored only when this condition creates the target.
                                    var convertedDefaultValue = FormToXmlSerializer.ConvertStringToTargetType(defaultValue, targetPropertyInfo != null ? targetPropertyInfo.PropertyType : null, strict: strict, dontConvertEnum: true, returnNullOnEmpty: false);

                                    if (target != null && boundPropertyName != null)
                                    {
                                        var targetCollection = formControl.Conditions.Items.FirstOrDefault(conTarget => conTarget.Name == target);
                                        if (targetCollection == null)
                                        {
                                            targetCollection = new ConditionTargetViewData() { Name = target, DefaultValue = convertedDefaultValue, Conditions = new ViewDataCollection<ConditionViewData>() };
                                            formControl.Conditions.Add(targetCollection);    
                                        }

                                        // ValueToCompare is stored as the raw string. Only
                                        // ValueToSet and the default value are converted against
                                        // the target property type.
                                        targetCollection.Conditions.Add(new ConditionViewData() { ValueToSet = convertedValueToSet, BoundPropertyName = boundPropertyName, Operator = op, ValueToCompare = valueToCompare });
                                    }
                                }

                                // Moves past the Condition start tag. Non-empty Condition elements
                                // have their end tag consumed just below.
                                reader.Read();

                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Condition")
                                {
                                    reader.ReadEndElement();
                                }
                            }
                            else
                            {
                                throw new XmlException(
                                    string.Format("Expected child Condition but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                            }
                        }
                    }
                    else
                    {
                        throw new XmlException(string.Format("Expected child ConditionTarget but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("ConditionTarget"))
                    {
                        reader.ReadEndElement();
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Conditions"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Creates the panel object for a Panel, TabPage or GroupBox element, reading its
        /// kind-specific properties from the start tag. It then hands the object to the other
        /// overload for shared properties and children. Any other element name throws.
        /// </summary>
        private FormControlPanelViewData DeserializeRecursive(XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            FormControlPanelViewData panel;
            if (reader.Name == "Panel")
            {
                panel = new FormControlPanelViewData() { Controls = new ViewDataCollection<FormControlViewData>() };
            }
            else if (reader.Name == "TabPage")
            {
                panel = new FormControlTabPageViewData()
                            {
                                Header = this.DeserializeProperty<string>("Header", null, "TabPage", reader, strict),
                                Controls = new ViewDataCollection<FormControlViewData>()
                            };

                // The tab page Uuid is read with strict forced off. The designer object is created
                // whenever designer properties are requested, whether or not a Uuid is present.
                if (deserializeDesignerProperties)
                {
                    panel.AttachedDesignerProperties = new AttachedDesignerPropertiesViewData()
                                                           {
                                                               Uuid = this.DeserializeProperty<Guid>("AttachedDesignerProperty.Uuid", default, "TabPage", reader, strict: false)
                                                           };
                }
            }
            else if (reader.Name == "GroupBox")
            {
                panel = new FormControlGroupBoxViewData()
                            {
                                Header = this.DeserializeProperty<string>("Header", null, "GroupBox", reader, strict),
                                Style = this.DeserializeProperty("Style", FormControlGroupBoxStyleKind.Modern, "GroupBox", reader, strict),
                                Controls = new ViewDataCollection<FormControlViewData>()
                            };
            }
            else
            {
                throw new XmlException(string.Format("Expected element Panel, TabPage or GroupBox but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
            }

            return this.DeserializeRecursive(panel, reader, deserializeDesignerProperties, strict);
        }

        /// <summary>
        /// Reads one panel whose start tag is the current node. Shared properties and Orientation
        /// come from the tag, followed by buttons (root layout only), binding blocks, and child
        /// controls up to the panel's end tag, which it consumes. Returns the same instance it was
        /// given.
        /// </summary>
        private FormControlPanelViewData DeserializeRecursive(FormControlPanelViewData formPanel, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            this.DeserializeFormControlProperties(formPanel, reader, deserializeDesignerProperties, strict);
            formPanel.Orientation = this.DeserializeProperty("Orientation", OrientationKind.Horizontal, null, reader, strict);

            // A self-closing panel has no children or blocks. Read moves past it, and there is no
            // end tag to consume.
            if (reader.IsEmptyElement)
            {
                // Nothing more to read in this recursion step.
                reader.Read();
                return formPanel;
            }

            // Steps inside the panel to its first child node.
            reader.Read();

            // Only a layout/panel can have buttons.
            var layout = formPanel as FormLayoutViewData;
            if (layout != null)
            {
                this.DeserializeLayoutButtons(layout, reader, deserializeDesignerProperties, strict);
            }

            // Panels go through DeserializeAllBindingTypes rather than DeserializeSubElements, so
            // no Labels block is looked for on a panel.
            this.DeserializeAllBindingTypes(formPanel, reader, strict);
            // Each pass consumes exactly one child element. The loop ends at the panel's own end
            // tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // formControl stays null for children added to the panel directly: group boxes,
                // panels and the tab control. The flag then also skips the common tail.
                FormControlViewData formControl = null;
                var isDeserializedPreviously = false;

                // Type-specific properties are read in the object initializers while the reader is
                // still on the child's start tag.
                if (reader.Name == "Button")
                {
                    formControl = new FormControlButtonViewData()
                                      {
                                          Caption = this.DeserializeProperty<string>("Caption", null, "Button", reader, strict)
                                      };
                }
                else if (reader.Name == "CheckBox")
                {
                    formControl = new FormControlCheckBoxViewData()
                                      {
                                          Caption = this.DeserializeProperty<string>("Caption", null, "CheckBox", reader, strict),
                                          IsChecked = this.DeserializeProperty("IsChecked", false, "CheckBox", reader, strict)
                                      };
                }
                else if (reader.Name == "ComboBox")
                {
                    formControl = new FormControlComboBoxViewData()
                                      {
                                          IsMandatory = this.DeserializeProperty("IsMandatory", false, "ComboBox", reader, strict),
                                          ValidationError = this.DeserializeProperty<string>("ValidationError", null, "ComboBox", reader, strict)
                                      };
                }
                else if (reader.Name == "TextBlock")
                {
                    formControl = new FormControlTextBlockViewData()
                                      {
                                          Caption = this.DeserializeProperty<string>("Caption", null, "TextBlock", reader, strict),
                                          IsMultiLine = this.DeserializeProperty("IsMultiLine", false, "TextBlock", reader, strict),
                                          ShowBorder = this.DeserializeProperty("ShowBorder", false, "TextBlock", reader, strict)
                                      };
                }
                else if (reader.Name == "GroupBox")
                {
                    isDeserializedPreviously = true;
                    // The recursive overload reads the whole nested element, including its end
                    // tag, so the common tail has nothing left to do.
                    formPanel.Controls.Add(this.DeserializeRecursive(reader, deserializeDesignerProperties, strict));
                }
                else if (reader.Name == "Panel")
                {
                    isDeserializedPreviously = true;
                    formPanel.Controls.Add(this.DeserializeRecursive(reader, deserializeDesignerProperties, strict));
                }
                else if (reader.Name == "TabControl")
                {
                    isDeserializedPreviously = true;
                    // The tab control reads TabOrderHash, its shared properties and its designer
                    // properties, all from its start tag.
                    var tabControl = new FormControlTabControlViewData()
                                         {
                                             TabOrderHash = this.DeserializeProperty("TabOrderHash", 0, "TabControl", reader, strict),
                                             TabPages = new ViewDataCollection<FormControlTabPageViewData>()
                                         };

                    this.DeserializeFormControlProperties(tabControl, reader, deserializeDesignerProperties, strict);
                    if (deserializeDesignerProperties)
                    {
                        tabControl.AttachedDesignerProperties = new AttachedDesignerPropertiesViewData()
                                                                    {
                                                                        ShownTabPageUuid = this.DeserializeProperty<Guid>("AttachedDesignerProperty.ShownTabPageUuid", default, "TabControl", reader, strict: false)
                                                                    };
                    }

                    // For a non-empty TabControl element, the bindings and TabPage children
                    // follow inside it.
                    var isEmptyTabControl = reader.IsEmptyElement;
                    // The emptiness flag was captured first, because ReadStartElement moves to the
                    // next node, after which IsEmptyElement no longer describes the tab control.
                    // The name argument makes this call throw if the reader is on another element.
                    reader.ReadStartElement("TabControl");

                    if (!isEmptyTabControl)
                    {
                        this.DeserializeAllBindingTypes(tabControl, reader, strict);
                    }

                    while (!isEmptyTabControl && reader.NodeType != XmlNodeType.EndElement)
                    {
                        // Each child is read by the panel dispatcher and cast to a tab page. A
                        // Panel or GroupBox child here fails the cast and aborts the whole
                        // deserialization through the outer catch.
                        tabControl.TabPages.Add((FormControlTabPageViewData)this.DeserializeRecursive(reader, deserializeDesignerProperties, strict));
                    }

                    formPanel.Controls.Add(tabControl);

                    // A self-closing tab control was fully consumed by ReadStartElement, so this
                    // check only closes non-empty ones.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "TabControl")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "TextBox")
                {
                    formControl = new FormControlTextBoxViewData()
                                      {
                                          Text = this.DeserializeProperty<string>("Text", null, "TextBox", reader, strict),
                                          IsReadOnly = this.DeserializeProperty("IsReadOnly", false, "TextBox", reader, strict),
                                          IsMultiLine = this.DeserializeProperty("IsMultiLine", false, "TextBox", reader, strict),
                                          IsMandatory = this.DeserializeProperty("IsMandatory", false, "TextBox", reader, strict),
                                          ValidationError = this.DeserializeProperty<string>("ValidationError", null, "TextBox", reader, strict),                                          
                                          MaxLength = this.DeserializeProperty("MaxLength", 0L, "TextBox", reader, strict),
                                      };
                }
                else if (reader.Name == "Memo")
                {
                    // IsFormatted is set to true on every memo read here. It is not taken from the
                    // XML.
                    formControl = new FormControlMemoViewData()
                                      {
                                          Text = this.DeserializeProperty<string>("Text", null, "Memo", reader, strict),
                                          IsReadOnly = this.DeserializeProperty("IsReadOnly", false, "Memo", reader, strict),
                                          IsMandatory = this.DeserializeProperty("IsMandatory", false, "Memo", reader, strict),
                                          MaxLength = this.DeserializeProperty("MaxLength", 0L, "Memo", reader, strict),
                                          IsFormatted = true
                                      };
                }
                else if (reader.Name == "Reference")
                {
                    formControl = new FormControlReferenceViewData()
                                      {
                                          IsSelectButtonVisible = this.DeserializeProperty("IsSelectButtonVisible", true, "Reference", reader, strict),
                                          IsNavigationButtonVisible = this.DeserializeProperty("IsNavigationButtonVisible", false, "Reference", reader, strict),
                                          NavigationKind = this.DeserializeProperty("NavigationKind", FormControlReferenceNavigationKind.GoToDefinition, "Reference", reader, strict),
                                      };
                }
                else if (reader.Name == "ReferringElements")
                {
                    formControl = new FormControlReferringElementsViewData()
                                      {
                                          Sorting = this.DeserializeProperty("Sorting", RelationshipSortingKind.Undefinded, "ReferringElements", reader, strict)
                                      };
                }
                else if (reader.Name == "References")
                {
                    formControl = new FormControlReferencesViewData()
                                      {
                                          IsAddButtonVisible = this.DeserializeProperty("IsAddButtonVisible", true, "References", reader, strict),
                                          IsAddButtonWithCreateVisible = this.DeserializeProperty("IsAddButtonWithCreateVisible", true, "References", reader, strict),
                                          IsRemoveButtonVisible = this.DeserializeProperty("IsRemoveButtonVisible", true, "References", reader, strict),
                                          Sorting = this.DeserializeProperty("Sorting", RelationshipSortingKind.Undefinded, "References", reader, strict)
                                      };
                }
                else if (reader.Name == "DateTimeBox")
                {
                    // Value, MinValue and MaxValue are read with strict forced off. MinValue and
                    // MaxValue fall back to the fixed DateTime bounds passed as defaults.
                    formControl = new FormControlDateTimeBoxViewData()
                                      {
                                          Value = this.DeserializeProperty<DateTime?>("Value", null, "DateTimeBox", reader, strict: false),
                                          IsMandatory = this.DeserializeProperty("IsMandatory", false, "DateTimeBox", reader, strict),
                                          MinValue = this.DeserializeProperty("MinValue", new DateTime(1970, 1, 1, 0, 0, 0), "DateTimeBox", reader, strict: false),
                                          MaxValue = this.DeserializeProperty("MaxValue", new DateTime(2100, 12, 31, 23, 59, 59), "DateTimeBox", reader, strict: false),
                                          Type = this.DeserializeProperty("Type", FormControlDateTimeBoxType.Date, "DateTimeBox", reader, strict),
                                          IsReadOnly = this.DeserializeProperty("IsReadOnly", false, "DateTimeBox", reader, strict)
                                      };
                }
                else if (reader.Name == "Image")
                {
                    formControl = new FormControlImageViewData()
                                      {
                                          Data = this.DeserializeProperty<byte[]>("Data", null, "Image", reader, strict: false),
                                          ScaleImage = this.DeserializeProperty("ScaleImage", true, "Image", reader, strict),
                                          ShowBorder = this.DeserializeProperty("ShowBorder", false, "Image", reader, strict)
                                      };
                }
                else if (reader.Name == "Link")
                {
                    formControl = new FormControlLinkViewData()
                                      {
                                          IsReadOnly = this.DeserializeProperty("IsReadOnly", false, "Link", reader, strict),
                                          Value = this.DeserializeProperty<string>("Value", null, "Link", reader, strict)
                                      };
                }
                else if (reader.Name == "Separator")
                {
                    // Separator, State, Placeholder, History, TestSteps and CheckedListBox carry
                    // no own properties. They get only the shared properties and sub-elements in
                    // the common tail.
                    formControl = new FormControlSeparatorViewData();
                }
                else if (reader.Name == "State")
                {
                    formControl = new FormControlStateViewData();
                }
                else if (reader.Name == "Placeholder")
                {
                    formControl = new FormControlPlaceholderViewData();
                }
                else if (reader.Name == "Variations")
                {
                    formControl = new FormControlVariationsViewData()
                                      {
                                          IsAddButtonVisible = this.DeserializeProperty("IsAddButtonVisible", true, "Variations", reader, strict),
                                          IsRemoveButtonVisible = this.DeserializeProperty("IsRemoveButtonVisible", true, "Variations", reader, strict),
                                          SourceType = this.DeserializeProperty("SourceType", FormControlVariationsSourceType.AssignedVariations, "Variations", reader, strict)
                                      };
                }
                else if (reader.Name == "History")
                {
                    formControl = new FormControlHistoryViewData();
                }
                else if (reader.Name == "TestSteps")
                {
                    formControl = new FormControlTestStepsViewData();
                }
                else if (reader.Name == "CheckedListBox")
                {
                    formControl = new FormControlCheckedListBoxViewData();
                }
                else if (!this.TryDeserializeCustomControl(reader, deserializeDesignerProperties, strict, out formControl))
                {
                    // Reached when TryDeserializeCustomControl declines the element. The exception
                    // carries the reader's line and position, and the outer catch in Deserialize
                    // wraps it.
                    throw new XmlException(string.Format("Expected child FormControl but found element {0} instead.", reader.Name), null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                }

                // Common tail for leaf and custom controls: shared properties from the start tag,
                // using the labeled overload when it applies, then adding the control to the panel
                // and reading its sub-element blocks.
                if (formControl != null && !isDeserializedPreviously)
                {
                    if (formControl is FormControlLabeledViewData)
                    {
                        this.DeserializeFormControlProperties((FormControlLabeledViewData)formControl, reader, deserializeDesignerProperties, strict);
                    }
                    else
                    {
                        this.DeserializeFormControlProperties(formControl, reader, deserializeDesignerProperties, strict);
                    }

                    formPanel.Controls.Add(formControl);

                    // Moves inside the control element. A self-closing control is consumed
                    // completely here, so the end tag check below is skipped.
                    reader.ReadStartElement();
                    this.DeserializeSubElements(formControl, reader, deserializeDesignerProperties, strict);

                    // The end tag is matched by the control's short technical name, which must
                    // equal the element name the serializer writes for that control type.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == formControl.GetShortTechnicalName())
                    {
                        reader.ReadEndElement();
                    }
                }
            }

            // Consumes the panel's end tag that stopped the loop, leaving the reader on the
            // panel's next sibling for the caller.
            reader.ReadEndElement();
            return formPanel;
        }
#endregion
    }
}
