using Aspose.Words;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Document = Ixtevo.Objectif.Components.EntityComponent.Entities.Document;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    public static partial class DocumentationExtension
    {
        /// <summary>
        /// Returns true when at least one of the element's variation assets refers to a variation
        /// in validVariations, compared with ==. A null element, a null list or an empty list
        /// yields false without touching VariationAssets, so no element ever counts as valid
        /// against an empty filter.
        /// </summary>
        private static bool HasValidVariation(IElement element, IList<Variation> validVariations)
        {
            if (element == null || validVariations == null || validVariations.Count == 0)
                return false;
            return element.VariationAssets
                .Any(asset => validVariations
                .Any(cur => cur == asset.Variation));
        }

        /// <summary>
        /// Throws if any element about to be generated already appears in generatedDocuments, the
        /// list of items generated further up the current nesting. Compositions are checked by the
        /// document or template they point to, not by the composition object itself; any other
        /// element is checked directly. Null arguments skip the check entirely.
        /// </summary>
        private static void CheckForRecursion(List<IElement> childDocumentsAndDocumentCompositions, List<object> generatedDocuments)
        {
            if (childDocumentsAndDocumentCompositions == null || generatedDocuments == null)
                return;

            // Only the first offending entry is reported; the nested conditional picks the object
            // to look up according to the entry's composition kind.
            IElement childDocument = childDocumentsAndDocumentCompositions
                .FirstOrDefault(cur => cur is DocumentComposition
                                             ? generatedDocuments.Contains(((DocumentComposition)cur).ChildDocument)
                                             : cur is DocumentTemplateComposition
                                                 ? generatedDocuments.Contains(((DocumentTemplateComposition)cur).ChildTemplate)
                                                 : generatedDocuments.Contains(cur));

            if (childDocument != null)
            {
                // The reported name is that of the referenced child, so for a composition the
                // message names the document or template that closes the cycle rather than the
                // composition entry.
                string name = childDocument.Name;

                if (childDocument is DocumentComposition)
                {
                    name = ((DocumentComposition)childDocument).ChildDocument.Name;
                }
                else if (childDocument is DocumentTemplateComposition)
                {
                    name = ((DocumentTemplateComposition)childDocument).ChildTemplate.Name;
                }

                throw new ArgumentException(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_RecursiveDocument|{0}", name));
            }
        }

        /// <summary>
        /// Walks up ParentNode links, starting with the node itself, until it reaches a Paragraph;
        /// returns null when the node is null or no ancestor is a paragraph.
        /// </summary>
        private static Aspose.Words.Paragraph GetParentParagraph(Node node)
        {
            if (node == null) return null;
            if (node is Paragraph) return node as Paragraph;
            return GetParentParagraph(node.ParentNode);
        }

        /// <summary>
        /// Inserts a heading with the child document's name at the builder's position, generates
        /// the child document recursively against its own ContextElement, splices it in below the
        /// heading, then leaves the builder on a node after the inserted content so the caller can
        /// keep appending. The shared lists and cache are passed through by reference, so whatever
        /// the child generation adds to them is visible to later siblings and to the caller.
        /// </summary>
        private static void AppendDocument(RiaSession session, DocumentBuilder builder, ITextDocument textDocument, Document childDocument, int level,
           Stack<KeyValuePair<string, RiaFramework.RiaViewData.EntityId>> generatedBookmarksWithContextInHierarchie,
           List<object> generatedDocuments,
           List<Document> generatedAndSavedDocumentsInSession,
           Dictionary<DocumentTemplate, ITextDocument> cachedTemplates
       )
        {
            Paragraph paraChildDocumentInsertBefore = builder.CurrentParagraph;
            // The current paragraph is reused for the heading when it is empty or holds nothing
            // but a start and an end of the chapter-start bookmark, so the chapter begins in that
            // placeholder paragraph; in every other case a fresh paragraph is inserted at the
            // cursor.
            Paragraph paraChildDocument = (!paraChildDocumentInsertBefore.HasChildNodes
                || ((paraChildDocumentInsertBefore.ChildNodes.Count == 2
                && paraChildDocumentInsertBefore.FirstChild is BookmarkStart
                && (paraChildDocumentInsertBefore.FirstChild as BookmarkStart).Name == OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_CHAPTER_START
                && paraChildDocumentInsertBefore.LastChild is BookmarkEnd
                && (paraChildDocumentInsertBefore.LastChild as BookmarkEnd).Name == OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_CHAPTER_START)))
                ? paraChildDocumentInsertBefore
                : builder.InsertParagraph();

            textDocument.CreateHeading(paraChildDocument, childDocument.Name, level);

            // A second paragraph is inserted after the heading and serves as the anchor where the
            // child content goes, so the heading paragraph keeps only the heading text.
            paraChildDocument = builder.InsertParagraph();

            // The child is generated as an inner invocation at the same level and receives the
            // shared recursion list, bookmark stack, saved-document list and template cache.
            ITextDocument documentChildDocument = GenerateDocument(
                session,
                childDocument,
                childDocument.ContextElement,
                isInnerInvocation: true,
                level: level,
                generatedBookmarksWithContextInHierarchie,
                generatedDocuments,
                generatedAndSavedDocumentsInSession,
                cachedTemplates);

            // copy extracted variables to the main document
            var extractedVariables = documentChildDocument.GetVariables().Where(kvp => kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX) ||
                                                                                         kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX));
            // Only variables whose key starts with the diagram or RTF bookmark prefix are carried
            // over; all other variables of the child document stay behind.
            foreach (var extractedVariable in extractedVariables)
            {
                textDocument.SetVariable(extractedVariable.Key, extractedVariable.Value);
            }

            // InsertDocument returns the last node it inserted, which is the starting point for
            // repositioning the builder.
            Node childDocumentLastNode = textDocument.InsertDocument(paraChildDocument, documentChildDocument);

            // A table as the last node is not a target the builder is moved to, so the cursor goes
            // to the table's next sibling, or to a new empty paragraph created right after the
            // table when the table is last in its parent.
            if (childDocumentLastNode is Aspose.Words.Tables.Table)
            {
                // Table needs a paragraph after it
                if (childDocumentLastNode.NextSibling == null)
                {
                    // The paragraph is created for the underlying document of textDocument so it
                    // can be inserted into that document's tree.
                    Paragraph pr = new Paragraph(textDocument.UnderlyingDocument);
                    childDocumentLastNode.ParentNode.InsertAfter(pr, childDocumentLastNode);
                    childDocumentLastNode = pr;
                }
                else // Just move the cursor to the node after the table
                {
                    childDocumentLastNode = childDocumentLastNode.NextSibling;
                }
            }

            // Move builder to the end of the document.
            Node originalLastNode = childDocumentLastNode;
            // Paragraphs and inline nodes are the only targets accepted here. The forward search
            // starts at the node itself and walks in document pre-order, so the first acceptable
            // node at or after the inserted content is chosen.
            if (!CanMoveToNode(childDocumentLastNode))
                childDocumentLastNode = TryGetNextPreOrderNodeToMoveTo(textDocument, childDocumentLastNode);

            // When the forward search finds nothing, the backward search starts again from the
            // original last node.
            if (childDocumentLastNode == null)
                childDocumentLastNode = TryGetPreviousPreOrderNodeToMoveTo(textDocument, originalLastNode);

            // After this move, anything the caller writes through the builder lands after the
            // child document's content.
            builder.MoveTo(childDocumentLastNode);
        }

        /// <summary>
        /// Follows the same steps as AppendDocument, but the heading uses the template's name and
        /// the template is generated against the contextElement supplied by the caller instead of a
        /// context stored on the child.
        /// </summary>
        private static void AppendDocumentTemplate(RiaSession session, DocumentBuilder builder, ITextDocument textDocument, DocumentTemplate childDocumentTemplate, object contextElement, int level,
            Stack<KeyValuePair<string, RiaFramework.RiaViewData.EntityId>> generatedBookmarksWithContextInHierarchie,
            List<object> generatedDocuments,
            List<Document> generatedAndSavedDocumentsInSession,
            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates
        )
        {
            Paragraph paraChildDocumentInsertBefore = builder.CurrentParagraph;
            // Same reuse rule as in AppendDocument: an empty paragraph, or one holding only the
            // chapter-start bookmark pair, receives the heading.
            Paragraph paraChildDocument = (!paraChildDocumentInsertBefore.HasChildNodes
                || ((paraChildDocumentInsertBefore.ChildNodes.Count == 2
                && paraChildDocumentInsertBefore.FirstChild is BookmarkStart
                && (paraChildDocumentInsertBefore.FirstChild as BookmarkStart).Name == OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_CHAPTER_START
                && paraChildDocumentInsertBefore.LastChild is BookmarkEnd
                && (paraChildDocumentInsertBefore.LastChild as BookmarkEnd).Name == OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_CHAPTER_START)))
                ? paraChildDocumentInsertBefore
                : builder.InsertParagraph();

            textDocument.CreateHeading(paraChildDocument, childDocumentTemplate.Name, level);

            paraChildDocument = builder.InsertParagraph();

            // The template is generated as an inner invocation with the caller's context element,
            // so its output depends on the context handed in rather than on the template alone.
            ITextDocument documentChildDocument = GenerateDocument(
                session,
                childDocumentTemplate,
                contextElement,
                isInnerInvocation: true,
                level: level,
                generatedBookmarksWithContextInHierarchie,
                generatedDocuments,
                generatedAndSavedDocumentsInSession,
                cachedTemplates);

            // copy extracted variables to the main document
            var extractedVariables = documentChildDocument.GetVariables().Where(kvp => kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX) ||
                                                                                         kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX));
            foreach (var extractedVariable in extractedVariables)
            {
                textDocument.SetVariable(extractedVariable.Key, extractedVariable.Value);
            }

            // insert child document and get last node
            Node childDocumentLastNode = textDocument.InsertDocument(paraChildDocument, documentChildDocument);

            // Same trailing-table handling as in AppendDocument: the builder needs a paragraph or
            // inline node to move to after a table.
            if (childDocumentLastNode is Aspose.Words.Tables.Table)
            {
                // Table needs a paragraph after it
                if (childDocumentLastNode.NextSibling == null)
                {
                    Paragraph pr = new Paragraph(textDocument.UnderlyingDocument);
                    childDocumentLastNode.ParentNode.InsertAfter(pr, childDocumentLastNode);
                    childDocumentLastNode = pr;
                }
                else // Just move the cursor to the node after the table
                {
                    childDocumentLastNode = childDocumentLastNode.NextSibling;
                }
            }

            // Move builder to the end of the document.
            Node originalLastNode = childDocumentLastNode;
            if (!CanMoveToNode(childDocumentLastNode))
                childDocumentLastNode = TryGetNextPreOrderNodeToMoveTo(textDocument, childDocumentLastNode);

            // If nothing acceptable lies at or after the last node, the backward search restarts
            // from the node the forward search began with and takes the nearest acceptable node
            // before it.
            if (childDocumentLastNode == null)
                childDocumentLastNode = TryGetPreviousPreOrderNodeToMoveTo(textDocument, originalLastNode);

            builder.MoveTo(childDocumentLastNode);
        }

        /// <summary>
        /// Paragraphs and nodes derived from Inline, such as runs, are the node kinds this code
        /// accepts as targets for DocumentBuilder.MoveTo; tables, rows, sections and other
        /// composite nodes are skipped.
        /// </summary>
        private static bool CanMoveToNode(Node node)
        {
            return (node is Paragraph || node is Inline);
        }

        /// <summary>
        /// Returns the node itself if it is acceptable, otherwise the next acceptable node in
        /// pre-order within the underlying document, or null once the end of the document is
        /// reached.
        /// </summary>
        private static Node TryGetNextPreOrderNodeToMoveTo(ITextDocument textDocument, Node node)
        {
            for (var curNode = node; curNode != null; curNode = curNode.NextPreOrder(textDocument.UnderlyingDocument))
            {
                if (CanMoveToNode(curNode))
                    return curNode;
            }

            return null;
        }

        /// <summary>
        /// Mirror of the forward search: checks the node itself, then earlier nodes in pre-order,
        /// and returns null when it reaches the start of the document without a match.
        /// </summary>
        private static Node TryGetPreviousPreOrderNodeToMoveTo(ITextDocument textDocument, Node node)
        {
            for (var curNode = node; curNode != null; curNode = curNode.PreviousPreOrder(textDocument.UnderlyingDocument))
            {
                if (CanMoveToNode(curNode))
                    return curNode;
            }

            return null;
        }

        /// <summary>
        /// Fills one bookmark from its XML description. When the description names a property type
        /// other than Image, the property value is treated as a referenced element, rendered to its
        /// own document and appended at the bookmark. Otherwise the context expression is resolved
        /// to a property on contextElement, optionally after navigating one or two properties, and
        /// rendered as picture or text. Exceptions raised inside the main body are rethrown with
        /// the document name and the context expression added, keeping the original as inner
        /// exception.
        /// </summary>
        private static void GenerateContextProperty(RiaSession session, object documentOrTemplate, ITextDocument textDocument, object contextElement, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation, int headingLevelShift,
            Stack<KeyValuePair<string, RiaFramework.RiaViewData.EntityId>> generatedBookmarksWithContextInHierarchie,
            List<Document> generatedAndSavedDocumentsInSession,
            Dictionary<DocumentTemplate, ITextDocument> cachedTemplates
            )
        {
            // Without a context element, a document whose context stereotype is the project
            // stereotype or one derived from it falls back to the session's project; a template,
            // or any other document, has no fallback and the method throws.
            if (contextElement == null)
            {
                Document doc = documentOrTemplate as Document;
                if (doc != null && doc.ContextStereoType != null &&
                    doc.ContextStereoType.IsStereotypeOrSubStereotypeOf(IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Project))))
                {
                    contextElement = session.GetProjectOrDefault();
                }

                if (contextElement == null)
                {
                    throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_NoContextElement|{0}", GetName(documentOrTemplate)));
                }
            }

            bool isBookmarkPicture = false;

            // The context expression element is required; the property type element is optional,
            // and its absence selects the direct property path below.
            var contextPropertyNameElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_CONTEXT_EXPRESSION);
            var propertyTypeElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_PROPERTY_TYPE_TYPE);

            // This check and the missing-context check above run before the try block, so their
            // messages are not extended with document and bookmark names.
            if (contextPropertyNameElement == null)
                throw new Exception("No context expression found.");

            string type = propertyTypeElement == null ? null : propertyTypeElement.Value;
            string contextPropertyName = contextPropertyNameElement.Value.Trim();

            try
            {
                // Get content from another document
                if (!string.IsNullOrEmpty(type) && type != "Image")
                {
                    // A non-empty type other than Image means the property refers to another
                    // element whose generated document is inserted here; an empty or missing type,
                    // or Image, reads a value from the context element itself.
                    string propertyName;
                    IStereoType s;
                    GetCollectionName(session, documentOrTemplate, bookmarkElement, contextPropertyName, out propertyName, out s);

                    object referencedElement;
                    PropertyTypeKind referencedElementPropertyTypeKind;
                    // For a wrapper, the property is looked up on the wrapper first and then on
                    // the wrapped instance; when ContextIsEntityWrapper yields a wrapper for a
                    // plain object, the wrapper is tried first and the plain object second. The
                    // out parameter ends up holding the kind from the last lookup actually
                    // performed.
                    if (contextElement is IDomainEntityWrapper)
                        referencedElement = TryGetPropertyValue<object>(session, contextElement, propertyName, out referencedElementPropertyTypeKind)
                            ?? TryGetPropertyValue<object>(session, ((IDomainEntityWrapper)contextElement).GetInstance(), propertyName, out referencedElementPropertyTypeKind);
                    else if (ContextIsEntityWrapper(session, contextElement, out IDomainEntityWrapper contextWrapper))
                        referencedElement = TryGetPropertyValue<object>(session, contextWrapper, propertyName, out referencedElementPropertyTypeKind)
                            ?? TryGetPropertyValue<object>(session, contextElement, propertyName, out referencedElementPropertyTypeKind);
                    else
                        referencedElement = TryGetPropertyValue<object>(session, contextElement, propertyName, out referencedElementPropertyTypeKind);

                    // A missing referenced element blanks the bookmark with a single space instead
                    // of leaving its existing text in place.
                    if (referencedElement == null)
                    {
                        textDocument.ReplaceBookmarkContent(bookmarkName, " ");
                        return;
                    }

                    ITextDocument referencedDocument;
                    // Only wrappers and IElement values can be rendered into a document; any other
                    // value blanks the bookmark just like a null value. The true argument marks
                    // the nested generation as an inner invocation.
                    if (referencedElement is IDomainEntityWrapper)
                        referencedDocument = ToDocument((IDomainEntityWrapper)referencedElement, session, documentOrTemplate, bookmarkElement, bookmarkName, true, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                    else if (referencedElement is IElement)
                        referencedDocument = ToDocument((IElement)referencedElement, session, documentOrTemplate, bookmarkElement, bookmarkName, true, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates);
                    else
                    {
                        textDocument.ReplaceBookmarkContent(bookmarkName, " ");
                        return;
                    }

                    // The old bookmark content is removed first, then the referenced document's
                    // content is appended to the bookmark with the caller's heading level shift.
                    textDocument.RemoveBookmarkContent(bookmarkName);
                    textDocument.AppendDocumentContentWithoutBreaksToBookmark(bookmarkName, referencedDocument, headingLevelShift);

                    // copy extracted variables to the main document -> for nested rtf
                    var extractedVariables = referencedDocument.GetVariables().Where(kvp => kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX) ||
                                                                                            kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX));
                    // Runs after the content is appended and uses the same diagram and RTF prefix
                    // filter as AppendDocument.
                    foreach (var extractedVariable in extractedVariables)
                    {
                        textDocument.SetVariable(extractedVariable.Key, extractedVariable.Value);
                    }

                    // In a nested generation the bookmark and its variable are removed once
                    // filled; at the top level they remain in the document.
                    if (isInnerInvocation)
                    {
                        textDocument.RemoveBookmarkAndVariable(bookmarkName);
                    }
                }
                else // Get content from actual context element
                {
                    string propertyName;
                    IStereoType s;
                    // An expression with dots navigates through properties before reading the last
                    // one: 'A.B' reads B on the value of A, and 'A.B.C' reads C on the value of
                    // A.B. An expression without dots goes to the direct path, and four or more
                    // segments are rejected.
                    string[] contextProps = contextPropertyName.Split('.');

                    if (contextPropertyName.Contains("."))
                    {
                        if (contextProps.Count() != 2 && contextProps.Count() != 3)
                            throw new Exception("Context expression is not valid.");

                        // propNames holds the navigation steps: the first segment, plus the middle
                        // one when there are three segments.
                        IList<string> propNames = new List<string>() { contextProps[0] };

                        if (contextProps.Count() == 3)
                            propNames.Add(contextProps[1]);

                        object obj2 = null;
                        object value = contextElement;
                        // Each step resolves its segment through GetCollectionName and reads it
                        // with the same wrapper-then-instance fallback as above, feeding the
                        // result into the next step; the loop stops at the first null.
                        foreach (var name in propNames)
                        {
                            GetCollectionName(session, documentOrTemplate, bookmarkElement, name, out propertyName, out s);

                            if (value is IDomainEntityWrapper) // if the root was a wrapper, properties could be accessible via "_instance"
                                obj2 = TryGetPropertyValue<object>(session, value, propertyName, out PropertyTypeKind value2TypeKind)
                                    ?? TryGetPropertyValue<object>(session, ((IDomainEntityWrapper)value).GetInstance(), propertyName, out value2TypeKind);
                            else if (ContextIsEntityWrapper(session, value, out IDomainEntityWrapper val))
                                obj2 = TryGetPropertyValue<object>(session, val, propertyName, out PropertyTypeKind value2TypeKind)
                                    ?? TryGetPropertyValue<object>(session, value, propertyName, out value2TypeKind);
                            else
                                obj2 = TryGetPropertyValue<object>(session, value, propertyName, out PropertyTypeKind value2TypeKind);

                            value = obj2;
                            if (value == null)
                                break;
                        }

                        // A null anywhere along the path blanks text bookmarks with a space;
                        // picture bookmarks are left untouched.
                        if (obj2 == null)
                        {
                            if (!bookmarkName.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX))
                            {
                                textDocument.ReplaceBookmarkContent(bookmarkName, " ", headingLevelShift);
                            }
                            return;
                        }

                        contextElement = obj2;
                        // The last segment is used verbatim as the property name, without passing
                        // through GetCollectionName as the navigation steps and the dot-free case
                        // do. For 'A.B.C', contextElement becomes the value of A.B and
                        // propertyName becomes 'C'.
                        propertyName = contextProps.Count() == 2 ? contextProps[1] : contextProps[2];
                    }
                    else
                    {
                        GetCollectionName(session, documentOrTemplate, bookmarkElement, contextPropertyName, out propertyName, out s);
                    }

                    // The bookmark name prefix, not the type element, decides between picture and
                    // text rendering.
                    if (bookmarkName.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX))
                    {
                        isBookmarkPicture = true;
                        GeneratePicture(session, textDocument, contextElement, bookmarkElement, bookmarkName, propertyName);
                    }
                    else
                    {
                        GenerateText(session, textDocument, contextElement, bookmarkName, headingLevelShift, propertyName);
                    }
                    // Picture bookmarks are kept even in a nested generation; text bookmarks are
                    // removed together with their variable.
                    if (isInnerInvocation && !isBookmarkPicture)
                    {
                        textDocument.RemoveBookmarkAndVariable(bookmarkName);
                    }
                }
            }
            catch (Exception e)
            {
                // The new message names the document or template and the context expression, and
                // the original exception is kept as InnerException.
                throw new Exception(string.Format("{0} - document={1}, bookmark={2}", e.Message, ((IElement)documentOrTemplate).Name, contextPropertyName), e);
            }
        }

        /// <summary>
        /// Reads the property as a string in the same wrapper-then-object order as
        /// GenerateContextProperty and chooses the rendering by content: flow-document markup is
        /// converted to RTF, an RTF string is inserted as RTF, a Link property becomes a web link,
        /// and anything else replaces the bookmark text.
        /// </summary>
        private static void GenerateText(RiaSession session, ITextDocument textDocument, object contextElement, string bookmarkName, int headingLevelShift, string propertyName)
        {
            string result = null;

            PropertyTypeKind propertyTypeKind = PropertyTypeKind.Unknown;
            // propertyTypeKind keeps the kind reported by the lookup that ran last, so when the
            // first lookup returns null, the second lookup's kind decides whether the value is
            // treated as a link.
            if (contextElement is IDomainEntityWrapper)
            {
                result = TryGetPropertyValue<string>(session, contextElement, propertyName, out propertyTypeKind)
                    ?? TryGetPropertyValue<string>(session, (contextElement as IDomainEntityWrapper).GetInstance(), propertyName, out propertyTypeKind);
            }
            else if (ContextIsEntityWrapper(session, contextElement, out IDomainEntityWrapper val))
            {
                result = TryGetPropertyValue<string>(session, val, propertyName, out propertyTypeKind)
                    ?? TryGetPropertyValue<string>(session, contextElement, propertyName, out propertyTypeKind);
            }
            else
            {
                result = TryGetPropertyValue<string>(session, contextElement, propertyName, out propertyTypeKind);
            }

            // When the lookups above return null, and the context or the instance inside a wrapper
            // is an IElement, the element's GetProperty is queried with the session's current
            // context and its result goes through GetPropertyValue.
            if (result == null)
            {
                IElement element = contextElement is IDomainEntityWrapper
                    ? (contextElement as IDomainEntityWrapper).GetInstance() as IElement
                    : contextElement as IElement;

                if (element != null)
                {
                    result = GetPropertyValue(element.GetProperty(propertyName, session.GetContextOrDefault()));
                }
            }

            // Null and empty strings both blank the bookmark with one space, applying the heading
            // level shift.
            if (string.IsNullOrEmpty(result))
            {
                textDocument.ReplaceBookmarkContent(bookmarkName, " ", headingLevelShift);
                return;
            }

            // The checks run in this order, so a flow-document or RTF value is inserted as
            // formatted content even when the property kind is Link.
            if (result.StartsWith("<Document>"))
            {
                string rtfResult = Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon.FlowDocumentRenderer.GetRtfFromFlowDocument(result);
                GenerateRTF(textDocument, bookmarkName, rtfResult);
            }
            else if (result.StartsWith("{\\rtf"))
            {
                GenerateRTF(textDocument, bookmarkName, result);
            }
            else if (propertyTypeKind == PropertyTypeKind.Link)
            {
                GenerateWeblink(textDocument, bookmarkName, result);
            }
            else
            {
                textDocument.ReplaceBookmarkContent(bookmarkName, result, headingLevelShift);
            }
        }

        /// <summary>
        /// Clears the bookmark, loads a separate document from the RTF string and appends its
        /// content to the bookmark with a heading level shift of 0.
        /// </summary>
        private static void GenerateRTF(ITextDocument textDocument, string bookmarkName, string result)
        {
            textDocument.RemoveBookmarkContent(bookmarkName);
            ITextDocument referencedDocument = new DocumentFactory().LoadTextDocumentFromRTFString(result);
            textDocument.AppendDocumentContentWithoutBreaksToBookmark(bookmarkName, referencedDocument, 0);
        }

        /// <summary>
        /// Delegates to the document, passing WeblinkAlias along with the link target.
        /// </summary>
        private static void GenerateWeblink(ITextDocument textDocument, string bookmarkName, string hyperlink)
        {
            textDocument.GenerateWeblink(bookmarkName, hyperlink, WeblinkAlias);
        }

        /// <summary>
        /// Resolves contextPropertyName through GetPropertyName, which also yields an optional
        /// bound stereotype, then reads the value from contextElement by reflection. Returns null
        /// when the resolved name is blank, when no property and no matching calculated property
        /// exist, when the value is null, or when the value fails the stereotype bound. A null
        /// contextElement throws ArgumentNullException.
        /// </summary>
        private static T TryGetPropertyValue<T>(RiaSession session, object contextElement, string contextPropertyName, out PropertyTypeKind propertyTypeKind) where T : class
        {
            if (contextElement == null)
                throw new ArgumentNullException("contextElement is null.");

            string propertyName;
            IStereoType stereoTypeBound;
            GetPropertyName(session, contextPropertyName, out propertyName, out stereoTypeBound);

            // propertyTypeKind stays Unknown on each early return before a property or calculated
            // property is found.
            propertyTypeKind = PropertyTypeKind.Unknown;

            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return null;
            }

            System.Type contextType = contextElement.GetType();
            // Only the first public property with exactly this name is used; the comparison is
            // case sensitive.
            var propertyInfo = contextType.GetProperties().FirstOrDefault(pi => pi.Name == propertyName);

            // For a missing, generic, wrapper-typed or NHibernate ILifecycle-typed property, a
            // calculated query property of the same name on the type takes precedence. Without
            // one, a missing property returns null, while an existing property of these kinds is
            // still read by reflection below.
            if (propertyInfo == null || propertyInfo.PropertyType.IsGenericType || typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfo.PropertyType) || typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(propertyInfo.PropertyType))
            {
                var calculatedProperty = CoreComponent.CoreServices.CalculatedProperties.CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(contextType)
                    .FirstOrDefault(cp => cp.PropertyName == propertyName);

                if (calculatedProperty != null)
                {
                    propertyTypeKind = calculatedProperty.PropertyTypeKind;

                    var obj = RiaSessionExtensions.GetNHibernateSession(session);
                    var objEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, contextElement);

                    // The calculated property is evaluated for this single entity id through the
                    // NHibernate session; the resulting table is keyed by entity id, and a missing
                    // key hands null to GetCalculatedPropertyValue.
                    calculatedProperty.GetPropertyValuesByKey(obj, new List<Hashtable>(), null, null, new List<string>() { objEntityId.Id }, out Hashtable propertyConfigValueTable, out Hashtable calculatedPropertiesByKey, out Hashtable currentPropertyConfigValueTable);

                    return GetCalculatedPropertyValue<T>(calculatedProperty, calculatedPropertiesByKey.ContainsKey(objEntityId.Id) ? calculatedPropertiesByKey[objEntityId.Id] : null);
                }
                else if (propertyInfo == null)
                {
                    return null;
                }
            }

            propertyTypeKind = CoreComponent.CoreServices.Utils.PropertyTypeKindUtils.GetPropertyTypeKind(propertyInfo);

            // GetValue with a null index argument reads the property as a non-indexed property.
            var propertyValue = propertyInfo.GetValue(contextElement, null);
            if (propertyValue == null)
            {
                return null;
            }

            // Check the referenced element that is specified in the force stereotype of the property.
            if (stereoTypeBound != null)
            {
                IElement valueElement = null;

                if (propertyValue is IDomainEntityWrapper)
                {
                    valueElement = (propertyValue as IDomainEntityWrapper).GetInstance() as IElement;
                }
                else if (propertyValue is IElement)
                {
                    valueElement = propertyValue as IElement;
                }

                // The bound compares stereotype hierarchy ids by prefix, so a value whose id
                // starts with the bound's id passes, which admits sub-stereotypes. Values that are
                // neither an IElement nor a wrapper around one, or that have no stereotype, are
                // rejected.
                if (valueElement == null || valueElement.StereoType == null || !valueElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(stereoTypeBound.HierarchicalSuperStereotypeId))
                {
                    return null;
                }
            }

            // The conversion to T is left to GetPropertyValue, which receives the PropertyInfo
            // together with the raw value.
            return GetPropertyValue<T>(session, propertyInfo, propertyValue);
        }
    }
}
