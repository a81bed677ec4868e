/*
 * Writes a tree of form layout view-data objects to indented XML and reads such XML back into a
 * new tree, for layout format 2.0.0. Serialize walks panels depth-first through
 * SerializeRecursive. Each control becomes an element whose scalar properties are attributes,
 * followed by optional child sections for labels, then bindings, localizations and conditions,
 * each named with the parent element as a prefix. Deserialize mirrors this with a forward-only
 * XmlReader: each read method starts on its element, consumes exactly that element, and leaves the
 * reader on the next sibling, so the reader requires the same section order the writer produces. A
 * strict flag turns several missing attributes into errors. Both entry points rethrow any failure
 * wrapped in a plain Exception.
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
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions
{
    /// <summary>
    /// The version named here is 2.0.0. Serialize writes LayoutVersion into the root Version
    /// attribute, and Deserialize accepts a document only when that attribute equals LayoutVersion
    /// as text, so a file written here is read back only by a serializer with the same
    /// LayoutVersion string.
    /// </summary>
    [SupportedLayoutVersion("2.0.0")]
    internal sealed class FormXmlSerializer_2_0_0 : FormXmlSerializerBase
    {
        #region Serialization

        /// <summary>
        /// Builds the whole document in memory: an XML declaration, then a Layout root carrying
        /// Version and Title, then everything SerializeRecursive writes for the layout treated as
        /// the outermost panel. Passing Layout as the element name makes the layout's own sections
        /// come out as Layout.Bindings, Layout.Localizations and Layout.Conditions. In the code
        /// shown, serializeDesignerProperties is consulted only for tab page and tab control
        /// designer attributes. Any exception, including one caused by a null layout, is rethrown
        /// wrapped, with the cause kept as InnerException.
        /// </summary>
        public override string Serialize(FormLayoutViewData formLayout, bool serializeDesignerProperties)
        {

            try
            {
                var stringBuilder = new StringBuilder();
                // Indent only adds whitespace between nodes. Deserialize creates its reader with
                // IgnoreWhitespace, so the indentation never appears as nodes that its name-based
                // checks would have to skip.
                var settings = new XmlWriterSettings { Indent = true };
                // Disposing the writer flushes its buffered output into the StringBuilder, which
                // is why the builder is read only after the using block ends; reading it earlier
                // could return truncated XML.
                using (var writer = XmlWriter.Create(stringBuilder, settings))
                {
                    // The declaration is not optional for this format: Deserialize rejects input
                    // whose first node is anything other than an XmlDeclaration.
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Layout");
                    // Version and Title are written before SerializeRecursive adds the shared
                    // control attributes. An XmlWriter only accepts attributes before any child
                    // content, so all root attributes must come first, ahead of the layout's
                    // sections and controls.
                    writer.WriteAttributeString("Version", LayoutVersion.ToString());
                    writer.WriteAttributeString("Title", formLayout.Title);
                    // The writer is still inside the open Layout element here. SerializeRecursive
                    // fills that element but does not close it, which is why WriteEndElement
                    // follows.
                    SerializeRecursive(formLayout, writer, "Layout", serializeDesignerProperties);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

                return stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                // The fixed message replaces the specific error for callers. Details such as an
                // XmlException's line and position remain reachable only through InnerException.
                throw new Exception("_MESSAGE_|Forms_XmlSerializer_SerializeFailed", ex);
            }
        }

        /// <summary>
        /// Writes the attributes every control shares, so it must run right after the element's
        /// start tag and before any child element is written. Enums and bools go through ToString,
        /// giving member names and True or False, which Enum.Parse and bool.Parse read back.
        /// Nullable sizes become invariant-culture integers or an empty string: Width 250 is
        /// written as 250, and a null Width as an empty value, which long.TryParse in
        /// DeserializeFormControlProperties rejects, restoring null.
        /// </summary>
        private static void SerializeFormControlProperties(FormControlViewData formControl, XmlWriter writer, bool serializeDesignerProperties)
        {
            // A control without a name gets one from CreateUniqueName at write time only. The
            // object itself keeps its empty Name here, whereas DeserializeFormControlProperties
            // stores a generated name on the object it builds.
            writer.WriteAttributeString("Name", string.IsNullOrEmpty(formControl.Name) ? formControl.CreateUniqueName() : formControl.Name);
            writer.WriteAttributeString("HorizontalSizing", formControl.HorizontalSizing.ToString());
            writer.WriteAttributeString("VerticalSizing", formControl.VerticalSizing.ToString());
            writer.WriteAttributeString("HorizontalAlignment", formControl.HorizontalAlignment.ToString());
            writer.WriteAttributeString("VerticalAlignment", formControl.VerticalAlignment.ToString());
            writer.WriteAttributeString("IsEnabled", formControl.IsEnabled.ToString());
            writer.WriteAttributeString("IsVisible", formControl.IsVisible.ToString());
            // Invariant culture keeps the digits free of culture-specific grouping, so the
            // invariant-culture TryParse in the reader accepts exactly what is written here
            // regardless of the machine's settings.
            writer.WriteAttributeString("MinWidth", formControl.MinWidth != null ? formControl.MinWidth.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            writer.WriteAttributeString("Width", formControl.Width != null ? formControl.Width.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            writer.WriteAttributeString("MaxWidth", formControl.MaxWidth != null ? formControl.MaxWidth.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            writer.WriteAttributeString("MinHeight", formControl.MinHeight != null ? formControl.MinHeight.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            writer.WriteAttributeString("Height", formControl.Height != null ? formControl.Height.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            writer.WriteAttributeString("MaxHeight", formControl.MaxHeight != null ? formControl.MaxHeight.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
            // ToolTip is written as a plain string. On reading there is no default, so its value,
            // or its absence, is carried back unchanged.
            writer.WriteAttributeString("ToolTip", formControl.ToolTip);
        }

        /// <summary>
        /// Labeled controls share only the base attributes at this point. Their labels are a
        /// separate child section written by SerializeLabels, which callers invoke after the
        /// type-specific attributes, because no attribute may follow a child element.
        /// </summary>
        private static void SerializeFormControlLabeledProperties(FormControlLabeledViewData formControlLabeled, XmlWriter writer, bool serializeDesignerProperties)
        {
            SerializeFormControlProperties(formControlLabeled, writer, serializeDesignerProperties);
        }

        /// <summary>
        /// Emits the Layout.Buttons section only when at least one button exists. For a null or
        /// empty collection nothing is written, and DeserializeLayoutButtons then finds no section
        /// and never assigns Buttons on the layout it builds.
        /// </summary>
        private static void SerializeLayoutButtons(FormLayoutViewData formLayout, XmlWriter writer, bool serializeDesignerProperties)
        {
            if (formLayout.Buttons != null && formLayout.Buttons.Items.Count != 0)
            {
                writer.WriteStartElement("Layout.Buttons");
                foreach (var button in formLayout.Buttons.Items.GroupBy(btn => btn.Type).Select(grp => grp.First())) // only the first button of each type is written
                {
                    // Each button becomes a LayoutButton element: the shared attributes first,
                    // then Type, Caption and IsDefault, then Url for help buttons only. Its
                    // binding sections follow inside the element under the LayoutButton prefix.
                    // GroupBy keeps keys in the order they first appear and First takes the
                    // earliest member, so with buttons typed A, B, A the first A and then B are
                    // written.
                    writer.WriteStartElement("LayoutButton");
                    SerializeFormControlProperties(button, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Type", button.Type.ToString());
                    writer.WriteAttributeString("Caption", button.Caption);
                    writer.WriteAttributeString("IsDefault", button.IsDefault.ToString());
                    // Url exists only on the help button class. The reader creates that class only
                    // when Type parses to Help, so Url is read back only for that type.
                    if (button is FormLayoutHelpButtonViewData)
                    {
                        writer.WriteAttributeString("Url", ((FormLayoutHelpButtonViewData)button).Url);
                    }

                    SerializeAllBindingTypes(button, writer, "LayoutButton");
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a control's labels as a child section named after the control, for example
        /// CheckBox.Labels, with one Label element per label carrying the shared attributes plus
        /// location, caption and text style. Every caller invokes it before
        /// SerializeAllBindingTypes, because the reader calls DeserializeLabels before the binding
        /// readers and each of them inspects only the current element.
        /// </summary>
        private static void SerializeLabels(FormControlLabeledViewData formControlLabeled, XmlWriter writer, bool serializeDesignerProperties, string currentElementName)
        {
            if (formControlLabeled.Labels != null && formControlLabeled.Labels.Items.Count != 0)
            {
                // An empty or null currentElementName falls back to a bare Labels name. The reader
                // only checks that the name ends in Labels, so either form reads back.
                writer.WriteStartElement(!string.IsNullOrEmpty(currentElementName) ? $"{currentElementName}.{"Labels"}" : "Labels");
                foreach (var label in formControlLabeled.Labels.Items)
                {
                    // Labels are written in collection order with no filtering or deduplication,
                    // and DeserializeLabels likewise keeps every label in document order.
                    writer.WriteStartElement("Label");
            SerializeFormControlProperties(label, writer, serializeDesignerProperties);
            writer.WriteAttributeString("Location", label.Location.ToString());
            writer.WriteAttributeString("Caption", label.Caption);
            writer.WriteAttributeString("Visibility", label.Visibility.ToString());
            writer.WriteAttributeString("TextAlignment", label.TextAlignment.ToString());
            writer.WriteAttributeString("TextVerticalAlignment", label.TextVerticalAlignment.ToString());
            writer.WriteAttributeString("Bold", label.Bold.ToString());
            writer.WriteAttributeString("Italic", label.Italic.ToString());
            // A label is itself a control, so it can carry its own Label.Bindings,
            // Label.Localizations and Label.Conditions sections inside its element, and
            // DeserializeLabels reads them the same way.
            SerializeAllBindingTypes(label, writer, "Label");
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The fixed order bindings, localizations, conditions must match
        /// DeserializeAllBindingTypes, which probes for the sections in that same order. A section
        /// written out of order would be left unread there and later rejected as an unexpected
        /// child element by the panel loop in DeserializeRecursive.
        /// </summary>
        private static void SerializeAllBindingTypes(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            SerializeBindings(formControl, writer, currentElementName);
            SerializeLocalizations(formControl, writer, currentElementName);
            SerializeConditions(formControl, writer, currentElementName);
        }

        /// <summary>
        /// Writes only bindings whose Key and Name are both non-empty, as Binding elements with Key
        /// in Target and Name in Source. The whole section is omitted when the collection is null
        /// or empty or contains no such binding, so an empty Bindings section is never produced.
        /// </summary>
        private static void SerializeBindings(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            if (formControl.Bindings != null && formControl.Bindings.Items.Count != 0 && !formControl.Bindings.Items.All(binding => string.IsNullOrEmpty(binding.Key) || string.IsNullOrEmpty(binding.Name)))
            {
                // The prefix yields names such as Button.Bindings or Layout.Bindings. A null
                // currentElementName falls back to a bare Bindings name, which the reader also
                // accepts, since it only checks the suffix.
                writer.WriteStartElement(currentElementName != null ? $"{currentElementName}.{"Bindings"}" : "Bindings");
                foreach (var binding in formControl.Bindings.Items.Where(binding => !string.IsNullOrEmpty(binding.Key) && !string.IsNullOrEmpty(binding.Name)))
                {
                    // Keys beginning with AlwaysRequestedProperty_ are deduplicated by Name: among
                    // those bindings, only the first one in the collection with a given Name is
                    // written. For example, keys AlwaysRequestedProperty_a and
                    // AlwaysRequestedProperty_b both naming Status produce a single Binding
                    // element, the one listed first. Bindings without that prefix are all written.
                    if (!binding.Key.StartsWith("AlwaysRequestedProperty_") ||
                        formControl.Bindings.Items.FirstOrDefault(bind => bind.Key != null && bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == binding.Name) == binding)
                    {
                        writer.WriteStartElement("Binding");
                        writer.WriteAttributeString("Target", binding.Key);
                        writer.WriteAttributeString("Source", binding.Name);
                        // ContextIsSource is omitted entirely when null, and DeserializeBindings
                        // reads an absent attribute back as null, so the three states true, false
                        // and null survive a round trip.
                        if (binding.ContextIsSource != null)
                        {
                            writer.WriteAttributeString("ContextIsSource", binding.ContextIsSource.Value.ToString());
                        }

                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one LocalizationTarget per target that has a non-empty Name and at least one
        /// value, with one Localization element per value that has both Culture and Value set. The
        /// outer section is opened as soon as the collection is non-empty, so when every target is
        /// filtered out an empty self-closing section results. The reader accepts that and turns it
        /// into an empty collection.
        /// </summary>
        private static void SerializeLocalizations(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            if (formControl.Localizations != null && formControl.Localizations.Items.Count != 0)
            {
                writer.WriteStartElement(currentElementName != null ? $"{currentElementName}.{"Localizations"}" : "Localizations");
                foreach (var localizations in formControl.Localizations.Items.Where(target => !string.IsNullOrEmpty(target.Name) && target.Values != null && target.Values.Items.Count > 0))
                {
                    // A target whose values are all filtered out still gets an element, just an
                    // empty one. The reader consumes it but creates no target entry, because
                    // entries are created only when a localization is stored.
                    writer.WriteStartElement("LocalizationTarget");
                    writer.WriteAttributeString("Name", localizations.Name);
                    foreach (var localization in localizations.Values.Items.Where(localizations => localizations.Culture != null && localizations.Value != null))
                    {
                        writer.WriteStartElement("Localization");
                        writer.WriteAttributeString("Culture", localization.Culture);
                        if (localization.Value != null)
                        {
                            // Byte arrays are written as Base64, for example the three bytes 1, 2,
                            // 3 become AQID, and every other value goes through ToString. On
                            // reading, the text is passed with the target property's type to
                            // ConvertStringToTargetType, so the text form a value takes here must
                            // be one that conversion can handle.
                            if (localization.Value.GetType() == typeof(byte[]))
                                writer.WriteAttributeString("Value", Convert.ToBase64String((byte[])localization.Value));
                            else
                                writer.WriteAttributeString("Value", localization.Value.ToString());
                        }

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Each ConditionTarget carries its DefaultValue, then its Condition elements. Conditions
        /// lacking BoundPropertyName or ValueToCompare are skipped, so a target can end up with no
        /// Condition children. The reader then creates no entry for that target, and its
        /// DefaultValue is not read back.
        /// </summary>
        private static void SerializeConditions(FormControlViewData formControl, XmlWriter writer, string currentElementName)
        {
            if (formControl.Conditions != null && formControl.Conditions.Items.Count != 0)
            {
                writer.WriteStartElement(currentElementName != null ? $"{currentElementName}.{"Conditions"}" : "Conditions");
                foreach (var conditions in formControl.Conditions.Items.Where(target => !string.IsNullOrEmpty(target.Name) && target.Conditions != null && target.Conditions.Items.Count > 0))
                {
                    writer.WriteStartElement("ConditionTarget");
                    writer.WriteAttributeString("Name", conditions.Name);
                    // DefaultValue is always present as an attribute: Base64 for a byte array,
                    // ToString for other values, and an empty string for null. Unlike
                    // ContextIsSource, a null default is not distinguished by omitting the
                    // attribute.
                    if (conditions.DefaultValue != null)
                    {
                        if (conditions.DefaultValue.GetType() == typeof(byte[]))
                            writer.WriteAttributeString("DefaultValue", Convert.ToBase64String((byte[])conditions.DefaultValue));
                        else
                            writer.WriteAttributeString("DefaultValue", conditions.DefaultValue.ToString());
                    }
                    else
                        writer.WriteAttributeString("DefaultValue", string.Empty);

                    // Only conditions with both a bound property name and a comparison value are
                    // written. The reader, in lenient mode, also drops a Condition whose
                    // BoundPropertyName is missing.
                    foreach (var condition in conditions.Conditions.Items.Where(con => con.BoundPropertyName != null && con.ValueToCompare != null))
                    {
                        writer.WriteStartElement("Condition");
                        // ValueToSet uses the same encoding as DefaultValue: Base64 for byte
                        // arrays, ToString otherwise, and an empty string for null.
                        if (condition.ValueToSet != null)
                        {
                            if (condition.ValueToSet.GetType() == typeof(byte[]))
                                writer.WriteAttributeString("ValueToSet", Convert.ToBase64String((byte[])condition.ValueToSet));
                            else
                                writer.WriteAttributeString("ValueToSet", condition.ValueToSet.ToString());
                        }
                        else
                            writer.WriteAttributeString("ValueToSet", string.Empty);
                        writer.WriteAttributeString("BoundPropertyName", condition.BoundPropertyName);
                        // The operator is written by enum member name. The reader falls back to
                        // Equality only when the attribute is missing, not when it is present.
                        writer.WriteAttributeString("Operator", condition.Operator.ToString());
                        // ValueToCompare is written via ToString and read back as that plain
                        // string. It is never converted to the property type, unlike ValueToSet
                        // and DefaultValue.
                        writer.WriteAttributeString("ValueToCompare", condition.ValueToCompare.ToString());
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Fills the element the caller has already opened for a panel; the caller also closes it.
        /// Inside the element the order is: shared attributes and Orientation, then Header or
        /// designer extras depending on the panel kind, then the panel's own binding sections, then
        /// Layout.Buttons for the root layout, then one child element per control in collection
        /// order. Group boxes, nested panels and tab pages recurse with their own element name as
        /// the prefix. A control matching none of the type checks below writes nothing.
        /// </summary>
        private static void SerializeRecursive(FormControlPanelViewData formPanel, XmlWriter writer, string currentElementName, bool serializeDesignerProperties)
        {
            // At most one of these casts matters for the extra attributes: the tab page check
            // comes first, then the group box check. The layout cast is used separately, to decide
            // whether a buttons section is written.
            var tabPage = formPanel as FormControlTabPageViewData;
            var groupBox = formPanel as FormControlGroupBoxViewData;
            var layout = formPanel as FormLayoutViewData;

            SerializeFormControlProperties(formPanel, writer, serializeDesignerProperties);
            // Orientation comes right after the shared attributes and before any child content,
            // because attributes cannot be added once a child element has been started.
            writer.WriteAttributeString("Orientation", formPanel.Orientation.ToString());

            if (tabPage != null)
            {
                // Header is written as a plain string. The reader stores it as found, and strict
                // mode requires it for TabPage and GroupBox elements.
                writer.WriteAttributeString("Header", tabPage.Header);
                if (serializeDesignerProperties)
                {
                    if (tabPage.AttachedDesignerProperties != null)
                    {
                        if (tabPage.AttachedDesignerProperties.Uuid.HasValue)
                        {
                            // The attribute name contains a dot, which XML names permit. The
                            // reader parses it with Guid.Parse, which accepts the standard
                            // hyphenated form that ToString on a Guid produces.
                            writer.WriteAttributeString("AttachedDesignerProperty.Uuid", tabPage.AttachedDesignerProperties.Uuid.ToString());
                        }
                    }
                }
            }
            else if (groupBox != null)
            {
                writer.WriteAttributeString("Header", groupBox.Header);
            }

            // The panel's own binding sections precede the buttons and the child controls. The
            // reader enters the panel and probes for these sections before anything else.
            SerializeAllBindingTypes(formPanel, writer, currentElementName);
            if (layout != null) // Layout needs to be serialized before other FormControl's as they assume LayoutButtons were already deserialized by using reader.ReadStartElement()
            {
                SerializeLayoutButtons(layout, writer, serializeDesignerProperties);
            }

            // The type checks run in a fixed order and the first match wins. Group boxes are
            // passed to SerializeRecursive, so they derive from the panel type; because GroupBox
            // is tested before the general panel check, they keep their own element name. The
            // reader rebuilds the object kind from the element name alone.
            foreach (var formControl in formPanel.Controls.Items)
            {
                var button = formControl as FormControlButtonViewData;
                var checkBox = formControl as FormControlCheckBoxViewData;
                var comboBox = formControl as FormControlComboBoxViewData;
                var dateTimeBox = formControl as FormControlDateTimeBoxViewData;
                var image = formControl as FormControlImageViewData;
                var link = formControl as FormControlLinkViewData;
                var textBlock = formControl as FormControlTextBlockViewData;
                var groupBox1 = formControl as FormControlGroupBoxViewData;
                var panel = formControl as FormControlPanelViewData;
                var tabControl = formControl as FormControlTabControlViewData;
                var textBox = formControl as FormControlTextBoxViewData;
                var memoBox = formControl as FormControlMemoViewData;
                var reference = formControl as FormControlReferenceViewData;
                var referringElements = formControl as FormControlReferringElementsViewData;
                var references = formControl as FormControlReferencesViewData;
                var separator = formControl as FormControlSeparatorViewData;
                var state = formControl as FormControlStateViewData;
                var placeholder = formControl as FormControlPlaceholderViewData;
                var variations = formControl as FormControlVariationsViewData;
                if (button != null)
                {
                    // Plain buttons carry no label section. The Button branch of the reader does
                    // not call DeserializeLabels either, so adding labels here would require
                    // changing both sides.
                    writer.WriteStartElement("Button");
                    SerializeFormControlProperties(button, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Caption", button.Caption);
                    SerializeAllBindingTypes(button, writer, "Button");
                    writer.WriteEndElement();
                }
                else if (checkBox != null)
                {
                    // CheckBox writes Caption and IsChecked after the shared attributes, then its
                    // labels, then its binding sections, in the order the reader's CheckBox branch
                    // consumes them.
                    writer.WriteStartElement("CheckBox");
                    SerializeFormControlLabeledProperties(checkBox, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Caption", checkBox.Caption);
                    writer.WriteAttributeString("IsChecked", checkBox.IsChecked.ToString());
                    SerializeLabels(checkBox, writer, serializeDesignerProperties, "CheckBox");
                    SerializeAllBindingTypes(checkBox, writer, "CheckBox");
                    writer.WriteEndElement();
                }
                else if (comboBox != null)
                {
                    // A combo box has no attributes of its own beyond the shared ones; only its
                    // labels and binding sections follow.
                    writer.WriteStartElement("ComboBox");
                    SerializeFormControlLabeledProperties(comboBox, writer, serializeDesignerProperties);
                    SerializeLabels(comboBox, writer, serializeDesignerProperties, "ComboBox");
                    SerializeAllBindingTypes(comboBox, writer, "ComboBox");
                    writer.WriteEndElement();
                }
                else if (dateTimeBox != null)
                {
                    writer.WriteStartElement("DateTimeBox");
                    SerializeFormControlLabeledProperties(dateTimeBox, writer, serializeDesignerProperties);
                    // Dates use invariant-culture formatting, so DateTime.Parse with the invariant
                    // culture in the reader accepts them. A null value becomes an empty string,
                    // which the reader treats as absent; for MinValue and MaxValue it then
                    // substitutes its default bounds instead of null.
                    writer.WriteAttributeString("Value", dateTimeBox.Value != null ? dateTimeBox.Value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    writer.WriteAttributeString("MinValue", dateTimeBox.MinValue != null ? dateTimeBox.MinValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    writer.WriteAttributeString("MaxValue", dateTimeBox.MaxValue != null ? dateTimeBox.MaxValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    writer.WriteAttributeString("Type", dateTimeBox.Type.ToString());
                    writer.WriteAttributeString("IsReadOnly", dateTimeBox.IsReadOnly.ToString());
                    SerializeLabels(dateTimeBox, writer, serializeDesignerProperties, "DateTimeBox");
                    SerializeAllBindingTypes(dateTimeBox, writer, "DateTimeBox");
                    writer.WriteEndElement();
                }
                else if (image != null)
                {
                    // Image bytes are embedded as a Base64 attribute. A null array becomes an
                    // empty string, which the reader skips, leaving Data as the new object has it.
                    writer.WriteStartElement("Image");
                    SerializeFormControlLabeledProperties(image, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Data", image.Data != null ? Convert.ToBase64String(image.Data) : string.Empty);
                    writer.WriteAttributeString("ScaleImage", image.ScaleImage.ToString());
                    writer.WriteAttributeString("ShowBorder", image.ShowBorder.ToString());
                    SerializeLabels(image, writer, serializeDesignerProperties, "Image");
                    SerializeAllBindingTypes(image, writer, "Image");
                    writer.WriteEndElement();
                }
                else if (link != null)
                {
                    writer.WriteStartElement("Link");
                    SerializeFormControlLabeledProperties(link, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("IsReadOnly", link.IsReadOnly.ToString());
                    SerializeLabels(link, writer, serializeDesignerProperties, "Link");
                    SerializeAllBindingTypes(link, writer, "Link");
                    writer.WriteEndElement();
                }
                else if (textBlock != null)
                {
                    // A text block is not labeled: only its caption, layout flags and binding
                    // sections are written.
                    writer.WriteStartElement("TextBlock");
                    SerializeFormControlProperties(textBlock, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Caption", textBlock.Caption);
                    writer.WriteAttributeString("IsMultiLine", textBlock.IsMultiLine.ToString());
                    writer.WriteAttributeString("ShowBorder", textBlock.ShowBorder.ToString());
                    SerializeAllBindingTypes(textBlock, writer, "TextBlock");
                    writer.WriteEndElement();
                }
                else if (groupBox1 != null)
                {
                    // Nothing may be written between WriteStartElement and the recursive call,
                    // because the recursive call writes this element's attributes, which must come
                    // before any content.
                    writer.WriteStartElement("GroupBox");
                    SerializeRecursive(groupBox1, writer, "GroupBox", serializeDesignerProperties);
                    writer.WriteEndElement();
                }
                else if (panel != null)
                {
                    writer.WriteStartElement("Panel");
                    SerializeRecursive(panel, writer, "Panel", serializeDesignerProperties);
                    writer.WriteEndElement();
                }
                else if (tabControl != null)
                {
                    // A tab control is not treated as a panel. It writes the shared attributes,
                    // TabOrderHash in invariant culture, the optional ShownTabPageUuid, its own
                    // binding sections, and then one TabPage element per page, each serialized
                    // recursively as a panel. The reader expects every child after the binding
                    // sections to be a TabPage.
                    writer.WriteStartElement("TabControl");
                    SerializeFormControlProperties(tabControl, writer, serializeDesignerProperties);
                    // Invariant culture keeps a negative hash as a plain leading minus, which the
                    // reader's invariant int.TryParse accepts.
                    writer.WriteAttributeString("TabOrderHash", tabControl.TabOrderHash.ToString(CultureInfo.InvariantCulture));
                    if (serializeDesignerProperties)
                    {
                        if (tabControl.AttachedDesignerProperties != null)
                        {
                            // The shown-page Guid is written only when designer properties are
                            // requested and a value exists, so a document written without them
                            // carries no designer data at all.
                            if (tabControl.AttachedDesignerProperties.ShownTabPageUuid.HasValue)
                            {
                                writer.WriteAttributeString("AttachedDesignerProperty.ShownTabPageUuid", tabControl.AttachedDesignerProperties.ShownTabPageUuid.ToString());
                            }
                        }
                    }

                    SerializeAllBindingTypes(tabControl, writer, "TabControl");
                    // Tab pages are written in collection order, and the reader adds them back in
                    // that same order.
                    foreach (var tabPage1 in tabControl.TabPages.Items)
                    {
                        writer.WriteStartElement("TabPage");
                        SerializeRecursive(tabPage1, writer, "TabPage", serializeDesignerProperties);
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
                else if (textBox != null)
                {
                    // Text and ValidationError are plain strings. IsReadOnly, IsMultiLine and
                    // IsMandatory are bools written as True or False.
                    writer.WriteStartElement("TextBox");
                    SerializeFormControlLabeledProperties(textBox, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Text", textBox.Text);
                    writer.WriteAttributeString("IsReadOnly", textBox.IsReadOnly.ToString());
                    writer.WriteAttributeString("IsMultiLine", textBox.IsMultiLine.ToString());
                    writer.WriteAttributeString("IsMandatory", textBox.IsMandatory.ToString());
                    writer.WriteAttributeString("ValidationError", textBox.ValidationError);
                    SerializeLabels(textBox, writer, serializeDesignerProperties, "TextBox");
                    SerializeAllBindingTypes(textBox, writer, "TextBox");
                    writer.WriteEndElement();
                }
                else if (memoBox != null)
                {
                    // The element is named Memo. The reader matches that name, not the view-data
                    // type name, when rebuilding the control.
                    writer.WriteStartElement("Memo");
                    SerializeFormControlLabeledProperties(memoBox, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("Text", memoBox.Text);
                    writer.WriteAttributeString("IsReadOnly", memoBox.IsReadOnly.ToString());
                    SerializeLabels(memoBox, writer, serializeDesignerProperties, "Memo");
                    SerializeAllBindingTypes(memoBox, writer, "Memo");
                    writer.WriteEndElement();
                }
                else if (reference != null)
                {
                    // A reference control adds only IsSelectButtonVisible to the shared
                    // attributes, followed by labels and binding sections.
                    writer.WriteStartElement("Reference");
                    SerializeFormControlLabeledProperties(reference, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("IsSelectButtonVisible", reference.IsSelectButtonVisible.ToString());
                    SerializeLabels(reference, writer, serializeDesignerProperties, "Reference");
                    SerializeAllBindingTypes(reference, writer, "Reference");
                    writer.WriteEndElement();
                }
                else if (referringElements != null)
                {
                    // A ReferringElements control carries only the shared attributes, labels and
                    // binding sections.
                    writer.WriteStartElement("ReferringElements");
                    SerializeFormControlLabeledProperties(referringElements, writer, serializeDesignerProperties);
                    SerializeLabels(referringElements, writer, serializeDesignerProperties, "ReferringElements");
                    SerializeAllBindingTypes(referringElements, writer, "ReferringElements");
                    writer.WriteEndElement();
                }
                else if (references != null)
                {
                    // References writes both button visibility flags. When either is missing, the
                    // reader defaults it to true.
                    writer.WriteStartElement("References");
                    SerializeFormControlLabeledProperties(references, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("IsAddButtonVisible", references.IsAddButtonVisible.ToString());
                    writer.WriteAttributeString("IsRemoveButtonVisible", references.IsRemoveButtonVisible.ToString());
                    SerializeLabels(references, writer, serializeDesignerProperties, "References");
                    SerializeAllBindingTypes(references, writer, "References");
                    writer.WriteEndElement();
                }
                else if (separator != null)
                {
                    // Separator, State and Placeholder carry only the shared attributes plus their
                    // binding sections, with no labels.
                    writer.WriteStartElement("Separator");
                    SerializeFormControlProperties(separator, writer, serializeDesignerProperties);
                    SerializeAllBindingTypes(separator, writer, "Separator");
                    writer.WriteEndElement();
                }
                else if (state != null)
                {
                    writer.WriteStartElement("State");
                    SerializeFormControlProperties(state, writer, serializeDesignerProperties);
                    SerializeAllBindingTypes(state, writer, "State");
                    writer.WriteEndElement();
                }
                else if (placeholder != null)
                {
                    writer.WriteStartElement("Placeholder");
                    SerializeFormControlProperties(placeholder, writer, serializeDesignerProperties);
                    SerializeAllBindingTypes(placeholder, writer, "Placeholder");
                    writer.WriteEndElement();
                }
                else if (variations != null)
                {
                    // Variations writes its two button flags and SourceType by enum member name,
                    // then labels and binding sections, mirroring the reader's Variations branch.
                    writer.WriteStartElement("Variations");
                    SerializeFormControlLabeledProperties(variations, writer, serializeDesignerProperties);
                    writer.WriteAttributeString("IsAddButtonVisible", variations.IsAddButtonVisible.ToString());
                    writer.WriteAttributeString("IsRemoveButtonVisible", variations.IsRemoveButtonVisible.ToString());
                    writer.WriteAttributeString("SourceType", variations.SourceType.ToString());
                    SerializeLabels(variations, writer, serializeDesignerProperties, "Variations");
                    SerializeAllBindingTypes(variations, writer, "Variations");
                    writer.WriteEndElement();
                }
            }
        }

        #endregion

        #region Deserialization

        /// <summary>
        /// Parses a complete layout document into a fresh FormLayoutViewData. The first node must
        /// be the XML declaration and the second the Layout element. The Version attribute is
        /// required and must equal LayoutVersion exactly, and with strict set, Title is required
        /// too. Errors carry line and position as XmlException, but callers only see them as the
        /// InnerException of the wrapping Exception.
        /// </summary>
        public override FormLayoutViewData Deserialize(string serializedData, bool deserializeDesignerProperties, bool strict = false)
        {
            try
            {
                // Controls is created here because DeserializeRecursive adds the layout's children
                // to it without creating the collection. For nested panels, the element-name
                // overload creates it instead.
                var formLayout = new FormLayoutViewData { Controls = new ViewDataCollection<FormControlViewData>() };
                // IgnoreWhitespace keeps the indentation written by Serialize from appearing as
                // nodes, so each Read lands on an element, an end tag or the declaration, which
                // the name checks in every method rely on.
                var settings = new XmlReaderSettings { IgnoreWhitespace = true };
                using (var reader = XmlReader.Create(new StringReader(serializedData), settings))
                {
                    // The first node must be the declaration, so input that starts directly with
                    // the Layout element fails here.
                    reader.Read();
                    if (reader.NodeType != XmlNodeType.XmlDeclaration)
                    {
                        // The readers returned by XmlReader.Create implement IXmlLineInfo, so the
                        // cast yields the current line and position for the error report.
                        throw new XmlException("Expected to read XmlDeclaration but found " + reader.NodeType + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    // With whitespace ignored, the next node should be the root element. A comment
                    // or processing instruction placed between the declaration and the root stops
                    // the read here, because its name is not Layout.
                    reader.Read();
                    if (reader.Name != "Layout")
                    {
                        throw new XmlException("Expected to read element Layout but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    formLayout.LayoutVersion = reader.GetAttribute("Version");
                    formLayout.Title = reader.GetAttribute("Title");
                    // Version is the only attribute of the root element that is required in every
                    // mode.
                    if (formLayout.LayoutVersion == null)
                    {
                        throw new XmlException("Could not read attribute Version of element Layout.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    // The comparison is exact and ordinal, so a document stamped with any other
                    // version text fails here, even if its structure would otherwise be readable.
                    if (!LayoutVersion.ToString().Equals(formLayout.LayoutVersion))
                    {
                        throw new XmlException("LayoutVersion " + formLayout.LayoutVersion + " is not supported.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    if (strict && formLayout.Title == null)
                    {
                        throw new XmlException("Could not read attribute Title of element Layout.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
                    }

                    // The reader still sits on the Layout start element, which is what
                    // DeserializeRecursive expects: it reads the shared attributes from this
                    // element and then descends into its content.
                    DeserializeRecursive(formLayout, reader, deserializeDesignerProperties, strict);
                }

                return formLayout;
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|Forms_XmlSerializer_DeserializeFailed", ex);
            }
        }

        /// <summary>
        /// Reads the shared control attributes from the current start element without moving the
        /// reader, so callers can read more attributes afterwards and must advance past the element
        /// themselves. A missing or empty Name becomes a CreateUniqueName result, missing
        /// alignments become Stretch, missing IsEnabled and IsVisible become true, and unparsable
        /// sizes become null. HorizontalSizing and VerticalSizing have no fallback: when absent,
        /// Enum.Parse fails on null, the catch passes because the attribute was null, and the
        /// property keeps the value the fresh object was created with.
        /// </summary>
        private static void DeserializeFormControlProperties(FormControlViewData formControl, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            // Strict mode rejects an absent Name, but an empty one is accepted and replaced just
            // below.
            formControl.Name = reader.GetAttribute("Name");
            if (strict && formControl.Name == null)
            {
                throw new XmlException("Could not read attribute Name.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }

            if (string.IsNullOrEmpty(formControl.Name))
            {
                formControl.Name = formControl.CreateUniqueName();
            }

            var attribute = reader.GetAttribute("HorizontalSizing");
            try
            {
                if (strict && attribute == null)
                {
                    throw new XmlException("Could not read attribute HorizontalSizing.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                }

                // Enum.Parse accepts the member names the serializer writes, as well as numeric
                // text. A present value that names no member, or differs only in letter case,
                // throws and is rethrown below as a parse error.
                formControl.HorizontalSizing = (CellSizingKind)Enum.Parse(typeof(CellSizingKind), attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute HorizontalSizing.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            attribute = reader.GetAttribute("VerticalSizing");
            try
            {
                if (strict && attribute == null)
                {
                    throw new XmlException("Could not read attribute VerticalSizing.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                }

                formControl.VerticalSizing = (CellSizingKind)Enum.Parse(typeof(CellSizingKind), attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute VerticalSizing.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            attribute = reader.GetAttribute("HorizontalAlignment");
            try
            {
                if (attribute == null)
                {
                    if (strict)
                    {
                        throw new XmlException("Could not read attribute HorizontalAlignment.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // A missing HorizontalAlignment is replaced with the text of Stretch before
                    // parsing, so in lenient mode the parse below always receives a valid member
                    // name.
                    attribute = HorizontalAlignmentKind.Stretch.ToString();
                }

                formControl.HorizontalAlignment = (HorizontalAlignmentKind)Enum.Parse(typeof(HorizontalAlignmentKind), attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute HorizontalAlignment.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            attribute = reader.GetAttribute("VerticalAlignment");
            try
            {
                if (attribute == null)
                {
                    if (strict)
                    {
                        throw new XmlException("Could not read attribute VerticalAlignment.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // VerticalAlignment uses the same fallback, Stretch, as HorizontalAlignment.
                    attribute = VerticalAlignmentKind.Stretch.ToString();
                }

                formControl.VerticalAlignment = (VerticalAlignmentKind)Enum.Parse(typeof(VerticalAlignmentKind), attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute VerticalAlignment.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            attribute = reader.GetAttribute("IsEnabled");
            try
            {
                if (attribute == null)
                {
                    if (strict)
                    {
                        throw new XmlException("Could not read attribute IsEnabled.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // A missing IsEnabled, like IsVisible below, means true. bool.Parse accepts
                    // True or False in any letter case, matching the output of bool.ToString in
                    // the serializer.
                    attribute = true.ToString();
                }

                formControl.IsEnabled = bool.Parse(attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute IsEnabled.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            attribute = reader.GetAttribute("IsVisible");
            try
            {
                if (attribute == null)
                {
                    if (strict)
                    {
                        throw new XmlException("Could not read attribute IsVisible.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    attribute = true.ToString();
                }

                formControl.IsVisible = bool.Parse(attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute IsVisible.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            attribute = reader.GetAttribute("Width");
            if (strict && attribute == null)
            {
                throw new XmlException("Could not read attribute Width.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }

            // Width is reset to null first, and only text that long.TryParse accepts is stored. An
            // empty attribute, text such as abc, or a number beyond the long range therefore
            // leaves null instead of failing. For example, 250 gives Width 250 and an empty
            // attribute gives null.
            formControl.Width = null;
            if (long.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out long width))
            {
                formControl.Width = width;
            }

            attribute = reader.GetAttribute("MinWidth");
            if (strict && attribute == null)
            {
                throw new XmlException("Could not read attribute MinWidth.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }

            // MinWidth, Height and MinHeight follow the same reset-then-TryParse pattern as Width,
            // including the strict check for a missing attribute.
            formControl.MinWidth = null;
            if (long.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out long minWidth))
            {
                formControl.MinWidth = minWidth;
            }

            attribute = reader.GetAttribute("Height");
            if (strict && attribute == null)
            {
                throw new XmlException("Could not read attribute Height.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }

            formControl.Height = null;
            if (long.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out long height))
            {
                formControl.Height = height;
            }

            attribute = reader.GetAttribute("MinHeight");
            if (strict && attribute == null)
            {
                throw new XmlException("Could not read attribute MinHeight.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }

            formControl.MinHeight = null;
            if (long.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out long minHeight))
            {
                formControl.MinHeight = minHeight;
            }

            // MaxWidth and MaxHeight are read the same way but are never required, even in strict
            // mode.
            attribute = reader.GetAttribute("MaxWidth");
            formControl.MaxWidth = null;
            if (long.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out long maxWidth))
            {
                formControl.MaxWidth = maxWidth;
            }

            attribute = reader.GetAttribute("MaxHeight");
            formControl.MaxHeight = null;
            if (long.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out long maxHeight))
            {
                formControl.MaxHeight = maxHeight;
            }

            // ToolTip has no default: a missing attribute leaves null, which strict mode rejects.
            formControl.ToolTip = reader.GetAttribute("ToolTip");
            if (strict && formControl.ToolTip == null)
            {
                throw new XmlException("Could not read attribute ToolTip.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }
        }

        /// <summary>
        /// Nothing beyond the shared attributes is needed at this point. A labeled control's labels
        /// are read later by DeserializeLabels, once the caller has moved the reader into the
        /// control element.
        /// </summary>
        private static void DeserializeFormControlLabeledProperties(FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            DeserializeFormControlProperties(formControlLabeled, reader, deserializeDesignerProperties, strict);
        }

        /// <summary>
        /// Runs with the reader on the first node after the layout's binding sections. If that node
        /// is an element whose name ends in Buttons, it replaces formLayout.Buttons with a new
        /// collection and reads LayoutButton children until some other name or an end tag appears.
        /// Otherwise it returns without moving the reader. A nested element whose name also ends in
        /// Buttons is rejected. Type is required in both modes and decides between the plain and
        /// the help button class.
        /// </summary>
        private void DeserializeLayoutButtons(FormLayoutViewData formLayout, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Buttons"))
            {
                formLayout.Buttons = new ViewDataCollection<FormLayoutButtonViewData>();
                // Steps into the section. A self-closing section moves straight to the next
                // sibling, whose name fails the loop test, so the result is an empty Buttons
                // collection.
                reader.Read();
                while ((reader.Name == "LayoutButton" || reader.Name.EndsWith("Buttons")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "LayoutButton")
                    {
                        FormLayoutButtonViewData formButton;
                        FormLayoutButtonType type;
                        var attribute = reader.GetAttribute("Type");
                        try
                        {
                            if (attribute == null)
                            {
                                throw new XmlException("Could not read attribute Type of element LayoutButton.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // Type is parsed before the object is created, because a Help value
                            // needs the help button subclass, which alone carries Url.
                            type = (FormLayoutButtonType)Enum.Parse(typeof(FormLayoutButtonType), attribute);
                        }
                        catch (Exception ex)
                        {
                            throw new XmlException("Could not parse attribute Type of element LayoutButton.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }

                        if (type == FormLayoutButtonType.Help)
                        {
                            formButton = new FormLayoutHelpButtonViewData();
                        }
                        else
                        {
                            formButton = new FormLayoutButtonViewData();
                        }

                        // The shared attributes are read while the reader is still on the
                        // LayoutButton start tag. ReadStartElement further down is what moves past
                        // it.
                        DeserializeFormControlProperties(formButton, reader, deserializeDesignerProperties, strict);
                        formButton.Type = type;

                        formButton.Caption = reader.GetAttribute("Caption");
                        if (strict && formButton.Caption == null)
                        {
                            throw new XmlException("Could not read attribute Caption of element LayoutButton.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                        }

                        var isDefault = reader.GetAttribute("IsDefault");
                        try
                        {
                            if (isDefault == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute IsDefault of element LayoutButton.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                // A missing IsDefault means false in lenient mode.
                                isDefault = false.ToString();
                            }

                            formButton.IsDefault = bool.Parse(isDefault);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute IsDefault of element LayoutButton.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        var button = formButton as FormLayoutHelpButtonViewData;
                        if (button != null)
                        {
                            // In strict mode a help button must carry Url; for other types the
                            // attribute is ignored even if present.
                            button.Url = reader.GetAttribute("Url");
                            if (strict && button.Url == null)
                            {
                                throw new XmlException("Could not read attribute Url of element LayoutButton (of type HelpButton).", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        // ReadStartElement enters the button element, or moves past it when it is
                        // self-closing. The binding readers that follow therefore see either the
                        // button's first child or the next sibling, and in the sibling case they
                        // find no section and do nothing.
                        reader.ReadStartElement();
                        DeserializeAllBindingTypes(formButton, reader, strict);
                        // Only the first button of each Type is kept, matching the serializer,
                        // which also writes one button per type. Later duplicates are read fully
                        // and then discarded: buttons typed A, B, A yield two entries, the first A
                        // and B.
                        if (formLayout.Buttons.Items.All(btn => btn.Type != formButton.Type))
                        {
                            formLayout.Buttons.Add(formButton);
                        }

                        // The end tag is consumed only when the button had content, because a
                        // self-closing LayoutButton produces no end node.
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("LayoutButton"))
                        {
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw new XmlException("Expected child LayoutButton but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }
                }

                // Closing the section leaves the reader on the layout's first child control, where
                // the control loop in DeserializeRecursive starts.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Buttons"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Reads an optional Labels section for a labeled control, replacing its Labels collection
        /// when the section is present. Each Label is read like a control, then caption, text style
        /// and its own nested binding sections. Lenient defaults are Visible, Left, Center, bold
        /// true and italic false. It must be called with the reader inside the control element and
        /// before DeserializeAllBindingTypes, because the serializer writes labels first.
        /// </summary>
        private void DeserializeLabels(FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Labels"))
            {
                formControlLabeled.Labels = new ViewDataCollection<FormControlLabelViewData>();
                reader.Read();
                // The loop accepts Label children. An element ending in Labels nested inside the
                // section enters the loop only to be rejected by the else branch, and any other
                // name or an end tag ends the loop.
                while ((reader.Name == "Label" || reader.Name.EndsWith("Labels")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "Label")
                    {
                        var label = new FormControlLabelViewData();
                        DeserializeFormControlProperties(label, reader, deserializeDesignerProperties, strict);
                        // Caption may be absent in lenient mode and is then stored as null.
                        label.Caption = reader.GetAttribute("Caption");
                        if (strict && label.Caption == null)
                        {
                            throw new XmlException("Could not read attribute Caption of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                        var attribute = reader.GetAttribute("Location");
                        try
                        {
                            if (attribute == null)
                            {
                                throw new XmlException("Could not read attribute Location of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            label.Location = (LabelLocationKind)Enum.Parse(typeof(LabelLocationKind), attribute);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute Location of element Label.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        attribute = reader.GetAttribute("Visibility");
                        try
                        {
                            if (attribute == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute Visibility of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                // A missing Visibility falls back to Visible before parsing.
                                attribute = VisibilityKind.Visible.ToString();
                            }

                            label.Visibility = (VisibilityKind)Enum.Parse(typeof(VisibilityKind), attribute);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute Visibility of element Label.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        attribute = reader.GetAttribute("TextAlignment");
                        try
                        {
                            if (attribute == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute TextAlignment of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                // Missing alignments fall back to Left horizontally and, below,
                                // Center vertically.
                                attribute = LabelTextAlignmentKind.Left.ToString();
                            }

                            label.TextAlignment = (LabelTextAlignmentKind)Enum.Parse(typeof(LabelTextAlignmentKind), attribute);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute TextAlignment of element Label.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        attribute = reader.GetAttribute("TextVerticalAlignment");
                        try
                        {
                            if (attribute == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute TextVerticalAlignment of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                attribute = LabelTextVerticalAlignmentKind.Center.ToString();
                            }

                            label.TextVerticalAlignment = (LabelTextVerticalAlignmentKind)Enum.Parse(typeof(LabelTextVerticalAlignmentKind), attribute);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute TextVerticalAlignment of element Label.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        attribute = reader.GetAttribute("Bold");
                        try
                        {
                            if (attribute == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute Bold of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                // A missing Bold defaults to true, while a missing Italic further
                                // down defaults to false.
                                attribute = true.ToString();
                            }

                            label.Bold = bool.Parse(attribute);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute Bold of element Label.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        attribute = reader.GetAttribute("Italic");
                        try
                        {
                            if (attribute == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute Italic of element Label.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                attribute = false.ToString();
                            }

                            label.Italic = bool.Parse(attribute);
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute Italic of element Label.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        // Enters the label element, or steps past it when it is self-closing, so
                        // that the label's own binding sections can be probed next.
                        reader.ReadStartElement();
                        DeserializeAllBindingTypes(label, reader, strict);
                        // Labels are appended in document order with no deduplication, unlike
                        // layout buttons.
                        formControlLabeled.Labels.Add(label);
                        // The check uses EndsWith, but the section's end tag ends in Labels, not
                        // Label, so after a self-closing Label the section end is left for the
                        // check that follows the loop.
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Label"))
                        {
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw new XmlException("Expected child Label but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Labels"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Each of the three readers does nothing unless the current node is its own section, so
        /// any subset of the sections may be present, but only in this order.
        /// </summary>
        private void DeserializeAllBindingTypes(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            DeserializeBindings(formControl, reader, strict);
            DeserializeLocalizations(formControl, reader, strict);
            DeserializeConditions(formControl, reader, strict);
        }

        /// <summary>
        /// Reads Binding children into a new Bindings collection, mapping Target to Key and Source
        /// to Name. In lenient mode a binding missing either attribute is consumed but not added.
        /// ContextIsSource stays null when absent, and a present value that is not True or False is
        /// an error.
        /// </summary>
        private static void DeserializeBindings(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Bindings"))
            {
                // The collection is replaced, not merged, so reading a section discards any
                // bindings the control already had.
                formControl.Bindings = new ViewDataCollection<BindingViewData>();
                reader.Read();
                while ((reader.Name == "Binding" || reader.Name.EndsWith("Bindings")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "Binding")
                    {
                        var target = reader.GetAttribute("Target");
                        if (strict && target == null)
                        {
                            throw new XmlException("Could not read attribute Target of element Binding.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                        var source = reader.GetAttribute("Source");
                        if (strict && source == null)
                        {
                            throw new XmlException("Could not read attribute Source of element Binding.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                        bool? contextIsSource = null;
                        var attribute = reader.GetAttribute("ContextIsSource");
                        try
                        {
                            if (attribute == null)
                            {
                                if (strict)
                                {
                                    throw new XmlException("Could not read attribute ContextIsSource of element Binding.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }
                            }
                            else
                            {
                                // bool.Parse accepts True or False in any letter case; any other
                                // text throws and is rethrown as a parse error, because the
                                // attribute is present.
                                contextIsSource = bool.Parse(attribute);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (attribute != null)
                            {
                                throw new XmlException("Could not parse attribute ContextIsSource of element Binding.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        if (target != null && source != null)
                        {
                            if (target.StartsWith("AlwaysRequestedProperty_") && formControl.Bindings.Items.FirstOrDefault(bind => bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == target) != null)
                            {
                                // A skipped binding still has to consume its element before
                                // continue; otherwise the loop would see the same Binding again
                                // and never advance.
                                reader.ReadStartElement();
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
                                {
                                    reader.ReadEndElement();
                                }

                                continue;
                            }

                            var binding = new BindingViewData { Key = target, Name = source, ContextIsSource = contextIsSource };
                            if (contextIsSource != null)
                            {
                                binding.ContextIsSource = contextIsSource;
                            }

                            formControl.Bindings.Add(binding);
                        }

                        // Whether or not the binding was added, its element is consumed here, so
                        // the loop advances to the next sibling or to the section's end tag.
                        reader.ReadStartElement();
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
                        {
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        throw new XmlException("Expected child Binding but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }
                }

                // Consumes the section's end tag and leaves the reader where
                // DeserializeLocalizations looks for its own section.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Bindings"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Reads LocalizationTarget elements, each holding Localization children with Culture and
        /// Value, into a new Localizations collection. The Value text is converted by
        /// ConvertStringToTargetType using the type of the control's public property whose name
        /// equals the target name, found by reflection on the runtime type. When no such property
        /// exists, null is passed as the type, and strict mode rejects that case. A target entry is
        /// created only when its first localization is stored.
        /// </summary>
        private void DeserializeLocalizations(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Localizations"))
            {
                formControl.Localizations = new ViewDataCollection<LocalizationTargetViewData>();
                reader.Read();
                while ((reader.Name == "LocalizationTarget" || reader.Name.EndsWith("Localizations")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "LocalizationTarget")
                    {
                        var target = reader.GetAttribute("Name");
                        if (strict && target == null)
                        {
                            throw new XmlException("Could not read attribute Name of element LocalizationTarget.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                        // Moves into the target element. For a self-closing target, this lands on
                        // the next sibling, which fails the inner loop's name test.
                        reader.Read();
                        while (reader.Name == "Localization" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.Name == "Localization")
                            {
                                CultureInfo culture = null;
                                var attribute = reader.GetAttribute("Culture");
                                try
                                {
                                    if (attribute == null)
                                    {
                                        if (strict)
                                        {
                                            throw new XmlException("Could not read attribute Culture of element Localization.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                        }

                                        // A missing Culture falls back to the neutral culture en,
                                        // so in lenient mode a value without Culture is stored as
                                        // English.
                                        attribute = CultureInfo.GetCultureInfo("en").ToString();
                                    }

                                    // GetCultureInfo throws for an unknown culture name. Because
                                    // the attribute is present, that is rethrown as a parse error.
                                    culture = CultureInfo.GetCultureInfo(attribute);
                                }
                                catch (Exception ex)
                                {
                                    if (attribute != null)
                                    {
                                        throw new XmlException("Could not parse attribute Culture of element Localization.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }
                                }

                                // The value is kept as raw text here. Conversion waits until the
                                // target property, and with it the type to convert to, is known.
                                string localizedValueString = null;
                                object localizedValue = null;
                                try
                                {
                                    localizedValueString = reader.GetAttribute("Value");
                                    if (strict && localizedValueString == null)
                                    {
                                        throw new XmlException("Could not read attribute Value of element Localization.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (localizedValueString == null)
                                    {
                                        throw new XmlException("Could not read text of element Localization.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }
                                }

                                // Without a target name nothing is converted or stored, but the
                                // element is still consumed below, so in lenient mode a target
                                // missing its Name is skipped rather than failing the read.
                                if (!string.IsNullOrEmpty(target))
                                {
                                    // GetProperty looks up a public property by exact name on the
                                    // control's runtime type, so a target name must match a
                                    // property of the concrete control class.
                                    var property = formControl.GetType().GetProperty(target);
                                    if (property == null && strict)
                                    {
                                        throw new XmlException("There is no property called " + target + " for the control " + formControl.GetType().Name + ".", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }

                                    localizedValue = FormToXmlSerializer.ConvertStringToTargetType(localizedValueString, property != null ? property.PropertyType : null, strict, false, false, null);
                                    if (target != null && culture != null)
                                    {
                                        // Targets are matched by name across the whole section, so
                                        // two LocalizationTarget elements with the same Name merge
                                        // into one entry.
                                        var localizationTarget = formControl.Localizations.Items.FirstOrDefault(locTarget => locTarget.Name == target);
                                        if (localizationTarget == null)
                                        {
                                            localizationTarget = new LocalizationTargetViewData
                                            {
                                                Name = target,
                                                Values = new ViewDataCollection<LocalizationViewData>()
                                            };
                                            formControl.Localizations.Add(localizationTarget);
                                        }

                                        // Per target, each culture name is stored once and the
                                        // first occurrence wins: two Localization elements for fr
                                        // under the same target keep only the first. Enum results
                                        // are stored with IsEnumValue set, so the flag travels
                                        // with the value.
                                        if (localizationTarget.Values.Items.All(localization => localization.Culture != culture.ToString()))
                                        {
                                            if (localizedValue is Enum enumValue)
                                            {
                                                localizationTarget.Values.Add(new LocalizationViewData { Culture = culture.ToString(), Value = enumValue, IsEnumValue = true });
                                            }
                                            else
                                            {
                                                localizationTarget.Values.Add(new LocalizationViewData { Culture = culture.ToString(), Value = localizedValue });
                                            }
                                        }
                                    }
                                }

                                // Read rather than ReadStartElement: on a self-closing
                                // Localization it moves to the next sibling, and on one with an
                                // end tag it lands on that end tag, which is then consumed.
                                reader.Read();
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Localization")
                                {
                                    reader.ReadEndElement();
                                }
                            }
                            else
                            {
                                throw new XmlException("Expected child Localization but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }
                    }
                    else
                    {
                        throw new XmlException("Expected child LocalizationTarget but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // Closes the target. A self-closing target, which the serializer produces when
                    // all its values were filtered out, has no end node, so nothing is consumed
                    // here.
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
        /// Reads ConditionTarget elements and their Condition children into a new Conditions
        /// collection. DefaultValue is read once per target element but converted again for each
        /// Condition, and it is stored only when the first Condition creates the target entry, so a
        /// target without a usable Condition leaves no entry at all. Targets sharing a Name, even
        /// in separate elements, merge into one entry, keeping the DefaultValue of the first.
        /// </summary>
        private void DeserializeConditions(FormControlViewData formControl, XmlReader reader, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            if (reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Conditions"))
            {
                formControl.Conditions = new ViewDataCollection<ConditionTargetViewData>();
                reader.Read();
                while ((reader.Name == "ConditionTarget" || reader.Name.EndsWith("Conditions")) && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.Name == "ConditionTarget")
                    {
                        var target = reader.GetAttribute("Name");
                        if (strict && target == null)
                        {
                            throw new XmlException("Could not read attribute Name of element ConditionTarget.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                        }

                        string defaultValueString = null;
                        object defaultValue = null;
                        try
                        {
                            // The DefaultValue text is kept raw until a Condition reveals that the
                            // target has a name to look up. In strict mode a missing value is
                            // rethrown by the catch, because the string is still null there.
                            defaultValueString = reader.GetAttribute("DefaultValue");
                            if (strict && defaultValueString == null)
                            {
                                throw new XmlException("Could not read attribute DefaultValue of element ConditionTarget.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (defaultValueString == null)
                            {
                                throw new XmlException("Could not read text of element ConditionTarget.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }

                        // Moves into the target element, or past it when it is self-closing,
                        // before the loop over Condition children.
                        reader.Read();
                        while (reader.Name == "Condition" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.Name == "Condition")
                            {
                                var boundPropertyName = reader.GetAttribute("BoundPropertyName");
                                if (strict && boundPropertyName == null)
                                {
                                    throw new XmlException("Could not read attribute BoundPropertyName of element Condition.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }
                                // The operator starts as Equality. In lenient mode a missing
                                // Operator attribute is also replaced with the name of Equality
                                // before parsing.
                                var comparisonOperator = ConditionOperatorKind.Equality;
                                var attribute = reader.GetAttribute("Operator");
                                try
                                {
                                    if (attribute == null)
                                    {
                                        if (strict)
                                        {
                                            throw new XmlException("Could not read attribute Operator of element ConditionTarget.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                        }

                                        attribute = ConditionOperatorKind.Equality.ToString();
                                    }

                                    comparisonOperator = (ConditionOperatorKind)Enum.Parse(typeof(ConditionOperatorKind), attribute);
                                }
                                catch (Exception ex)
                                {
                                    if (attribute != null)
                                    {
                                        throw new XmlException("Could not parse attribute Operator of element ConditionTarget.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }
                                }

                                // ValueToCompare stays the raw attribute string and is never
                                // converted against the property type, unlike ValueToSet and
                                // DefaultValue.
                                var valueToCompareString = reader.GetAttribute("ValueToCompare");
                                if (strict && valueToCompareString == null)
                                {
                                    throw new XmlException("Could not read attribute ValueToCompare of element Condition.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                }

                                string valueToSetString = null;
                                object valueToSet = null;
                                try
                                {
                                    valueToSetString = reader.GetAttribute("ValueToSet");
                                    if (strict && valueToSetString == null)
                                    {
                                        throw new XmlException("Could not read attribute ValueToSet of element Condition.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (valueToSetString == null)
                                    {
                                        throw new XmlException("Could not read text of element Condition.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }
                                }

                                if (!string.IsNullOrEmpty(target))
                                {
                                    // Reflection on the runtime type supplies the type for both
                                    // conversions below; with no matching property, null is passed
                                    // as the type, which strict mode rejects just before.
                                    var property = formControl.GetType().GetProperty(target);
                                    if (property == null && strict)
                                    {
                                        throw new XmlException("There is no property called " + target + " for the control " + formControl.GetType().Name + ".", null, lineInfo.LineNumber, lineInfo.LinePosition);
                                    }

                                    // Both conversions run for every Condition, even though the
                                    // converted DefaultValue is used only when the target entry is
                                    // created.
                                    valueToSet = FormToXmlSerializer.ConvertStringToTargetType(valueToSetString, property != null ? property.PropertyType : null, strict, true, false, null);
                                    defaultValue = FormToXmlSerializer.ConvertStringToTargetType(defaultValueString, property != null ? property.PropertyType : null, strict, true, false, null);
                                    // A Condition without BoundPropertyName, possible only in
                                    // lenient mode, is consumed but not stored.
                                    if (target != null && boundPropertyName != null)
                                    {
                                        var conditionTarget = formControl.Conditions.Items.FirstOrDefault(conTarget => conTarget.Name == target);
                                        if (conditionTarget == null)
                                        {
                                            conditionTarget = new ConditionTargetViewData()
                                            {
                                                Name = target,
                                                DefaultValue = defaultValue,
                                                Conditions = new ViewDataCollection<ConditionViewData>()
                                            };
                                            formControl.Conditions.Add(conditionTarget);
                                        }

                                        // Conditions are appended in document order to the entry
                                        // for this target name, whether that entry was just
                                        // created or found from an earlier element.
                                        conditionTarget.Conditions.Add(new ConditionViewData
                                        {
                                            ValueToSet = valueToSet,
                                            BoundPropertyName = boundPropertyName,
                                            Operator = comparisonOperator,
                                            ValueToCompare = valueToCompareString
                                        });
                                    }
                                }

                                // As with Localization, Read either steps past a self-closing
                                // Condition or lands on its end tag, which is then consumed.
                                reader.Read();
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Condition")
                                {
                                    reader.ReadEndElement();
                                }
                            }
                            else
                            {
                                throw new XmlException("Expected child Condition but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }
                    }
                    else
                    {
                        throw new XmlException("Expected child ConditionTarget but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("ConditionTarget"))
                    {
                        reader.ReadEndElement();
                    }
                }

                // Consumes the section's end tag, leaving the reader on the caller's next child
                // element or on the end tag of the control.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Conditions"))
                {
                    reader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Creates the panel object that matches the current element name, Panel, TabPage or
        /// GroupBox, reads Header for the last two and, for tab pages when designer properties are
        /// requested, the Uuid, then hands over to the other overload for everything the kinds
        /// share. Any other element name is an error. It serves nested containers and tab pages;
        /// the root layout goes straight to the other overload with the object Deserialize created.
        /// </summary>
        private FormControlPanelViewData DeserializeRecursive(XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            FormControlPanelViewData formPanel;
            if (reader.Name == "Panel")
            {
                formPanel = new FormControlPanelViewData { Controls = new ViewDataCollection<FormControlViewData>() };
            }
            else if (reader.Name == "TabPage")
            {
                var header = reader.GetAttribute("Header");
                if (strict && header == null)
                {
                    throw new XmlException("Could not read attribute Header of element TabPage.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                }

                formPanel = new FormControlTabPageViewData { Header = header, Controls = new ViewDataCollection<FormControlViewData>() };
                // With designer properties requested, a tab page always gets a designer properties
                // object, even when the Uuid attribute is missing. When they are not requested,
                // the attribute is ignored.
                if (deserializeDesignerProperties)
                {
                    formPanel.AttachedDesignerProperties = new AttachedDesignerPropertiesViewData();
                    var attribute = reader.GetAttribute("AttachedDesignerProperty.Uuid");
                    try
                    {
                        if (attribute != null)
                        {
                            formPanel.AttachedDesignerProperties.Uuid = Guid.Parse(attribute);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (attribute != null)
                        {
                            throw new XmlException("Could not parse attribute AttachedDesignerProperty.Uuid of element TabPage.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }
                }
            }
            else if (reader.Name == "GroupBox")
            {
                var header = reader.GetAttribute("Header");
                if (strict && header == null)
                {
                    throw new XmlException("Could not read attribute Header of element GroupBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                }

                formPanel = new FormControlGroupBoxViewData { Header = header, Controls = new ViewDataCollection<FormControlViewData>() };
            }
            else
            {
                throw new XmlException("Expected element Panel or TabPage but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
            }

            // The reader has not moved yet, so the other overload can still read the shared
            // attributes from this same start element.
            return DeserializeRecursive(formPanel, reader, deserializeDesignerProperties, strict);
        }

        /// <summary>
        /// Fills a panel from its start element through its end tag. Attributes are read first. The
        /// reader then enters the element and reads the panel's binding sections, the buttons
        /// section for the root layout, and one control per child element until the panel's end
        /// tag, which it consumes. Each control branch must leave the reader just past its own
        /// element, since the loop decides solely by the current node.
        /// </summary>
        private FormControlPanelViewData DeserializeRecursive(FormControlPanelViewData formPanel, XmlReader reader, bool deserializeDesignerProperties, bool strict)
        {
            var lineInfo = (IXmlLineInfo)reader;
            // Attributes are only available while the reader sits on the start element, so they
            // must be read before the Read further down.
            DeserializeFormControlProperties(formPanel, reader, deserializeDesignerProperties, strict);
            var attribute = reader.GetAttribute("Orientation");
            try
            {
                if (attribute == null)
                {
                    if (strict)
                    {
                        throw new XmlException("Could not read attribute Orientation.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // A missing Orientation falls back to Vertical in lenient mode.
                    attribute = OrientationKind.Vertical.ToString();
                }

                formPanel.Orientation = (OrientationKind)Enum.Parse(typeof(OrientationKind), attribute);
            }
            catch (Exception ex)
            {
                if (attribute != null)
                {
                    throw new XmlException("Could not parse attribute Orientation.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            // A self-closing panel has no content and no end node, so Read steps past it and the
            // method returns before reaching ReadEndElement at the bottom.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return formPanel;
            }

            // Enters the panel, moving the reader to the first child node.
            reader.Read();
            DeserializeAllBindingTypes(formPanel, reader, strict);
            // Only the root layout can have a buttons section, and it sits between the layout's
            // binding sections and its first control, which is the order the serializer writes.
            if (formPanel is FormLayoutViewData layout)
            {
                DeserializeLayoutButtons(layout, reader, deserializeDesignerProperties, strict);
            }

            // The loop stops at the panel's own end tag. A text node would have an empty name and
            // reach the error branch at the bottom.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.Name == "Button")
                {
                    var button = new FormControlButtonViewData();
                    DeserializeFormControlProperties(button, reader, deserializeDesignerProperties, strict);
                    button.Caption = reader.GetAttribute("Caption");
                    if (strict && button.Caption == null)
                    {
                        throw new XmlException("Could not read attribute Caption of element Button.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // Each control is added before its child sections are read, which keeps
                    // document order. If a later step throws, Deserialize fails as a whole, so no
                    // partially filled tree reaches the caller.
                    formPanel.Controls.Add(button);
                    // ReadStartElement steps into the element, or past it when it is self-closing.
                    // The end tag check below therefore applies only to the first case.
                    reader.ReadStartElement();
                    DeserializeAllBindingTypes(button, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Button")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "CheckBox")
                {
                    var checkBox = new FormControlCheckBoxViewData();
                    DeserializeFormControlLabeledProperties(checkBox, reader, deserializeDesignerProperties, strict);
                    checkBox.Caption = reader.GetAttribute("Caption");
                    if (strict && checkBox.Caption == null)
                    {
                        throw new XmlException("Could not read attribute Caption of element CheckBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var isChecked = reader.GetAttribute("IsChecked");
                    try
                    {
                        if (isChecked == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsChecked of element CheckBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // A missing IsChecked means false in lenient mode.
                            isChecked = false.ToString();
                        }

                        checkBox.IsChecked = bool.Parse(isChecked);
                    }
                    catch (Exception ex)
                    {
                        if (isChecked != null)
                        {
                            throw new XmlException("Could not parse attribute IsChecked of element CheckBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(checkBox);
                    reader.ReadStartElement();
                    // Labels must be read before the binding sections, mirroring the order of the
                    // serializer's CheckBox branch.
                    DeserializeLabels(checkBox, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(checkBox, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "CheckBox")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "ComboBox")
                {
                    // Like every labeled control, the combo box reads its labels right after
                    // entering the element, then its binding sections.
                    var comboBox = new FormControlComboBoxViewData();
                    DeserializeFormControlLabeledProperties(comboBox, reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(comboBox);
                    reader.ReadStartElement();
                    DeserializeLabels(comboBox, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(comboBox, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ComboBox")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "TextBlock")
                {
                    var textBlock = new FormControlTextBlockViewData();
                    DeserializeFormControlProperties(textBlock, reader, deserializeDesignerProperties, strict);
                    textBlock.Caption = reader.GetAttribute("Caption");
                    if (strict && textBlock.Caption == null)
                    {
                        throw new XmlException("Could not read attribute Caption of element TextBlock.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var isMultiLine = reader.GetAttribute("IsMultiLine");
                    try
                    {
                        if (isMultiLine == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsMultiLine of element TextBlock.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // Missing IsMultiLine and ShowBorder on a text block both default to
                            // false.
                            isMultiLine = false.ToString();
                        }

                        textBlock.IsMultiLine = bool.Parse(isMultiLine);
                    }
                    catch (Exception ex)
                    {
                        if (isMultiLine != null)
                        {
                            throw new XmlException("Could not parse attribute IsMultiLine of element TextBlock.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var showBorder = reader.GetAttribute("ShowBorder");
                    try
                    {
                        if (showBorder == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute ShowBorder of element TextBlock.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            showBorder = false.ToString();
                        }

                        textBlock.ShowBorder = bool.Parse(showBorder);
                    }
                    catch (Exception ex)
                    {
                        if (showBorder != null)
                        {
                            throw new XmlException("Could not parse attribute ShowBorder of element TextBlock.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(textBlock);
                    reader.ReadStartElement();
                    DeserializeAllBindingTypes(textBlock, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "TextBlock")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "GroupBox")
                {
                    // The element-name overload consumes the whole nested element, including its
                    // end tag, so nothing further is needed here.
                    var groupBox = DeserializeRecursive(reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(groupBox);
                }
                else if (reader.Name == "Panel")
                {
                    var panel = DeserializeRecursive(reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(panel);
                }
                else if (reader.Name == "TabControl")
                {
                    // TabPages is created up front because pages are added to it below.
                    var tabControl = new FormControlTabControlViewData { TabPages = new ViewDataCollection<FormControlTabPageViewData>() };
                    DeserializeFormControlProperties(tabControl, reader, deserializeDesignerProperties, strict);
                    var tabOrderHashAttribute = reader.GetAttribute("TabOrderHash");
                    if (strict && tabOrderHashAttribute == null)
                    {
                        throw new XmlException("Could not read attribute TabOrderHash of element TabControl.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    // TryParse leaves TabOrderHash as the new object has it when the value is
                    // missing, empty or outside the int range.
                    if (int.TryParse(tabOrderHashAttribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out int tabOrderHash))
                    {
                        tabControl.TabOrderHash = tabOrderHash;
                    }

                    if (deserializeDesignerProperties)
                    {
                        // As with tab pages, the designer properties object is created whenever
                        // designer properties are requested, even without the Guid attribute.
                        tabControl.AttachedDesignerProperties = new AttachedDesignerPropertiesViewData();
                        var attribute1 = reader.GetAttribute("AttachedDesignerProperty.ShownTabPageUuid");
                        try
                        {
                            if (attribute1 != null)
                            {
                                tabControl.AttachedDesignerProperties.ShownTabPageUuid = Guid.Parse(attribute1);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (attribute1 != null)
                            {
                                throw new XmlException("Could not parse attribute AttachedDesignerProperty.ShownTabPageUuid of element TabControl.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                            }
                        }
                    }

                    // IsEmptyElement has to be captured before ReadStartElement, because
                    // afterwards it describes whatever node comes next.
                    var isEmptyTabControl = reader.IsEmptyElement;
                    reader.ReadStartElement("TabControl");
                    if (!isEmptyTabControl)
                    {
                        DeserializeAllBindingTypes(tabControl, reader, strict);
                    }

                    while (!isEmptyTabControl && reader.NodeType != XmlNodeType.EndElement)
                    {
                        // Every remaining child must be a TabPage. A Panel child would be built as
                        // a plain panel by the element-name overload, and the cast to the tab page
                        // type would then throw, failing the whole read.
                        tabControl.TabPages.Add((FormControlTabPageViewData)DeserializeRecursive(reader, deserializeDesignerProperties, strict));
                    }

                    // The tab control is added only after its pages have been read, unlike the
                    // other controls, which are added before their sections.
                    formPanel.Controls.Add(tabControl);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "TabControl")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "TextBox")
                {
                    var textBox = new FormControlTextBoxViewData();
                    DeserializeFormControlLabeledProperties(textBox, reader, deserializeDesignerProperties, strict);
                    // Text and ValidationError have no default and stay null when absent.
                    // IsReadOnly, IsMultiLine and IsMandatory default to false in lenient mode.
                    textBox.Text = reader.GetAttribute("Text");
                    if (strict && textBox.Text == null)
                    {
                        throw new XmlException("Could not read attribute Text of element TextBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var isReadOnly = reader.GetAttribute("IsReadOnly");
                    try
                    {
                        if (isReadOnly == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsReadOnly of element TextBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isReadOnly = false.ToString();
                        }

                        textBox.IsReadOnly = bool.Parse(isReadOnly);
                    }
                    catch (Exception ex)
                    {
                        if (isReadOnly == null)
                        {
                            throw new XmlException("Could not parse attribute IsReadOnly of element TextBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var isMultiLine = reader.GetAttribute("IsMultiLine");
                    try
                    {
                        if (isMultiLine == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsMultiLine of element TextBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isMultiLine = false.ToString();
                        }

                        textBox.IsMultiLine = bool.Parse(isMultiLine);
                    }
                    catch (Exception ex)
                    {
                        if (isMultiLine == null)
                        {
                            throw new XmlException("Could not parse attribute IsMultiLine of element TextBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var isMandatory = reader.GetAttribute("IsMandatory");
                    try
                    {
                        if (isMandatory == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsMandatory of element TextBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isMandatory = false.ToString();
                        }

                        textBox.IsMandatory = bool.Parse(isMandatory);
                    }
                    catch (Exception ex)
                    {
                        if (isMultiLine == null)
                        {
                            throw new XmlException("Could not parse attribute IsMandatory of element TextBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    textBox.ValidationError = reader.GetAttribute("ValidationError");
                    if (strict && textBox.ValidationError == null)
                    {
                        throw new XmlException("Could not read attribute ValidationError of element TextBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    formPanel.Controls.Add(textBox);
                    reader.ReadStartElement();
                    DeserializeLabels(textBox, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(textBox, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "TextBox")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Memo")
                {
                    // Memo reads only Text and IsReadOnly as attributes; IsFormatted has no
                    // attribute in this format.
                    var memoBox = new FormControlMemoViewData();
                    DeserializeFormControlLabeledProperties(memoBox, reader, deserializeDesignerProperties, strict);
                    memoBox.Text = reader.GetAttribute("Text");
                    if (strict && memoBox.Text == null)
                    {
                        throw new XmlException("Could not read attribute Text of element Memo.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var isReadOnly = reader.GetAttribute("IsReadOnly");
                    try
                    {
                        if (isReadOnly == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsReadOnly of element Memo.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isReadOnly = false.ToString();
                        }

                        memoBox.IsReadOnly = bool.Parse(isReadOnly);
                    }
                    catch (Exception ex)
                    {
                        if (isReadOnly == null)
                        {
                            throw new XmlException("Could not parse attribute IsReadOnly of element Memo.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    memoBox.IsFormatted = true; // Always set to true
                    formPanel.Controls.Add(memoBox);
                    reader.ReadStartElement();
                    DeserializeLabels(memoBox, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(memoBox, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Memo")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Reference")
                {
                    var reference = new FormControlReferenceViewData();
                    DeserializeFormControlLabeledProperties(reference, reader, deserializeDesignerProperties, strict);
                    var isSelectButtonVisible = reader.GetAttribute("IsSelectButtonVisible");
                    try
                    {
                        if (isSelectButtonVisible == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsSelectButtonVisible of element Reference.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // A missing IsSelectButtonVisible defaults to true in lenient mode.
                            isSelectButtonVisible = true.ToString();
                        }

                        reference.IsSelectButtonVisible = bool.Parse(isSelectButtonVisible);
                    }
                    catch (Exception ex)
                    {
                        if (isSelectButtonVisible == null)
                        {
                            throw new XmlException("Could not parse attribute IsSelectButtonVisible of element Reference.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(reference);
                    reader.ReadStartElement();
                    DeserializeLabels(reference, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(reference, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Reference")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "ReferringElements")
                {
                    var referringElements = new FormControlReferringElementsViewData();
                    DeserializeFormControlLabeledProperties(referringElements, reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(referringElements);
                    reader.ReadStartElement();
                    DeserializeLabels(referringElements, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(referringElements, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ReferringElements")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "References")
                {
                    var references = new FormControlReferencesViewData();
                    DeserializeFormControlLabeledProperties(references, reader, deserializeDesignerProperties, strict);
                    var isAddButtonVisible = reader.GetAttribute("IsAddButtonVisible");
                    try
                    {
                        if (isAddButtonVisible == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsAddButtonVisible of element References.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // Both visibility flags of a References control, add and remove,
                            // default to true when missing in lenient mode.
                            isAddButtonVisible = true.ToString();
                        }

                        references.IsAddButtonVisible = bool.Parse(isAddButtonVisible);
                    }
                    catch (Exception ex)
                    {
                        if (isAddButtonVisible == null)
                        {
                            throw new XmlException("Could not parse attribute IsAddButtonVisible of element References.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var isRemoveButtonVisible = reader.GetAttribute("IsRemoveButtonVisible");
                    try
                    {
                        if (isRemoveButtonVisible == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsRemoveButtonVisible of element References.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isRemoveButtonVisible = true.ToString();
                        }

                        references.IsRemoveButtonVisible = bool.Parse(isRemoveButtonVisible);
                    }
                    catch (Exception ex)
                    {
                        if (isRemoveButtonVisible == null)
                        {
                            throw new XmlException("Could not parse attribute IsRemoveButtonVisible of element References.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(references);
                    reader.ReadStartElement();
                    DeserializeLabels(references, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(references, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "References")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "DateTimeBox")
                {
                    var dateTimeBox = new FormControlDateTimeBoxViewData();
                    DeserializeFormControlLabeledProperties(dateTimeBox, reader, deserializeDesignerProperties, strict);
                    // An empty or missing Value leaves the property as the new object has it. A
                    // present value must parse with the invariant culture or the read fails, in
                    // either mode.
                    var value = reader.GetAttribute("Value");
                    try
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            dateTimeBox.Value = DateTime.Parse(value, CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new XmlException("Could not parse attribute Value of element DateTimeBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var minValue = reader.GetAttribute("MinValue");
                    try
                    {
                        if (!string.IsNullOrEmpty(minValue))
                        {
                            dateTimeBox.MinValue = DateTime.Parse(minValue, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            dateTimeBox.MinValue = new DateTime(1970, 1, 1, 0, 0, 0); // Default range 1970 - 2100
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new XmlException("Could not parse attribute MinValue of element DateTimeBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var maxValue = reader.GetAttribute("MaxValue");
                    try
                    {
                        if (!string.IsNullOrEmpty(maxValue))
                        {
                            dateTimeBox.MaxValue = DateTime.Parse(maxValue, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            dateTimeBox.MaxValue = new DateTime(2100, 12, 31, 23, 59, 59); // Default range 1970 - 2100
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new XmlException("Could not parse attribute MaxValue of element DateTimeBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var type = reader.GetAttribute("Type");
                    try
                    {
                        if (type == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute Type of element DateTimeBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // A missing Type falls back to Date in lenient mode.
                            type = FormControlDateTimeBoxType.Date.ToString();
                        }

                        dateTimeBox.Type = (FormControlDateTimeBoxType)Enum.Parse(typeof(FormControlDateTimeBoxType), type);
                    }
                    catch (Exception ex)
                    {
                        if (type != null)
                        {
                            throw new XmlException("Could not parse attribute Type of element DateTimeBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var isReadOnly = reader.GetAttribute("IsReadOnly");
                    try
                    {
                        if (isReadOnly == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsReadOnly of element DateTimeBox.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isReadOnly = false.ToString();
                        }

                        dateTimeBox.IsReadOnly = bool.Parse(isReadOnly);
                    }
                    catch (Exception ex)
                    {
                        if (isReadOnly != null)
                        {
                            throw new XmlException("Could not parse attribute IsReadOnly of element DateTimeBox.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(dateTimeBox);
                    reader.ReadStartElement();
                    DeserializeLabels(dateTimeBox, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(dateTimeBox, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "DateTimeBox")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Image")
                {
                    var image = new FormControlImageViewData();
                    DeserializeFormControlLabeledProperties(image, reader, deserializeDesignerProperties, strict);
                    var data = reader.GetAttribute("Data");
                    try
                    {
                        if (!string.IsNullOrEmpty(data))
                        {
                            // FromBase64String throws on malformed text, which is reported as a
                            // parse error regardless of the strict flag.
                            image.Data = Convert.FromBase64String(data);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new XmlException("Could not parse attribute Data of element Image.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                    }

                    var scaleImage = reader.GetAttribute("ScaleImage");
                    try
                    {
                        if (scaleImage == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute ScaleImage of element Image.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // A missing ScaleImage defaults to true and a missing ShowBorder to
                            // false.
                            scaleImage = true.ToString();
                        }

                        image.ScaleImage = bool.Parse(scaleImage);
                    }
                    catch (Exception ex)
                    {
                        if (scaleImage != null)
                        {
                            throw new XmlException("Could not parse attribute ScaleImage of element Image.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var showBorder = reader.GetAttribute("ShowBorder");
                    try
                    {
                        if (showBorder == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute ShowBorder of element Image.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            showBorder = false.ToString();
                        }

                        image.ShowBorder = bool.Parse(showBorder);
                    }
                    catch (Exception ex)
                    {
                        if (showBorder != null)
                        {
                            throw new XmlException("Could not parse attribute ShowBorder of element Image.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(image);
                    reader.ReadStartElement();
                    DeserializeLabels(image, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(image, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Image")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Link")
                {
                    var link = new FormControlLinkViewData();
                    DeserializeFormControlLabeledProperties(link, reader, deserializeDesignerProperties, strict);
                    var isReadOnly = reader.GetAttribute("IsReadOnly");
                    try
                    {
                        if (isReadOnly == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsReadOnly of element Link.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // A missing IsReadOnly on a link defaults to false in lenient mode.
                            isReadOnly = false.ToString();
                        }

                        link.IsReadOnly = bool.Parse(isReadOnly);
                    }
                    catch (Exception ex)
                    {
                        if (isReadOnly == null)
                        {
                            throw new XmlException("Could not parse attribute IsReadOnly of element Link.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(link);
                    reader.ReadStartElement();
                    DeserializeLabels(link, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(link, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Link")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Separator")
                {
                    // Separator, State and Placeholder read only the shared attributes plus
                    // binding sections, matching what the serializer writes for them.
                    var separator = new FormControlSeparatorViewData();
                    DeserializeFormControlProperties(separator, reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(separator);
                    reader.ReadStartElement();
                    DeserializeAllBindingTypes(separator, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Separator")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "State")
                {
                    var state = new FormControlStateViewData();
                    DeserializeFormControlProperties(state, reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(state);
                    reader.ReadStartElement();
                    DeserializeAllBindingTypes(state, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "State")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Placeholder")
                {
                    var placeholder = new FormControlPlaceholderViewData();
                    DeserializeFormControlProperties(placeholder, reader, deserializeDesignerProperties, strict);
                    formPanel.Controls.Add(placeholder);
                    reader.ReadStartElement();
                    DeserializeAllBindingTypes(placeholder, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Placeholder")
                    {
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Variations")
                {
                    var variations = new FormControlVariationsViewData();
                    DeserializeFormControlLabeledProperties(variations, reader, deserializeDesignerProperties, strict);
                    var isAddButtonVisible = reader.GetAttribute("IsAddButtonVisible");
                    try
                    {
                        if (isAddButtonVisible == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsAddButtonVisible of element Variations.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // The Variations add and remove flags default to true when missing in
                            // lenient mode.
                            isAddButtonVisible = true.ToString();
                        }

                        variations.IsAddButtonVisible = bool.Parse(isAddButtonVisible);
                    }
                    catch (Exception ex)
                    {
                        if (isAddButtonVisible == null)
                        {
                            throw new XmlException("Could not parse attribute IsAddButtonVisible of element Variations.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var isRemoveButtonVisible = reader.GetAttribute("IsRemoveButtonVisible");
                    try
                    {
                        if (isRemoveButtonVisible == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute IsRemoveButtonVisible of element Variations.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            isRemoveButtonVisible = true.ToString();
                        }

                        variations.IsRemoveButtonVisible = bool.Parse(isRemoveButtonVisible);
                    }
                    catch (Exception ex)
                    {
                        if (isRemoveButtonVisible == null)
                        {
                            throw new XmlException("Could not parse attribute IsRemoveButtonVisible of element Variations.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    var sourceType = reader.GetAttribute("SourceType");
                    try
                    {
                        if (sourceType == null)
                        {
                            if (strict)
                            {
                                throw new XmlException("Could not read attribute SourceType of element Variations.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                            }

                            // A missing SourceType falls back to AssignedVariations in lenient
                            // mode.
                            sourceType = FormControlVariationsSourceType.AssignedVariations.ToString();
                        }

                        variations.SourceType = (FormControlVariationsSourceType)Enum.Parse(typeof(FormControlVariationsSourceType), sourceType);
                    }
                    catch (Exception ex)
                    {
                        if (sourceType != null)
                        {
                            throw new XmlException("Could not parse attribute SourceType of element Variations.", ex, lineInfo.LineNumber, lineInfo.LinePosition);
                        }
                    }

                    formPanel.Controls.Add(variations);
                    reader.ReadStartElement();
                    DeserializeLabels(variations, reader, deserializeDesignerProperties, strict);
                    DeserializeAllBindingTypes(variations, reader, strict);
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Variations")
                    {
                        reader.ReadEndElement();
                    }
                }
                else
                {
                    // Any element name not handled above ends the read here. This includes a
                    // section element such as Panel.Bindings that appears after the controls have
                    // started.
                    throw new XmlException("Expected child FormControl but found element " + reader.Name + " instead.", null, lineInfo.LineNumber, lineInfo.LinePosition);
                }
            }

            // Consumes the panel's own end tag, leaving the reader on the node after the panel for
            // the caller's loop or for Deserialize.
            reader.ReadEndElement();
            return formPanel;
        }

        #endregion
    }
}
