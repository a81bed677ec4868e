/*
 * Holds the editor state for a bookmark that inserts a query result as a table, and converts it to
 * and from bookmark XML. The selected query's stereotype decides the format: "QueryInstance"
 * writes the query-instance kind and tags, and anything else writes the hierarchical-query kind.
 * The table style is stored as its index in TableStyleTemplates.AvailableTableStyles, and
 * BookmarkName is the name of the matching entry in AvailableQueries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
    public class QueryTabViewModel : BookmarkEditorViewModel
    {
        /// <summary>
        /// Source for BookmarkName and the choice of kind in ToXml; an id with no entry here leaves
        /// the name empty.
        /// </summary>
        private readonly ObservableCollection<QueryViewModel> _availableQueries = new ObservableCollection<QueryViewModel>();

        private string _queryId;

        private TableStyle _selectedTableStyle;

        #region Properties

        public string QueryId
        {
            get { return _queryId; }
            set
            {
                _queryId = value;
                NotifyPropertyChanged(nameof(QueryId));
                NotifyPropertyChanged(nameof(BookmarkName));
                Validate();
            }
        }

        public ObservableCollection<QueryViewModel> AvailableQueries => _availableQueries;

        #endregion

        #region Overrides, instance methods

        public override XElement ToXml()
        {
            // With no entry in AvailableQueries matching QueryId this is null and the hierarchical kind is written.
            QueryViewModel stereotypeItem = AvailableQueries.FirstOrDefault(qi => qi.Id == QueryId);
            // The index comes from a fresh copy of the template list and is -1 when
            // SelectedTableStyle is null or not in that list.
            if (stereotypeItem?.StereoTypeName == "QueryInstance")
            {
                return new XElement(OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT,
                    new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OFFICEDOCUMENT.BOOKMARK_KIND_QUERY_INSTANCE),
                    new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
                    new XElement(OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_ENTITYID, QueryId),
                    new XElement(OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_TEMPLATE_INDEX, AvailableTableStyles.IndexOf(SelectedTableStyle))
                );
            }

            return new XElement(OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT,
                new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OFFICEDOCUMENT.BOOKMARK_KIND_HIERARCHICAL_QUERY),
                new XAttribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
                new XElement(OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_ENTITYID, QueryId),
                new XElement(OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_TEMPLATE_INDEX, AvailableTableStyles.IndexOf(SelectedTableStyle))
            );
        }

        /// <summary>
        /// Returns null when the element is missing or not a bookmark root, or when it lacks a kind
        /// attribute, a query id element or a template index element.
        /// </summary>
        public static QueryTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength)
        {
            if ((bookmarkElement == null) || (bookmarkElement.Name != OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT))
            {
                return null;
            }

            string kind = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND)?.Value;
            if (kind == null)
            {
                return null;
            }

            XElement queryIdElement, templateIndexElement;
            // Any kind other than query instance is read with the hierarchical tags.
            if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_QUERY_INSTANCE)
            {
                queryIdElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_ENTITYID);
                templateIndexElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_TEMPLATE_INDEX);
            }
            else
            {
                queryIdElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_ENTITYID);
                templateIndexElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_TEMPLATE_INDEX);
            }
            
            if ((queryIdElement == null) || (templateIndexElement == null))
            {
                return null;
            }

            QueryTabViewModel queryTabViewModel = new QueryTabViewModel
            {
                BookmarkID = bookmarkName ?? string.Empty,
                MaxBookmarkNameLength = maxBookmarkNameLength
            };

            string queryIdFromPlacedBookmark;
            // The id mapped to this bookmark name in the document context takes precedence over
            // the id stored in the XML.
            if (WordService.ContextInfo != null && WordService.ContextInfo.BookmarkToQueryInstanceIdMapping.TryGetValue(bookmarkName, out queryIdFromPlacedBookmark))
            {
                queryTabViewModel.QueryId = queryIdFromPlacedBookmark;
            }
            else
            {
                queryTabViewModel.QueryId = queryIdElement.Value;
            }
            
            // Convert.ToInt32 throws on non-numeric text, and the index must fall inside the
            // template list. Because QueryId is set first, its Validate sees no style and marks
            // the bookmark invalid; setting the style here runs Validate again.
            queryTabViewModel.SelectedTableStyle = TableStyleTemplates.AvailableTableStyles[Convert.ToInt32(templateIndexElement.Value)];

            return queryTabViewModel;
        }

        /// <summary>
        /// Setting QueryId after the base clear runs Validate, which gives BookmarkID a new GUID if
        /// it is empty at that point.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            QueryId = string.Empty;
        }

        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(BookmarkID))
            {
                // Appending to an empty id gives just the 32-digit "N" form of the GUID.
                BookmarkID += Guid.NewGuid().ToString("N");
            }

            // Valid only with a bookmark id within the length limit, a non-empty query id and a
            // selected table style.
            return this.IsValid = !string.IsNullOrEmpty(BookmarkID) && BookmarkID.Length <= MaxBookmarkNameLength
                                                                    && !string.IsNullOrEmpty(QueryId) 
                                                                    && SelectedTableStyle != null;
                                                                    
        }

        /// <summary>
        /// Each read builds a new copy, so adding to the returned collection does not change the
        /// template list.
        /// </summary>
        public ObservableCollection<TableStyle> AvailableTableStyles
        {
            get { return new ObservableCollection<TableStyle>(TableStyleTemplates.AvailableTableStyles); }
        }

        public TableStyle SelectedTableStyle
        {
            get { return _selectedTableStyle; }
            set
            {
                _selectedTableStyle = value;
                NotifyPropertyChanged(nameof(SelectedTableStyle));
                Validate();
            }
        }

        #endregion

        public override string BookmarkName
        {
            get
            {
                // Returns an empty name until AvailableQueries holds an entry whose Id equals
                // QueryId.
                QueryViewModel queryItem = AvailableQueries.FirstOrDefault(aqi => aqi.Id == QueryId);
                if (queryItem == null)
                {
                    return string.Empty;
                }

                return queryItem.Name;
            }
        }
    }
}
