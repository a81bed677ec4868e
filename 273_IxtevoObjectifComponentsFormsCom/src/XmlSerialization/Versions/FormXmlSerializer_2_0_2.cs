/*
 * Converts a form layout tree of view-data objects to indented XML text and back, for the layout
 * version named in the class attribute. Serialization starts at the layout, which is itself a
 * panel, and writes each control as one element: its shared attributes first, then its
 * type-specific attributes, then optional child sections for labels, bindings, localizations and
 * conditions, then nested controls; containers recurse through one routine. Deserialization walks
 * a forward-only XmlReader in exactly that element order, so the reader's position is the state
 * every helper shares: each one starts on its own element and leaves the reader on the next
 * sibling. A strict flag turns some missing attributes into errors, and without it defaults are
 * filled in. Both public entry points wrap any failure in an Exception whose message is a fixed
 * key and whose InnerException is the cause.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions
{
	/// <summary>
	/// Used to parse form schema version '2.0.2'.
	/// </summary>
	[SupportedLayoutVersion("2.0.2")]
	internal sealed class FormXmlSerializer_2_0_2 : FormXmlSerializerBase
	{
		#region Serialization

		/// <summary>
		/// Serializes the <see cref="FormLayoutViewData"/>.
		/// (to string)
		/// </summary>
		/// <param name="formLayout">The form layout.</param>
		/// <param name="serializeDesignerProperties">Should designer properties be serialized?</param>
		/// <returns>The serialized data.</returns>
		public override string Serialize(FormLayoutViewData formLayout, bool serializeDesignerProperties)
		{
			// Any exception thrown while building the XML is caught here and rethrown as a plain
			// Exception with a message key. The cause stays available as InnerException, so a
			// caller needing details must look there.
			try
			{
				// The XML is collected in memory and returned as a single string; no file or
				// stream is involved.
				var serializedData = new System.Text.StringBuilder();
				// Indentation only makes the text readable. Deserialize sets IgnoreWhitespace, so
				// the whitespace nodes that indenting adds are skipped on load and do not break
				// its element-by-element navigation.
				var xmlWriterSettings = new XmlWriterSettings
											{
												Indent = true
											};
				// Disposing the writer at the end of this block flushes pending output into the
				// StringBuilder. The builder is only read after the block closes, which is why the
				// return statement sits outside it.
				using (var writer = XmlWriter.Create(serializedData, xmlWriterSettings))
				{
					//Write Start
					writer.WriteStartDocument();
					// The root element must be named Layout: Deserialize checks for exactly this
					// name right after the XML declaration. It also receives the shared control
					// attributes written by SerializeRecursive below.
					writer.WriteStartElement("Layout");
					// The version written is this serializer's own LayoutVersion, not a value
					// stored on the layout. Deserialize compares the attribute with the same value
					// and rejects a mismatch, so output of this method always passes that check.
					writer.WriteAttributeString("Version", LayoutVersion.ToString());
					writer.WriteAttributeString("Title", formLayout.Title);
					// bool.ToString produces True or False, and Boolean.Parse on the reading side
					// accepts these without regard to case.
					writer.WriteAttributeString("AllowSaveAndNew", formLayout.AllowSaveAndNew.ToString());

					//Recursive: Layout is actually a panel
					SerializeRecursive(formLayout, writer, "Layout", serializeDesignerProperties);
					
					//Write End
					writer.WriteEndElement();
					writer.WriteEndDocument();
				}
				// Runs only after the using block has disposed the writer, so the builder holds
				// the complete document.
				return serializedData.ToString();
			}
			catch ( Exception ex )
			{
				// The message is a fixed key rather than the cause's text; the original exception
				// is kept as InnerException.
				throw new Exception("_MESSAGE_|Forms_XmlSerializer_SerializeFailed", ex);
			}
		}

		/// <summary>
		/// Writes the attributes shared by all controls onto the element the caller has just
		/// opened. It opens no element itself, so the caller must call it right after
		/// WriteStartElement and before writing any child element, since XmlWriter cannot add
		/// attributes once content has started.
		/// </summary>
		private static void SerializeFormControlProperties(FormControlViewData formControl, XmlWriter writer, bool serializeDesignerProperties)
		{
			//Necessary because shortcut elements reference short controls without shortcut (overriding Name)
			writer.WriteAttributeString("Name", String.IsNullOrEmpty(formControl.Name) ? formControl.CreateUniqueName() : formControl.Name);
			
			//FormControlViewData
			writer.WriteAttributeString("HorizontalSizing", formControl.HorizontalSizing.ToString());
			// Enum properties are written by member name through ToString, and the reader turns
			// them back with Enum.Parse on the same type.
			writer.WriteAttributeString("VerticalSizing", formControl.VerticalSizing.ToString());
			writer.WriteAttributeString("HorizontalAlignment", formControl.HorizontalAlignment.ToString());
			writer.WriteAttributeString("VerticalAlignment", formControl.VerticalAlignment.ToString());
			writer.WriteAttributeString("IsEnabled", formControl.IsEnabled.ToString());
			writer.WriteAttributeString("IsVisible", formControl.IsVisible.ToString());
			// Nullable sizes are written as invariant-culture integers, or as an empty string when
			// unset. Example: Width 120 gives Width="120" and a null Width gives Width=""; on
			// reading, Int64.TryParse fails on the empty text and the property is set back to
			// null, so null survives the round trip.
			writer.WriteAttributeString("MinWidth", formControl.MinWidth.HasValue ? formControl.MinWidth.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
			writer.WriteAttributeString("Width", formControl.Width.HasValue ? formControl.Width.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
			writer.WriteAttributeString("MaxWidth", formControl.MaxWidth.HasValue ? formControl.MaxWidth.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
			writer.WriteAttributeString("MinHeight", formControl.MinHeight.HasValue ? formControl.MinHeight.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
			writer.WriteAttributeString("Height", formControl.Height.HasValue ? formControl.Height.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
			writer.WriteAttributeString("MaxHeight", formControl.MaxHeight.HasValue ? formControl.MaxHeight.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
			// XmlWriter writes a null attribute value as an empty string, so a null ToolTip is
			// read back as an empty string rather than null.
			writer.WriteAttributeString("ToolTip", formControl.ToolTip);
		}

		/// <summary>
		/// Writes the shared control attributes and then ControlSizing, the one extra attribute of
		/// labeled controls. Labeled controls call this instead of SerializeFormControlProperties,
		/// so the shared set appears once per element.
		/// </summary>
		private static void SerializeFormControlLabeledProperties(FormControlLabeledViewData formControlLabeled, XmlWriter writer, bool serializeDesignerProperties)
		{
			SerializeFormControlProperties(formControlLabeled, writer, serializeDesignerProperties);
			//FormControlLabeledViewData
			writer.WriteAttributeString("ControlSizing", formControlLabeled.ControlSizing.ToString());
		}

		/// <summary>
		/// Writes the layout's buttons as a Layout.Buttons child of the root element. It must run
		/// after the layout's binding sections and before the child controls, because
		/// DeserializeRecursive reads the sections, then the buttons, then the controls. A null or
		/// empty button collection writes nothing, not even an empty section.
		/// </summary>
		private static void SerializeLayoutButtons(FormLayoutViewData formLayout, XmlWriter writer, bool serializeDesignerProperties)
		{
			//Buttons
			if ( formLayout.Buttons == null || formLayout.Buttons.Items.Count == 0 )
				return;

			// The reader only checks that the element name ends with Buttons, so the Layout prefix
			// is for readability of the XML.
			writer.WriteStartElement("Layout.Buttons");
			//Only one button per type (this happens only if a user manually edits xml)
			var uniqueButtons = formLayout.Buttons.Items.GroupBy(btn => btn.Type).Select(grp => grp.First());

			// Example: buttons with types Close, Help, Close are written as Close and Help; the
			// second Close is dropped because GroupBy keeps the first of each type in collection
			// order. DeserializeLayoutButtons applies the same first-wins rule when reading.
			foreach ( var btn in uniqueButtons )
			{
				// Each button element carries the shared control attributes, then Type, Caption
				// and IsDefault. The reader needs Type to choose which button class to create
				// before reading the rest.
				writer.WriteStartElement("LayoutButton");
				SerializeFormControlProperties(btn, writer, serializeDesignerProperties);
				writer.WriteAttributeString("Type", btn.Type.ToString());
				//Fix: Checking actual type instead of btn.Type because user could change the type manually
				writer.WriteAttributeString("Caption", btn.Caption);
				writer.WriteAttributeString("IsDefault", btn.IsDefault.ToString());
				// The reader picks the button class from the Type attribute alone, so when the
				// runtime class and Type disagree, the class-specific attributes written here are
				// not read back into the same class.
				if ( btn is FormLayoutHelpButtonViewData )
					writer.WriteAttributeString("Url", ((FormLayoutHelpButtonViewData)btn).Url);
				else if ( btn is FormLayoutCloseButtonViewData )
				{
					writer.WriteAttributeString("CancelCaption", ((FormLayoutCloseButtonViewData)btn).CancelCaption);
					writer.WriteAttributeString("CloseCaption", ((FormLayoutCloseButtonViewData)btn).CloseCaption);
				}
				// Binding sections must come after every attribute of the element, since
				// attributes can no longer be written once a child element has been opened.
				SerializeAllBindingTypes(btn, writer, "LayoutButton");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a labeled control's labels as a child section named after the owning element, for
		/// example CheckBox.Labels when currentElementName is CheckBox, or plain Labels when no
		/// name is given. A null or empty collection writes nothing. Callers place it before
		/// SerializeAllBindingTypes because DeserializeLabels runs before the binding sections on
		/// reading.
		/// </summary>
		private static void SerializeLabels(FormControlLabeledViewData formControlLabeled, XmlWriter writer, bool serializeDesignerProperties, string currentElementName)
		{
			//Labels
			if ( formControlLabeled.Labels == null || formControlLabeled.Labels.Items.Count == 0 )
				return;

			writer.WriteStartElement(!string.IsNullOrEmpty(currentElementName)
										? string.Format("{0}.{1}", currentElementName, "Labels")
										: "Labels");
			foreach ( FormControlLabelViewData label in formControlLabeled.Labels.Items )
			{
				// Each Label element carries the full shared control attribute set plus its own
				// attributes, and can have its own binding sections as children.
				writer.WriteStartElement("Label");
				//Labels are FormControls too
				SerializeFormControlProperties(label, writer, serializeDesignerProperties);

				//FormControlLabel
				writer.WriteAttributeString("Location", label.Location.ToString());
				writer.WriteAttributeString("Caption", label.Caption);
				writer.WriteAttributeString("Visibility", label.Visibility.ToString());
				writer.WriteAttributeString("TextAlignment", label.TextAlignment.ToString());
				writer.WriteAttributeString("TextVerticalAlignment", label.TextVerticalAlignment.ToString());
				// Bold and Italic are always written. When reading without strict, a missing Bold
				// becomes true and a missing Italic false, so leaving them out of hand-written XML
				// does not give false for both.
				writer.WriteAttributeString("Bold", label.Bold.ToString());
				writer.WriteAttributeString("Italic", label.Italic.ToString());

				// Passing Label as the element name makes the label's sections Label.Bindings,
				// Label.Localizations and Label.Conditions.
				SerializeAllBindingTypes(label, writer, "Label");

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes the three optional child sections in the fixed order bindings, localizations,
		/// conditions. DeserializeAllBindingTypes reads them in the same order and each step only
		/// reacts when the reader is on its own section, so a different order here would leave a
		/// section to be met later as an unexpected element.
		/// </summary>
		private static void SerializeAllBindingTypes(FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			SerializeBindings(formControl, writer, currentElementName);
			SerializeLocalizations(formControl, writer, currentElementName);
			SerializeConditions(formControl, writer, currentElementName);
		}

		/// <summary>
		/// Writes the Bindings section. It returns early when there are no bindings or when none
		/// has both a Key and a Name, so no empty section element is written; the Key goes to the
		/// Target attribute and the Name to Source.
		/// </summary>
		private static void SerializeBindings(FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			//Bindings
			if (formControl.Bindings == null || formControl.Bindings.Items.Count == 0 || formControl.Bindings.Items.All(binding => string.IsNullOrEmpty(binding.Key) || string.IsNullOrEmpty(binding.Name)))
				return;

			writer.WriteStartElement(currentElementName != null
				? string.Format("{0}.{1}", currentElementName, "Bindings")
				: "Bindings");
			// Only bindings with both Key and Name are written; on reading, bindings missing
			// Target or Source are dropped as well.
			foreach (BindingViewData binding in formControl.Bindings.Items.Where(binding => !string.IsNullOrEmpty(binding.Key) && !string.IsNullOrEmpty(binding.Name)))
			{
				// Among bindings whose key starts with AlwaysRequestedProperty_, only the first
				// one per Name is written. Example: keys AlwaysRequestedProperty_A and
				// AlwaysRequestedProperty_B, both with Name Title, produce one Binding element,
				// for the one that comes first in the collection.
				if (binding.Key.StartsWith("AlwaysRequestedProperty_") && (formControl.Bindings.Items.FirstOrDefault(bind => bind.Key != null && bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == binding.Name) != binding))
					continue;

				writer.WriteStartElement("Binding");
					writer.WriteAttributeString("Target", binding.Key);
					writer.WriteAttributeString("Source", binding.Name);
					// ContextIsSource is optional: it is written only when it has a value, and an
					// absent attribute is read back as null.
					if (binding.ContextIsSource.HasValue) writer.WriteAttributeString("ContextIsSource", binding.ContextIsSource.Value.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes each localization target with its per-culture values. Targets without a name or
		/// without values, and values missing Culture or Value, are filtered out, while the wrapper
		/// element is still written whenever the collection has any items.
		/// </summary>
		private static void SerializeLocalizations(FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			//Localizations
			if (formControl.Localizations == null || formControl.Localizations.Items.Count == 0 )
				return;

			writer.WriteStartElement(currentElementName != null
				? string.Format("{0}.{1}", currentElementName, "Localizations")
				: "Localizations");
			foreach (var locTarget in formControl.Localizations.Items.Where(target => !string.IsNullOrEmpty(target.Name) && target.Values != null && target.Values.Items.Count > 0))
			{
				writer.WriteStartElement("LocalizationTarget");
					writer.WriteAttributeString("Name", locTarget.Name);
					foreach (var locValue in locTarget.Values.Items.Where(localizations => localizations.Culture != null && localizations.Value != null))
					{
						writer.WriteStartElement("Localization");
							writer.WriteAttributeString("Culture", locValue.Culture);
							if (locValue.Value != null)
							{
								// A byte array is Base64-encoded because ToString on an array only
								// yields its type name. Any other value is written with ToString,
								// and on reading ConvertStringToTargetType rebuilds it from the
								// text and the type of the property the target names.
								if (locValue.Value.GetType() == typeof(Byte[]))
								{
									writer.WriteAttributeString("Value", Convert.ToBase64String((Byte[])locValue.Value));
								}
								else
								{
									writer.WriteAttributeString("Value", locValue.Value.ToString());
								}
							}
						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes condition targets, each with a DefaultValue attribute and its Condition children.
		/// Byte-array values are Base64-encoded as in SerializeLocalizations.
		/// </summary>
		private static void SerializeConditions(FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			//Conditions
			if (formControl.Conditions == null || formControl.Conditions.Items.Count == 0 )
				return;

			writer.WriteStartElement(currentElementName != null
				? String.Format("{0}.{1}", currentElementName, "Conditions")
				: "Conditions");
			// Targets without a name or without conditions are skipped, and within a target only
			// conditions with both BoundPropertyName and ValueToCompare are written.
			foreach (var conditions in formControl.Conditions.Items.Where(target => !String.IsNullOrEmpty(target.Name) && target.Conditions != null && target.Conditions.Items.Count > 0))
			{
				writer.WriteStartElement("ConditionTarget");
					writer.WriteAttributeString("Name", conditions.Name);
					if (conditions.DefaultValue != null)
					{
						if (conditions.DefaultValue.GetType() == typeof(Byte[]))
						{
							writer.WriteAttributeString("DefaultValue", Convert.ToBase64String((Byte[])conditions.DefaultValue));
						}
						else
						{
							writer.WriteAttributeString("DefaultValue", conditions.DefaultValue.ToString());
						}
					}
					else
					{
						// A null DefaultValue is written as an empty string so the attribute is
						// always present; a strict read fails when DefaultValue is missing.
						writer.WriteAttributeString("DefaultValue", String.Empty);
					}
					foreach (var condCollection in conditions.Conditions.Items.Where(con => con.BoundPropertyName != null && con.ValueToCompare != null))
					{
						writer.WriteStartElement("Condition");
							if (condCollection.ValueToSet != null)
							{
								if (condCollection.ValueToSet.GetType() == typeof(Byte[]))
								{
									writer.WriteAttributeString("ValueToSet", Convert.ToBase64String((Byte[])condCollection.ValueToSet));
								}
								else
								{
									writer.WriteAttributeString("ValueToSet", condCollection.ValueToSet.ToString());
								}
							}
							else
							{
								// As with DefaultValue, a null ValueToSet is written as an empty
								// attribute instead of being left out, which keeps strict reads of
								// this output from failing.
								writer.WriteAttributeString("ValueToSet", String.Empty);
							}
							writer.WriteAttributeString("BoundPropertyName", condCollection.BoundPropertyName);
							// Operator is written by enum member name and parsed back with
							// Enum.Parse.
							writer.WriteAttributeString("Operator", condCollection.Operator.ToString());
							// ValueToCompare is written with plain ToString and no Base64
							// handling, unlike ValueToSet; the reader keeps it as the raw string.
							writer.WriteAttributeString("ValueToCompare", condCollection.ValueToCompare.ToString());
						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Fills the element the caller has already opened with a container's attributes and
		/// contents, then writes one child element per control, recursing for nested group boxes,
		/// panels and tab pages. The caller owns the container's start and end tags.
		/// currentElementName prefixes the container's own sections, for example Panel.Bindings or
		/// Layout.Bindings.
		/// </summary>
		private static void SerializeRecursive(FormControlPanelViewData formPanel, XmlWriter writer, string currentElementName, bool serializeDesignerProperties)
		{
			// These casts pick out the container subtypes that carry extra attributes; formLayout
			// is non-null when the container is a FormLayoutViewData, which makes the buttons
			// section appear.
			var tabPage = formPanel as FormControlTabPageViewData;
			var groupBox = formPanel as FormControlGroupBoxViewData;
			var formLayout = formPanel as FormLayoutViewData;

			//FormControl
			SerializeFormControlProperties(formPanel, writer, serializeDesignerProperties);
			//FormControlPanel
			writer.WriteAttributeString("Orientation", formPanel.Orientation.ToString());
			//FormControlGroupBoxViewData
			//FormControlTabPageViewData
			
			if ( tabPage != null )
			{
				// Header is written for tab pages and group boxes. DeserializeRecursive reads it
				// from the start tag before it creates the container object.
				writer.WriteAttributeString("Header", tabPage.Header);

				// The tab page's designer identifier is written only when designer properties are
				// requested, the holder object exists and the identifier is set; otherwise the
				// attribute is absent and reading leaves it unset.
				if (serializeDesignerProperties && tabPage.AttachedDesignerProperties != null)
				{
					if (tabPage.AttachedDesignerProperties.Uuid != null) writer.WriteAttributeString("AttachedDesignerProperty.Uuid", tabPage.AttachedDesignerProperties.Uuid.ToString());
				}
			}
			else if ( groupBox != null )
			{
				writer.WriteAttributeString("Header", groupBox.Header);
			}

			// The container's own sections come before the layout buttons and the child controls,
			// the order DeserializeRecursive reads them in.
			SerializeAllBindingTypes(formPanel, writer, currentElementName);

			if ( formLayout != null )
				SerializeLayoutButtons(formLayout, writer, serializeDesignerProperties);

			//FormControls
			foreach (FormControlViewData formControl in formPanel.Controls.Items)
			{				
				// Each child is identified by as casts on its runtime class: a plain button is
				// checked first, then the other types in a fixed else-if order. A control whose
				// class matches none of them writes no element and does not appear in the output.
				var btn = formControl as FormControlButtonViewData;
				if ( btn != null )
				{
					writer.WriteStartElement("Button");
					SerializeFormControlProperties(btn, writer, serializeDesignerProperties);
					//FormControlButtonViewData
					writer.WriteAttributeString("Caption", btn.Caption);

					SerializeAllBindingTypes(btn, writer, "Button");
					writer.WriteEndElement();
				}
				//FormControlLabeledViewDatas
				else
				{
					var checkBox = formControl as FormControlCheckBoxViewData;
					var comboBox = formControl as FormControlComboBoxViewData;
					var date = formControl as FormControlDateTimeBoxViewData;
					var image = formControl as FormControlImageViewData;
					var link = formControl as FormControlLinkViewData;
					var textBlock = formControl as FormControlTextBlockViewData;
					var gbox = formControl as FormControlGroupBoxViewData;
					var panel = formControl as FormControlPanelViewData;
					var tabControl = formControl as FormControlTabControlViewData;
					var textbox = formControl as FormControlTextBoxViewData;
					var memo = formControl as FormControlMemoViewData;
					var reference = formControl as FormControlReferenceViewData;
					var refElems = formControl as FormControlReferringElementsViewData;
					var refs = formControl as FormControlReferencesViewData;
					var separator = formControl as FormControlSeparatorViewData;
					var state = formControl as FormControlStateViewData;
					var placeholder = formControl as FormControlPlaceholderViewData;
					var variations = formControl as FormControlVariationsViewData;
					if ( checkBox != null )
					{
						// Labeled controls follow one pattern: open the element, write shared
						// attributes plus ControlSizing, then their own attributes, then the
						// Labels section, then the binding sections, then close. All attributes
						// must be written before the first child section.
						writer.WriteStartElement("CheckBox");
						SerializeFormControlLabeledProperties(checkBox, writer, serializeDesignerProperties);

						//FormControlCheckBoxViewData
						writer.WriteAttributeString("Caption", checkBox.Caption);
						writer.WriteAttributeString("IsChecked", checkBox.IsChecked.ToString());

						SerializeLabels(checkBox, writer, serializeDesignerProperties, "CheckBox");
						SerializeAllBindingTypes(checkBox, writer, "CheckBox");
						writer.WriteEndElement();
					}
					else if ( comboBox != null )
					{
						writer.WriteStartElement("ComboBox");
						SerializeFormControlLabeledProperties(comboBox, writer, serializeDesignerProperties);

						//FormControlComboBoxViewData
						SerializeLabels(comboBox, writer, serializeDesignerProperties, "ComboBox");
						SerializeAllBindingTypes(comboBox, writer, "ComboBox");
						writer.WriteEndElement();
					}
					else if ( date != null )
					{
						writer.WriteStartElement("DateTimeBox");
						SerializeFormControlLabeledProperties(date, writer, serializeDesignerProperties);

						//FormControlDateTimeBoxViewData
						writer.WriteAttributeString("Value", date.Value != null ? date.Value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
						// Dates are written with DateTime.ToString under the invariant culture and
						// read back with DateTime.Parse under the same culture. An unset Value is
						// written empty and stays unset on reading, while an unset MinValue or
						// MaxValue is also written empty but is read back as a fixed fallback
						// bound, not as null.
						writer.WriteAttributeString("MinValue", date.MinValue != null ? date.MinValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
						writer.WriteAttributeString("MaxValue", date.MaxValue != null ? date.MaxValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
						writer.WriteAttributeString("Type", date.Type.ToString());
						writer.WriteAttributeString("IsReadOnly", date.IsReadOnly.ToString());
						SerializeLabels(date, writer, serializeDesignerProperties, "DateTimeBox");
						SerializeAllBindingTypes(date, writer, "DateTimeBox");
						writer.WriteEndElement();
					}
					else if ( image != null )
					{
						writer.WriteStartElement("Image");
						// The image bytes follow as Base64 text in the Data attribute, or an empty
						// string when there is no image; the reader decodes only a non-empty
						// value, so a missing image stays null.
						SerializeFormControlLabeledProperties(image, writer, serializeDesignerProperties);

						//FormControlImageViewData
						writer.WriteAttributeString("Data", image.Data != null ? Convert.ToBase64String(image.Data) : string.Empty);
						writer.WriteAttributeString("ScaleImage", image.ScaleImage.ToString());
						writer.WriteAttributeString("ShowBorder", image.ShowBorder.ToString());
						SerializeLabels(image, writer, serializeDesignerProperties, "Image");
						SerializeAllBindingTypes(image, writer, "Image");
						writer.WriteEndElement();
					}
					else if ( link != null )
					{
						writer.WriteStartElement("Link");
						SerializeFormControlLabeledProperties(link, writer, serializeDesignerProperties);

						//FormControlLinkViewData
						writer.WriteAttributeString("IsReadOnly", link.IsReadOnly.ToString());
						SerializeLabels(link, writer, serializeDesignerProperties, "Link");
						SerializeAllBindingTypes(link, writer, "Link");
						writer.WriteEndElement();
					}
					else if ( textBlock != null )
					{
						writer.WriteStartElement("TextBlock");
						// TextBlock, Separator, State and Placeholder write only the shared
						// control attributes, without ControlSizing, and no Labels section; the
						// reader handles them the same way.
						SerializeFormControlProperties(textBlock, writer, serializeDesignerProperties);

						//FormControlTextBlockViewData
						writer.WriteAttributeString("Caption", textBlock.Caption);
						writer.WriteAttributeString("IsMultiLine", textBlock.IsMultiLine.ToString());
						writer.WriteAttributeString("ShowBorder", textBlock.ShowBorder.ToString());
						SerializeAllBindingTypes(textBlock, writer, "TextBlock");
						writer.WriteEndElement();
					}
					else if ( gbox != null )
					{
						// Group boxes are matched before panels because a group box is itself a
						// FormControlPanelViewData, as its use with SerializeRecursive shows;
						// testing panel first would write group boxes as plain Panel elements and
						// lose their Header.
						writer.WriteStartElement("GroupBox");
						SerializeRecursive(gbox, writer, "GroupBox", serializeDesignerProperties);
						writer.WriteEndElement();
					}
					else if ( panel != null )
					{
						writer.WriteStartElement("Panel");
						// A nested panel gets its own element and the same recursion as the
						// layout, so any depth of nesting is written.
						SerializeRecursive(panel, writer, "Panel", serializeDesignerProperties);
						writer.WriteEndElement();
					}
					else if ( tabControl != null )
					{
						writer.WriteStartElement("TabControl");
						// A tab control is not a container here: it writes shared attributes,
						// TabOrderHash and an optional designer attribute, then its own binding
						// sections, and then one TabPage element per page, each filled by
						// SerializeRecursive.
						SerializeFormControlProperties(tabControl, writer, serializeDesignerProperties);

						//FormControlTabControlViewData
						writer.WriteAttributeString("TabOrderHash", tabControl.TabOrderHash.ToString(CultureInfo.InvariantCulture));

						// The shown-page identifier is written only when designer properties are
						// requested, the holder exists and the identifier is set.
						if (serializeDesignerProperties && tabControl.AttachedDesignerProperties != null) 
						{
							if (tabControl.AttachedDesignerProperties.ShownTabPageUuid != null) writer.WriteAttributeString("AttachedDesignerProperty.ShownTabPageUuid", tabControl.AttachedDesignerProperties.ShownTabPageUuid.ToString());
						}

						SerializeAllBindingTypes(tabControl, writer, "TabControl");
						foreach ( FormControlTabPageViewData tabPg in tabControl.TabPages.Items )
						{
							// Tab pages come after the tab control's binding sections, which is
							// where the reader looks for them.
							writer.WriteStartElement("TabPage");
							SerializeRecursive(tabPg, writer, "TabPage", serializeDesignerProperties);
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
					}
					else if ( textbox != null )
					{
						writer.WriteStartElement("TextBox");
						SerializeFormControlLabeledProperties(textbox, writer, serializeDesignerProperties);

						//FormControlTextBoxViewData
						writer.WriteAttributeString("Text", textbox.Text);
						writer.WriteAttributeString("IsReadOnly", textbox.IsReadOnly.ToString());
						writer.WriteAttributeString("IsMultiLine", textbox.IsMultiLine.ToString());
						writer.WriteAttributeString("IsMandatory", textbox.IsMandatory.ToString());
						// ValidationError is written even when null, as an empty attribute, so a
						// strict read of this output finds it present.
						writer.WriteAttributeString("ValidationError", textbox.ValidationError);

						SerializeLabels(textbox, writer, serializeDesignerProperties, "TextBox");
						SerializeAllBindingTypes(textbox, writer, "TextBox");
						writer.WriteEndElement();
					}
					else if ( memo != null )
					{
						writer.WriteStartElement("Memo");
						SerializeFormControlLabeledProperties(memo, writer, serializeDesignerProperties);

						//FormControlMemoViewData
						writer.WriteAttributeString("Text", memo.Text);
						writer.WriteAttributeString("IsReadOnly", memo.IsReadOnly.ToString());

						SerializeLabels(memo, writer, serializeDesignerProperties, "Memo");
						SerializeAllBindingTypes(memo, writer, "Memo");
						writer.WriteEndElement();
					}
					else if ( reference != null )
					{
						writer.WriteStartElement("Reference");
						SerializeFormControlLabeledProperties(reference, writer, serializeDesignerProperties);

						//FormControlReferenceViewData
						writer.WriteAttributeString("IsSelectButtonVisible", reference.IsSelectButtonVisible.ToString());
						writer.WriteAttributeString("IsNavigationButtonVisible", reference.IsNavigationButtonVisible.ToString());
						// NavigationKind is written by enum member name; the reader uses the same
						// attribute name.
						writer.WriteAttributeString("NavigationKind", reference.NavigationKind.ToString());

						SerializeLabels(reference, writer, serializeDesignerProperties, "Reference");
						SerializeAllBindingTypes(reference, writer, "Reference");
						writer.WriteEndElement();
					}
					else if ( refElems != null )
					{
						writer.WriteStartElement("ReferringElements");
						SerializeFormControlLabeledProperties(refElems, writer, serializeDesignerProperties);

						//FormControlReferringElementsViewData
						writer.WriteAttributeString("Sorting", refElems.Sorting.ToString());

						SerializeLabels(refElems, writer, serializeDesignerProperties, "ReferringElements");
						SerializeAllBindingTypes(refElems, writer, "ReferringElements");
						writer.WriteEndElement();
					}
					else if ( refs != null )
					{
						writer.WriteStartElement("References");
						SerializeFormControlLabeledProperties(refs, writer, serializeDesignerProperties);

						//FormControlReferencesViewData
						writer.WriteAttributeString("IsAddButtonVisible", refs.IsAddButtonVisible.ToString());
						writer.WriteAttributeString("IsRemoveButtonVisible", refs.IsRemoveButtonVisible.ToString());
						writer.WriteAttributeString("Sorting", refs.Sorting.ToString());

						SerializeLabels(refs, writer, serializeDesignerProperties, "References");
						SerializeAllBindingTypes(refs, writer, "References");
						writer.WriteEndElement();
					}
					else if ( separator != null )
					{
						writer.WriteStartElement("Separator");
						SerializeFormControlProperties(separator, writer, serializeDesignerProperties);

						SerializeAllBindingTypes(separator, writer, "Separator");
						writer.WriteEndElement();
					}
					else if ( state != null )
					{
						writer.WriteStartElement("State");
						SerializeFormControlProperties(state, writer, serializeDesignerProperties);

						SerializeAllBindingTypes(state, writer, "State");
						writer.WriteEndElement();
					}
					else if ( placeholder != null )
					{
						writer.WriteStartElement("Placeholder");
						SerializeFormControlProperties(placeholder, writer, serializeDesignerProperties);

						SerializeAllBindingTypes(placeholder, writer, "Placeholder");
						writer.WriteEndElement();
					}
					else if ( variations != null )
					{
						writer.WriteStartElement("Variations");
						SerializeFormControlLabeledProperties(variations, writer, serializeDesignerProperties);

						//FormControlVariationsViewData
						writer.WriteAttributeString("IsAddButtonVisible", variations.IsAddButtonVisible.ToString());
						writer.WriteAttributeString("IsRemoveButtonVisible", variations.IsRemoveButtonVisible.ToString());
						// SourceType is written by enum member name and parsed back with
						// Enum.Parse.
						writer.WriteAttributeString("SourceType", variations.SourceType.ToString());

						SerializeLabels(variations, writer, serializeDesignerProperties, "Variations");
						SerializeAllBindingTypes(variations, writer, "Variations");
						writer.WriteEndElement();
					}
				}
			}
		}

		#endregion Serialization

		#region Deserialization

		/// <summary>
		/// Deserializes a serialized <see cref="FormLayoutViewData"/>.
		/// </summary>
		/// <param name="serializedData">The serialized data.</param>
		/// <param name="deserializeDesignerProperties">Should designer properties be deserialized?</param>
		/// <param name="strict">Determines whether optional properties must be strictly defined in XML or get default values</param>
		/// <returns>The deserialized object</returns>
		public override FormLayoutViewData Deserialize(string serializedData, bool deserializeDesignerProperties, bool strict = false)
		{
			// Any failure, including the XmlExceptions thrown below with line and column, is
			// wrapped in a plain Exception with a fixed message key; the XmlException and its
			// position stay available as InnerException.
			try
			{
				// The root object is created up front with an empty Controls collection, because
				// DeserializeRecursive adds child controls into formPanel.Controls without
				// creating it.
				var layout = new FormLayoutViewData { Controls = new RiaFramework.RiaViewData.ViewDataCollection<FormControlViewData>() };
				// IgnoreWhitespace drops the indentation text that Serialize writes; without it
				// the single Read calls below would land on whitespace nodes and the name checks
				// would fail.
				var xmlReaderSettings = new XmlReaderSettings { IgnoreWhitespace = true };
				// The reader is disposed at the end of this block, after the whole tree has been
				// read into layout.
				using ( var reader = XmlReader.Create(new StringReader(serializedData), xmlReaderSettings) )
				{
					//Read Start
					reader.Read();

					// The first node must be an XML declaration, which Serialize always writes
					// through WriteStartDocument; a document without one is rejected even if it is
					// otherwise well-formed.
					if ( reader.NodeType != XmlNodeType.XmlDeclaration )
						throw new XmlException("Expected to read XmlDeclaration but found " + reader.NodeType + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

					// With whitespace ignored, the node after the declaration must be the root
					// element; a comment or processing instruction here fails the name check.
					reader.Read();

					if ( reader.Name != "Layout" )
						throw new XmlException("Expected to read element Layout but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

					// Version is required in every mode, while a missing Title only fails when
					// strict is set.
					layout.LayoutVersion = reader.GetAttribute("Version");
					layout.Title = reader.GetAttribute("Title");

					if (layout.LayoutVersion == null)
						throw new XmlException("Could not read attribute Version of element Layout.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					// The version must match this serializer's LayoutVersion exactly as a string;
					// a document of any other version is rejected together with its position.
					if (LayoutVersion.ToString() != layout.LayoutVersion)
						throw new XmlException("LayoutVersion " + layout.LayoutVersion + " is not supported.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					if (strict && layout.Title == null)
						throw new XmlException("Could not read attribute Title of element Layout.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					
					// Without strict, a missing AllowSaveAndNew is treated as true. A present
					// value that Boolean.Parse rejects is rethrown as an XmlException with the
					// reader's position.
					string strAllowSaveAndNew = reader.GetAttribute("AllowSaveAndNew");
					try
					{
						if (strAllowSaveAndNew == null)
						{
							if (strict)
								throw new XmlException("Could not read attribute AllowSaveAndNew of element Layout.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								strAllowSaveAndNew = true.ToString();
						}
						layout.AllowSaveAndNew = Boolean.Parse(strAllowSaveAndNew);
					}
					catch (Exception ex)
					{
						if (strAllowSaveAndNew != null)
							throw new XmlException("Could not parse attribute AllowSaveAndNew of element Layout.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					// The root element is then read as a container: its shared attributes,
					// sections, buttons and children go into layout, and the reader ends after the
					// closing Layout tag.
					DeserializeRecursive(layout, reader, deserializeDesignerProperties, strict);
				}
				return layout;
			}
			catch ( Exception ex)
			{
				throw new Exception("_MESSAGE_|Forms_XmlSerializer_DeserializeFailed", ex);
			}
		}

		/// <summary>
		/// Reads the shared control attributes from the element the reader is on without moving the
		/// reader. The caller can therefore read its own attributes afterwards and is responsible
		/// for advancing past the element.
		/// </summary>
		private static void DeserializeFormControlProperties(FormControlViewData formControl, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			formControl.Name = reader.GetAttribute("Name");
			// A missing or empty Name gets a generated unique name, mirroring what Serialize
			// writes for an unnamed control; only a missing Name with strict set throws.
			if ( strict && formControl.Name == null )
			{
				throw new XmlException("Could not read attribute Name.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			else if (String.IsNullOrEmpty(formControl.Name))
			{
				formControl.Name = formControl.CreateUniqueName();
			}

			//FormControlViewData
			string sHorizontalSizing = reader.GetAttribute("HorizontalSizing");
			// A present HorizontalSizing that Enum.Parse rejects is rethrown as an XmlException
			// with the reader's line and column.
			try
			{
				if ( strict && sHorizontalSizing == null )
					throw new XmlException("Could not read attribute HorizontalSizing.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
				formControl.HorizontalSizing = (CellSizingKind)System.Enum.Parse(typeof(CellSizingKind),
				                                                                 sHorizontalSizing);
			}
			catch ( Exception ex)
			{
				if ( sHorizontalSizing != null )
					throw new XmlException("Could not parse attribute HorizontalSizing.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			string sVerticalSizing = reader.GetAttribute("VerticalSizing");
			try
			{
				if ( strict && sVerticalSizing == null ) 
					throw new XmlException("Could not read attribute VerticalSizing.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
				formControl.VerticalSizing = (CellSizingKind)System.Enum.Parse(typeof(CellSizingKind),
				                                                               sVerticalSizing);
			}
			catch ( Exception ex )
			{
				if ( sVerticalSizing != null )
					throw new XmlException("Could not parse attribute VerticalSizing.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			// Without strict, a missing HorizontalAlignment becomes Left and, below, a missing
			// VerticalAlignment becomes Top before parsing.
			string sHorizontalAlignment = reader.GetAttribute("HorizontalAlignment");
			try
			{
				if ( sHorizontalAlignment == null )
				{
					if ( strict )
						throw new XmlException("Could not read attribute HorizontalAlignment.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					else
						sHorizontalAlignment = HorizontalAlignmentKind.Left.ToString();
				}
				formControl.HorizontalAlignment = (HorizontalAlignmentKind)System.Enum.Parse(typeof(HorizontalAlignmentKind), sHorizontalAlignment);
			}
			catch ( Exception ex )
			{
				if ( sHorizontalAlignment != null )
					throw new XmlException("Could not parse attribute HorizontalAlignment.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			string sVerticalAlignment = reader.GetAttribute("VerticalAlignment");
			try
			{
				if ( sVerticalAlignment == null)
				{
					if ( strict )
						throw new XmlException("Could not read attribute VerticalAlignment.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					else
						sVerticalAlignment = VerticalAlignmentKind.Top.ToString();
				}
				formControl.VerticalAlignment = (VerticalAlignmentKind)System.Enum.Parse(typeof(VerticalAlignmentKind),
				                                                                         sVerticalAlignment);
			}
			catch ( Exception ex )
			{
				if ( sVerticalAlignment != null )
					throw new XmlException("Could not parse attribute VerticalAlignment.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}

			// Without strict, missing IsEnabled and IsVisible attributes both become true.
			string sIsEnabled = reader.GetAttribute("IsEnabled");
			try
			{
				if ( sIsEnabled == null)
				{
					if ( strict )
						throw new XmlException("Could not read attribute IsEnabled.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					else
						sIsEnabled = true.ToString();
				}
				formControl.IsEnabled = Boolean.Parse(sIsEnabled);
			}
			catch ( Exception ex )
			{
				if ( sIsEnabled != null )
					throw new XmlException("Could not parse attribute IsEnabled.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			string sIsVisible = reader.GetAttribute("IsVisible");
			try
			{
				if ( sIsVisible == null)
				{
					if ( strict )
						throw new XmlException("Could not read attribute IsVisible.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					else
						sIsVisible = true.ToString();
				}
				formControl.IsVisible = Boolean.Parse(sIsVisible);
			}
			catch ( Exception ex)
			{
				if ( sIsVisible != null )
					throw new XmlException("Could not parse attribute IsVisible.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			// Sizes are parsed with Int64.TryParse in invariant culture after the property is
			// reset to null, so missing, empty or non-numeric text leaves null rather than an
			// older value. Example: "250" gives 250, while "" or "abc" gives null. Width,
			// MinWidth, Height and MinHeight must be present when strict is set, even if empty.
			string sWidth = reader.GetAttribute("Width");
			if (strict && sWidth == null)
			{
				throw new XmlException("Could not read attribute Width.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			else
			{
				formControl.Width = null;
				Int64 tryParseResultWidth;
				if (Int64.TryParse(sWidth, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResultWidth))
				{
					formControl.Width = tryParseResultWidth;
				}
			}
			string sMinWidth = reader.GetAttribute("MinWidth");
			if (strict && sMinWidth == null)
			{
				throw new XmlException("Could not read attribute MinWidth.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			else
			{
				formControl.MinWidth = null;
				Int64 tryParseResultMinWidth;
				if (Int64.TryParse(sMinWidth, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResultMinWidth))
				{
					formControl.MinWidth = tryParseResultMinWidth;
				}
			}
			string sHeight = reader.GetAttribute("Height");
			if (strict && sHeight == null)
			{
				throw new XmlException("Could not read attribute Height.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			else
			{
				formControl.Height = null;
				Int64 tryParseResultHeight;
				if (Int64.TryParse(sHeight, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResultHeight))
				{
					formControl.Height = tryParseResultHeight;
				}
			}
			string sMinHeight = reader.GetAttribute("MinHeight");
			if (strict && sMinHeight == null)
			{
				throw new XmlException("Could not read attribute MinHeight.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			else
			{
				formControl.MinHeight = null;
				Int64 tryParseResultMinHeight;
				if (Int64.TryParse(sMinHeight, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResultMinHeight))
				{
					formControl.MinHeight = tryParseResultMinHeight;
				}
			}
			// MaxWidth and MaxHeight have no strict check: they may be absent in any mode and are
			// then read as null.
			string sMaxWidth = reader.GetAttribute("MaxWidth");
			formControl.MaxWidth = null;
			Int64 tryParseResultMaxWidth;
			if (Int64.TryParse(sMaxWidth, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResultMaxWidth))
			{
				formControl.MaxWidth = tryParseResultMaxWidth;
			}
			string sMaxHeight = reader.GetAttribute("MaxHeight");
			formControl.MaxHeight = null;
			Int64 tryParseResultMaxHeight;
			if (Int64.TryParse(sMaxHeight, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResultMaxHeight))
			{
				formControl.MaxHeight = tryParseResultMaxHeight;
			}
			// ToolTip is required only in strict mode; Serialize always writes it, as an empty
			// value when it is null.
			formControl.ToolTip = reader.GetAttribute("ToolTip");
			if ( strict && formControl.ToolTip == null ) throw new XmlException("Could not read attribute ToolTip.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
		}

		/// <summary>
		/// Reads the shared attributes, then ControlSizing, which becomes ControlAndLabels when
		/// absent without strict. Like the shared reader, it leaves the reader on the start tag.
		/// </summary>
		private static void DeserializeFormControlLabeledProperties(FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			DeserializeFormControlProperties(formControlLabeled, reader, deserializeDesignerProperties, strict);
			//FormControlLabeledViewData
			var sControlSizing = reader.GetAttribute("ControlSizing");
			try
			{
				if ( sControlSizing == null )
				{
					if ( strict )
						throw new XmlException("Could not read attribute ControlSizing.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					else
						sControlSizing = ControlSizingKind.ControlAndLabels.ToString();
				}
				formControlLabeled.ControlSizing = (ControlSizingKind)System.Enum.Parse(typeof(ControlSizingKind), sControlSizing);
			}
			catch ( Exception ex)
			{
				if ( sControlSizing != null )
					throw new XmlException("Could not parse attribute ControlSizing.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
		}

		/// <summary>
		/// Reads a section whose name ends with Buttons if the reader is on one and does nothing
		/// otherwise, so a layout without that section keeps its Buttons value. It runs after the
		/// layout's binding sections and before its child controls. The collection is replaced by a
		/// new one, and each LayoutButton becomes the class its Type selects.
		/// </summary>
		private void DeserializeLayoutButtons(FormLayoutViewData formLayout, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			//Buttons
			if ( reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Buttons") )
			{
				formLayout.Buttons = new RiaFramework.RiaViewData.ViewDataCollection<FormLayoutButtonViewData>();
				reader.Read();
				// The loop runs while the reader is on a LayoutButton start element. A nested
				// element whose name ends with Buttons reaches the else branch and throws; any
				// other node ends the loop so the closing tag can be consumed below.
				while ( ( reader.Name == "LayoutButton" || reader.Name.EndsWith("Buttons") ) && reader.NodeType != XmlNodeType.EndElement)
				{
					if ( reader.Name == "LayoutButton" )
					{
						FormLayoutButtonViewData formButton;
						FormLayoutButtonType type;
						// Type is mandatory in every mode: a missing or unparsable value is always
						// rethrown as an XmlException, since the class to create depends on it.
						var sType = reader.GetAttribute("Type");
						try
						{
							if ( sType == null )
								throw new XmlException("Could not read attribute Type of element LayoutButton.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							type = (FormLayoutButtonType)System.Enum.Parse(typeof(FormLayoutButtonType), sType);
						}
						catch ( Exception ex )
						{
							throw new XmlException("Could not parse attribute Type of element LayoutButton.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						// Close and Help get their own subclasses so their extra attributes can be
						// read below; every other type uses the base button class.
						switch ( type )
						{
							case FormLayoutButtonType.Close:
								formButton = new FormLayoutCloseButtonViewData();
								break;
							case FormLayoutButtonType.Help:
								formButton = new FormLayoutHelpButtonViewData();
								break;
							default:
								formButton = new FormLayoutButtonViewData();
								break;
						}
						DeserializeFormControlProperties(formButton, reader, deserializeDesignerProperties, strict);
						// Type is set from the parsed attribute after the shared attributes are
						// read.
						formButton.Type = type;
						formButton.Caption = reader.GetAttribute("Caption");
						if ( strict && formButton.Caption == null )
							throw new XmlException("Could not read attribute Caption of element LayoutButton.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						// Without strict, a missing IsDefault becomes false.
						var sIsDefault = reader.GetAttribute("IsDefault");
						try
						{
							if ( sIsDefault == null)
							{
								if ( strict )
									throw new XmlException("Could not read attribute IsDefault of element LayoutButton.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								else
									sIsDefault = false.ToString();
							}
							formButton.IsDefault = Boolean.Parse(sIsDefault);
						}
						catch ( Exception ex)
						{
							if ( sType != null )
								throw new XmlException("Could not parse attribute IsDefault of element LayoutButton.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}

						// Url is read for help buttons and both captions for close buttons; strict
						// mode requires them for those classes only.
						var helpButton = formButton as FormLayoutHelpButtonViewData;
						if ( helpButton != null )
						{
							helpButton.Url = reader.GetAttribute("Url");
							if ( strict && helpButton.Url == null )
								throw new XmlException("Could not read attribute Url of element LayoutButton (of type HelpButton).", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						var closeButton = formButton as FormLayoutCloseButtonViewData;
						if ( closeButton != null )
						{
							closeButton.CancelCaption = reader.GetAttribute("CancelCaption");
							if ( strict && closeButton.CancelCaption == null )
								throw new XmlException("Could not read attribute CancelCaption of element LayoutButton (of type CloseButton).", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							closeButton.CloseCaption = reader.GetAttribute("CloseCaption");
							if ( strict && closeButton.CloseCaption == null )
								throw new XmlException("Could not read attribute CloseCaption of element LayoutButton (of type CloseButton).", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}

						// All attributes are read before ReadStartElement, which moves the reader
						// past the start tag to the button's first child, or past the whole
						// element when it is empty.
						reader.ReadStartElement();
						DeserializeAllBindingTypes(formButton, reader, strict);
						// A button whose Type is already in the collection is read and then
						// discarded, so the first one of each type wins. Example: Close, Help,
						// Close in the XML gives two buttons.
						if ( formLayout.Buttons.Items.All(btn => btn.Type != formButton.Type) )
							formLayout.Buttons.Add(formButton);

						// The end tag is consumed only when the reader stands on a LayoutButton
						// end tag. After an empty element the reader is already on the next
						// sibling, and an unconditional read would swallow the parent's end tag.
						if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("LayoutButton") ) reader.ReadEndElement();
					}
					else
					{
						throw new XmlException("Expected child LayoutButton but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
				}
				// Consumes the closing tag of the Buttons section if the loop stopped on it.
				if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Buttons") ) reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads a section whose name ends with Labels, such as CheckBox.Labels, into a new label
		/// collection, and does nothing when the reader is not on one. Callers call it right after
		/// ReadStartElement of the owning control and before DeserializeAllBindingTypes, mirroring
		/// SerializeLabels.
		/// </summary>
		private void DeserializeLabels(FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			//Labels
			if ( reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Labels") )
			{
				formControlLabeled.Labels = new RiaFramework.RiaViewData.ViewDataCollection<FormControlLabelViewData>();
				reader.Read();
				// Only Label start elements are read as labels; a nested element whose name ends
				// with Labels throws in the else branch, and any other node ends the loop.
				while ( ( reader.Name == "Label" || reader.Name.EndsWith("Labels") ) && reader.NodeType != XmlNodeType.EndElement )
				{
					if ( reader.Name == "Label" )
					{
						// Labels are full controls: the shared attributes are read first, then the
						// label's own attributes.
						var label = new FormControlLabelViewData();
						//Labels are FormControls too
						DeserializeFormControlProperties(label, reader, deserializeDesignerProperties, strict);
						//FormControlLabel
						label.Caption = reader.GetAttribute("Caption");
						if ( strict && label.Caption == null )
							throw new XmlException("Could not read attribute Caption of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

						string sLocation = reader.GetAttribute("Location");
						try
						{
							if ( sLocation == null )
								throw new XmlException("Could not read attribute Location of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							label.Location = (LabelLocationKind)System.Enum.Parse(typeof(LabelLocationKind), sLocation);
						}
						catch ( Exception ex )
						{
							if ( sLocation != null )
								throw new XmlException("Could not parse attribute Location of element Label.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						// Without strict, a missing Visibility becomes Visible, and below
						// TextAlignment becomes Left, TextVerticalAlignment Center, Bold true and
						// Italic false.
						string sVisibility = reader.GetAttribute("Visibility");
						try
						{
							if ( sVisibility == null )
							{
								if ( strict )
									throw new XmlException("Could not read attribute Visibility of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								else
									sVisibility = VisibilityKind.Visible.ToString();
							}
							label.Visibility = (VisibilityKind)System.Enum.Parse(typeof(VisibilityKind), sVisibility);
						}
						catch ( Exception ex)
						{
							if ( sVisibility != null )
								throw new XmlException("Could not parse attribute Visibility of element Label.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						string sTextAlignment = reader.GetAttribute("TextAlignment");
						try
						{
							if ( sTextAlignment == null )
							{
								if ( strict )
									throw new XmlException("Could not read attribute TextAlignment of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								else
									sTextAlignment = LabelTextAlignmentKind.Left.ToString();
							}
							label.TextAlignment = (LabelTextAlignmentKind)System.Enum.Parse(typeof(LabelTextAlignmentKind), sTextAlignment);
						}
						catch ( Exception ex)
						{
							if ( sTextAlignment != null )
								throw new XmlException("Could not parse attribute TextAlignment of element Label.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						string sTextVerticalAlignment = reader.GetAttribute("TextVerticalAlignment");
						try
						{
							if ( sTextVerticalAlignment == null )
							{
								if ( strict )
									throw new XmlException("Could not read attribute TextVerticalAlignment of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								else
									sTextVerticalAlignment = LabelTextVerticalAlignmentKind.Center.ToString();
							}
							label.TextVerticalAlignment = (LabelTextVerticalAlignmentKind)System.Enum.Parse(typeof(LabelTextVerticalAlignmentKind), sTextVerticalAlignment);
						}
						catch ( Exception ex)
						{
							if ( sTextVerticalAlignment != null )
								throw new XmlException("Could not parse attribute TextVerticalAlignment of element Label.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						string sBold = reader.GetAttribute("Bold");
						try
						{
							if ( sBold == null )
							{
								if ( strict )
									throw new XmlException("Could not read attribute Bold of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								else
									sBold = true.ToString();
							}
							label.Bold = Boolean.Parse(sBold);
						}
						catch ( Exception ex )
						{
							if ( sBold != null )
								throw new XmlException("Could not parse attribute Bold of element Label.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						string sItalic = reader.GetAttribute("Italic");
						try
						{
							if ( sItalic == null )
							{
								if ( strict )
									throw new XmlException("Could not read attribute Italic of element Label.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								else
									sItalic = false.ToString();
							}
							label.Italic = Boolean.Parse(sItalic);
						}
						catch ( Exception ex)
						{
							if ( sItalic != null )
								throw new XmlException("Could not parse attribute Italic of element Label.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						// Moves past the label's start tag so its own binding sections can be read
						// before the label is added to the collection.
						reader.ReadStartElement();
						DeserializeAllBindingTypes(label, reader, strict);
						formControlLabeled.Labels.Add(label);
						// As with buttons, the end tag is consumed only when the reader is on it,
						// which covers both empty and non-empty Label elements.
						if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Label") ) reader.ReadEndElement();
					}
					else
					{
						throw new XmlException("Expected child Label but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
				}
				// Consumes the end tag of the Labels section after the last label.
				if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Labels") ) reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads the optional bindings, localizations and conditions sections in that order. Each
		/// step does nothing when the reader is not on its own section, so any of them may be
		/// absent, but those present must appear in this order.
		/// </summary>
		private void DeserializeAllBindingTypes(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			DeserializeBindings(formControl, reader, strict);
			DeserializeLocalizations(formControl, reader, strict);
			DeserializeConditions(formControl, reader, strict);
		}

		/// <summary>
		/// Replaces the control's bindings with the Binding children of a section whose name ends
		/// with Bindings. Target becomes Key and Source becomes Name, the reverse of the mapping in
		/// SerializeBindings.
		/// </summary>
		private static void DeserializeBindings(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			//Bindings
			if ( reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Bindings") )
			{
				formControl.Bindings = new RiaFramework.RiaViewData.ViewDataCollection<BindingViewData>();
				reader.Read();
				while ( ( reader.Name == "Binding" || reader.Name.EndsWith("Bindings") ) && reader.NodeType != XmlNodeType.EndElement )
				{
					if ( reader.Name == "Binding" )
					{
						string target = reader.GetAttribute("Target");
						if ( strict && target == null )
							throw new XmlException("Could not read attribute Target of element Binding.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						string source = reader.GetAttribute("Source");
						if ( strict && source == null )
							throw new XmlException("Could not read attribute Source of element Binding.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						// ContextIsSource stays null when the attribute is absent; a present value
						// that Boolean.Parse rejects is rethrown with the reader's position.
						bool? conIsSource = null;
						var sConIsSource = reader.GetAttribute("ContextIsSource");
						try
						{
							if ( sConIsSource == null )
							{
								if ( strict )
									throw new XmlException("Could not read attribute ContextIsSource of element Binding.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							}
							if ( sConIsSource != null )
								conIsSource = Boolean.Parse(sConIsSource);
						}
						catch ( Exception ex)
						{
							if ( sConIsSource != null )
								throw new XmlException("Could not parse attribute ContextIsSource of element Binding.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}


						// A binding missing Target or Source is consumed but not added, matching
						// the filter the serializer applies.
						if (target != null && source != null)
						{
							if (target.StartsWith("AlwaysRequestedProperty_") && (formControl.Bindings.Items.FirstOrDefault(bind => bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == target) != null))
							{
								reader.ReadStartElement();
								if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
									reader.ReadEndElement();
								continue;
							}
							// The new binding stores the target as Key and the source as Name, as
							// SerializeBindings expects them.
							var tempViewData = new BindingViewData {Key = target, Name = source, ContextIsSource = conIsSource};
							if (conIsSource != null) tempViewData.ContextIsSource = conIsSource;
							formControl.Bindings.Add(tempViewData);
						}
						// Moves past the Binding element; the end tag is consumed only if the
						// element was written with one.
						reader.ReadStartElement();
						if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Binding") )
							reader.ReadEndElement();
					}
					else
					{
						// Any element inside the section whose name ends with Bindings but is not
						// Binding stops the read with its position.
						throw new XmlException("Expected child Binding but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
				}
				// Consumes the end tag of the Bindings section.
				if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Bindings") )
					reader.ReadEndElement();
			}
		}
		/// <summary>
		/// Reads LocalizationTarget elements and their Localization children into the control's
		/// localizations, replacing any existing collection. Each value's text is converted to the
		/// type of the control property named by the target, looked up by reflection, so the target
		/// name must match a public property of the control's class to get a typed value.
		/// </summary>
		private void DeserializeLocalizations(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			//Localizations
			if ( reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Localizations") )
			{
				formControl.Localizations = new RiaFramework.RiaViewData.ViewDataCollection<LocalizationTargetViewData>();
				reader.Read();
				while ( ( reader.Name == "LocalizationTarget" || reader.Name.EndsWith("Localizations") ) && reader.NodeType != XmlNodeType.EndElement )
				{
					if ( reader.Name == "LocalizationTarget" )
					{
						var target = reader.GetAttribute("Name");
						if ( strict && target == null )
							throw new XmlException("Could not read attribute Name of element LocalizationTarget.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

						// Moves to the first Localization child. The inner loop stops at the first
						// node that is not a Localization start element, normally the target's end
						// tag.
						reader.Read();
						while ( reader.Name == "Localization" && reader.NodeType != XmlNodeType.EndElement )
						{
							if ( reader.Name == "Localization" )
							{
								// Without strict, a missing Culture becomes the neutral English
								// culture. A present name that GetCultureInfo does not know is
								// rethrown with the reader's position.
								CultureInfo culture = null;
								var sCulture = reader.GetAttribute("Culture");
								try
								{
									if (sCulture == null)
									{
										if (strict)
											throw new XmlException("Could not read attribute Culture of element Localization.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
										else
											sCulture = CultureInfo.GetCultureInfo("en").ToString();
									}
									culture = CultureInfo.GetCultureInfo(sCulture);
								}
								catch (Exception ex)
								{
									if (sCulture != null)
										throw new XmlException("Could not parse attribute Culture of element Localization.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								}
								
								string value = null;
								object objectValue = null;
								try
								{
									// In strict mode a missing Value becomes an XmlException about
									// reading the element text, with the original exception as
									// inner exception.
									value = reader.GetAttribute("Value");
									if (strict && value == null)
										throw new XmlException("Could not read attribute Value of element Localization.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								}
								catch (Exception ex)
								{
									if (value == null)
										throw new XmlException("Could not read text of element Localization.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								}
								// Values under a target with no name are read past but not stored.
								if (!String.IsNullOrEmpty(target))
								{
									// Without strict, an unknown property name does not stop the
									// read; the text is converted with a null target type.
									var property = formControl.GetType().GetProperty(target);
									if (property == null & strict)
										throw new XmlException("There is no property called " + target + " for the control " + formControl.GetType().Name + ".", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

									objectValue = FormToXmlSerializer.ConvertStringToTargetType(value, property != null ? property.PropertyType : null, strict, false, false, null);
								
									// A value is stored only when a culture was resolved. Targets
									// with the same name are merged into one entry, created the
									// first time the name appears.
									if (target != null && culture != null)
									{
										var existingTarget = formControl.Localizations.Items.FirstOrDefault(locTarget => locTarget.Name == target);

										if (existingTarget == null)
										{
											existingTarget = new LocalizationTargetViewData
											{
												Name = target,
												Values = new RiaFramework.RiaViewData.ViewDataCollection<LocalizationViewData>()
											};
											formControl.Localizations.Add(existingTarget);
										}

										// Only the first value per culture is kept. Example: two
										// Localization children with culture de under the same
										// target keep the first value and skip the second.
										if (existingTarget.Values.Items.All(localization => localization.Culture != culture.ToString()))
										{
											// An enum result is stored with IsEnumValue set; any
											// other result, including null, is stored as it came
											// from the conversion.
											var objectEnumValue = objectValue as Enum;
											if (objectEnumValue != null)
											{
												existingTarget.Values.Add(new LocalizationViewData
												{
													Culture = culture.ToString(),
													Value = objectEnumValue,
													IsEnumValue = true
												});
											}
											else
											{
												existingTarget.Values.Add(new LocalizationViewData
												{
													Culture = culture.ToString(),
													Value = objectValue
												});
											}
										}
									}
								}
								// Steps past the Localization element; its end tag is consumed
								// only if the element was written with one.
								reader.Read();
								if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Localization") ) reader.ReadEndElement();
							}
							else
							{
								throw new XmlException("Expected child Localization but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							}
						}
					}
					else
					{
						// Any element in the section other than a LocalizationTarget stops the
						// read with its position.
						throw new XmlException("Expected child LocalizationTarget but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					// Consumes the target's end tag before moving on to the next target.
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("LocalizationTarget") ) reader.ReadEndElement();
				}
				// Consumes the end tag of the Localizations section.
				if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Localizations") ) reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads ConditionTarget elements and their Condition children into the control's
		/// conditions, replacing any existing collection. ValueToSet and DefaultValue are converted
		/// to the type of the control property named by the target, as for localizations;
		/// BoundPropertyName and ValueToCompare stay strings.
		/// </summary>
		private  void DeserializeConditions(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			//Conditions
			if ( reader.NodeType == XmlNodeType.Element && reader.Name.EndsWith("Conditions") )
			{
				formControl.Conditions = new RiaFramework.RiaViewData.ViewDataCollection<ConditionTargetViewData>();
				reader.Read();
				while ( ( reader.Name == "ConditionTarget" || reader.Name.EndsWith("Conditions") ) && reader.NodeType != XmlNodeType.EndElement )
				{
					if ( reader.Name == "ConditionTarget" )
					{
						var target = reader.GetAttribute("Name");
						if ( strict && target == null )
							throw new XmlException("Could not read attribute Name of element ConditionTarget.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						
						string defValue = null;
						object objectDefValue = null;
						try
						{
							// In strict mode a missing DefaultValue becomes an XmlException about
							// reading the element text; Serialize always writes this attribute.
							defValue = reader.GetAttribute("DefaultValue");
							if (strict && defValue == null)
								throw new XmlException("Could not read attribute DefaultValue of element ConditionTarget.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						catch (Exception ex)
						{
							if (defValue == null)
								throw new XmlException("Could not read text of element ConditionTarget.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
						
						// Moves to the first Condition child; the inner loop stops at the first
						// node that is not a Condition start element.
						reader.Read();
						while ( reader.Name == "Condition" && reader.NodeType != XmlNodeType.EndElement )
						{
							if ( reader.Name == "Condition" )
							{
								var boundPropertyName = reader.GetAttribute("BoundPropertyName");
								if ( strict && boundPropertyName == null )
									throw new XmlException("Could not read attribute BoundPropertyName of element Condition.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								
								// Operator starts as Equality and a missing attribute is also
								// treated as Equality without strict; a present value that
								// Enum.Parse rejects is rethrown.
								ConditionOperatorKind targetOperator = ConditionOperatorKind.Equality;
								var sTargetOperator = reader.GetAttribute("Operator");
								try
								{
									if (sTargetOperator == null)
									{
										if (strict)
											throw new XmlException("Could not read attribute Operator of element ConditionTarget.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
										else
											sTargetOperator = ConditionOperatorKind.Equality.ToString();
									}
									targetOperator = (ConditionOperatorKind)Enum.Parse(typeof(ConditionOperatorKind), sTargetOperator);
								}
								catch ( Exception ex)
								{
									if ( sTargetOperator != null)
										throw new XmlException("Could not parse attribute Operator of element ConditionTarget.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								}
								
								var cmpValue = reader.GetAttribute("ValueToCompare");
								if ( strict && cmpValue == null )
									throw new XmlException("Could not read attribute ValueToCompare of element Condition.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								
								string sValue = null;
								object objectValue = null;
								try
								{
									sValue = reader.GetAttribute("ValueToSet");
									if ( strict && sValue == null )
										throw new XmlException("Could not read attribute ValueToSet of element Condition.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								}
								catch ( Exception ex)
								{
									if ( sValue == null )
										throw new XmlException("Could not read text of element Condition.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								}
								// Conditions under a target with no name are read past but not
								// stored.
								if (!String.IsNullOrEmpty(target))
								{
									var property = formControl.GetType().GetProperty(target);
									if (property == null & strict)
										throw new XmlException("There is no property called " + target + " for the control " + formControl.GetType().Name + ".", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
								
									objectValue = FormToXmlSerializer.ConvertStringToTargetType(sValue, property != null ? property.PropertyType : null, strict, true, false, null);
									// DefaultValue is converted again for every Condition of the
									// target, but only the result computed when the target entry
									// is first created is stored.
									objectDefValue = FormToXmlSerializer.ConvertStringToTargetType(defValue, property != null ? property.PropertyType : null, strict, true, false, null);
									// A condition without BoundPropertyName is read past but not
									// stored.
									if (target != null && boundPropertyName != null)
									{
										var existingTarget = formControl.Conditions.Items.FirstOrDefault(
											conTarget => conTarget.Name == target);

										// Targets sharing a name are merged; the DefaultValue of
										// the first one read is kept and those of later ones are
										// ignored.
										if (existingTarget == null)
										{
											existingTarget = new ConditionTargetViewData
											{
												Name = target, 
												DefaultValue = objectDefValue,
												Conditions = new RiaFramework.RiaViewData.ViewDataCollection<ConditionViewData>()
											};
											formControl.Conditions.Add(existingTarget);
										}
										// Conditions are appended without any duplicate check,
										// unlike localization values, so repeated Condition
										// elements all end up in the list.
										existingTarget.Conditions.Add(new ConditionViewData
										{
											ValueToSet = objectValue,
											BoundPropertyName = boundPropertyName,
											Operator = targetOperator,
											ValueToCompare = cmpValue
										});
									}
								}

								
								// Steps past the Condition element; its end tag is consumed only
								// if the element was written with one.
								reader.Read();
								if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Condition") ) reader.ReadEndElement();
							}
							else
							{
								throw new XmlException("Expected child Condition but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							}
						}
					}
					else
					{
						throw new XmlException("Expected child ConditionTarget but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					// Consumes the target's end tag before the next target is read.
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("ConditionTarget") ) reader.ReadEndElement();
				}
				// Consumes the end tag of the Conditions section.
				if ( reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Conditions") ) reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Creates the container named by the current element, Panel, TabPage or GroupBox, reading
		/// Header first where that type has one, then fills it through the other overload, which
		/// also moves the reader past the element. Any other element name throws with the reader's
		/// position.
		/// </summary>
		private FormControlPanelViewData DeserializeRecursive(XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			FormControlPanelViewData formPanel;
			if ( reader.Name == "Panel" )
			{
				formPanel = new FormControlPanelViewData { Controls = new RiaFramework.RiaViewData.ViewDataCollection<FormControlViewData>() };
			}
			else if ( reader.Name == "TabPage" )
			{
				var header = reader.GetAttribute("Header");
				if ( strict && header == null )
					throw new XmlException("Could not read attribute Header of element TabPage.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
				formPanel = new FormControlTabPageViewData { Header = header, Controls = new RiaFramework.RiaViewData.ViewDataCollection<FormControlViewData>() };
				// The designer holder is created whenever designer properties are requested, even
				// when the Uuid attribute is absent.
				if (deserializeDesignerProperties)
				{
					formPanel.AttachedDesignerProperties = new AttachedDesignerPropertiesViewData();
					var sUuid = reader.GetAttribute("AttachedDesignerProperty.Uuid");
					try
					{
						// An absent Uuid attribute leaves the identifier unset, while a present
						// value that Guid.Parse rejects is rethrown with the reader's position.
						if (sUuid != null) ((FormControlTabPageViewData)formPanel).AttachedDesignerProperties.Uuid = Guid.Parse(sUuid);
					}
					catch (Exception ex)
					{
						if (sUuid != null)
							throw new XmlException("Could not parse attribute AttachedDesignerProperty.Uuid of element TabPage.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
				}
			}
			else if ( reader.Name == "GroupBox" )
			{
				var header = reader.GetAttribute("Header");
				if ( strict && header == null )
					throw new XmlException("Could not read attribute Header of element GroupBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
				formPanel = new FormControlGroupBoxViewData { Header = header, Controls = new RiaFramework.RiaViewData.ViewDataCollection<FormControlViewData>() };
			}
			else
			{
				throw new XmlException("Expected element Panel or TabPage but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
			return DeserializeRecursive(formPanel, reader, deserializeDesignerProperties, strict);
		}

		/// <summary>
		/// Fills an already created container from the element the reader is on and leaves the
		/// reader after that element. Inside the element the order must be: attributes, the
		/// container's bindings, localizations and conditions sections, the Buttons section when
		/// the container is the layout, then child control elements until the end tag.
		/// formPanel.Controls must already exist, since children are added to it.
		/// </summary>
		private FormControlPanelViewData DeserializeRecursive(FormControlPanelViewData formPanel, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			// The shared control attributes are read while the reader is still on the container's
			// start tag, before any Read call moves it.
			DeserializeFormControlProperties(formPanel, reader, deserializeDesignerProperties, strict);
			//FormControlPanel
			string sOrientation = reader.GetAttribute("Orientation");
			try
			{
				if ( sOrientation == null)
				{
					if ( strict )
						throw new XmlException("Could not read attribute Orientation.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					else
						sOrientation = OrientationKind.Vertical.ToString();
				}
				// Without strict, a missing Orientation is treated as Vertical; a present value
				// that Enum.Parse rejects is rethrown.
				formPanel.Orientation = (OrientationKind)System.Enum.Parse(typeof(OrientationKind), sOrientation);
			}
			catch ( Exception ex)
			{
				if ( sOrientation != null )
					throw new XmlException("Could not parse attribute Orientation.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
			}
						
		  // An empty container element has no content and no end tag, so one Read moves past it
		  // and the object is returned with only its attributes.
		  if ( reader.IsEmptyElement )
			{
				reader.Read();
				return formPanel;
			}
			// Moves into the element's content so the section readers see its first child.
			reader.Read();
			DeserializeAllBindingTypes(formPanel, reader, strict);

			var formLayout = formPanel as FormLayoutViewData;
			// The buttons section is read only for the layout, right after the layout's own
			// sections and before its controls.
			if ( formLayout != null) DeserializeLayoutButtons(formLayout, reader, deserializeDesignerProperties, strict);

			//FormControls
			while ( reader.NodeType != XmlNodeType.EndElement)
			{

				// Each child is dispatched on its element name. Every branch reads attributes
				// while still on the start tag, adds the control, calls ReadStartElement, reads
				// Labels for labeled types and then the binding sections, and consumes the end tag
				// only when the reader stands on it, so both empty and non-empty elements leave
				// the reader on the next sibling.
				if ( reader.Name == "Button" )
				{
					var button = new FormControlButtonViewData();
					DeserializeFormControlProperties(button, reader, deserializeDesignerProperties, strict);
					//FormControlButtonViewData
					button.Caption = reader.GetAttribute("Caption");
					if ( strict && button.Caption == null )
						throw new XmlException("Could not read attribute Caption of element Button.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

					// The button is added before its sections are read; the section readers fill
					// the same object afterwards.
					formPanel.Controls.Add(button);
					reader.ReadStartElement();
					DeserializeAllBindingTypes(button, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Button") ) reader.ReadEndElement();
				}
				//FormControlLabeledViewDatas
				else if ( reader.Name == "CheckBox" )
				{
					var checkbox = new FormControlCheckBoxViewData();
					DeserializeFormControlLabeledProperties(checkbox, reader, deserializeDesignerProperties, strict);

					//FormControlCheckBoxViewData
					checkbox.Caption = reader.GetAttribute("Caption");
					if ( strict && checkbox.Caption == null )
						throw new XmlException("Could not read attribute Caption of element CheckBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

					// Without strict, a missing IsChecked is treated as false.
					string sIsChecked = reader.GetAttribute("IsChecked");
					try
					{
						if ( sIsChecked == null )
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsChecked of element CheckBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsChecked = false.ToString();
						}
						checkbox.IsChecked = Boolean.Parse(sIsChecked);
					}
					catch ( Exception ex)
					{
						if ( sIsChecked != null )
							throw new XmlException("Could not parse attribute IsChecked of element CheckBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(checkbox);
					reader.ReadStartElement();
					DeserializeLabels(checkbox, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(checkbox, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("CheckBox") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "ComboBox" )
				{
					var combobox = new FormControlComboBoxViewData();
					DeserializeFormControlLabeledProperties(combobox, reader, deserializeDesignerProperties, strict);

					formPanel.Controls.Add(combobox);
					reader.ReadStartElement();
					DeserializeLabels(combobox, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(combobox, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("ComboBox") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "TextBlock" )
				{
					var textBlock = new FormControlTextBlockViewData();
					DeserializeFormControlProperties(textBlock, reader, deserializeDesignerProperties, strict);

					//FormControlTextBlockViewData
					textBlock.Caption = reader.GetAttribute("Caption");
					if ( strict && textBlock.Caption == null )
						throw new XmlException("Could not read attribute Caption of element TextBlock.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					
					// Without strict, missing IsMultiLine and ShowBorder attributes on a TextBlock
					// are treated as false.
					string sIsMultiLine = reader.GetAttribute("IsMultiLine");
					try
					{
						if ( sIsMultiLine == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsMultiLine of element TextBlock.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsMultiLine = false.ToString();
						}
						textBlock.IsMultiLine = Boolean.Parse(sIsMultiLine);
					}
					catch ( Exception ex)
					{
						if ( sIsMultiLine != null )
							throw new XmlException("Could not parse attribute IsMultiLine of element TextBlock.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					
					string sShowBorder = reader.GetAttribute("ShowBorder");
					try
					{
						if ( sShowBorder == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute ShowBorder of element TextBlock.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sShowBorder = false.ToString();
						}
						textBlock.ShowBorder = Boolean.Parse(sShowBorder);
					}
					catch ( Exception ex)
					{
						if ( sShowBorder != null )
							throw new XmlException("Could not parse attribute ShowBorder of element TextBlock.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(textBlock);
					reader.ReadStartElement();
					DeserializeAllBindingTypes(textBlock, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("TextBlock") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "GroupBox" )
				{
					// Group boxes and panels go through the factory overload, which reads their
					// Header where present and consumes the whole element, end tag included.
					formPanel.Controls.Add(DeserializeRecursive(reader, deserializeDesignerProperties, strict));
				}
				else if ( reader.Name == "Panel" )
				{
					formPanel.Controls.Add(DeserializeRecursive(reader, deserializeDesignerProperties, strict));
				}
				else if ( reader.Name == "TabControl" )
				{
					// TabPages is created up front because pages are added to it in the loop
					// below.
					var tabControl = new FormControlTabControlViewData { TabPages = new RiaFramework.RiaViewData.ViewDataCollection<FormControlTabPageViewData>() };
					DeserializeFormControlProperties(tabControl, reader, deserializeDesignerProperties, strict);

					//FormControlTabControlViewData
					string sTabOrderHash = reader.GetAttribute("TabOrderHash");
					if ( strict && sTabOrderHash == null )
						throw new XmlException("Could not read attribute TabOrderHash of element TabControl.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					// TabOrderHash keeps the object's default when the attribute is absent or is
					// not an integer in invariant culture; strict mode only rejects an absent
					// attribute.
					var tryParseResult = 0;
					if ( Int32.TryParse(sTabOrderHash, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out tryParseResult) )
					{
						tabControl.TabOrderHash = tryParseResult;
					}

					if (deserializeDesignerProperties)
					{
						tabControl.AttachedDesignerProperties = new AttachedDesignerPropertiesViewData();
						// An absent shown-page attribute leaves the identifier unset; a present
						// value that Guid.Parse rejects is rethrown with the reader's position.
						var sUuid = reader.GetAttribute("AttachedDesignerProperty.ShownTabPageUuid");
						try
						{
							if (sUuid != null) tabControl.AttachedDesignerProperties.ShownTabPageUuid = Guid.Parse(sUuid);
						}
						catch (Exception ex)
						{
							if (sUuid != null)
								throw new XmlException("Could not parse attribute AttachedDesignerProperty.ShownTabPageUuid of element TabControl.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
						}
					}

					// IsEmptyElement must be read before ReadStartElement, which consumes an empty
					// element entirely; afterwards this flag is the only sign that no sections,
					// pages or end tag follow.
					bool isEmptyTabControl = reader.IsEmptyElement;
					// ReadStartElement with a name also verifies that the reader is on a
					// TabControl element.
					reader.ReadStartElement("TabControl");
					if ( !isEmptyTabControl ) DeserializeAllBindingTypes(tabControl, reader, strict);

					while ( !isEmptyTabControl && reader.NodeType != XmlNodeType.EndElement)
					{
						// Every child left after the binding sections must be a TabPage element:
						// the factory builds a tab page for that name, and the cast fails for a
						// Panel or GroupBox child.
						tabControl.TabPages.Add((FormControlTabPageViewData)DeserializeRecursive(reader, deserializeDesignerProperties, strict));
					}
					// The tab control is added to the container only after all of its pages have
					// been read.
					formPanel.Controls.Add(tabControl);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == "TabControl" ) reader.ReadEndElement();
				}
				else if ( reader.Name == "TextBox" )
				{
					var textbox = new FormControlTextBoxViewData();
					DeserializeFormControlLabeledProperties(textbox, reader, deserializeDesignerProperties, strict);
					//FormControlTextBoxViewData
					textbox.Text = reader.GetAttribute("Text");
					if ( strict && textbox.Text == null )
						throw new XmlException("Could not read attribute Text of element TextBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

					// Without strict, missing IsReadOnly, IsMultiLine and IsMandatory attributes
					// on a TextBox are all treated as false.
					var sIsReadOnly = reader.GetAttribute("IsReadOnly");
					try
					{
						if ( sIsReadOnly == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsReadOnly of element TextBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsReadOnly = false.ToString();
						}
						textbox.IsReadOnly = Boolean.Parse(sIsReadOnly);
					}
					catch ( Exception ex)
					{
						if ( sIsReadOnly == null )
							throw new XmlException("Could not parse attribute IsReadOnly of element TextBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sIsMultiLine = reader.GetAttribute("IsMultiLine");
					try
					{
						if ( sIsMultiLine == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsMultiLine of element TextBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsMultiLine = false.ToString();
						}
						textbox.IsMultiLine = Boolean.Parse(sIsMultiLine);
					}
					catch ( Exception ex)
					{
						if ( sIsMultiLine == null )
							throw new XmlException("Could not parse attribute IsMultiLine of element TextBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sIsMandatory = reader.GetAttribute("IsMandatory");
					try
					{
						if ( sIsMandatory == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsMandatory of element TextBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsMandatory = false.ToString();
						}
						textbox.IsMandatory = Boolean.Parse(sIsMandatory);
					}
					catch ( Exception ex)
					{
						if ( sIsMultiLine == null )
							throw new XmlException("Could not parse attribute IsMandatory of element TextBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					// ValidationError is required only in strict mode; Serialize always writes it.
					textbox.ValidationError = reader.GetAttribute("ValidationError");
					if ( strict && textbox.ValidationError == null )
						throw new XmlException("Could not read attribute ValidationError of element TextBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
				

					formPanel.Controls.Add(textbox);
					reader.ReadStartElement();
					DeserializeLabels(textbox, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(textbox, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("TextBox") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Memo" )
				{
					var memo = new FormControlMemoViewData();
					DeserializeFormControlLabeledProperties(memo, reader, deserializeDesignerProperties, strict);
					//FormControlMemoViewData
					memo.Text = reader.GetAttribute("Text");
					if ( strict && memo.Text == null )
						throw new XmlException("Could not read attribute Text of element Memo.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);

					var sIsReadOnly = reader.GetAttribute("IsReadOnly");
					try
					{
						if ( sIsReadOnly == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsReadOnly of element Memo.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsReadOnly = false.ToString();
						}
						memo.IsReadOnly = bool.Parse(sIsReadOnly);
					}
					catch ( Exception ex)
					{
						if ( sIsReadOnly == null )
							throw new XmlException("Could not parse attribute IsReadOnly of element Memo.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					// IsFormatted is set to true for every Memo read by this version; there is no
					// attribute for it, and Serialize does not write one.
					memo.IsFormatted = true; //Always true for new Memos

					formPanel.Controls.Add(memo);
					reader.ReadStartElement();
					DeserializeLabels(memo, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(memo, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Memo") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Reference" )
				{
					var reference = new FormControlReferenceViewData();
					DeserializeFormControlLabeledProperties(reference, reader, deserializeDesignerProperties, strict);

					//FormControlReferenceViewData
					var sIsSelectButtonVisible = reader.GetAttribute("IsSelectButtonVisible");
					// Without strict, a missing IsSelectButtonVisible is treated as true,
					// IsNavigationButtonVisible as false and NavigationKind as GoToDefinition.
					try
					{
						if ( sIsSelectButtonVisible == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsSelectButtonVisible of element Reference.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsSelectButtonVisible = true.ToString();
						}
						reference.IsSelectButtonVisible = Boolean.Parse(sIsSelectButtonVisible);
					}
					catch ( Exception ex )
					{
						if ( sIsSelectButtonVisible == null )
							throw new XmlException("Could not parse attribute IsSelectButtonVisible of element Reference.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sIsNavigationButtonVisible = reader.GetAttribute("IsNavigationButtonVisible");
					try
					{
						if ( sIsNavigationButtonVisible == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsNavigationButtonVisible of element Reference.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsNavigationButtonVisible = false.ToString();
						}
						reference.IsNavigationButtonVisible = Boolean.Parse(sIsNavigationButtonVisible);
					}
					catch ( Exception ex )
					{
						if ( sIsNavigationButtonVisible == null)
							throw new XmlException("Could not parse attribute IsNavigationButtonVisible of element Reference.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					// NavigationKind is read from the attribute of that name, the same one
					// Serialize writes.
					var sReferenceType = reader.GetAttribute("NavigationKind");
					try
					{
						if ( sReferenceType == null )
						{
							if ( strict )
								throw new XmlException("Could not read attribute Type of element Reference.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sReferenceType = FormControlReferenceNavigationKind.GoToDefinition.ToString();
						}
						reference.NavigationKind = (FormControlReferenceNavigationKind)System.Enum.Parse(typeof(FormControlReferenceNavigationKind), sReferenceType);
					}
					catch ( Exception ex )
					{
						if ( sReferenceType != null )
							throw new XmlException("Could not parse attribute NavigationKind of element Reference.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(reference);
					reader.ReadStartElement();
					DeserializeLabels(reference, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(reference, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Reference") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "ReferringElements" )
				{
					var refElems = new FormControlReferringElementsViewData();
					DeserializeFormControlLabeledProperties(refElems, reader, deserializeDesignerProperties, strict);

					//FormControlReferringElementsViewData
					var sSorting = reader.GetAttribute("Sorting");
					// Without strict, a missing Sorting falls back to the RelationshipSortingKind
					// member used here, spelled as the enum defines it.
					try
					{
						if ( sSorting == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute Sorting of element ReferringElements.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sSorting = RelationshipSortingKind.Undefinded.ToString();
						}
						refElems.Sorting = (RelationshipSortingKind)System.Enum.Parse(typeof(RelationshipSortingKind), sSorting);
					}
					catch ( Exception ex )
					{
						if ( sSorting != null )
							throw new XmlException("Could not parse attribute Sorting of element ReferringElements.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(refElems);
					reader.ReadStartElement();
					DeserializeLabels(refElems, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(refElems, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("ReferringElements") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "References" )
				{
					var refs = new FormControlReferencesViewData();
					DeserializeFormControlLabeledProperties(refs, reader, deserializeDesignerProperties, strict);

					//FormControlReferencesViewData
					var sIsAddButtonVisible = reader.GetAttribute("IsAddButtonVisible");
					// Without strict, missing IsAddButtonVisible and IsRemoveButtonVisible
					// attributes on References are treated as true, and Sorting uses the same
					// fallback as ReferringElements.
					try
					{
						if ( sIsAddButtonVisible == null )
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsAddButtonVisible of element References.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsAddButtonVisible = true.ToString();
						}
						refs.IsAddButtonVisible = Boolean.Parse(sIsAddButtonVisible);
					}
					catch ( Exception ex)
					{
						if ( sIsAddButtonVisible == null )
							throw new XmlException("Could not parse attribute IsAddButtonVisible of element References.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sIsRemoveButtonVisible = reader.GetAttribute("IsRemoveButtonVisible");
					try
					{
						if ( sIsRemoveButtonVisible == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsRemoveButtonVisible of element References.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsRemoveButtonVisible = true.ToString();
						}
						refs.IsRemoveButtonVisible = Boolean.Parse(sIsRemoveButtonVisible);
					}
					catch ( Exception ex)
					{
						if ( sIsRemoveButtonVisible == null )
							throw new XmlException("Could not parse attribute IsRemoveButtonVisible of element References.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sSorting = reader.GetAttribute("Sorting");
					try
					{
						if ( sSorting == null )
						{
							if ( strict )
								throw new XmlException("Could not read attribute Sorting of element References.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sSorting = RelationshipSortingKind.Undefinded.ToString();
						}
						refs.Sorting = (RelationshipSortingKind)System.Enum.Parse(typeof(RelationshipSortingKind), sSorting);
					}
					catch ( Exception ex )
					{
						if ( sSorting != null )
							throw new XmlException("Could not parse attribute Sorting of element References.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(refs);
					reader.ReadStartElement();
					DeserializeLabels(refs, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(refs, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("References") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "DateTimeBox" )
				{
					var date = new FormControlDateTimeBoxViewData();
					DeserializeFormControlLabeledProperties(date, reader, deserializeDesignerProperties, strict);

					//FormControlDateTimeBoxViewData
					var sValue = reader.GetAttribute("Value");
					// An empty or absent Value leaves the date unset. Any present text that
					// DateTime.Parse rejects under the invariant culture is rethrown, whatever the
					// strict setting.
					try
					{
						if (!string.IsNullOrEmpty(sValue))
						{
							date.Value = DateTime.Parse(sValue, CultureInfo.InvariantCulture);
						}
					}
					catch (Exception ex)
					{
						throw new XmlException("Could not parse attribute Value of element DateTimeBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					// An empty or absent MinValue falls back to a fixed lower bound built in code,
					// and below MaxValue to a fixed upper bound, so a null bound written by
					// Serialize comes back as that fallback, not as null.
					var sMinValue = reader.GetAttribute("MinValue");
					try
					{
						if (!string.IsNullOrEmpty(sMinValue))
						{
							date.MinValue = DateTime.Parse(sMinValue, CultureInfo.InvariantCulture);
						}
						else
						{
							date.MinValue = new DateTime(1970, 1, 1, 0, 0, 0);
						}
					}
					catch (Exception ex)
					{
						throw new XmlException("Could not parse attribute MinValue of element DateTimeBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					var sMaxValue = reader.GetAttribute("MaxValue");
					try
					{
						if (!string.IsNullOrEmpty(sMaxValue))
						{
							date.MaxValue = DateTime.Parse(sMaxValue, CultureInfo.InvariantCulture);
						}
						else
						{
							date.MaxValue = new DateTime(2100, 12, 31, 23, 59, 59);
						}
					}
					catch (Exception ex)
					{
						throw new XmlException("Could not parse attribute MaxValue of element DateTimeBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					// Without strict, a missing Type is treated as DateTime; a present value that
					// Enum.Parse rejects is rethrown.
					var sType = reader.GetAttribute("Type");
					try
					{
						if (sType == null)
						{
							if (strict)
								throw new XmlException("Could not read attribute Type of element DateTimeBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sType = FormControlDateTimeBoxType.DateTime.ToString();
						}
						date.Type = (FormControlDateTimeBoxType)System.Enum.Parse(typeof(FormControlDateTimeBoxType), sType);
					}
					catch (Exception ex)
					{
						if (sType != null)
							throw new XmlException("Could not parse attribute Type of element DateTimeBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					// Without strict, a missing IsReadOnly on a DateTimeBox is treated as false.
					var sIsReadOnly = reader.GetAttribute("IsReadOnly");
					try
					{
						if ( sIsReadOnly == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsReadOnly of element DateTimeBox.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsReadOnly = false.ToString();
						}
						date.IsReadOnly = Boolean.Parse(sIsReadOnly);
					}
					catch ( Exception ex)
					{
						if ( sIsReadOnly != null )
							throw new XmlException("Could not parse attribute IsReadOnly of element DateTimeBox.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(date);
					reader.ReadStartElement();
					DeserializeLabels(date, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(date, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("DateTimeBox") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Image" )
				{
					var image = new FormControlImageViewData();
					DeserializeFormControlLabeledProperties(image, reader, deserializeDesignerProperties, strict);
					//FormControlImageViewData
					var sData = reader.GetAttribute("Data");
					// An empty or absent Data attribute leaves the image unset; text that is not
					// valid Base64 is rethrown as an XmlException whatever the strict setting.
					try
					{
						if (!string.IsNullOrEmpty(sData))
						{
							image.Data = Convert.FromBase64String(sData);
						}
					}
					catch (Exception ex)
					{
						throw new XmlException("Could not parse attribute Data of element Image.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					// Without strict, a missing ScaleImage is treated as true and, below, a
					// missing ShowBorder as false.
					var sScaleImage = reader.GetAttribute("ScaleImage");
					try
					{
						if (sScaleImage == null)
						{
							if (strict)
								throw new XmlException("Could not read attribute ScaleImage of element Image.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sScaleImage = true.ToString();
						}
						image.ScaleImage = Boolean.Parse(sScaleImage);
					}
					catch (Exception ex)
					{
						if ( sScaleImage != null )
							throw new XmlException("Could not parse attribute ScaleImage of element Image.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					var sShowBorder = reader.GetAttribute("ShowBorder");
					try
					{
						if ( sShowBorder == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute ShowBorder of element Image.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sShowBorder = false.ToString();
						}
						image.ShowBorder = Boolean.Parse(sShowBorder);
					}
					catch ( Exception ex)
					{
						if ( sShowBorder != null )
							throw new XmlException("Could not parse attribute ShowBorder of element Image.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(image);
					reader.ReadStartElement();
					DeserializeLabels(image, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(image, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Image") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Link" )
				{
					var link = new FormControlLinkViewData();
					DeserializeFormControlLabeledProperties(link, reader, deserializeDesignerProperties, strict);

					//FormControlLinkViewData
					var sIsReadOnly = reader.GetAttribute("IsReadOnly");
					// Without strict, a missing IsReadOnly on a Link is treated as false.
					try
					{
						if (sIsReadOnly == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsReadOnly of element Link.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsReadOnly = false.ToString();
						}
						link.IsReadOnly = Boolean.Parse(sIsReadOnly);
					}
					catch ( Exception ex )
					{
						if ( sIsReadOnly == null )
							throw new XmlException("Could not parse attribute IsReadOnly of element Link.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(link);
					reader.ReadStartElement();
					DeserializeLabels(link, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(link, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Link") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Separator" )
				{
					// Separator, State and Placeholder carry only the shared attributes and
					// binding sections, with no Labels section.
					var separator = new FormControlSeparatorViewData();
					DeserializeFormControlProperties(separator, reader, deserializeDesignerProperties, strict);

					formPanel.Controls.Add(separator);
					reader.ReadStartElement();
					DeserializeAllBindingTypes(separator, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Separator") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "State" )
				{
					var state = new FormControlStateViewData();
					DeserializeFormControlProperties(state, reader, deserializeDesignerProperties, strict);

					formPanel.Controls.Add(state);
					reader.ReadStartElement();
					DeserializeAllBindingTypes(state, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("State") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Placeholder" )
				{
					var placeholder = new FormControlPlaceholderViewData();
					DeserializeFormControlProperties(placeholder, reader, deserializeDesignerProperties, strict);

					formPanel.Controls.Add(placeholder);
					reader.ReadStartElement();
					DeserializeAllBindingTypes(placeholder, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Placeholder") ) reader.ReadEndElement();
				}
				else if ( reader.Name == "Variations" )
				{
					var variations = new FormControlVariationsViewData();
					DeserializeFormControlLabeledProperties(variations, reader, deserializeDesignerProperties, strict);

					//FormControlVariationsViewData
					var sIsAddButtonVisible = reader.GetAttribute("IsAddButtonVisible");
					try
					{
						if ( sIsAddButtonVisible == null )
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsAddButtonVisible of element Variations.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsAddButtonVisible = true.ToString();
						}
						variations.IsAddButtonVisible = Boolean.Parse(sIsAddButtonVisible);
					}
					catch ( Exception ex)
					{
						if ( sIsAddButtonVisible == null )
							throw new XmlException("Could not parse attribute IsAddButtonVisible of element Variations.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sIsRemoveButtonVisible = reader.GetAttribute("IsRemoveButtonVisible");
					try
					{
						if ( sIsRemoveButtonVisible == null)
						{
							if ( strict )
								throw new XmlException("Could not read attribute IsRemoveButtonVisible of element Variations.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sIsRemoveButtonVisible = true.ToString();
						}
						variations.IsRemoveButtonVisible = Boolean.Parse(sIsRemoveButtonVisible);
					}
					catch ( Exception ex)
					{
						if ( sIsRemoveButtonVisible == null )
							throw new XmlException("Could not parse attribute IsRemoveButtonVisible of element Variations.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}
					var sSourceType = reader.GetAttribute("SourceType");
					try
					{
						if ( sSourceType == null )
						{
							if ( strict )
								throw new XmlException("Could not read attribute SourceType of element Variations.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
							else
								sSourceType = FormControlVariationsSourceType.AssignedVariations.ToString();
						}
						variations.SourceType = (FormControlVariationsSourceType)Enum.Parse(typeof(FormControlVariationsSourceType), sSourceType);
					}
					catch ( Exception ex )
					{
						if ( sSourceType != null )
							throw new XmlException("Could not parse attribute SourceType of element Variations.", ex, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
					}

					formPanel.Controls.Add(variations);
					reader.ReadStartElement();
					DeserializeLabels(variations, reader, deserializeDesignerProperties, strict);
					DeserializeAllBindingTypes(variations, reader, strict);
					if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == ("Variations") ) reader.ReadEndElement();
				}
				else
				{
					// An unknown element name inside a container stops the whole read;
					// unrecognized controls are not skipped.
					throw new XmlException("Expected child FormControl but found element " + reader.Name + " instead.", null, ((IXmlLineInfo)reader).LineNumber, ((IXmlLineInfo)reader).LinePosition);
				}
			}
			// Consumes the container's own end tag, on which the loop above stopped, leaving the
			// reader on the next sibling for the caller.
			reader.ReadEndElement();
			return formPanel;
		}

		#endregion Deserialization
	}
}
