/*
 * Extension methods that turn Document and DocumentTemplate bookmarks into Word content. Saving a
 * text document stamps a checksum of its bytes on the owning Document or DocumentTemplate. A
 * history-table bookmark is replaced by a styled table of the document's revision points, newest
 * first. A child-template bookmark is resolved to its template, the context is adjusted to the
 * template's required context type, and generation is handed to GenerateDocumentContent. The
 * lookup helpers share one pattern: a Document searches its DocumentTemplateReferences and a
 * DocumentTemplate searches its ChildDocumentTemplateReferences, and the first reference whose
 * bookmark name equals the given name wins.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.Objectif.Components.WordComponent.WordViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Document = Ixtevo.Objectif.Components.EntityComponent.Entities.Document;
using Stream = System.IO.Stream;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    public static partial class DocumentationExtension
    {
        /// <summary>
        /// Computes the checksum of the stream and stores it on the owner. A Document is tested
        /// before a DocumentTemplate, and any other object type is left untouched.
        /// </summary>
        public static void SetDocumentChecksum(this Stream documentStream, object documentOrTemplate)
        {
            var checksum = documentStream.CalculateChecksum();

            // A null checksum keeps whatever checksum the owner already had.
            if (checksum == null) return;

            var document = documentOrTemplate as Document;
            if (document != null)
            {
                document.Checksum = checksum;
                return;
            }

            var documentTemplate = documentOrTemplate as DocumentTemplate;
            if (documentTemplate != null)
            {
                documentTemplate.Checksum = checksum;
            }
        }

        /// <summary>
        /// Checksums a separate stream that GetDocumentAsStream produces in the requested format,
        /// then copies the document into the caller's stream in the same format. The checksum is
        /// set before the copy, so the owner is updated even if the copy later throws.
        /// </summary>
        public static void CopyToStream(this ITextDocument contextDocument, Stream documentStream, object documentOrTemplate, FileFormat format = FileFormat.Word)
        {
            var saveStream = contextDocument.GetDocumentAsStream(format);
            SetDocumentChecksum(saveStream, documentOrTemplate);
            contextDocument.CopyTo(documentStream, format);
        }

        /// <summary>
        /// Generates the history table of the document given by the document reference bookmark.
        /// </summary>
        private static void GenerateHistoryTable(RiaSession session, object documentOrTemplate,
            ITextDocument textDocumentToInsert, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation)
        {
            // The bookmark XML must carry the length code, otherwise generation stops with an
            // exception.
            var historyTableLenght = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_HISTORY_TABLE_LENGHT_BY_ID);
            if (historyTableLenght == null) throw new Exception("No history table id found.");

            var document = documentOrTemplate as Document;
            // Revision history exists only for Document entities, so a template owner is rejected
            // with a "_MESSAGE_|key" string.
            if (document == null) throw new Exception("_MESSAGE_|HistoryTablesAreOnlySupportedInDocumentsException");

            // HQL that selects the RevisionPoints linked to this document through DocumentRevision
            // rows, ordered newest first so that the first rows of the table are the latest
            // changes.
            var revisionQuery = string.Format(
                  "from RevisionPoint as rev" + Environment.NewLine +
                       "where rev.Id in (" + Environment.NewLine +
                  "    select DocumentRevisionPointId" + Environment.NewLine +
                  "    from DocumentRevision" + Environment.NewLine +
                  "    where DocumentId = :docId)" + Environment.NewLine +
                  "    order by rev.Time desc");

            var historyEntries = session.GetNHibernateSession()
                .CreateQuery(revisionQuery)
                .SetParameter("docId", document.Id)
                .List<RevisionPoint>();

            var entriesToInsert = 0;

            // Maps the length code to a row count: "0" means every revision, and "1" to "7" mean
            // 50, 40, 30, 20, 10, 5 and 1. Any other code yields 0 and throws below.
            switch (historyTableLenght.Value)
            {
                case "0":
                    entriesToInsert = historyEntries.Count; // All
                    break;
                case "1":
                    entriesToInsert = 50;
                    break;
                case "2":
                    entriesToInsert = 40;
                    break;
                case "3":
                    entriesToInsert = 30;
                    break;
                case "4":
                    entriesToInsert = 20;
                    break;
                case "5":
                    entriesToInsert = 10;
                    break;
                case "6":
                    entriesToInsert = 5;
                    break;
                case "7":
                    entriesToInsert = 1;
                    break;
                default:
                    entriesToInsert = 0;
                    break;
            }

            // Because code "0" takes the revision count, a document with no revisions and code "0"
            // also ends up throwing here.
            if (entriesToInsert == 0) throw new Exception("No history table id found.");
            // The count is clamped to the available revisions. For example, code "3" asks for 30
            // rows, but with 12 revisions only 12 rows are written. With code "1" and no revisions
            // the count clamps to 0, so only the header row is built.
            if (entriesToInsert > historyEntries.Count) entriesToInsert = historyEntries.Count;
            // Clears whatever the bookmark held before, so regenerating replaces the old table
            // instead of adding a second one.
            textDocumentToInsert.RemoveBookmarkContent(bookmarkName);

            // Create a builder to insert the table content.
            var builder = new Aspose.Words.DocumentBuilder(textDocumentToInsert.UnderlyingDocument);
            // An optional template index picks the table style. Convert.ToInt32 throws on
            // non-numeric text, and an index outside AvailableTableStyles throws as well.
            var templateTitleElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_HISTORY_TABLE_TEMPLATE_INDEX);
            TableStyle style;
            if (templateTitleElement != null)
                style = TableStyleTemplates.AvailableTableStyles[Convert.ToInt32(templateTitleElement.Value)];
            else
                style = TableStyleTemplates.AvailableTableStyles[0];  // Choose style for our table
            // The bookmark is looked up in the underlying Aspose document after its content was
            // removed, and it must still exist there.
            var bookmark = textDocumentToInsert.UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark == null)
            {
                throw new ArgumentException(string.Format("Can't find bookmark {0} in {1}",
                    bookmarkName, textDocumentToInsert.HierarchicalDocumentName));
            }

            // Positions the builder at the bookmark end, so the table is inserted where the
            // bookmark sits.
            builder.MoveTo(bookmark.BookmarkEnd);

            // Build the table                
            builder.StartTable();
            // Header styling is copied first, so the header cells get it. Their widths of 15, 55
            // and 30 percent add up to 100 and match the widths WriteHistoryTable uses for data
            // rows.
            style.CopyToBuilder(builder, TableStyleSectionType.Header);  // Take formatting of the first row from our table style
            builder.InsertCell();
            builder.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(15);
            builder.Write(LocalizationManager.Instance.LocalizeString(
                "History_Table_Column_Date"));
            builder.InsertCell();
            builder.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(55);
            builder.Write(LocalizationManager.Instance.LocalizeString(
                "History_Table_Column_Description"));
            builder.InsertCell();
            builder.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(30);
            builder.Write(LocalizationManager.Instance.LocalizeString(
                "History_Table_Column_User"));
            builder.EndRow();

            string content;
            for (var i = 0; i < entriesToInsert; i++)
            {
                // Apply appropriate style for current row in the table.
                if (((i % 2) == 0))
                    style.CopyToBuilder(builder, TableStyleSectionType.OddRow);
                else
                    style.CopyToBuilder(builder, TableStyleSectionType.EvenRow);

                // Last-row styling is copied after the stripe styling, so on the final row it
                // overrides the odd or even style.
                if (i == entriesToInsert - 1)  // Check if we are processing the last row in the table
                    style.CopyToBuilder(builder, TableStyleSectionType.LastRow);

                // Defaults are empty strings, so a null revision or missing field still produces a
                // complete row of empty cells.
                var date = String.Empty;
                var time = String.Empty;
                var description = String.Empty;
                var user = String.Empty;

                if (historyEntries[i] != null)
                {
                    // The time is converted to local time before formatting, so dates and times
                    // show in the generating machine's time zone.
                    if (historyEntries[i].Time != null)
                    {
                        date = historyEntries[i].Time.ToLocalTime().ToShortDateString();
                        time = historyEntries[i].Time.ToLocalTime().ToShortTimeString();
                    }
                }

                if (historyEntries[i] != null && !String.IsNullOrWhiteSpace(historyEntries[i].Description))
                    description = historyEntries[i].Description;

                if (historyEntries[i] != null)
                {
                    // The user name is resolved through the session, and a null result becomes an
                    // empty cell.
                    user = historyEntries[i].GetCreatingUserName(session);
                    if (user == null) user = String.Empty;
                }

                WriteHistoryTable(builder, date, time, description, user);
            }

            var table = builder.EndTable();

            // Fixed column widths keep the 15/55/30 split, and the table fills the full page
            // width.
            table.AutoFit(Aspose.Words.Tables.AutoFitBehavior.FixedColumnWidths);
            table.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(100);

            // The paragraph that held the bookmark start is captured before the start node is
            // moved, so that it can be cleaned up afterwards.
            var bookmarkParagraph = GetParentParagraph(bookmark.BookmarkStart);

            // Moves the bookmark start into the first paragraph of the first cell, so the bookmark
            // now begins at the table and a later regeneration removes the table itself.
            if (table != null && table.FirstRow != null && table.FirstRow.FirstCell != null)
            {
                bookmark.BookmarkStart.Remove();
                var paragraph = table.FirstRow.FirstCell.Paragraphs[0];
                paragraph.InsertBefore(bookmark.BookmarkStart, paragraph.FirstChild);
            }

            // If moving the bookmark start left the old paragraph empty (no children, or one child
            // with empty text), that paragraph is removed so that no blank line stays above the
            // table.
            if (bookmarkParagraph.ChildNodes.Count == 0 || (bookmarkParagraph.ChildNodes.Count == 1 && bookmarkParagraph.FirstChild.Range.Text == ""))
            {
                bookmarkParagraph.RemoveAllChildren();
                bookmarkParagraph.Remove();
            }

            // For an inner invocation the bookmark and its variable are removed once the content
            // is placed.
            if (isInnerInvocation)
                textDocumentToInsert.RemoveBookmarkAndVariable(bookmarkName);
        }

        /// <summary>
        /// Writes one data row. Date and time share the first cell, with Writeln putting the time
        /// on a second line below the date.
        /// </summary>
        private static void WriteHistoryTable(Aspose.Words.DocumentBuilder builder, string date, string time, string description, string user)
        {
            builder.InsertCell();
            builder.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(15);
            builder.Writeln(date);
            builder.Write(time);
            builder.InsertCell();
            builder.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(55);
            builder.Write(description);
            builder.InsertCell();
            builder.CellFormat.PreferredWidth = Aspose.Words.Tables.PreferredWidth.FromPercent(30);
            builder.Write(user);
            builder.EndRow();
        }

        /// <summary>
        /// Resolves the child template that belongs to the bookmark and generates its content for
        /// an element context. The context must match the template's context stereotype type, or be
        /// a dependency whose server element is used instead.
        /// </summary>
        public static ITextDocument ToDocument(this IElement contextElement, RiaSession session, object documentOrTemplate, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation, Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            // No template for the bookmark leads to a "_MESSAGE_|key|args" exception. When the
            // bookmark XML carries both a template name and example text, the template name, the
            // example text and the owner's name are reported; otherwise only the owner's name is.
            var documentTemplate = GetDocumentTemplate(documentOrTemplate, bookmarkName);

            if (documentTemplate == null)
            {
                var templateNameElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME);
                var exampleElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
                if (exampleElement != null && templateNameElement != null)
                {
                    var tag = exampleElement.Value;
                    var templateName = templateNameElement.Value;
                    if (documentOrTemplate is DocumentTemplate)
                        throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentTemplateNotFoundInTemplate|{0}|{1}|{2}", templateName, tag, GetName(documentOrTemplate)));
                    throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentTemplateNotFound|{0}|{1}|{2}", templateName, tag, GetName(documentOrTemplate)));
                }
                if (documentOrTemplate is DocumentTemplate)
                    throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentTemplateHasInvalidBookmark|{0}", GetName(documentOrTemplate)));
                throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentHasInvalidBookmark|{0}", GetName(documentOrTemplate)));
            }

            // The template's context stereotype names an entity type that must be known to
            // EntityService, otherwise generation stops.
            var objectifType = documentTemplate.ContextStereoType.GetObjectifType();

            Type type;
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out type))
                throw new Exception(String.Format("ContextType {0} not found.", objectifType));

            // Only a mismatching dependency relationship is redirected to its ServerElement. Any
            // other mismatching element is still passed on unchanged.
            if (!type.IsAssignableFrom(contextElement.GetType()) && typeof(IDependsRelationship).IsAssignableFrom(contextElement.GetType()))
            {
                contextElement = ((IDependsRelationship)contextElement).ServerElement;
            }

            return GenerateDocumentContent(contextElement, session, documentTemplate, isInnerInvocation, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        public static ITextDocument ToDocument(this IDomainEntityWrapper contextWrapper, RiaSession session, object documentOrTemplate, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation, Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            var contextEntity = contextWrapper.GetInstance() as IElement;
            if (contextEntity == null) throw new Exception("Wrapper instance is not an IElement.");
            ITextDocument document = null;

            var documentTemplate = GetDocumentTemplate(documentOrTemplate, bookmarkName);
            if (documentTemplate == null)
            {
                var templateNameElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME);
                var exampleElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
                if (exampleElement != null && templateNameElement != null)
                {
                    var tag = exampleElement.Value;
                    var templateName = templateNameElement.Value;
                    if (documentOrTemplate is DocumentTemplate)
                        throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentTemplateNotFoundInTemplate|{0}|{1}|{2}", templateName, tag, GetName(documentOrTemplate)));
                    throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentTemplateNotFound|{0}|{1}|{2}", templateName, tag, GetName(documentOrTemplate)));
                }
                if (documentOrTemplate is DocumentTemplate)
                    throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentTemplateHasInvalidBookmark|{0}", GetName(documentOrTemplate)));
                throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_DocumentHasInvalidBookmark|{0}", GetName(documentOrTemplate)));
            }

            var objectifType = documentTemplate.ContextStereoType.GetObjectifType();

            Type type;
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out type))
                throw new Exception(String.Format("ContextType {0} not found.", objectifType));

            var wrapperType = contextWrapper.GetType();
            // Runs when neither the wrapper type nor the wrapped entity's type satisfies the
            // template's context type.
            if (!type.IsAssignableFrom(wrapperType) && !type.IsAssignableFrom(contextEntity.GetType()))
            {
                // Only wrapper types marked with DomainEntityWrapperAttribute can be redirected.
                // Any other wrapper type throws.
                var domainEntityWrapperAttribute = DomainEntityWrapperAttribute.GetFromType(wrapperType);
                if (domainEntityWrapperAttribute == null)
                    throw new Exception("EntityWrapperType is not supported.");

                PropertyInfo propertyInfo;
                // For a wrapper around IDomainDependency, the wrapper property that subsets
                // IDependsRelationship.ServerElement is searched, so the related server element
                // can serve as context.
                if (domainEntityWrapperAttribute.EntityType == typeof(IDomainDependency)
                    && GetSubsetProperty(wrapperType, typeof(IDependsRelationship), "ServerElement", out propertyInfo))
                {
                    // try to return the wrapped context element
                    if (type.IsAssignableFrom(propertyInfo.PropertyType))
                    {
                        // The property value may itself be a wrapper or a plain element, and each
                        // goes to the matching GenerateDocumentContent overload. Any other value
                        // leaves document null and falls through to the final line.
                        var value = propertyInfo.GetValue(contextWrapper, null);
                        if (value is IDomainEntityWrapper)
                        {
                            // The wrapper variable is replaced here, so if generation returns
                            // null, the fallback on the final line also uses the server element's
                            // wrapper.
                            contextWrapper = (IDomainEntityWrapper)value;
                            document = GenerateDocumentContent(contextWrapper, session, documentTemplate, isInnerInvocation, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                        }
                        else if (value is IElement)
                        {
                            document = GenerateDocumentContent((IElement)value, session, documentTemplate, isInnerInvocation, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                        }
                    }
                    else if (typeof(IDependsRelationship).IsAssignableFrom(contextEntity.GetType()))
                    {
                        // When the property's type does not fit, the dependency's ServerElement is
                        // taken directly from the wrapped entity.
                        document = GenerateDocumentContent(((IDependsRelationship)contextEntity).ServerElement, session, documentTemplate, isInnerInvocation, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                    }
                }
            }
            else if (type.IsAssignableFrom(contextEntity.GetType()))
            {
                // Reached when the wrapper type matches. The wrapped entity is preferred when it
                // matches as well.
                document = GenerateDocumentContent(contextEntity, session, documentTemplate, isInnerInvocation, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
            }
            // Fallback: whenever no branch produced a document, generation runs on the wrapper
            // itself, including after a mismatch that could not be redirected.
            return document ?? (GenerateDocumentContent(contextWrapper, session, documentTemplate, isInnerInvocation, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates));
        }

        /// <summary>
        /// Scans the wrapper type's public properties and returns the first one whose
        /// SubsetsAttribute names the given declaring type and property name. It returns false with
        /// a null property when none matches.
        /// </summary>
        private static bool GetSubsetProperty(Type entityWrapperType, Type declaringTypeOfSubsettedProperty, string subsettedPropertyName, out PropertyInfo propertyInfo)
        {
            propertyInfo = null;
            foreach (var property in entityWrapperType.GetProperties())
            {
                var subsetsAttribute = SubsetsAttribute.GetFromType(property);
                if (subsetsAttribute != null && subsetsAttribute.ElementType == declaringTypeOfSubsettedProperty
                    && subsetsAttribute.PropertyName == subsettedPropertyName)
                {
                    propertyInfo = property;
                    break;
                }
            }
            return propertyInfo != null;
        }

        /// <summary>
        /// Bookmark names are compared with string ==, so the match is exact and case-sensitive. An
        /// owner that is neither a Document nor a DocumentTemplate, or a bookmark with no
        /// reference, yields null.
        /// </summary>
        private static DocumentTemplate GetDocumentTemplate(object documentOrTemplate, string bookmarkName)
        {
            var document = documentOrTemplate as Document;
            if (document != null)
            {
                var reference = document.DocumentTemplateReferences
                    .FirstOrDefault(reference2 => (reference2.BookmarkName == bookmarkName));
                return reference != null ? reference.DocumentTemplate : null;
            }

            var template = documentOrTemplate as DocumentTemplate;
            if (template != null)
            {
                var reference = template.ChildDocumentTemplateReferences
                    .FirstOrDefault(reference2 => reference2.BookmarkName == bookmarkName);
                return reference != null ? reference.ChildTemplate : null;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetDocumentTemplate, returning the query instance attached to the
        /// bookmark's reference, or null.
        /// </summary>
        private static QueryInstance GetQueryInstance(object documentOrTemplate, string bookmarkName)
        {
            var document = documentOrTemplate as Document;
            if (document != null)
            {
                var reference = document.DocumentTemplateReferences
                    .FirstOrDefault(reference2 => (reference2.BookmarkName == bookmarkName));
                return reference != null ? reference.QueryInstance : null;
            }

            var template = documentOrTemplate as DocumentTemplate;
            if (template != null)
            {
                var reference = template.ChildDocumentTemplateReferences
                    .FirstOrDefault(reference2 => reference2.BookmarkName == bookmarkName);
                return reference != null ? reference.QueryInstance : null;
            }
            return null;
        }

        /// <summary>
        /// Same lookup, returning the reference's hierarchical query, or null when there is no
        /// reference or no query.
        /// </summary>
        private static HierarchicalQuery GetHierarchicalQuery(object documentOrTemplate, string bookmarkName)
        {
            var document = documentOrTemplate as Document;
            if (document != null)
            {
                var reference = document.DocumentTemplateReferences
                    .FirstOrDefault(reference2 => (reference2.BookmarkName == bookmarkName));
                return reference != null ? reference.HierarchicalQuery : null;
            }

            var template = documentOrTemplate as DocumentTemplate;
            if (template != null)
            {
                var reference = template.ChildDocumentTemplateReferences
                    .FirstOrDefault(reference2 => reference2.BookmarkName == bookmarkName);
                return reference != null ? reference.HierarchicalQuery : null;
            }
            return null;
        }

        /// <summary>
        /// Same lookup, returning the referenced content element only if it is an IDomainElement. A
        /// missing reference or another element type gives null.
        /// </summary>
        private static IDomainElement GetDashBoardItem(object documentOrTemplate, string bookmarkName)
        {
            var document = documentOrTemplate as Document;
            if (document != null)
            {
                var reference = document.DocumentTemplateReferences
                    .FirstOrDefault(reference2 => (reference2.BookmarkName == bookmarkName));
                return  reference?.ReferencedContentElement as IDomainElement;
            }

            var template = documentOrTemplate as DocumentTemplate;
            if (template != null)
            {
                var reference = template.ChildDocumentTemplateReferences
                    .FirstOrDefault(reference2 => reference2.BookmarkName == bookmarkName);
                return reference?.ReferencedContentElement as IDomainElement;
            }
            return null;
        }
    }
}
