/*
 * Holds the editor state for a bookmark that shows a context property in the Word document, and
 * converts that state to and from bookmark XML. The ContextExpression pair drives most of the
 * class: setting it refreshes the example text, reloads the document templates valid for the
 * expression's type through WordService, resets the chosen template and revalidates.
 * DocumentTemplate must therefore be set after ContextExpression, because a type change clears the
 * template. When the pair is set, DocumentTemplate is snapped to the matching entry in
 * ValidDocumentTemplates, so the stored name comes from the loaded list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using OfficeServices = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    public class ContextPropertyTabViewModel : BookmarkEditorViewModel
    {
        /// <summary>
        /// Lookup source for the one-argument SetExampleText; nothing in this class adds to it, so
        /// it stays empty until a caller fills it, and until then the example text falls back to
        /// the raw key.
        /// </summary>
        private readonly ObservableCollection<PropertyInfoViewModel> _availableProperties =
            new ObservableCollection<PropertyInfoViewModel>();

        /// <summary>
        /// Key is the expression text and Value its type name; the type "Image" marks an image
        /// expression, and any other non-empty type is used to load document templates.
        /// </summary>
        private KeyValuePair<string, string> _contextExpression;
        private bool _allowUpscaling;
        private KeyValuePair<string, string> _documentTemplate;
        /// <summary>
        /// Never null, because the ValidDocumentTemplates setter turns null into an empty
        /// dictionary; an empty dictionary means any DocumentTemplate is accepted unchanged.
        /// </summary>
        private Dictionary<string, string> _validDocumentTemplates = new Dictionary<string, string>();

        #region Properties

        public KeyValuePair<string, string> ContextExpression
        {
            get => _contextExpression;
            // The order matters: the example text is derived first, then PropertyNameChanged may
            // reload the templates and reset DocumentTemplate, and only then are the dependent
            // flags and BookmarkName announced and Validate run on the final state.
            set
            {
                KeyValuePair<string, string> oldValue = _contextExpression;
                _contextExpression = value;
                SetExampleText(_contextExpression.Key);
                PropertyNameChanged(oldValue, value);
                NotifyPropertyChanged(nameof(ContextExpression));
                NotifyPropertyChanged(nameof(ContextExpressionIsImage));
                NotifyPropertyChanged(nameof(ContextExpressionIsEntityOrWrapper));
                NotifyPropertyChanged(nameof(BookmarkName));
                Validate();
            }
        }

        /// <summary>
        /// Treats "Image" and null as an empty type, so switching between them leaves the templates
        /// alone. Example: an old type of "Customer" and a new type of "Image" give "Customer" and
        /// "", which differ, so the template list is emptied and the template is reset. An empty
        /// new type empties the list, and any other type fetches the list from WordService, which
        /// caches it per type name.
        /// </summary>
        private void PropertyNameChanged(KeyValuePair<string, string> oldValue, KeyValuePair<string, string> value)
        {
            string oldValueTypeString = oldValue.Value == "Image" ? string.Empty : oldValue.Value ?? string.Empty;
            string newValueTypeString = value.Value == "Image" ? string.Empty : value.Value ?? string.Empty;
            
            // Only refresh document templates if the type has really changed
            if (string.Equals(newValueTypeString, oldValueTypeString, StringComparison.Ordinal))
            {
                return;
            }
            
            if (string.IsNullOrEmpty(newValueTypeString))
            {
                ValidDocumentTemplates = new Dictionary<string, string>();
            }
            else
            {
                OfficeServices.ElementContextInfo elementContextInfo =
                    WordService.EnsureElementContextInfoExists(newValueTypeString);
                ValidDocumentTemplates = elementContextInfo.DocumentTemplates;
            }

            // A default KeyValuePair has null Key and Value; it clears a template chosen for the
            // previous type, which may not exist in the new list.
            DocumentTemplate = new KeyValuePair<string, string>();
        }

        public ObservableCollection<PropertyInfoViewModel> AvailableProperties => _availableProperties;
        #endregion

 
        #region Static methods

        /// <summary>
        /// Returns null when the element is missing, is not a bookmark root, or lacks the context
        /// expression or example text element. A missing upscaling, template id or template name
        /// element gives false or an empty string.
        /// </summary>
        public static ContextPropertyTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength) 
        {
            if ((bookmarkElement == null) || (bookmarkElement.Name != OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT))
            {
                return null;
            }

            XElement exampleElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
            XElement contextExpressionElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_CONTEXT_EXPRESSION);
            XElement allowUpscalingElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING);
            XElement documentTemplateIdElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_TEMPLATE_ID);
            XElement documentTemplateNameElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME);
            
            string exampleValue = exampleElement?.Value ?? string.Empty;
            string expression = contextExpressionElement?.Value ?? string.Empty;
            // The stored type is not read back from the XML; it is looked up again from the
            // document context's public getters, and is empty when no context info is loaded or
            // the expression is unknown.
            string propertyKey = WordService.ContextInfo?.PublicGetters.ContainsKey(expression) == true
                ? WordService.ContextInfo.PublicGetters[expression].TypeAsString
                : string.Empty;
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace;
            // any other text throws a FormatException out of FromXml.
            bool allowUpscaling = allowUpscalingElement != null && bool.Parse(allowUpscalingElement.Value);
            string documentTemplateKey = documentTemplateIdElement?.Value ?? string.Empty;
            string documentTemplateValue = documentTemplateNameElement?.Value ?? string.Empty;


            // This check runs after the values have been read, which is harmless because every
            // read above tolerates a missing element.
            if ((contextExpressionElement == null) || (exampleElement == null))
            {
                return null;
            }

            // The initializer runs in order: setting ContextExpression writes the key as the
            // example text, since AvailableProperties is still empty, and loads the templates.
            // ExampleText then replaces that with the stored value, and DocumentTemplate is
            // matched against the loaded templates.
            ContextPropertyTabViewModel result = new ContextPropertyTabViewModel
            {
                BookmarkID = bookmarkName ?? string.Empty,
                MaxBookmarkNameLength = maxBookmarkNameLength,
                ContextExpression = new KeyValuePair<string, string>(expression, propertyKey),
                ExampleText = exampleValue,
                AllowUpscaling = allowUpscaling,
                DocumentTemplate = new KeyValuePair<string, string>(documentTemplateKey, documentTemplateValue)
            };

            return result;
        }

        #endregion

      
        #region Overrides, instance methods

        /// <summary>
        /// Also writes the property type element, which FromXml ignores. Bool content is written as
        /// "true" or "false", which bool.Parse reads back.
        /// </summary>
        public override XElement ToXml()
        {
            XElement bookmarkElement =
                new XElement(OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT,
                    new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_PROPERTY),
                    new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
                     new XElement(OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT, this.ExampleText), 
                     new XElement(OFFICEDOCUMENT.XML_TAG_CONTEXT_EXPRESSION, this.ContextExpression.Key),
                     new XElement(OFFICEDOCUMENT.XML_TAG_PROPERTY_TYPE_TYPE, this.ContextExpression.Value),
                     new XElement(OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING, this.AllowUpscaling),
                     new XElement(OFFICEDOCUMENT.XML_TAG_TEMPLATE_ID, this.DocumentTemplate.Key),
                     new XElement(OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME, this.DocumentTemplate.Value) 
                    );
            
            return bookmarkElement;
        }
        public override void Clear()
        {
            // Going through the setter empties the example text, clears the templates if the
            // previous type was a non-image type, and revalidates before the base class clears its
            // own state.
            this.ContextExpression = new KeyValuePair<string, string>("", "");
            base.Clear();
        }

        public bool ContextExpressionIsImage => (ContextExpression.Value == "Image");
        public bool ContextExpressionIsEntityOrWrapper {
            get
            {
                return !String.IsNullOrEmpty(ContextExpression.Value) && (ContextExpression.Value != "Image");
            }
        }

        public bool AllowUpscaling {
            get { return _allowUpscaling; }
            set
            {
            _allowUpscaling = value;
            NotifyPropertyChanged(nameof(AllowUpscaling));
            }
        }

        /// <summary>
        /// The key check runs only when the base rules pass, and the result is also stored in
        /// IsValid for binding.
        /// </summary>
        protected override bool Validate()
        {
            bool result = base.Validate() && !String.IsNullOrEmpty(ContextExpression.Key);
            IsValid = result;
            return result;
        }

        /// <summary>
        /// An image bookmark is named after its expression key, for example "Logo"; any other
        /// bookmark uses the base name.
        /// </summary>
        public override string BookmarkName
        {
            get
            {
                if (ContextExpressionIsImage)
                {
                    return ContextExpression.Key;
                   
                }

                return base.BookmarkName;
            }
        }

        #endregion
        
        public Dictionary<string, string> ValidDocumentTemplates
        {
            get { return _validDocumentTemplates; }
            set
            {
                // Replaces null with an empty dictionary so Any() in
                // MatchDocumentTemplateToValidTemplates never sees null.
                _validDocumentTemplates = (value != null) ? value : new Dictionary<string, string>();
                NotifyPropertyChanged(nameof(ValidDocumentTemplates));
            }
        }

        public KeyValuePair<string, string> DocumentTemplate
        {
            get { return _documentTemplate; }
            set
            {
                _documentTemplate = MatchDocumentTemplateToValidTemplates(value);
                NotifyPropertyChanged(nameof(DocumentTemplate));
                Validate();
            }
        }

        /// <summary>
        /// With valid templates {"T1":"Letter"}, the value ("T1","Old") becomes ("T1","Letter"). An
        /// unmatched key returns the default pair, whose null Key leads back to the given value,
        /// and an empty list returns the value as it is.
        /// </summary>
        private KeyValuePair<string, string> MatchDocumentTemplateToValidTemplates(
            KeyValuePair<string, string> value)
        {
            if (!ValidDocumentTemplates.Any())
            {
                return value;
            }
            
            KeyValuePair<string, string> matchedValue =
                ValidDocumentTemplates.FirstOrDefault(cur => cur.Key == value.Key);
            if (matchedValue.Key != null)
            {
                return matchedValue;
            }
            
            return value;
        }

        #region Setting of ExampleText
        
        public void SetExampleText(string propertyKey)
        {
            SetExampleText(propertyKey, AvailableProperties);
        }

        /// <summary>
        /// Falls back to the key itself when the key is empty, no collection is given, no entry
        /// matches or the match has a blank display name. For example, key "Name" whose display
        /// name is "Customer name" gives "Customer name", and a whitespace-only display name gives
        /// "Name".
        /// </summary>
        public void SetExampleText(string propertyKey, ObservableCollection<PropertyInfoViewModel> availableProperties)
        {
            if (string.IsNullOrEmpty(propertyKey) || availableProperties == null)
            {
                ExampleText = propertyKey;
                return;
            }
     
            PropertyInfoViewModel selectedKeyValuePair = availableProperties.FirstOrDefault(p => p.Key == propertyKey);

            if (selectedKeyValuePair == null || string.IsNullOrWhiteSpace(selectedKeyValuePair.DisplayName))
            {
                ExampleText = propertyKey;
                return;
            }

            ExampleText = selectedKeyValuePair.DisplayName;
        }

        #endregion
    }
}
