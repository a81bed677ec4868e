/*
 * Turns a stored document or document template into a filled text document: its content is loaded,
 * each bookmark is filled according to its kind, and its child documents or templates are then
 * appended as chapters one heading level deeper. The public overloads only supply defaults: level
 * 0 when none is passed, a new bookmark stack when none is passed, and a new list of reached
 * documents on every call. They all lead to the loading routine for a Document or for a
 * DocumentTemplate. Three pieces of state travel down the whole descent. The stack of
 * bookmark/context pairs being filled detects recursion, the list of reached documents and
 * templates is checked against each set of children, and the session list of saved documents lets
 * an inner invocation reuse a saved document as it is. Within one generation, bookmarks are filled
 * before chapters are appended.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    using DocumentComposerComponent.DocumentComposer;
    using EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using OfficeCoreComponent;
    using OfficeCoreComponent.OfficeCoreConstants;
    using OfficeCoreComponent.OfficeCoreServices;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using WordConstants;

    public static partial class DocumentationExtension
    {

        /// <summary>
        /// Starts a generation of a stored document for an element at level 0 with a fresh bookmark
        /// stack, so no recursion marks from an outer generation are seen.
        /// </summary>
        public static ITextDocument GenerateDocumentContent(this IElement contextElement, RiaSession session, Document document, bool isInnerInvocation,
                                                            List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie = new Stack<KeyValuePair<string, EntityId>>();
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, document, contextElement, isInnerInvocation, 0, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        /// <summary>
        /// Variant for a nested call: the caller's level and bookmark stack are kept, so a
        /// bookmark/context pair already being filled further up is still detected as recursion.
        /// The list of reached documents still starts empty.
        /// </summary>
        public static ITextDocument GenerateDocumentContent(this IElement contextElement, RiaSession session, Document document, bool isInnerInvocation, int level,
                                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession,
                                                            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, document, contextElement, isInnerInvocation, level, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        /// <summary>
        /// Template variant at level 0 that keeps the caller's bookmark stack.
        /// </summary>
        public static ITextDocument GenerateDocumentContent(this IElement contextElement, RiaSession session, DocumentTemplate documentTemplate, bool isInnerInvocation,
                                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession,
                                                            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, documentTemplate, contextElement, isInnerInvocation, 0, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        public static ITextDocument GenerateDocumentContent(this IElement contextElement, RiaSession session, DocumentTemplate documentTemplate, bool isInnerInvocation, int level,
                                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession,
                                                            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, documentTemplate, contextElement, isInnerInvocation, level, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        /// <summary>
        /// Same entry points with a domain entity wrapper as context; the core routines only see it
        /// as an object and resolve its entity id through the session when a context bookmark needs
        /// one.
        /// </summary>
        public static ITextDocument GenerateDocumentContent(this IDomainEntityWrapper contextElement, RiaSession session, DocumentTemplate documentTemplate, bool isInnerInvocation,
                                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession,
                                                            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, documentTemplate, contextElement, isInnerInvocation, 0, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        public static ITextDocument GenerateDocumentContent(this IDomainEntityWrapper contextElement, RiaSession session, Document document, bool isInnerInvocation,
                                                            List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie = new Stack<KeyValuePair<string, EntityId>>();
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, document, contextElement, isInnerInvocation, 0, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        public static ITextDocument GenerateDocumentContent(this IDomainEntityWrapper contextElement, RiaSession session, DocumentTemplate documentTemplate, bool isInnerInvocation, int level,
                                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession,
                                                            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, documentTemplate, contextElement, isInnerInvocation, level, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        public static ITextDocument GenerateDocumentContent(this IDomainEntityWrapper contextElement, RiaSession session, Document document, bool isInnerInvocation, int level,
                                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie, List<Document> generatedAndSavedDocumentsInSession,
                                                            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<object> generatedDocuments = new List<object>();

            return GenerateDocument(session, document, contextElement, isInnerInvocation, level, generatedBookmarksWithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        /// <summary>
        /// Loads a stored document's content and either reuses it as saved or generates it fully.
        /// </summary>
        private static ITextDocument GenerateDocument(RiaSession session, Document documentToInsert, object contextElement, bool isInnerInvocation, int level,
                                                        Stack<KeyValuePair<string, EntityId>> generatedBookmarkswithContextInHierarchie, List<object> generatedDocuments,
                                                        List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            DocumentFactory factory = new DocumentFactory();
            ITextDocument textDocumentToInsert;
            using (var stream = documentToInsert.GetContentFileStream(FileAccess.Read))
            {
                // An empty stream has no Word content to load, so generation stops with an
                // exception rather than returning a blank document; the using block disposes the
                // stream on both paths.
                if (stream.Length == 0)
                {
                    throw new Exception($"An inner document has no content.");
                }

                textDocumentToInsert = factory.LoadTextDocument(stream);
                textDocumentToInsert.HierarchicalDocumentName = GetHierarchicalDocumentName(documentToInsert);
            }

            // In an inner invocation, a document already generated and saved in this session is
            // inserted as saved: its bookmarks are not filled again and its chapters are not
            // regenerated, only headings and variables are prepared. Outside an inner invocation
            // the document is always regenerated, even if it was saved in this session.
            if (isInnerInvocation && generatedAndSavedDocumentsInSession.Contains(documentToInsert))
            {
                PrepareDocumentForInsert(textDocumentToInsert, level);
                // Returned without passing through GenerateChapters, so the reused document is not
                // added to the list of reached documents.
                return textDocumentToInsert;
            }

            return GenerateDocument(session, documentToInsert, textDocumentToInsert, contextElement, isInnerInvocation, level, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        /// <summary>
        /// Adapts saved, already generated content for insertion into another document: headings
        /// move down by level, the document is marked as a normal document, and the bookmarks and
        /// variables left by the earlier generation are stripped.
        /// </summary>
        private static void PrepareDocumentForInsert(ITextDocument textDocumentToInsert, int level)
        {
            // This is based on "Dokumente versionieren und Verfügbarkeit von Dokumentversionen".
            // Embedded documents are updated in each document in which they are inserted.
            // When a document or a parametrized template is saved a snapshot is generated.
            // This snapshot consists of a new DocumentVersion object and a binary copy of the document as an ObjectifMediaFile object.
            // The embedded documents can be the newer or the older version or a mix of both depending on the versions that are existing in the database at the time of embedding.
            // To make it deterministic embedded documents are only taken from already generated and saved documents of the current invocation.
            // If an embedded document is otherwise needed it is created new generated, which corresponds to the versioning schema above.

            textDocumentToInsert.UpdateHeadingStyles(level);

            // Normal documents are saved within an objective document template.
            // This information is crucial for generating the current document version (of the inner document)
            // in an inner invocation (invocation of GenerateDocument.ios) during the current generation.
            textDocumentToInsert.SetVariable(OFFICEDOCUMENT.DOCUMENT_KIND, OFFICEDOCUMENT.DOCUMENT_KIND_DOCUMENT);

            // The embedded documents that are already generated in the hierarchy
            // have generated and saved the objective variables we need
            // to generate correctly with the values in our own session. Remove them:
            foreach (KeyValuePair<string, string> kvp in textDocumentToInsert.GetVariables().Where(kvp => kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX) ||
                                                                                                          kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX) ||
                                                                                                          kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX) ||
                                                                                                          kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX)).ToList<KeyValuePair<string, string>>())
            {
                // The matching variables were copied to a list first, so removing bookmarks and
                // variables does not change the sequence being iterated.
                string key = kvp.Key;
                textDocumentToInsert.RemoveBookmarkAndVariable(key);
            }

            // When inserting a document into another document these bookmarks must be removed before inserting.
            textDocumentToInsert.RemoveBookmarkAndVariable(OFFICEDOCUMENT.BOOKMARK_CHAPTER_START);
            // Removing both chapter marks keeps the host document to its own single pair of
            // chapter marks.
            textDocumentToInsert.RemoveBookmarkAndVariable(OFFICEDOCUMENT.BOOKMARK_CHAPTER_END);
        }

        /// <summary>
        /// Loads a template's content and always generates it fully; unlike the document variant
        /// there is no reuse of saved results, and the cached templates are only passed on.
        /// </summary>
        private static ITextDocument GenerateDocument(RiaSession session, DocumentTemplate documentToInsert, object contextElement, bool isInnerInvocation, int level,
                                                        Stack<KeyValuePair<string, EntityId>> generatedBookmarkswithContextInHierarchie, List<object> generatedDocuments,
                                                        List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            DocumentFactory factory = new DocumentFactory();
            ITextDocument textDocumentToInsert;
            // Reads the template content stream, not the content file used for documents.
            using (var stream = documentToInsert.GetTemplateContentFileStream(FileAccess.Read))
            {
                if (stream.Length == 0)
                {
                    throw new Exception($"An inner document has no content.");
                }

                textDocumentToInsert = factory.LoadTextDocument(stream);
                textDocumentToInsert.HierarchicalDocumentName = GetHierarchicalDocumentName(documentToInsert);
            }

            return GenerateDocument(session, documentToInsert, textDocumentToInsert, contextElement, isInnerInvocation, level, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
        }

        /// <summary>
        /// Fills the loaded document or template: its headings move down to the level it is generated
        /// at, each Objectif bookmark (text, picture, collection, diagram, query, dashboard item,
        /// history table, glossary) is filled by its kind, with its content's headings moved down as
        /// far, and its chapters are appended. A bookmark reached again for the same context element
        /// within its own content is a recursion and stops the generation.
        /// </summary>
        private static ITextDocument GenerateDocument(RiaSession session, object documentOrTemplate, ITextDocument textDocument, object contextElement, bool isInnerInvocation, int level,
                                                        Stack<KeyValuePair<string, EntityId>> generatedBookmarkswithContextInHierarchie, List<object> generatedDocuments,
                                                        List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            textDocument.UpdateHeadingStyles(level);

            // Diagram (OFD_) and RTF variables hold generated content already; chapter marks are no bookmarks to fill.
            var bookmarkVariables = textDocument.GetVariables().Where(kvp => (kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX) || kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX))
                                                                             && kvp.Key != OFFICEDOCUMENT.BOOKMARK_CHAPTER_START && kvp.Key != OFFICEDOCUMENT.BOOKMARK_CHAPTER_END).ToList();
            // The list is a snapshot taken before any bookmark is filled, so variables that
            // filling adds or removes do not change which bookmarks this loop visits.
            foreach (KeyValuePair<string, string> bookmarkVariable in bookmarkVariables)
            {
                string bookmarkName = bookmarkVariable.Key;
                // Each bookmark variable holds an XML element describing the bookmark; a value
                // that is not well-formed XML makes XElement.Parse throw and ends the generation.
                XElement bookmarkElement = XElement.Parse(bookmarkVariable.Value);
                // A missing kind attribute yields null, which matches no branch below, so that
                // bookmark is left unchanged; the same holds for any kind not listed.
                string kind = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND)?.Value;

                // Only context property and context collection bookmarks are tracked, and only
                // when the context resolves to an entity id. Other kinds, or a context without an
                // id, are filled without a recursion check.
                KeyValuePair<string, EntityId>? contextMark = null;
                EntityId contextId;
                if (contextElement != null && (kind == OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_PROPERTY || kind == OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_COLLECTION)
                    && EntityService.TryGetEntityId(session, contextElement, out contextId))
                {
                    contextMark = new KeyValuePair<string, EntityId>(bookmarkName, contextId);
                    // A pair with the same bookmark name and the same entity id already on the
                    // stack means filling this bookmark led back to itself. Example: bookmark B
                    // filled for entity 7 inserts content that again holds B for entity 7, so this
                    // throws, while B for entity 8 is allowed. The message is a resource key with
                    // the document or template name as its argument.
                    if (generatedBookmarkswithContextInHierarchie.Any(m => m.Key == bookmarkName && Equals(m.Value, contextMark.Value.Value)))
                    {
                        throw new ArgumentException(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_RecursiveDocument|{0}", GetName(documentOrTemplate)));
                    }
                    // Pushed before the kind-specific call, so nested generations reached from it
                    // see the pair.
                    generatedBookmarkswithContextInHierarchie.Push(contextMark.Value);
                }
                try
                {
                    if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_PROPERTY)
                        GenerateContextProperty(session, documentOrTemplate, textDocument, contextElement, bookmarkElement, bookmarkName, isInnerInvocation, level, generatedBookmarkswithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_CONTEXT_COLLECTION)
                        GenerateContextCollection(session, documentOrTemplate, textDocument, contextElement, bookmarkElement, bookmarkName, isInnerInvocation, level, generatedBookmarkswithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_DIAGRAM_GRAPHIC)
                        GenerateDiagramGraphic(session, textDocument, contextElement, bookmarkElement, bookmarkName, isInnerInvocation);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_QUERY_INSTANCE)
                        GenerateQueryInstance(session, documentOrTemplate, textDocument, bookmarkElement, bookmarkName, isInnerInvocation);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_HIERARCHICAL_QUERY)
                        GenerateHierarchicalQuery(session, documentOrTemplate, textDocument, bookmarkElement, bookmarkName, isInnerInvocation);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_DASHBOARD_ITEM)
                        GenerateDashBoardItem(session, documentOrTemplate, textDocument, bookmarkElement, bookmarkName, isInnerInvocation);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_HISTORY_TABLE)
                        GenerateHistoryTable(session, documentOrTemplate, textDocument, bookmarkElement, bookmarkName, isInnerInvocation);
                    else if (kind == OFFICEDOCUMENT.BOOKMARK_KIND_GLOSSARY)
                        GenerateGlossary(session, textDocument, bookmarkName, isInnerInvocation, level);
                }
                finally
                {
                    // Popped in finally so the stack again holds only the outer pairs, even when
                    // filling throws; contextMark is non-null exactly when a push happened.
                    if (contextMark != null)
                    {
                        generatedBookmarkswithContextInHierarchie.Pop();
                    }
                }
            }

            // Chapters follow only after every bookmark of this document is filled; the same
            // textDocument instance, now changed, is returned.
            GenerateChapters(session, documentOrTemplate, isInnerInvocation, level, textDocument, contextElement, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
            return textDocument;
        }

        /// <summary>
        /// Builds the owner path root first, joined by backslashes. Example: Spec owned by Project,
        /// owned by Root, gives Root\Project\Spec. A document without an owner gives just its name,
        /// and null gives an empty string.
        /// </summary>
        private static string GetHierarchicalDocumentName(IElement document)
        {
            if (document == null)
            {
                return string.Empty;
            }

            List<string> hierarchie = new List<string>();
            hierarchie.Add(document.Name);
            IElement owner = document.Owner;
            while (owner != null)
            {
                hierarchie.Add(owner.Name);
                owner = owner.Owner;
            }

            // Names were collected from the document upward, so reversing puts the top owner
            // first.
            hierarchie.Reverse();

            string ret = String.Empty;
            for (int i = 0; i < hierarchie.Count; i++)
            {
                if (i == 0)
                {
                    ret += hierarchie[i];
                }
                else
                {
                    ret += "\\" + hierarchie[i];
                }
            }

            return ret;
        }

        /// <summary>
        /// Records the document or template as reached, then dispatches on its runtime type; an
        /// object of neither type is only recorded. The template path does not receive
        /// isInnerInvocation, and the document path does not receive the context element.
        /// </summary>
        private static void GenerateChapters(RiaSession session, object documentOrTemplate, bool isInnerInvocation, int level, ITextDocument textDocument, object contextElement,
                                            Stack<KeyValuePair<string, EntityId>> generatedBookmarkswithContextInHierarchie, List<object> generatedDocuments,
                                            List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            // Added before its children are checked, and nothing here removes entries, so the list
            // holds every document or template reached in this call, not only the ancestors of the
            // current one.
            generatedDocuments.Add(documentOrTemplate);

            if (documentOrTemplate is Document)
            {
                GenerateChapters(session, (Document)documentOrTemplate, isInnerInvocation, level, textDocument, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
            }
            else if (documentOrTemplate is DocumentTemplate)
            {
                GenerateChapters(session, (DocumentTemplate)documentOrTemplate, level, textDocument, contextElement, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
            }
        }

        /// <summary>
        /// Appends child templates as chapters, taken from direct child templates and from
        /// compositions. Only children whose context stereotype equals this template's are kept, so
        /// a child that expects another kind of context is skipped. No chapter bookmarks are
        /// written for templates.
        /// </summary>
        private static void GenerateChapters(RiaSession session, DocumentTemplate template, int level, ITextDocument textDocument, object contextElement, Stack<KeyValuePair<string, EntityId>> generatedBookmarkswithContextInHierarchie, List<object> generatedDocuments, List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<IElement> childElements = new List<IElement>();
            childElements.AddRange(template.ChildTemplates.Where(c => c.ContextStereoType == template.ContextStereoType));
            childElements.AddRange(template.ChildTemplateCompositions.Where(c => c.ChildTemplate.ContextStereoType == template.ContextStereoType));

            // Children without a position sort last through Int32.MaxValue. OrderBy is stable, so
            // equal positions keep list order, with direct children before compositions. The
            // ordering is deferred and runs in the foreach below.
            IOrderedEnumerable<IElement> orderedElements = childElements.OrderBy(doc => doc.ElementPosition != null ? doc.ElementPosition.Position : Int32.MaxValue);
            // The check runs on the collected children before any of them is appended.
            CheckForRecursion(childElements, generatedDocuments);

            // The builder writes into the underlying Aspose.Words document of textDocument, and
            // chapters are appended from its end.
            Aspose.Words.Document wordDocument = textDocument.UnderlyingDocument;
            Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(wordDocument);
            builder.MoveToDocumentEnd();

            foreach (IElement element in orderedElements)
            {
                if (element is DocumentTemplate)
                {
                    DocumentTemplate documentTemplate = element as DocumentTemplate;
                    // Each chapter is one level deeper than this template and shares the bookmark
                    // stack and the list of reached documents.
                    AppendDocumentTemplate(session, builder, textDocument, documentTemplate, contextElement, level + 1, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
                }
                else if (element is DocumentTemplateComposition)
                {
                    DocumentTemplateComposition documentTemplateComposition = element as DocumentTemplateComposition;
                    AppendDocumentTemplate(session, builder, textDocument, documentTemplateComposition.ChildTemplate, contextElement, level + 1, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
                }
            }
        }

        /// <summary>
        /// Appends child documents as chapters, filtered by variation, and keeps a chapter-start
        /// bookmark as a position marker. When both chapter marks already exist, the content
        /// between them is replaced; otherwise only the outermost call adds a start mark at the
        /// end. The outermost call also writes a chapter-end mark after the chapters.
        /// </summary>
        private static void GenerateChapters(RiaSession session, Document document, bool isInnerInvocation, int level, ITextDocument textDocument, Stack<KeyValuePair<string, EntityId>> generatedBookmarkswithContextInHierarchie, List<object> generatedDocuments, List<Document> generatedAndSavedDocumentsInSession, Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            List<IElement> childElements = new List<IElement>();

            bool hasValidVariations;
            // hasValidVariations tells whether variations in the hierarchy restrict the children;
            // the list holds the variations that count as valid.
            List<Variation> validVariations = GetVariationsInHierarchy(document, out hasValidVariations);

            if (hasValidVariations)
            {
                // With valid variations, a child is kept if it has no variation assets, or if
                // HasValidVariation accepts it against the list; compositions are judged by their
                // child document. Without valid variations every child is kept.
                childElements.AddRange(document.ChildDocuments.Where(cur => cur.VariationAssets.Count == 0 || HasValidVariation(cur, validVariations)));
                childElements.AddRange(document.ChildDocumentCompositions.Where(cur => cur.ChildDocument.VariationAssets.Count == 0 || HasValidVariation(cur.ChildDocument, validVariations)));
            }
            else
            {
                childElements.AddRange(document.ChildDocuments);
                childElements.AddRange(document.ChildDocumentCompositions);
            }

            IOrderedEnumerable<IElement> orderedElements = childElements.OrderBy(doc => doc.ElementPosition != null ? doc.ElementPosition.Position : Int32.MaxValue);
            CheckForRecursion(childElements, generatedDocuments);
            // Runs the deferred ordering once, just to learn whether any chapter will be appended;
            // this decides whether chapter bookmarks are written.
            bool innerElementsExist = orderedElements.Any();
            Aspose.Words.Document wordDocument = textDocument.UnderlyingDocument;
            Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(wordDocument);
            builder.MoveToDocumentEnd();

            // We need the Bookmark-Object itself, to get the "BookmarkStart" and 'BookmarkEnd" nodes.
            // With all other bookmarks available on DocumentBuilder class, we can just use the name.
            var startBookmark = wordDocument.Range.Bookmarks[OFFICEDOCUMENT.BOOKMARK_CHAPTER_START];
            // The Aspose.Words bookmark indexer returns null for a missing name, and the replace
            // path needs both marks.
            var endBookmark = wordDocument.Range.Bookmarks[OFFICEDOCUMENT.BOOKMARK_CHAPTER_END];
            // When only one of the two marks exists this path is not taken: an outermost call then
            // adds a new start mark at the end, and an inner call adds none.
            if (startBookmark != null && endBookmark != null) // Insert document into existing doc with chapter-bookmarks
            {
                // Saving the BookmarkStart and End-Node as the parent node is removed with the bookmarked content.
                var startNode = startBookmark.BookmarkStart;
                var endNode = endBookmark.BookmarkEnd;

                // Remove the chapter, so the inner document can be inserted. Remove with skipCommentsAndBookmarks = true, so bookmarks in the removed chapter are not removed.
                var actualCursorNode = textDocument.RemoveNodes(startNode, endNode, true);

                // Move the document cursor to the place where the chapter was removed.
                builder.MoveTo(GetParentParagraph(actualCursorNode));

                // A paragraph break is inserted when the paragraph at the cursor holds content, so
                // the chapters do not share a paragraph with existing text.
                if (builder.CurrentParagraph.HasChildNodes)
                {
                    builder.InsertParagraph();
                }

                // Recreate the chapter start bookmark.
                if (innerElementsExist)
                {
                    // Recreated only when chapters follow; with no children, the removed chapter
                    // region leaves no start mark behind.
                    builder.StartBookmark(OFFICEDOCUMENT.BOOKMARK_CHAPTER_START);
                    // Immediately end the bookmark, because we use it as position indicator; and the document may be generated inside of another document.
                    // A bookmark must only start per document.
                    builder.EndBookmark(OFFICEDOCUMENT.BOOKMARK_CHAPTER_START);
                    // Bookmark for the end of the chapter is inserted by the outermost invocation. This is only used for the first top level chapter, the one in the main document.
                }
            }
            else if (!isInnerInvocation && innerElementsExist) // This should be the first document with chapters
            {
                // Outermost call with chapters but no complete pair of marks: the start mark is
                // placed at the document end.
                builder.MoveToDocumentEnd();

                // If no chapter exist, insert a new paragraph beore the chapter if the current one already has nodes.
                if (builder.CurrentParagraph.HasChildNodes)
                {
                    builder.InsertParagraph();
                }

                // Bookmark for the start of the chapter.
                builder.StartBookmark(OFFICEDOCUMENT.BOOKMARK_CHAPTER_START);
                // Immediately end the bookmark, because we use it as position indicator; and the document may be generated inside of another document.
                builder.EndBookmark(OFFICEDOCUMENT.BOOKMARK_CHAPTER_START);
                // Bookmark for the end of the chapter is inserted after the chapter finishes.
            }

            // Each child is appended one level deeper through AppendDocument, after the start mark
            // and in position order.
            foreach (IElement element in orderedElements)
            {
                if (element is Document)
                {
                    Document documentToInsert = element as Document;
                    AppendDocument(session, builder, textDocument, documentToInsert, level + 1, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
                }
                else if (element is DocumentComposition)
                {
                    DocumentComposition documentComposition = element as DocumentComposition;
                    AppendDocument(session, builder, textDocument, documentComposition.ChildDocument, level + 1, generatedBookmarkswithContextInHierarchie, generatedDocuments, generatedAndSavedDocumentsInSession, cachedTemplates);
                }
            }

            // Only the outermost call closes the chapter region, placing the end mark wherever the
            // builder stands after the last append. Example: a top-level document with two
            // children gets a start mark, both chapters, then the end mark.
            if (!isInnerInvocation && innerElementsExist)
            {
                // Bookmark for the end of the chapter.
                builder.StartBookmark(OFFICEDOCUMENT.BOOKMARK_CHAPTER_END);
                builder.EndBookmark(OFFICEDOCUMENT.BOOKMARK_CHAPTER_END);
            }
        }
    }
}
