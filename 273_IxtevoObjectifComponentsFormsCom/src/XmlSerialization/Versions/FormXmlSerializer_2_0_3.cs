/*
 * Converts a form layout tree to indented XML text and back, for layout version 2.0.3. Serialize
 * opens a Layout root and writes its header values. It then walks panels recursively: each control
 * becomes an element named by its short technical name, followed by optional blocks for labels,
 * bindings, localizations and conditions, and for the root also layout buttons. Deserialize reads
 * the same shape with a forward-only XmlReader. Each Deserialize helper acts only when the reader
 * sits on its own block, consumes that block and leaves the reader on the next sibling, so the
 * call order must match the order in which Serialize writes the blocks. Failures in either
 * direction are rethrown as a generic exception carrying a message key, with the cause kept as the
 * inner exception.
 */
#region Using Directives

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
#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions
{
	/// <summary>
	/// Implementation of xml-serialization (from type FormLayoutViewData to string) and
	/// xml-deserialization (from type string to FormLayoutViewData) for layout version 2.0.3.
	/// </summary>
	[SupportedLayoutVersion("2.0.3")]
	internal sealed class FormXmlSerializer_2_0_3 : FormXmlSerializerBase
	{
		#region Serialization

		/// <inheritdoc/>
		public override string Serialize(
			FormLayoutViewData formLayout, bool serializeDesignerProperties)
		{
			// The try covers the whole write, so any failure from a property writer or the
			// XmlWriter surfaces only as the wrapped exception thrown below.
			try
			{
				// The XmlWriter writes into this builder; because the target is a StringBuilder,
				// the declaration that WriteStartDocument emits states a UTF-16 encoding.
				var output = new StringBuilder();

				// Indent makes the output multi-line; Deserialize reads it with IgnoreWhitespace,
				// so the indentation never appears as nodes while reading.
				var settings = new XmlWriterSettings()
				{
					Indent = true,
				};
				// The using block must end before output.ToString() runs, because disposing the
				// writer flushes any content it still buffers into the builder.
				using (var writer = XmlWriter.Create(output, settings))
				{
					// Write Header.
					writer.WriteStartDocument();
					// The header values below are written right after the Layout start tag and
					// before SerializeRecursive opens any child element; Deserialize reads them
					// from that same start tag in the same position.
					writer.WriteStartElement("Layout");

					// The version comes from the serializer's own LayoutVersion, not from the
					// layout object, so the output always claims 2.0.3; Deserialize later rejects
					// any text whose Version differs from its own LayoutVersion.
					SerializeProperty("Version", LayoutVersion, writer);
					SerializeProperty("Title", formLayout.Title, writer);
					SerializeProperty("AllowSaveAndNew", formLayout.AllowSaveAndNew, writer);
					SerializeProperty("ContainerType", formLayout.ContainerType, writer);
					// The layout itself is the top panel. SerializeRecursive writes its common
					// properties, buttons, binding blocks and child controls into the Layout
					// element that is already open, and the calls below close that element.
					SerializeRecursive(formLayout, writer, "Layout", serializeDesignerProperties);

					// End Document.
					writer.WriteEndElement();
					// WriteEndDocument also closes any element still left open, so the document is
					// well-formed once the writer is disposed.
					writer.WriteEndDocument();
				}

				return output.ToString();
			}
			catch (Exception ex)
			{
				// Callers only see the message key string; the original exception is kept as
				// InnerException for diagnosis.
				throw new Exception("_MESSAGE_|Forms_XmlSerializer_SerializeFailed", ex);
			}
		}

		/// <summary>
		/// Writes the properties that every control carries. A control with no name gets one from
		/// CreateUniqueName, but that name is only written to the XML and is not assigned back to
		/// the control.
		/// </summary>
		private void SerializeFormControlProperties(
			FormControlViewData formControl, XmlWriter writer, bool serializeDesignerProperties)
		{
			// All properties.
			SerializeProperty(
				"Name",
				string.IsNullOrEmpty(formControl.Name)
					? formControl.CreateUniqueName()
					: formControl.Name,
				writer);

			// Deserialize reads these back with defaults Star, Star, Left, Top, true and true. The
			// six width and height values are read as nullable longs, so an unset size stays null.
			SerializeProperty("HorizontalSizing", formControl.HorizontalSizing, writer);
			SerializeProperty("VerticalSizing", formControl.VerticalSizing, writer);
			SerializeProperty("HorizontalAlignment", formControl.HorizontalAlignment, writer);
			SerializeProperty("VerticalAlignment", formControl.VerticalAlignment, writer);
			SerializeProperty("IsEnabled", formControl.IsEnabled, writer);
			SerializeProperty("IsVisible", formControl.IsVisible, writer);
			SerializeProperty("MinWidth", formControl.MinWidth, writer);
			SerializeProperty("Width", formControl.Width, writer);
			SerializeProperty("MaxWidth", formControl.MaxWidth, writer);
			SerializeProperty("MinHeight", formControl.MinHeight, writer);
			SerializeProperty("Height", formControl.Height, writer);
			SerializeProperty("MaxHeight", formControl.MaxHeight, writer);
			SerializeProperty("ToolTip", formControl.ToolTip, writer);
		}

		/// <summary>
		/// This overload is for labeled controls; it adds ControlSizing after the common
		/// properties, and Deserialize reads them in the same order.
		/// </summary>
		private void SerializeFormControlProperties(
			FormControlLabeledViewData formControlLabeled,
			XmlWriter writer,
			bool serializeDesignerProperties)
		{
			// The cast selects the base overload. Without it, overload resolution would pick this
			// more specific overload again, and the method would call itself without end.
			SerializeFormControlProperties((FormControlViewData) formControlLabeled, writer, serializeDesignerProperties);

			SerializeProperty("ControlSizing", formControlLabeled.ControlSizing, writer);
		}

		/// <summary>
		/// Writes the Layout.Buttons block. Nothing is written when the collection is null or
		/// empty, so no empty Layout.Buttons element appears.
		/// </summary>
		private void SerializeLayoutButtons(
			FormLayoutViewData formLayout, XmlWriter writer, bool serializeDesignerProperties)
		{
			if (formLayout.Buttons == null || formLayout.Buttons.Items.Count == 0)
			{
				return;
			}

			writer.WriteStartElement("Layout.Buttons");

			// Only the first button of each Type is written. GroupBy keeps groups in order of
			// first occurrence, so for Close, Help and a second Close, two LayoutButton elements
			// come out: the first Close, then Help. DeserializeLayoutButtons applies the same
			// first-wins rule when reading.
			foreach (var button in
				formLayout.Buttons.Items.GroupBy(btn => btn.Type).Select(grp => grp.First()))
			{
				writer.WriteStartElement("LayoutButton");

				// The common control properties come first and are read back from the same start
				// tag before Type-specific values.
				SerializeFormControlProperties(button, writer, serializeDesignerProperties);

				// Deserialize reads Type before anything else on this element, because it decides
				// which button subclass to create.
				SerializeProperty("Type", button.Type, writer);
				SerializeProperty("Caption", button.Caption, writer);
				SerializeProperty("IsDefault", button.IsDefault, writer);
				// Only help buttons carry Url, and only close buttons carry the two captions; the
				// reader creates the matching subclass from Type and then reads the same extras.
				if (button is FormLayoutHelpButtonViewData helpButton)
				{
					SerializeProperty("Url", helpButton.Url, writer);
				}
				else if (button is FormLayoutCloseButtonViewData closeButton)
				{
					SerializeProperty("CancelCaption", closeButton.CancelCaption, writer);
					SerializeProperty("CloseCaption", closeButton.CloseCaption, writer);
				}

				// A button's own bindings, localizations and conditions are written as
				// LayoutButton.Bindings, LayoutButton.Localizations and LayoutButton.Conditions
				// inside its element.
				SerializeAllBindingTypes(button, writer, "LayoutButton");

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the child blocks of a control in a fixed order, labels first (only for labeled
		/// controls) and then the three binding kinds; DeserializeSubElements consumes them in
		/// exactly this order.
		/// </summary>
		private void SerializeSubElements(
			FormControlViewData formControl,
			XmlWriter writer,
			bool serializeDesignerProperties,
			string currentElementName)
		{
			if (formControl is FormControlLabeledViewData formControlLabeled)
			{
				SerializeLabels(
					formControlLabeled, writer, serializeDesignerProperties, currentElementName);
			}

			SerializeAllBindingTypes(
				formControl, writer, currentElementName);
		}

		/// <summary>
		/// Writes a control's labels as a block named after the control, for example
		/// TextBox.Labels, or just Labels when the name is null or empty. The reader checks only
		/// that the name ends with Labels, so it accepts both forms.
		/// </summary>
		private void SerializeLabels(
			FormControlLabeledViewData formControlLabeled,
			XmlWriter writer,
			bool serializeDesignerProperties,
			string currentElementName)
		{
			// A null or empty label collection writes nothing, which leaves the reader on the next
			// block when it reads back.
			if (formControlLabeled.Labels == null || formControlLabeled.Labels.Items.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(
				!string.IsNullOrEmpty(currentElementName)
					? $"{currentElementName}.Labels" : "Labels");

			// Each label is a full control in its own right: it gets its common properties, its
			// label-specific values, and its own Label.Bindings, Label.Localizations and
			// Label.Conditions blocks.
			foreach (var label in formControlLabeled.Labels.Items)
			{
				writer.WriteStartElement("Label");

				SerializeFormControlProperties(label, writer, serializeDesignerProperties);

				// Location is read back with strict forced on, whatever flag the caller passes.
				SerializeProperty("Location", label.Location, writer);
				SerializeProperty("Caption", label.Caption, writer);
				SerializeProperty("Visibility", label.Visibility, writer);
				SerializeProperty("TextAlignment", label.TextAlignment, writer);
				SerializeProperty("TextVerticalAlignment", label.TextVerticalAlignment, writer);
				SerializeProperty("Bold", label.Bold, writer);
				SerializeProperty("Italic", label.Italic, writer);

				SerializeAllBindingTypes(label, writer, "Label");

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// The order bindings, localizations, conditions matters. Each deserializer returns at once
		/// unless the reader is on its own block, so if the writer changed the order, a block
		/// arriving out of sequence would not be consumed by its reader.
		/// </summary>
		private void SerializeAllBindingTypes(
			FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			SerializeBindings(formControl, writer, currentElementName);
			SerializeLocalizations(formControl, writer, currentElementName);
			SerializeConditions(formControl, writer, currentElementName);
		}

		/// <summary>
		/// Writes a control's bindings. The block is skipped when there are no bindings, or when
		/// every binding lacks a Key or a Name, so no empty Bindings element is written.
		/// </summary>
		private void SerializeBindings(
			FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			if (formControl.Bindings == null || formControl.Bindings.Items.Count == 0 ||
				formControl.Bindings.Items.All(
					binding => string.IsNullOrEmpty(binding.Key) || string.IsNullOrEmpty(binding.Name)))
			{
				return;
			}

			// Only null falls back to the plain name here. An empty element name gives
			// ".Bindings", which the reader still accepts because it checks only
			// EndsWith("Bindings").
			writer.WriteStartElement(
				currentElementName != null ? $"{currentElementName}.Bindings" : "Bindings");
			// Incomplete bindings, with an empty Key or Name, are left out one by one.
			foreach (var binding in formControl.Bindings.Items.Where(
				binding => !string.IsNullOrEmpty(binding.Key) && !string.IsNullOrEmpty(binding.Name)))
			{
				// Use only one selected binding rule (the first) for an AlwaysRequestedProperty.
				if (binding.Key.StartsWith("AlwaysRequestedProperty_") &&
					formControl.Bindings.Items.FirstOrDefault(
						bind => bind.Key != null && bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == binding.Name) != binding)
				{
					// Example: the keys AlwaysRequestedProperty_1 and AlwaysRequestedProperty_2
					// both have Name Price. FirstOrDefault returns the first of them, so the
					// second fails the reference comparison and is not written.
					continue;
				}

				writer.WriteStartElement("Binding");
				SerializeProperty("Target", binding.Key, writer);
				SerializeProperty("Source", binding.Name, writer);
				// ContextIsSource is written only when it has a value; the reader reads it as a
				// nullable bool that defaults to null.
				if (binding.ContextIsSource != null)
				{
					SerializeProperty("ContextIsSource", binding.ContextIsSource.Value, writer);
				}
				// The value and its runtime type are written as a pair. The reader passes the type
				// string to ConvertStringToTargetType so it can rebuild the value from the string
				// form.
				if (binding.IsDefaultValueSet && binding.DefaultValue != null)
				{
					SerializeProperty("DefaultValue", binding.DefaultValue, writer);
					SerializeProperty("DefaultValueType", binding.DefaultValue.GetType(), writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes localizations. The outer element is written whenever the collection has items,
		/// even if every target is then filtered out, so the block can be empty.
		/// </summary>
		private void SerializeLocalizations(
			FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			if (formControl.Localizations == null || formControl.Localizations.Items.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(
				currentElementName != null ? $"{currentElementName}.Localizations" : "Localizations");
			// Targets without a name or without any values are skipped.
			foreach (
				var localizationTarget in
				formControl.Localizations.Items.Where(
					target =>
						!string.IsNullOrEmpty(target.Name) && target.Values != null &&
						target.Values.Items.Count > 0))
			{
				writer.WriteStartElement("LocalizationTarget");
				SerializeProperty("Name", localizationTarget.Name, writer);
				// Only entries with both a Culture and a Value are written, each as a Localization
				// element under its LocalizationTarget.
				foreach (
					var localization in
					localizationTarget.Values.Items.Where(
						localizations =>
							localizations.Culture != null && localizations.Value != null))
				{
					writer.WriteStartElement("Localization");
					SerializeProperty("Culture", localization.Culture, writer);
					if (localization.Value != null)
					{
						SerializeProperty("Value", localization.Value, writer);
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes conditions grouped by target. Null defaults and null values to set are written as
		/// empty strings, so both properties are always present on the element.
		/// </summary>
		private void SerializeConditions(
			FormControlViewData formControl, XmlWriter writer, string currentElementName)
		{
			if (formControl.Conditions == null || formControl.Conditions.Items.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(
				currentElementName != null ? $"{currentElementName}.Conditions" : "Conditions");
			// Targets without a name or without any conditions are skipped, but the outer
			// Conditions element is still written.
			foreach (
				var conditionTarget in
				formControl.Conditions.Items.Where(
					target =>
						!string.IsNullOrEmpty(target.Name) && target.Conditions != null &&
						target.Conditions.Items.Count > 0))
			{
				writer.WriteStartElement("ConditionTarget");
				SerializeProperty("Name", conditionTarget.Name, writer);
				if (conditionTarget.DefaultValue != null)
				{
					SerializeProperty("DefaultValue", conditionTarget.DefaultValue, writer);
				}
				else
				{
					SerializeProperty("DefaultValue", string.Empty, writer);
				}
				// Conditions lacking a bound property name or a comparison value are not written.
				foreach (
					var condition in
					conditionTarget.Conditions.Items.Where(
						con => con.BoundPropertyName != null && con.ValueToCompare != null))
				{
					writer.WriteStartElement("Condition");
					if (condition.ValueToSet != null)
					{
						SerializeProperty("ValueToSet", condition.ValueToSet, writer);
					}
					else
					{
						SerializeProperty("ValueToSet", string.Empty, writer);
					}
					SerializeProperty("BoundPropertyName", condition.BoundPropertyName, writer);
					// The reader defaults Operator to Equality when it is missing.
					SerializeProperty("Operator", condition.Operator, writer);
					SerializeProperty("ValueToCompare", condition.ValueToCompare, writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a panel's content into the element the caller has already opened: common
		/// properties, type-specific values, buttons for the root, the panel's own child blocks,
		/// then one element per child control. The panel's element is closed by the caller, not
		/// here.
		/// </summary>
		private void SerializeRecursive(
			FormControlPanelViewData formPanel, XmlWriter writer, string currentElementName, bool serializeDesignerProperties)
		{
			// First, add everything that's relevant for all FormPanels.
			SerializeFormControlProperties(formPanel, writer, serializeDesignerProperties);

			// Orientation is read back with the default Vertical.
			SerializeProperty("Orientation", formPanel.Orientation, writer);
			// A tab page writes its Header and, only when designer properties are requested and a
			// Uuid is set, its designer Uuid.
			if (formPanel is FormControlTabPageViewData)
			{
				var tabPage = (FormControlTabPageViewData) formPanel;
				SerializeProperty("Header", tabPage.Header, writer);

				if (serializeDesignerProperties && tabPage.AttachedDesignerProperties != null)
				{
					if (tabPage.AttachedDesignerProperties.Uuid.HasValue)
					{
						SerializeProperty(
							"AttachedDesignerProperty.Uuid",
							tabPage.AttachedDesignerProperties.Uuid, writer);
					}
				}
			}
			else if (formPanel is FormControlGroupBoxViewData)
			{
				// A group box writes Header and Style; the reader's default Style is Classic.
				var groupBox = (FormControlGroupBoxViewData) formPanel;
				SerializeProperty("Header", groupBox.Header, writer);
				SerializeProperty("Style", groupBox.Style, writer);
			}
			else if (formPanel is FormLayoutViewData)
			{
				// Only the root layout has buttons. They are written before the panel's own
				// binding blocks, which is why the reader looks for binding blocks both before and
				// after the buttons.
				var layout = (FormLayoutViewData) formPanel;
				SerializeLayoutButtons(layout, writer, serializeDesignerProperties);
			}

			// The panel's own labels and binding blocks are named after its short technical name,
			// for example Panel.Bindings.
			SerializeSubElements(
				formPanel, writer, serializeDesignerProperties, formPanel.GetShortTechnicalName());

			// Then, write every sub-control...
			foreach (FormControlViewData formControl in formPanel.Controls.Items)
			{
				// IsAssignableFrom makes every panel subclass count as a panel. Their common
				// properties are written by the recursive call instead of the block below.
				var isPanel = typeof(FormControlPanelViewData).IsAssignableFrom(formControl.GetType());
				// This flag is set by branches that write and close their own element, so the
				// shared tail at the end of the loop must not close it again.
				var alreadySerializedElements = false;
				// The element name must match the names the reader dispatches on, such as Button,
				// TextBox or GroupBox, and the name used to find the end tag when reading.
				writer.WriteStartElement(formControl.GetShortTechnicalName());

				// A leaf control gets its common properties here; the labeled overload adds
				// ControlSizing.
				if (!isPanel)
				{
					if (formControl is FormControlLabeledViewData)
					{
						SerializeFormControlProperties(
							(FormControlLabeledViewData) formControl,
							writer, serializeDesignerProperties);
					}
					else
					{
						SerializeFormControlProperties(
							formControl,
							writer, serializeDesignerProperties);
					}
				}

				// Each branch writes only the type-specific values, after the common ones. The
				// reader reads them from the same start tag with its own defaults.
				if (formControl is FormControlButtonViewData)
				{
					var control = (FormControlButtonViewData) formControl;
					// All properties.
					SerializeProperty("Caption", control.Caption, writer);
				}
				else if (formControl is FormControlCheckBoxViewData)
				{
					var control = (FormControlCheckBoxViewData) formControl;
					// All properties.
					SerializeProperty("Caption", control.Caption, writer);
					SerializeProperty("IsChecked", control.IsChecked, writer);
				}
				else if (formControl is FormControlComboBoxViewData)
				{
					// ComboBox has no own values; only the common properties and child blocks are
					// written for it.
					var control = (FormControlComboBoxViewData) formControl;
				}
				else if (formControl is FormControlDateTimeBoxViewData)
				{
					// The reader reads Value, MinValue and MaxValue non-strictly and falls back to
					// fixed default bounds.
					var control = (FormControlDateTimeBoxViewData) formControl;
					// All properties.
					SerializeProperty("Value", control.Value, writer);
					SerializeProperty("MinValue", control.MinValue, writer);
					SerializeProperty("MaxValue", control.MaxValue, writer);
					SerializeProperty("Type", control.Type, writer);
					SerializeProperty("IsReadOnly", control.IsReadOnly, writer);
				}
				else if (formControl is FormControlImageViewData)
				{
					// Data is a byte array; the reader reads it non-strictly with a null default.
					var control = (FormControlImageViewData) formControl;
					// All properties.
					SerializeProperty("Data", control.Data, writer);
					SerializeProperty("ScaleImage", control.ScaleImage, writer);
					SerializeProperty("ShowBorder", control.ShowBorder, writer);
				}
				else if (formControl is FormControlLinkViewData)
				{
					var control = (FormControlLinkViewData) formControl;
					// All properties.
					SerializeProperty("IsReadOnly", control.IsReadOnly, writer);
					SerializeProperty("Value", control.Value, writer);
				}
				else if (formControl is FormControlTextBlockViewData)
				{
					var control = (FormControlTextBlockViewData) formControl;
					SerializeProperty("Caption", control.Caption, writer);
					SerializeProperty("IsMultiLine", control.IsMultiLine, writer);
					SerializeProperty("ShowBorder", control.ShowBorder, writer);
				}
				else if (isPanel)
				{
					// A nested panel writes everything through the recursive call and then closes
					// its own element here.
					alreadySerializedElements = true;

					var control = (FormControlPanelViewData) formControl;
					SerializeRecursive(
						control, writer, control.GetShortTechnicalName(), serializeDesignerProperties);
					writer.WriteEndElement();
				}
				else if (formControl is FormControlTabControlViewData)
				{
					// TabControl is reached only when isPanel is false, so its common properties
					// were already written above. It then writes its extras and closes its own
					// element.
					alreadySerializedElements = true;

					var control = (FormControlTabControlViewData) formControl;
					SerializeProperty(
						"TabOrderHash",
						control.TabOrderHash, writer);

					// The shown-page Uuid is written only when designer properties are requested
					// and the value is set.
					if (serializeDesignerProperties && control.AttachedDesignerProperties != null)
					{
						if (control.AttachedDesignerProperties.ShownTabPageUuid.HasValue)
						{
							SerializeProperty(
								"AttachedDesignerProperty.ShownTabPageUuid",
								control.AttachedDesignerProperties.ShownTabPageUuid, writer);
						}
					}

					// The tab control's blocks always use the fixed name TabControl, for example
					// TabControl.Bindings.
					SerializeSubElements(
						control, writer, serializeDesignerProperties, "TabControl");
					// Each page is written as its own TabPage element through the panel recursion;
					// the reader casts every child it builds here to a tab page.
					foreach (var tabPage in control.TabPages.Items)
					{
						writer.WriteStartElement("TabPage");
						SerializeRecursive(
							tabPage, writer, "TabPage", serializeDesignerProperties);
						writer.WriteEndElement();
					}
					// Closes the TabControl element after its last page.
					writer.WriteEndElement();
				}
				else if (formControl is FormControlTextBoxViewData)
				{
					var control = (FormControlTextBoxViewData) formControl;
					SerializeProperty("Text", control.Text, writer);
					SerializeProperty("IsReadOnly", control.IsReadOnly, writer);
					SerializeProperty("IsMultiLine", control.IsMultiLine, writer);
					SerializeProperty("IsMandatory", control.IsMandatory, writer);
					SerializeProperty("ValidationError", control.ValidationError, writer);
				}
				else if (formControl is FormControlMemoViewData)
				{
					var control = (FormControlMemoViewData) formControl;
					SerializeProperty("Text", control.Text, writer);
					SerializeProperty("IsReadOnly", control.IsReadOnly, writer);
				}
				else if (formControl is FormControlReferenceViewData)
				{
					var control = (FormControlReferenceViewData) formControl;
					SerializeProperty("IsSelectButtonVisible", control.IsSelectButtonVisible, writer);
					SerializeProperty("IsNavigationButtonVisible", control.IsNavigationButtonVisible, writer);
					SerializeProperty("NavigationKind", control.NavigationKind, writer);
				}
				else if (formControl is FormControlReferringElementsViewData)
				{
					var control = (FormControlReferringElementsViewData) formControl;
					// All properties.
					SerializeProperty("Sorting", control.Sorting, writer);
				}
				else if (formControl is FormControlReferencesViewData)
				{
					var control = (FormControlReferencesViewData) formControl;
					SerializeProperty("IsAddButtonVisible", control.IsAddButtonVisible, writer);
					SerializeProperty("IsRemoveButtonVisible", control.IsRemoveButtonVisible, writer);
					SerializeProperty("Sorting", control.Sorting, writer);
				}
				else if (formControl is FormControlSeparatorViewData)
				{
					// Separator, State, Placeholder and History carry no own values; they get only
					// the common properties and child blocks.
					var control = (FormControlSeparatorViewData) formControl;
				}
				else if (formControl is FormControlStateViewData)
				{
					var control = (FormControlStateViewData) formControl;
				}
				else if (formControl is FormControlPlaceholderViewData)
				{
					var control = (FormControlPlaceholderViewData) formControl;
				}
				else if (formControl is FormControlVariationsViewData)
				{
					var control = (FormControlVariationsViewData) formControl;
					// All properties.
					SerializeProperty("IsAddButtonVisible", control.IsAddButtonVisible, writer);
					SerializeProperty("IsRemoveButtonVisible", control.IsRemoveButtonVisible, writer);
					SerializeProperty("SourceType", control.SourceType, writer);
				}
				else if (formControl is FormControlHistoryViewData)
				{
					var control = (FormControlHistoryViewData) formControl;
				}

				// Add the sub-elements of controls that have not been serialized individually
				if (!alreadySerializedElements && !isPanel)
				{
					// The shared tail for leaf controls: their labels and binding blocks follow
					// the properties, then the element closes. A TextBox, for example, ends up as
					// TextBox, TextBox.Labels, TextBox.Bindings and the closing tag.
					SerializeSubElements(
						formControl, writer, serializeDesignerProperties,
						formControl.GetShortTechnicalName());
					writer.WriteEndElement();
				}
			}
		}

		#endregion

		#region Deserialization

		/// <inheritdoc/>
		public override FormLayoutViewData Deserialize(
			string serializedData, bool deserializeDesignerProperties, bool strict = false)
		{
			// As in Serialize, any failure is rethrown as the wrapped message-key exception,
			// including version mismatches and XML errors.
			try
			{
				// The root is created directly instead of through the element-name factory,
				// because Layout is not one of the names Panel, TabPage or GroupBox that the
				// factory accepts.
				var formLayout = new FormLayoutViewData();

				formLayout.Controls = new ViewDataCollection<FormControlViewData>();

				// IgnoreWhitespace drops the indentation nodes, so each Read below lands on an
				// element, an end tag or the declaration, which the Name and NodeType checks
				// depend on.
				var settings = new XmlReaderSettings() { IgnoreWhitespace = true };
				using (var input = new StringReader(serializedData))
				using (var reader = XmlReader.Create(input, settings))
				{
					// The first node must be the XML declaration that WriteStartDocument produces;
					// text without a declaration is rejected.
					reader.Read();
					if (reader.NodeType != XmlNodeType.XmlDeclaration)
					{
						throw new XmlException(
							"Expected to read XmlDeclaration but found " + reader.NodeType.ToString() +
							" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
					}

					// The next node must be the Layout start tag; the header values are read from
					// it.
					reader.Read();
					if (reader.Name != "Layout")
					{
						throw new XmlException(
							"Expected to read element Layout but found element " + reader.Name + " instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
					}
					// Version is read with strict forced on, then compared as text with this
					// serializer's LayoutVersion; only an exact match such as 2.0.3 goes on.
					formLayout.LayoutVersion = DeserializeProperty<string>("Version", string.Empty, "Layout", reader, true);
					if (LayoutVersion.ToString() != formLayout.LayoutVersion)
					{
						throw new XmlException(
							"LayoutVersion " + formLayout.LayoutVersion + " is not supported.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
					}
					// Missing header values fall back to a null title, AllowSaveAndNew true and a
					// ModalDialog container.
					formLayout.Title = DeserializeProperty<string>("Title", null, "Layout", reader, strict);
					formLayout.AllowSaveAndNew = DeserializeProperty<bool>("AllowSaveAndNew", true, "Layout", reader, strict);
					formLayout.ContainerType = DeserializeProperty<FormLayoutContainerKind>("ContainerType", FormLayoutContainerKind.ModalDialog, "Layout", reader, strict);

					// The reader is still on the Layout start tag. The recursion reads the common
					// properties from it, then moves into the children and finally consumes the
					// closing Layout tag.
					this.DeserializeRecursive(formLayout, reader, deserializeDesignerProperties, strict);
				}

				return formLayout;
			}
			catch (Exception ex)
			{
				// Deserialization failures carry their own message key, separate from the one used
				// for serialization.
				throw new Exception("_MESSAGE_|Forms_XmlSerializer_DeserializeFailed", ex);
			}
		}

		/// <summary>
		/// Reads the common properties from the start tag the reader is on, without moving the
		/// reader.
		/// </summary>
		private void DeserializeFormControlProperties(
			FormControlViewData formControl, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			formControl.Name = DeserializeProperty<string>("Name", null, null, reader, strict);
			// A missing or empty Name is replaced with CreateUniqueName, mirroring what Serialize
			// writes for unnamed controls.
			if (string.IsNullOrEmpty(formControl.Name))
			{
				formControl.Name = formControl.CreateUniqueName();
			}

			formControl.HorizontalSizing = DeserializeProperty<CellSizingKind>("HorizontalSizing", CellSizingKind.Star, null, reader, strict);
			formControl.VerticalSizing = DeserializeProperty<CellSizingKind>("VerticalSizing", CellSizingKind.Star, null, reader, strict);
			formControl.HorizontalAlignment = DeserializeProperty<HorizontalAlignmentKind>("HorizontalAlignment", HorizontalAlignmentKind.Left, null, reader, strict);
			formControl.VerticalAlignment = DeserializeProperty<VerticalAlignmentKind>("VerticalAlignment", VerticalAlignmentKind.Top, null, reader, strict);
			formControl.IsEnabled = DeserializeProperty<bool>("IsEnabled", true, null, reader, strict);
			formControl.IsVisible = DeserializeProperty<bool>("IsVisible", true, null, reader, strict);
			// The six size values are always read non-strictly with a null default, so an absent
			// size never fails even in strict mode.
			formControl.Width = DeserializeProperty<long?>("Width", null, null, reader, false);
			formControl.MinWidth = DeserializeProperty<long?>("MinWidth", null, null, reader, false);
			formControl.MaxWidth = DeserializeProperty<long?>("MaxWidth", null, null, reader, false);
			formControl.Height = DeserializeProperty<long?>("Height", null, null, reader, false);
			formControl.MinHeight = DeserializeProperty<long?>("MinHeight", null, null, reader, false);
			formControl.MaxHeight = DeserializeProperty<long?>("MaxHeight", null, null, reader, false);
			formControl.ToolTip = DeserializeProperty<string>("ToolTip", null, null, reader, strict);
		}

		/// <summary>
		/// This overload is for labeled controls: it reads the common properties first, then
		/// ControlSizing, the same order in which Serialize writes them.
		/// </summary>
		private void DeserializeFormControlProperties(
			FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			// The cast selects the base overload; without it this method would call itself again.
			DeserializeFormControlProperties((FormControlViewData) formControlLabeled, reader, deserializeDesignerProperties, strict);

			formControlLabeled.ControlSizing = DeserializeProperty<ControlSizingKind>("ControlSizing", ControlSizingKind.ControlAndLabels, null, reader, strict);
		}

		/// <summary>
		/// Reads the Layout.Buttons block into a new collection. If the reader is not on an element
		/// whose name ends in Buttons, the method returns without touching the reader or the
		/// existing Buttons.
		/// </summary>
		private void DeserializeLayoutButtons(
			FormLayoutViewData formLayout, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			if (reader.NodeType != XmlNodeType.Element || !reader.Name.EndsWith("Buttons"))
			{
				return;
			}

			formLayout.Buttons = new ViewDataCollection<FormLayoutButtonViewData>();

			reader.Read(); // Move to next xml-node, either an element or sub-elements.
			// The loop runs while the reader is on a LayoutButton start tag. A nested start tag
			// ending in Buttons also enters the loop, only to fail the name check below; any other
			// name ends the loop quietly.
			while ((reader.Name == "LayoutButton" || reader.Name.EndsWith("Buttons")) &&
				   reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.Name != "LayoutButton")
				{
					throw new XmlException(
						"Expected child LayoutButton but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
				}

				// Type is read with strict forced on and the default CheckOut. It must be read
				// first because it decides whether a close button, a help button or a plain button
				// is built.
				var type = DeserializeProperty<FormLayoutButtonType>("Type", FormLayoutButtonType.CheckOut, "LayoutButton", reader, true);
				FormLayoutButtonViewData formButton;
				switch (type)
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
				formButton.Type = type;
				formButton.Caption = DeserializeProperty<string>("Caption", null, "LayoutButton", reader, strict);
				formButton.IsDefault = DeserializeProperty<bool>("IsDefault", false, "LayoutButton", reader, strict);
				if (formButton is FormLayoutHelpButtonViewData helpButton)
				{
					helpButton.Url = DeserializeProperty<string>("Url", null, "LayoutButton (of type HelpButton)", reader, strict);
				}
				if (formButton is FormLayoutCloseButtonViewData closeButton)
				{
					closeButton.CancelCaption = DeserializeProperty<string>("CancelCaption", null, "LayoutButton (of type CloseButton)", reader, strict);
					closeButton.CloseCaption = DeserializeProperty<string>("CloseCaption", null, "LayoutButton (of type CloseButton)", reader, strict);
				}

				// ReadStartElement moves past the button's start tag into its children, or past
				// the whole element when it is empty. All values have to be read before this call.
				reader.ReadStartElement(); // This throws an exception, if the current element doesn't match what was expected.

				// The button's own binding blocks are consumed even when the button is dropped
				// below, so the reader stays in step with the XML.
				DeserializeAllBindingTypes(formButton, reader, strict);

				// A button whose Type is already present is discarded. For two Close elements only
				// the first is kept, the same first-wins rule Serialize uses.
				if (formLayout.Buttons.Items.All(btn => btn.Type != formButton.Type))
				{
					formLayout.Buttons.Add(formButton);
				}

				// For a button with children the reader now sits on its end tag, which is consumed
				// here; an empty element was already passed by ReadStartElement.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("LayoutButton"))
				{
					reader.ReadEndElement();
				}
			}

			// Consumes the closing tag of the Buttons block, leaving the reader on the next
			// sibling.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Buttons"))
			{
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads labels first (only for labeled controls), then the three binding kinds, matching
		/// SerializeSubElements.
		/// </summary>
		private void DeserializeSubElements(
			FormControlViewData formControl, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			if (formControl is FormControlLabeledViewData formControlLabeled)
			{
				DeserializeLabels(formControlLabeled, reader, deserializeDesignerProperties, strict);
			}

			// Deserialize sub-elements.
			DeserializeAllBindingTypes(formControl, reader, strict);
		}

		/// <summary>
		/// Reads a Labels block into a new collection; the method returns without change when the
		/// reader is not on an element whose name ends in Labels.
		/// </summary>
		private void DeserializeLabels(
			FormControlLabeledViewData formControlLabeled, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			if (reader.NodeType != XmlNodeType.Element || !reader.Name.EndsWith("Labels"))
			{
				return;
			}

			formControlLabeled.Labels = new ViewDataCollection<FormControlLabelViewData>();

			reader.Read(); // Move to next xml-node, either an element or sub-elements.
			while ((reader.Name == "Label" || reader.Name.EndsWith("Labels")) && reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.Name != "Label")
				{
					throw new XmlException(
						"Expected child Label but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
				}

				// Each Label element becomes a new label control, with its common properties read
				// from the same start tag.
				var label = new FormControlLabelViewData();

				DeserializeFormControlProperties(label, reader, deserializeDesignerProperties, strict);

				label.Caption = DeserializeProperty<string>("Caption", null, "Label", reader, strict);
				label.Visibility = DeserializeProperty<VisibilityKind>("Visibility", VisibilityKind.Collapsed, "Label", reader, strict);
				label.TextAlignment = DeserializeProperty<LabelTextAlignmentKind>("TextAlignment", LabelTextAlignmentKind.Left, "Label", reader, strict);
				label.TextVerticalAlignment = DeserializeProperty<LabelTextVerticalAlignmentKind>("TextVerticalAlignment", LabelTextVerticalAlignmentKind.Center, "Label", reader, strict);
				label.Bold = DeserializeProperty<bool>("Bold", true, "Label", reader, strict);
				label.Italic = DeserializeProperty<bool>("Italic", false, "Label", reader, strict);
				// Location is always read strictly, regardless of the caller's flag; missing
				// Visibility defaults to Collapsed and Bold to true.
				label.Location = DeserializeProperty<LabelLocationKind>("Location", LabelLocationKind.Left, "Label", reader, true);

				// Values must all be read before this call moves past the label's start tag.
				reader.ReadStartElement(); // This throws an exception, if the current element doesn't match what was expected.

				DeserializeAllBindingTypes(label, reader, strict);

				formControlLabeled.Labels.Add(label);

				// Consumes the label's end tag when it had child blocks.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Label"))
				{
					reader.ReadEndElement();
				}
			}

			if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Labels"))
			{
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// The same fixed order as SerializeAllBindingTypes. Each call is a no-op unless the reader
		/// is on its block, so calling this twice in a row is harmless.
		/// </summary>
		private void DeserializeAllBindingTypes(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			this.DeserializeBindings(formControl, reader, strict);
			this.DeserializeLocalizations(formControl, reader, strict);
			this.DeserializeConditions(formControl, reader, strict);
		}

		/// <summary>
		/// Reads a Bindings block into a new collection, replacing any existing bindings on the
		/// control.
		/// </summary>
		private void DeserializeBindings(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			if (reader.NodeType != XmlNodeType.Element || !reader.Name.EndsWith("Bindings"))
			{
				return;
			}

			formControl.Bindings = new ViewDataCollection<BindingViewData>();

			// Get child nodes (Bindings).
			reader.Read(); // Move to next xml-node, either an element or sub-elements.
			while ((reader.Name == "Binding" || reader.Name.EndsWith("Bindings")) &&
				   reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.Name != "Binding")
				{
					throw new XmlException(
						"Expected child Binding but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
				}

				// All five values come from the Binding start tag before ReadStartElement moves
				// on; ContextIsSource and DefaultValueType are always read non-strictly.
				var target = DeserializeProperty<string>("Target", null, "Binding", reader, strict);
				var source = DeserializeProperty<string>("Source", null, "Binding", reader, strict);
				var contextIsSource = DeserializeProperty<bool?>("ContextIsSource", null, "Binding", reader, false);
				var defaultValue = DeserializeProperty<string>("DefaultValue", null, "Binding", reader, strict);
				var defaultValueType = DeserializeProperty<string>("DefaultValueType", null, "Binding", reader, false);

				// A Binding lacking Target or Source is dropped, but its element is still consumed
				// at the ReadStartElement below.
				if (target != null && source != null)
				{
					if (target.StartsWith("AlwaysRequestedProperty_"))
					{
						// An AlwaysRequestedProperty_ binding is skipped when an earlier
						// AlwaysRequestedProperty_ binding's Name equals this element's Target.
						// Its element is consumed before continue, so the loop stays aligned.
						if (formControl.Bindings.Items.FirstOrDefault(
							bind => bind.Key.StartsWith("AlwaysRequestedProperty_") && bind.Name == target) != null)
						{
							reader.ReadStartElement(); // This throws an exception, if the current element doesn't match what was expected.

							if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
							{
								reader.ReadEndElement();
							}
							continue;
						}
					}

					var binding = new BindingViewData()
					{
						Key = target,
						Name = source,
						ContextIsSource = contextIsSource,
					};
					if (contextIsSource != null)
					{
						binding.ContextIsSource = contextIsSource;
					}

					// The target is looked up by reflection as a public property of the control's
					// runtime type. In strict mode a missing property throws; otherwise conversion
					// runs with a null property type.
					var targetProperty = formControl.GetType().GetProperty(target);
					if (targetProperty == null && strict)
					{
						throw new XmlException(
							"There is no property called " + target + " for the control " +
							formControl.GetType().Name + ".", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
					}

					if (defaultValue != null)
					{
						binding.IsDefaultValueSet = true;
						// The condition is true when the control's runtime type is
						// FormControlComboBoxViewData or one of its base classes; then the default
						// stays the raw string. Otherwise it is converted to the target property's
						// type using the recorded DefaultValueType.
						binding.DefaultValue = formControl.GetType().IsAssignableFrom(typeof(FormControlComboBoxViewData))
							? defaultValue
							: FormToXmlSerializer.ConvertStringToTargetType(
								defaultValue, targetProperty?.PropertyType, strict, true, true, defaultValueType);
						binding.DefaultValueType = defaultValueType;
					}

					formControl.Bindings.Add(binding);
				}

				// Every Binding element is stepped into here, whether or not a binding was added.
				reader.ReadStartElement(); // This throws an exception, if the current element doesn't match what was expected.

				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Binding")
				{
					reader.ReadEndElement();
				}
			}

			// Consumes the closing tag of the Bindings block.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Bindings"))
			{
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Reads a Localizations block into a new collection; LocalizationTarget elements with the
		/// same name are merged into one target.
		/// </summary>
		private void DeserializeLocalizations(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			if (reader.NodeType != XmlNodeType.Element || !reader.Name.EndsWith("Localizations"))
			{
				return;
			}

			formControl.Localizations = new ViewDataCollection<LocalizationTargetViewData>();

			// Get child nodes (Localizations).
			reader.Read(); // Move to next xml-node, either an element or sub-elements.
			while ((reader.Name == "LocalizationTarget" || reader.Name.EndsWith("Localizations")) &&
				   reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.Name != "LocalizationTarget")
				{
					throw new XmlException(
						"Expected child LocalizationTarget but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
				}

				// The target name comes from the LocalizationTarget start tag; Read then moves to
				// its first Localization child.
				var target = DeserializeProperty<string>("Name", null, "LocalizationTarget", reader, strict);
				reader.Read();
				// The inner loop stops at the first node that is not a Localization start tag,
				// normally the target's end tag.
				while (reader.Name == "Localization" && reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.Name != "Localization")
					{
						throw new XmlException(
							"Expected child Localization but found element " + reader.Name +
							" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
					}

					// A missing Culture defaults to the neutral "en" culture.
					var culture = DeserializeProperty<CultureInfo>("Culture", CultureInfo.GetCultureInfo("en"), "Localization", reader, strict);
					var value = DeserializeProperty<string>("Value", null, "Localization", reader, strict);

					// Entries under a target with an empty name are read and skipped, which keeps
					// the reader moving.
					if (!string.IsNullOrEmpty(target))
					{
						var targetProperty = formControl.GetType().GetProperty(target);
						if (targetProperty == null && strict)
						{
							throw new XmlException(
								"There is no property called " + target + " for the control " +
								formControl.GetType().Name + ".", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
						}
						// The value string is converted to the target property's type; a null
						// property type is passed when the property is missing in non-strict mode.
						var paramValue = FormToXmlSerializer.ConvertStringToTargetType(
							value, targetProperty?.PropertyType, strict, false, false, null);
						if (target != null && culture != null)
						{
							// Reuses an existing target with the same name, creating one only on
							// first sight.
							var localizationTarget = formControl.Localizations.Items.FirstOrDefault(
								locTarget => locTarget.Name == target);
							if (localizationTarget == null)
							{
								localizationTarget = new LocalizationTargetViewData()
								{
									Name = target,
									Values = new ViewDataCollection<LocalizationViewData>()
								};
								formControl.Localizations.Add(localizationTarget);
							}
							// Only the first value per culture is kept. Cultures are compared as
							// strings, so a second de-DE entry for the same target is ignored.
							if (localizationTarget.Values.Items.All(
								localization => localization.Culture != culture.ToString()))
							{
								// Enum results are stored with IsEnumValue set so they can be told
								// apart from other values.
								if (paramValue is Enum)
								{
									localizationTarget.Values.Add(
										new LocalizationViewData()
										{
											Culture = culture.ToString(),
											Value = paramValue as Enum,
											IsEnumValue = true
										});
								}
								else
								{
									localizationTarget.Values.Add(
										new LocalizationViewData()
										{
											Culture = culture.ToString(),
											Value = paramValue
										});
								}
							}
						}
					}

					// Read, not ReadStartElement: for a Localization with content this lands on
					// its end tag, which is consumed next; for an empty element it lands on the
					// next sibling.
					reader.Read();
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Localization")
					{
						reader.ReadEndElement();
					}
				}

				// Consumes the target's end tag before the outer loop looks at the next target.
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

		/// <summary>
		/// Reads a Conditions block into a new collection; conditions are grouped under targets by
		/// name.
		/// </summary>
		private void DeserializeConditions(FormControlViewData formControl, XmlReader reader, bool strict)
		{
			if (reader.NodeType != XmlNodeType.Element || !reader.Name.EndsWith("Conditions"))
			{
				return;
			}

			formControl.Conditions = new ViewDataCollection<ConditionTargetViewData>();

			// Get child nodes (Conditions).
			reader.Read(); // Move to next xml-node, either an element or sub-elements.
			while ((reader.Name == "ConditionTarget" || reader.Name.EndsWith("Conditions")) &&
				   reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.Name != "ConditionTarget")
				{
					throw new XmlException(
						"Expected child ConditionTarget but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
				}

				// Name and DefaultValue come from the ConditionTarget start tag; Read then moves
				// to its first Condition child.
				var target = DeserializeProperty<string>("Name", null, "ConditionTarget", reader, strict);
				var defaultValue = DeserializeProperty<string>("DefaultValue", null, "ConditionTarget", reader, strict);
				reader.Read();
				while (reader.Name == "Condition" && reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.Name != "Condition")
					{
						throw new XmlException(
							"Expected child Condition but found element " + reader.Name +
							" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
					}
					
					var boundPropertyName = DeserializeProperty<string>("BoundPropertyName", null, "Condition", reader, strict);
					// A missing Operator defaults to Equality; ValueToCompare stays a plain
					// string.
					var operation = DeserializeProperty<ConditionOperatorKind>("Operator", ConditionOperatorKind.Equality, "ConditionTarget", reader, strict);
					var valueToCompare = DeserializeProperty<string>("ValueToCompare", null, "Condition", reader, strict);
					var valueToSet = DeserializeProperty<string>("ValueToSet", null, "Condition", reader, strict);

					if (!string.IsNullOrEmpty(target))
					{
						var targetProperty = formControl.GetType().GetProperty(target);
						if (targetProperty == null && strict)
						{
							throw new XmlException(
								"There is no property called " + target + " for the control " +
								formControl.GetType().Name + ".", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
						}
						// Both ValueToSet and the target's default are converted to the target
						// property's type.
						var paramValue = FormToXmlSerializer.ConvertStringToTargetType(
							valueToSet, targetProperty?.PropertyType, strict, true, false, null);
						var defaultParamValue = FormToXmlSerializer.ConvertStringToTargetType(
							defaultValue, targetProperty?.PropertyType, strict, true, false, null);
						if (target != null && boundPropertyName != null)
						{
							var conditionTarget = formControl.Conditions.Items.FirstOrDefault(
								conTarget => conTarget.Name == target);
							// Only the first ConditionTarget with a given name supplies
							// DefaultValue; later ones with that name add conditions but their
							// default is ignored. A target with no conditions is never created.
							if (conditionTarget == null)
							{
								conditionTarget = new ConditionTargetViewData()
								{
									Name = target,
									DefaultValue = defaultParamValue,
									Conditions = new ViewDataCollection<ConditionViewData>()
								};
								formControl.Conditions.Add(conditionTarget);
							}
							conditionTarget.Conditions.Add(
								new ConditionViewData()
								{
									ValueToSet = paramValue,
									BoundPropertyName = boundPropertyName,
									Operator = operation,
									ValueToCompare = valueToCompare
								});
						}
					}

					// As with localizations, Read moves off the Condition start tag, and its end
					// tag, if any, is consumed next.
					reader.Read();
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Condition")
					{
						reader.ReadEndElement();
					}
				}

				// Consumes the ConditionTarget end tag.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("ConditionTarget"))
				{
					reader.ReadEndElement();
				}
			}

			// Consumes the closing tag of the Conditions block.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name.EndsWith("Conditions"))
			{
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Builds a nested panel from the element name and reads its type-specific values from the
		/// start tag. The shared body below then reads the rest. Any other element name throws.
		/// </summary>
		private FormControlPanelViewData DeserializeRecursive(
			XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			FormControlPanelViewData formPanel;
			if (reader.Name == "Panel")
			{
				formPanel = new FormControlPanelViewData();

				formPanel.Controls = new ViewDataCollection<FormControlViewData>();
			}
			else if (reader.Name == "TabPage")
			{
				formPanel = new FormControlTabPageViewData
				{
					Header = DeserializeProperty<string>("Header", null, "TabPage", reader, strict),
					Controls = new ViewDataCollection<FormControlViewData>()
				};

				// The designer Uuid is read non-strictly and falls back to Guid.Empty, only when
				// designer properties are requested.
				if (deserializeDesignerProperties)
				{
					formPanel.AttachedDesignerProperties =
						new AttachedDesignerPropertiesViewData()
						{
							Uuid =
								DeserializeProperty<Guid>(
									"AttachedDesignerProperty.Uuid", Guid.Empty, "TabPage", reader, false)
						};
				}
			}
			else if (reader.Name == "GroupBox")
			{
				formPanel = new FormControlGroupBoxViewData
				{
					Header = DeserializeProperty<string>("Header", null, "GroupBox", reader, strict),
					Style = DeserializeProperty<FormControlGroupBoxStyleKind>("Style", FormControlGroupBoxStyleKind.Classic, "GroupBox", reader, strict),
					Controls = new ViewDataCollection<FormControlViewData>()
				};
			}
			else
			{
				throw new XmlException(
						"Expected element Panel, TabPage or GroupBox but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
			}

			// The rest of the panel, including its end tag, is consumed by the shared body.
			return DeserializeRecursive(formPanel, reader, deserializeDesignerProperties, strict);
		}

		/// <summary>
		/// Expects the reader on the panel's start tag: it reads common properties and Orientation
		/// from there, then every child, then the panel's end tag.
		/// </summary>
		private FormControlPanelViewData DeserializeRecursive(
			FormControlPanelViewData formPanel, XmlReader reader, bool deserializeDesignerProperties, bool strict)
		{
			DeserializeFormControlProperties(formPanel, reader, deserializeDesignerProperties, strict);

			formPanel.Orientation = DeserializeProperty<OrientationKind>(
				"Orientation", OrientationKind.Vertical, null, reader, strict);

			// An empty panel element has no children. Read moves past it, and its binding blocks
			// and controls stay as initialized.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return formPanel;
			}

			reader.Read();
			// Binding blocks are looked for both before and after the Buttons block. For the root,
			// Serialize writes them after the buttons, so the second call finds them; for other
			// panels the first call does.
			DeserializeAllBindingTypes(formPanel, reader, strict);

			if (formPanel is FormLayoutViewData layout)
			{
				DeserializeLayoutButtons(layout, reader, deserializeDesignerProperties, strict);
			}

			DeserializeAllBindingTypes(formPanel, reader, strict);

			// Each iteration must consume exactly one child element. The panel's end tag then ends
			// the loop.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// Get all form controls
				FormControlViewData formControl = null;
				// Set by branches that add their control and consume its whole element themselves.
				bool alreadyDeserialized = false;
				if (reader.Name == "Button")
				{
					// New form control Button and its properties.
					formControl = new FormControlButtonViewData()
					{
						Caption = DeserializeProperty<string>("Caption", null, "Button", reader, strict),
					};
				}
				else if (reader.Name == "CheckBox")
				{
					// New form control CheckBox and its properties.
					formControl = new FormControlCheckBoxViewData()
					{
						Caption = DeserializeProperty<string>("Caption", null, "CheckBox", reader, strict),
						IsChecked = DeserializeProperty<bool>("IsChecked", false, "CheckBox", reader, strict),
					};
				}
				else if (reader.Name == "ComboBox")
				{
					// ComboBox has no own values; its common properties and child blocks are read
					// by the shared code after the chain.
					formControl = new FormControlComboBoxViewData();
				}
				else if (reader.Name == "TextBlock")
				{
					// New form control TextBlock and its properties.
					formControl = new FormControlTextBlockViewData()
					{
						Caption = DeserializeProperty<string>("Caption", null, "TextBlock", reader, strict),
						IsMultiLine = DeserializeProperty<bool>("IsMultiLine", false, "TextBlock", reader, strict),
						ShowBorder = DeserializeProperty<bool>("ShowBorder", false, "TextBlock", reader, strict),
					};
				}
				else if (reader.Name == "GroupBox")
				{
					// Add directly, because this can be recursive.
					alreadyDeserialized = true;
					// Nested panels recurse through the factory, which consumes the whole element
					// including its end tag.
					formPanel.Controls.Add(DeserializeRecursive(reader, deserializeDesignerProperties, strict));
				}
				else if (reader.Name == "Panel")
				{
					// Add directly, because this can be recursive.
					alreadyDeserialized = true;
					formPanel.Controls.Add(DeserializeRecursive(reader, deserializeDesignerProperties, strict));
				}
				else if (reader.Name == "TabControl")
				{
					// TabControl is read inline: its own values, its common properties, its
					// blocks, then each TabPage through the factory.
					alreadyDeserialized = true;
					var tabControl = new FormControlTabControlViewData()
					{
						TabOrderHash = DeserializeProperty<int>(
							"TabOrderHash", 0, "TabControl", reader, strict),
						TabPages = new ViewDataCollection<FormControlTabPageViewData>(),
					};

					DeserializeFormControlProperties(
						tabControl, reader, deserializeDesignerProperties, strict);

					if (deserializeDesignerProperties)
					{
						tabControl.AttachedDesignerProperties =
							new AttachedDesignerPropertiesViewData()
							{
								ShownTabPageUuid =
									DeserializeProperty<Guid>(
										"AttachedDesignerProperty.ShownTabPageUuid",
										Guid.Empty, "TabControl", reader, false)
							};
					}

					// Get child nodes (TabPages); an empty TabControl element has none.
					bool isEmptyTabControl = reader.IsEmptyElement;
					reader.ReadStartElement("TabControl");
					if (!isEmptyTabControl)
					{
						DeserializeAllBindingTypes(tabControl, reader, strict);
					}
					// Every child here goes through the factory and is cast to a tab page. A Panel
					// or GroupBox in this position is built, then fails the cast, and the outer
					// catch wraps the error.
					while (!isEmptyTabControl && reader.NodeType != XmlNodeType.EndElement)
					{
						tabControl.TabPages.Add((FormControlTabPageViewData) DeserializeRecursive(
							reader, deserializeDesignerProperties, strict));
					}
					// The tab control is added after its pages are read, then its end tag is
					// consumed if present.
					formPanel.Controls.Add(tabControl);
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "TabControl")
					{
						reader.ReadEndElement();
					}
				}
				else if (reader.Name == "TextBox")
				{
					// New form control TextBox and its properties.
					formControl = new FormControlTextBoxViewData()
					{
						Text = DeserializeProperty<string>("Text", null, "TextBox", reader, strict),
						IsReadOnly = DeserializeProperty<bool>("IsReadOnly", false, "TextBox", reader, strict),
						IsMultiLine = DeserializeProperty<bool>("IsMultiLine", false, "TextBox", reader, strict),
						IsMandatory = DeserializeProperty<bool>("IsMandatory", false, "TextBox", reader, strict),
						ValidationError = DeserializeProperty<string>(
							"ValidationError", null, "TextBox", reader, strict),
					};
				}
				else if (reader.Name == "Memo")
				{
					// IsFormatted is always set to true and is not read from the XML.
					formControl = new FormControlMemoViewData()
					{
						Text = DeserializeProperty<string>("Text", null, "Memo", reader, strict),
						IsReadOnly = DeserializeProperty<bool>("IsReadOnly", false, "Memo", reader, strict),
						IsFormatted = true,
					};
				}
				else if (reader.Name == "Reference")
				{
					// New form control Reference and its properties.
					formControl = new FormControlReferenceViewData()
					{
						IsSelectButtonVisible = DeserializeProperty<bool>("IsSelectButtonVisible", true, "Reference", reader, strict),
						IsNavigationButtonVisible = DeserializeProperty<bool>("IsNavigationButtonVisible", false, "Reference", reader, strict),
						NavigationKind = DeserializeProperty<FormControlReferenceNavigationKind>("NavigationKind", FormControlReferenceNavigationKind.Open, "Reference", reader, strict),
					};
				}
				else if (reader.Name == "ReferringElements")
				{
					// New form control ReferringElements and its properties.
					formControl = new FormControlReferringElementsViewData()
					{
						Sorting = DeserializeProperty<RelationshipSortingKind>("Sorting", RelationshipSortingKind.Undefinded, "ReferringElements", reader, strict),
					};
				}
				else if (reader.Name == "References")
				{
					// New form control References and its properties.
					formControl = new FormControlReferencesViewData()
					{
						IsAddButtonVisible = DeserializeProperty<bool>("IsAddButtonVisible", true, "References", reader, strict),
						IsRemoveButtonVisible = DeserializeProperty<bool>("IsRemoveButtonVisible", true, "References", reader, strict),
						Sorting = DeserializeProperty<RelationshipSortingKind>("Sorting", RelationshipSortingKind.Undefinded, "References", reader, strict),
					};
				}
				else if (reader.Name == "DateTimeBox")
				{
					// Value, MinValue and MaxValue are read non-strictly, so missing or unreadable
					// dates fall back to null or the fixed bounds instead of failing.
					formControl = new FormControlDateTimeBoxViewData()
					{
						Value = DeserializeProperty<DateTime?>("Value", null, "DateTimeBox", reader, false),
						MinValue = DeserializeProperty<DateTime>("MinValue", new DateTime(1970, 1, 1, 0, 0, 0), "DateTimeBox", reader, false),
						MaxValue = DeserializeProperty<DateTime>("MaxValue", new DateTime(2100, 12, 31, 23, 59, 59), "DateTimeBox", reader, false),
						Type = DeserializeProperty<FormControlDateTimeBoxType>("Type", FormControlDateTimeBoxType.DateTime, "DateTimeBox", reader, strict),
						IsReadOnly = DeserializeProperty<bool>("IsReadOnly", false, "DateTimeBox", reader, strict),
					};
				}
				else if (reader.Name == "Image")
				{
					// Image data is read non-strictly, with a null default.
					formControl = new FormControlImageViewData()
					{
						Data = DeserializeProperty<byte[]>("Data", null, "Image", reader, false),
						ScaleImage = DeserializeProperty<bool>("ScaleImage", true, "Image", reader, strict),
						ShowBorder = DeserializeProperty<bool>("ShowBorder", false, "Image", reader, strict),
					};
				}
				else if (reader.Name == "Link")
				{
					formControl = new FormControlLinkViewData()
					{
						IsReadOnly = DeserializeProperty<bool>("IsReadOnly", false, "Link", reader, strict),
						Value = DeserializeProperty<string>("Value", null, "Link", reader, strict),
					};
				}
				else if (reader.Name == "Separator")
				{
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
						IsAddButtonVisible = DeserializeProperty<bool>("IsAddButtonVisible", true, "Variations", reader, strict),
						IsRemoveButtonVisible = DeserializeProperty<bool>("IsRemoveButtonVisible", true, "Variations", reader, strict),
						SourceType = DeserializeProperty<FormControlVariationsSourceType>("SourceType", FormControlVariationsSourceType.AssignedVariations, "Variations", reader, strict),
					};
				}
				else if (reader.Name == "History")
				{
					formControl = new FormControlHistoryViewData();
				}
				else
				{
					// Any element name not listed above stops reading with its line and position.
					throw new XmlException(
						"Expected child FormControl but found element " + reader.Name +
						" instead.", null, ((IXmlLineInfo) reader).LineNumber, ((IXmlLineInfo) reader).LinePosition);
				}

				// This is the shared path for leaf controls: common properties come from the same
				// start tag, the control is added, then its child blocks are read.
				if (formControl != null && !alreadyDeserialized)
				{
					if (formControl is FormControlLabeledViewData)
					{
						DeserializeFormControlProperties(
							(FormControlLabeledViewData) formControl,
							reader, deserializeDesignerProperties, strict);
					}
					else
					{
						DeserializeFormControlProperties(
							formControl,
							reader, deserializeDesignerProperties, strict);
					}
					
					formPanel.Controls.Add(formControl);

					// Moves into the control's children, or past it entirely when the element is
					// empty.
					reader.ReadStartElement();

					this.DeserializeSubElements(formControl, reader, deserializeDesignerProperties, strict);

					// The end tag is consumed only when its name equals GetShortTechnicalName, so
					// those names must match the element names dispatched on above.
					if (reader.NodeType == XmlNodeType.EndElement && reader.Name == formControl.GetShortTechnicalName())
					{
						reader.ReadEndElement();
					}
				}
			}

			// End current FormPanel.
			reader.ReadEndElement();

			return formPanel;
		}
		#endregion
	}
}
