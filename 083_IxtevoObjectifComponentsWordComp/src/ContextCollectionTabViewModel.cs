/*
 * Edits a bookmark bound to a named context collection, with a second expression part, a sort
 * expression and a document template. Changing CollectionName re-derives the example text, clears
 * the second expression part and swaps the valid templates when the collection's type changes. It
 * also raises change notices for Predicates and the two property lists, which query WordService on
 * every get. DocumentTemplate is matched by key against ValidDocumentTemplates. Validate adds a
 * collection name and a template key to the base check, and FromXml and ToXml map the state to and
 * from a bookmark XML element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    /// <summary>
    /// ViewModel class representing the UI for the context collection tab
    /// </summary>
    public class ContextCollectionTabViewModel : BookmarkEditorViewModel
    {
        private string _collectionName;
        private string _collectionExpressionPart2 = string.Empty;
        private string _sortExpression = string.Empty;
        /// <summary>
        /// Keyed by collection name. The instance never changes, so callers fill it in place;
        /// CollectionNameChanged expects each key at most once, since SingleOrDefault throws on a
        /// duplicate.
        /// </summary>
        private readonly ObservableCollection<KeyValuePair<string, CollectionInfoViewModel>> _publicCollections = new ObservableCollection<KeyValuePair<string, CollectionInfoViewModel>>();
        private readonly Dictionary<string, Dictionary<string, string>> _allAvailableDocumentTemplates = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> _validDocumentTemplates = new Dictionary<string, string>();
        private KeyValuePair<string, string> _documentTemplate;

        public string CollectionName
        {
            get => _collectionName;
            set
            {
                // Returning early on an equal value keeps the resets and notifications below from
                // running when nothing changed.
                if (_collectionName == value) { return; }

                var oldCollection = _collectionName;
                // Stored before the calls below because they rerun Validate, which must already
                // see the new name.
                _collectionName = value;
                SetExampleText(_collectionName);
                // The second expression part belongs to the previous collection, so every change
                // clears it.
                CollectionExpressionPart2 = string.Empty;
                CollectionNameChanged(oldCollection, _collectionName);
                NotifyPropertyChanged(nameof(CollectionName));
                // Predicates and the two property lists are computed from CollectionName on each
                // get, so their notices are raised by hand here.
                NotifyPropertyChanged(nameof(Predicates));
                NotifyPropertyChanged(nameof(CollectionElementProperties));
                NotifyPropertyChanged(nameof(SortElementProperties));
                Validate();
            }
        }

        /// <summary>
        /// Overloaded method for setting examples
        /// </summary>
        public void SetExampleText(string collectionName)
        {
            SetExampleText(collectionName, PublicCollections);
        }

        /// <summary>
        /// Searches the dictionary for a particular collection name. If found, use the localized display name to set the example text.
        /// </summary>
        public void SetExampleText(
             string collectionName,
             ObservableCollection<KeyValuePair<string, CollectionInfoViewModel>> availableCollections)
        {
            if (string.IsNullOrEmpty(collectionName) || availableCollections == null)
            {
                ExampleText = collectionName;
                return;
            }

            // Select yields the matching value, or null when no key matches, so an unknown name
            // falls through to the raw name.
            var found = availableCollections.Where(item => item.Key == collectionName).Select(item => item.Value).FirstOrDefault();
            // Example: key "Orders" with display name "Open orders" sets ExampleText to "Open
            // orders"; with a blank display name it stays "Orders".
            if (found == null || string.IsNullOrWhiteSpace(found.DisplayName))
            {
                ExampleText = collectionName;
                return;
            }
            ExampleText = found.DisplayName;
        }

        private void CollectionNameChanged(string oldName, string newName)
        {
            // The type string comes from the entry's Value. A name missing from PublicCollections,
            // including the initial null, counts as an empty type.
            string oldType = PublicCollections.Any(pc => pc.Key == oldName) ? PublicCollections.SingleOrDefault(k => k.Key == oldName).Value.Value ?? string.Empty : string.Empty;
            string newType = PublicCollections.Any(pc => pc.Key == newName) ? PublicCollections.SingleOrDefault(k => k.Key == newName).Value.Value ?? string.Empty : string.Empty;

            // Templates depend only on the collection type, so switching between two collections
            // of the same type keeps the chosen template.
            if (!newType.Equals(oldType))
            {
                ElementContextInfo elementContext = WordService.EnsureElementContextInfoExists(newType);
                ValidDocumentTemplates = elementContext.DocumentTemplates;

                // The old template may not suit the new type, so it is reset to the default pair,
                // whose null key keeps the bookmark invalid until a template is picked.
                DocumentTemplate = new KeyValuePair<string, string>();
            }
        }

        public ObservableCollection<string> Predicates
        {
            get
            {
                // Common predicates form the base list; typed ones are added only when the
                // collection's element type is known.
                var predicates = WordService.ContextInfo != null
                    ? WordService.ContextInfo.CommonPredicates.ToList()
                    : new List<string>();

                // The lookup uses ContextInfo's own collections, not this view model's
                // PublicCollections. If the name is not found, an empty list is returned and the
                // common predicates are dropped too.
                if (WordService.ContextInfo != null && CollectionName != null && WordService.ContextInfo.PublicCollections.TryGetValue(CollectionName, out PropertyOrCollectionInfo collection))
                {
                    if (WordService.TryGetElementContextInfo(collection.TypeAsString, out ElementContextInfo elementContext))
                    {
                        predicates.AddRange(elementContext.TypedPredicates);
                    }

                    // Keeps only the text after the last dot: "Order.Customer.IsActive" becomes
                    // "IsActive". A name without a dot gives LastIndexOf -1, so Substring(0) keeps
                    // it whole.
                    return new ObservableCollection<string>(predicates.Select(p => p.Substring(p.LastIndexOf('.') + 1)));
                }

                return new ObservableCollection<string>();
            }
        }

        public Dictionary<string, string> CollectionElementProperties
        {
            get
            {
                var properties = new Dictionary<string, string>();
                // Any missing piece (no context, no name, unknown collection or unknown element
                // type) yields an empty dictionary instead of an error.
                if (WordService.ContextInfo == null
                    || CollectionName == null
                    || !WordService.ContextInfo.PublicCollections.TryGetValue(CollectionName, out PropertyOrCollectionInfo collection)
                    || !WordService.TryGetElementContextInfo(collection.TypeAsString, out ElementContextInfo elementContext))
                {
                    return properties;
                }

                // Properties typed "Collection" are excluded. The rest map property key to
                // localized navigation path, ordered by that path.
                return elementContext.PublicPropertiesWithType
                    .Where(propertyWithType => propertyWithType.Value.TypeAsString != "Collection")
                    .OrderBy(kvp => kvp.Value.LocalizedNavigationPath)
                    .ToDictionary(property => property.Key, property => property.Value.LocalizedNavigationPath);
            }
        }

        public Dictionary<string, string> SortElementProperties
        {
            get
            {
                if (string.IsNullOrEmpty(CollectionName))
                {
                    return new Dictionary<string, string>();
                }

                if (WordService.ContextInfo == null
                    || !WordService.ContextInfo.PublicCollections.TryGetValue(CollectionName, out PropertyOrCollectionInfo collection)
                    || !WordService.TryGetElementContextInfo(collection.TypeAsString, out ElementContextInfo elementContext))
                {
                    return new Dictionary<string, string>();
                }

                // Same filtering as CollectionElementProperties, drawn from the element type's
                // sort properties.
                return elementContext.SortPropertiesWithType
                    .Where(propertyWithType => propertyWithType.Value.TypeAsString != "Collection")
                    .OrderBy(kvp => kvp.Value.LocalizedNavigationPath)
                    .ToDictionary(property => property.Key, property => property.Value.LocalizedNavigationPath);
            }
        }

        public string CollectionExpressionPart2
        {
            get => _collectionExpressionPart2;
            set
            {
                // Null becomes empty. Validate runs only to refresh IsValid, since this value is
                // not part of the check.
                _collectionExpressionPart2 = value ?? string.Empty;
                NotifyPropertyChanged(nameof(CollectionExpressionPart2));
                Validate();
            }
        }

        public string SortExpression
        {
            get => _sortExpression;
            set
            {
                _sortExpression = value ?? string.Empty;
                NotifyPropertyChanged(nameof(SortExpression));
                Validate();
            }
        }

        public ObservableCollection<KeyValuePair<string, CollectionInfoViewModel>> PublicCollections =>
            _publicCollections;

        public Dictionary<string, Dictionary<string, string>> AllAvailableDocumentTemplates =>
            _allAvailableDocumentTemplates;

        public Dictionary<string, string> ValidDocumentTemplates
        {
            get { return _validDocumentTemplates; }
            set
            {
                // Null becomes an empty dictionary, so the template matcher can call Any without a
                // null check.
                _validDocumentTemplates = value ?? new Dictionary<string, string>();
                NotifyPropertyChanged(nameof(ValidDocumentTemplates));
            }
        }

        public KeyValuePair<string, string> DocumentTemplate
        {
            get { return _documentTemplate; }
            set
            {
                // The incoming pair is replaced by the valid entry with the same key, so its
                // display name comes from the valid list.
                _documentTemplate = MatchDocumentTemplateToValidTemplates(value);
                NotifyPropertyChanged(nameof(DocumentTemplate));
                Validate();
            }
        }
        /// <summary>
        /// Returns the valid entry whose key equals value's key, otherwise value unchanged.
        /// Example: value ("T1", "") with valid templates {T1: Invoice} gives ("T1", "Invoice"). A
        /// miss shows up as FirstOrDefault's default pair with a null Key. An empty valid list, or
        /// a default value whose null key matches no entry, also returns value as given.
        /// </summary>
        private KeyValuePair<string, string> MatchDocumentTemplateToValidTemplates(KeyValuePair<string, string> value)
        {
            if (!ValidDocumentTemplates.Any()) { return value; }

            var match = ValidDocumentTemplates.FirstOrDefault(cur => cur.Key == value.Key);
            if (match.Key != null) { return match; }

            return value;
        }

        public static ContextCollectionTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength)
        {
            // Returns null for a missing element or for one whose name is not the bookmark root.
            if (bookmarkElement == null || bookmarkElement.Name != OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT) { return null; }

            XElement exampleTextElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
            XElement collectionElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_NAME);
            XElement collectionExpression2Element = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_EXPRESSION_PART_2);
            XElement sortExpressionElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_SORT_EXPRESSION);
            XElement templateId = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_TEMPLATE_ID);
            XElement templateName = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME);

            // Each child is optional; a missing one reads as an empty string.
            string exampleText = exampleTextElement == null ? string.Empty : exampleTextElement.Value;
            string collectionName = collectionElement == null ? string.Empty : collectionElement.Value;
            string collectionExpressionPart2 = collectionExpression2Element == null ? string.Empty : collectionExpression2Element.Value;
            string sortExpression = sortExpressionElement == null ? string.Empty : sortExpressionElement.Value;
            string templateIdString = templateId == null ? string.Empty : templateId.Value;
            string templateNameString = templateName == null ? string.Empty : templateName.Value;

            // Initializer order matters: the CollectionName setter clears
            // CollectionExpressionPart2 and may reset DocumentTemplate, so both are assigned after
            // it. On a fresh instance PublicCollections is empty, so the type compares as
            // unchanged, ValidDocumentTemplates stays empty and the template pair is kept as read.
            // An empty bookmarkName leads Validate to assign a generated GUID as the ID.
            ContextCollectionTabViewModel viewModel = new ContextCollectionTabViewModel
            {
                BookmarkID = bookmarkName ?? string.Empty,
                MaxBookmarkNameLength = maxBookmarkNameLength,
                ExampleText = exampleText,
                CollectionName = collectionName,
                CollectionExpressionPart2 = collectionExpressionPart2,
                SortExpression = sortExpression,
                DocumentTemplate = new KeyValuePair<string, string>(templateIdString, templateNameString)
            };

            return viewModel;
        }

        public override XElement ToXml()
        {
            // The name attribute is BookmarkName, which the base class takes from the example
            // text. The return type is looked up in PublicCollections. An unknown name gives a
            // default pair with a null Value, and XElement ignores null content, so an empty
            // element is written. FromXml reads such empty elements back as empty strings.
            return new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT,
                    new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND,
                        OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_COLLECTION),
                    new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, BookmarkName),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT, ExampleText),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_TEMPLATE_ID, DocumentTemplate.Key),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME, DocumentTemplate.Value),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_NAME, CollectionName),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_RETURN_TYPE_NAME, _publicCollections.FirstOrDefault(k => k.Key == CollectionName).Value?.Value),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_EXPRESSION_PART_2, CollectionExpressionPart2),
                    new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_SORT_EXPRESSION, SortExpression)
                );

        }

        public override void Clear()
        {
            base.Clear();

            // If the name is already empty the setter returns early without touching the template,
            // so the template is reset explicitly below as well.
            CollectionName = string.Empty;
            DocumentTemplate = new KeyValuePair<string, string>();
        }

        protected override bool Validate()
        {
            // The base call assigns IsValid first, so listeners may briefly see its result before
            // the stricter combined value assigned below.
            _isValid = base.Validate()
                && !string.IsNullOrEmpty(CollectionName)
                && !string.IsNullOrEmpty(DocumentTemplate.Key);

            return IsValid = _isValid;
        }
    }
}
