/*
 * Reads and maintains the objectiF data that a Word document carries in its variables, bookmarks
 * and shapes. Init stores the document in a static field that every other method reads, so Init
 * must be called before any of them. Each bookmark, shape or inline shape is paired with the
 * variable of the same name, whose value is XML. ToBookmarkInfo parses that XML into the view
 * models the Get...Names methods return. The DeleteUnused... methods work the other way round:
 * they remove variables whose bookmark or shape no longer exists in the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels;
using Bookmark = Microsoft.Office.Interop.Word.Bookmark;
using Shape = Microsoft.Office.Interop.Word.Shape;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
    /// <summary>
    /// The document's variables, bookmarks and shapes as the add-in reads them: objectiF bookmarks and
    /// entity references are found by their name prefix, objectiF pictures by their alternative text,
    /// and each keeps its editor XML in the variable of the same name.
    /// </summary>
    internal static class WordDocumentHelper
    {
        /// <summary>
        /// Shared by all methods and replaced by each Init call; before the first call every method
        /// fails with a NullReferenceException.
        /// </summary>
        private static DocumentBase _document;

        internal static void Init(DocumentBase document)
        {
            _document = document;
        }

        /// <summary>
        /// Scans all variables and returns the first whose name equals the given one exactly,
        /// case-sensitive; null when there is none.
        /// </summary>
        internal static Variable GetVariable(string name)
        {
            return _document.Variables.Cast<Variable>().FirstOrDefault(v => v.Name == name);
        }

        internal static void SetVariable(string name, string value)
        {
            // An existing variable is reused so that a name is never added twice; a new one is
            // created only when the lookup finds nothing.
            var variable = GetVariable(name);
            if (variable != null)
            {
                variable.Value = value;
                return;
            }
            // Variables.Add takes its value as a ref object, so the string is boxed into a local
            // first.
            object variableValue = value;
            _document.Variables.Add(name, ref variableValue);
        }

        internal static Bookmark GetBookmark(string name)
        {
            // The Exists check keeps a missing name away from the indexer, so a name with no
            // bookmark yields null.
            return _document.Bookmarks.Exists(name) ? _document.Bookmarks[name] : null;
        }

        internal static Shape GetShape(string name)
        {
            // Pictures are matched on their alternative text, not on the shape name; with several
            // matches the first in collection order wins.
            return Shapes().FirstOrDefault(s => s.AlternativeText == name);
        }

        internal static InlineShape GetInlineShape(string name)
        {
            return InlineShapes().FirstOrDefault(s => s.AlternativeText == name);
        }

        internal static IEnumerable<Bookmark> GetObjectifBookmarks()
        {
            // RTF-prefixed bookmarks count as objectiF bookmarks here, while entity references are
            // kept apart in GetEntityReferences.
            return Bookmarks().Where(b => BookmarkEditorHelper.IsPrefixedObjectifBookmarkName(b.Name) ||
                                          BookmarkEditorHelper.IsPrefixedRTFBookmarkName(b.Name));
        }

        internal static IEnumerable<Bookmark> GetEntityReferences()
        {
            return Bookmarks().Where(b => BookmarkEditorHelper.IsPrefixedEntityReferenceName(b.Name));
        }

        internal static IEnumerable<BookmarkInfoViewModel> GetObjectifBookmarkNames()
        {
            // ToBookmarkInfo returns null for bookmarks whose variable is missing, and those are
            // dropped; ToList evaluates the query at once, so the result does not follow later
            // document changes.
            return GetObjectifBookmarks().Select(b => ToBookmarkInfo(b.Name)).Where(b => b != null).ToList();
        }

        internal static IEnumerable<BookmarkInfoViewModel> GetObjectifShapeNames()
        {
            // A shape counts when its alternative text carries a diagram, picture or objectiF
            // prefix, and it is listed only if a variable of that name exists.
            return Shapes().Where(s => IsObjectifShapeName(s.AlternativeText))
                           .Select(s => ToBookmarkInfo(s.AlternativeText)).Where(b => b != null).ToList();
        }

        internal static IEnumerable<BookmarkInfoViewModel> GetObjectifInlineShapeNames()
        {
            return InlineShapes().Where(s => IsObjectifShapeName(s.AlternativeText))
                                 .Select(s => ToBookmarkInfo(s.AlternativeText)).Where(b => b != null).ToList();
        }

        /// <summary>Redraws the objectiF pictures, as Word shows a changed picture only once its size is set.</summary>
        internal static void RefreshShapes()
        {
            foreach (var shape in Shapes().Where(s => IsObjectifShapeName(s.AlternativeText)))
            {
                shape.Width = shape.Width;
            }
            // Inline pictures are not in the Shapes collection, so they get the same treatment in
            // a second pass.
            foreach (var inlineShape in InlineShapes().Where(s => IsObjectifShapeName(s.AlternativeText)))
            {
                inlineShape.Width = inlineShape.Width;
            }
        }

        internal static void FormatEntityReference(Range range)
        {
            // Only the colour is changed; other font settings of the range stay as they are.
            range.Font.Color = WdColor.wdColorBlue;
        }

        internal static void DeleteUnusedObjectifVariables()
        {
            // An objectiF or entity-reference variable is kept while any bookmark, floating shape
            // or inline shape has its name. For example, once the bookmark of an objectiF field
            // without a picture is deleted from the document, its variable is removed here.
            DeleteVariables(name => (BookmarkEditorHelper.IsPrefixedObjectifBookmarkName(name) ||
                                     BookmarkEditorHelper.IsPrefixedEntityReferenceName(name)) &&
                                    !_document.Bookmarks.Exists(name) && GetShape(name) == null && GetInlineShape(name) == null);
        }

        internal static void DeleteUnusedShapeVariables()
        {
            // Diagram and picture variables belong only to shapes, so bookmarks are not consulted.
            DeleteVariables(name => (BookmarkEditorHelper.IsPrefixedDiagramBookmarkName(name) ||
                                     BookmarkEditorHelper.IsPrefixedPictureBookmarkName(name)) &&
                                    GetShape(name) == null && GetInlineShape(name) == null);
        }

        internal static void DeleteUnusedRTFVariables()
        {
            // RTF variables belong only to bookmarks, so shapes are not consulted.
            DeleteVariables(name => BookmarkEditorHelper.IsPrefixedRTFBookmarkName(name) && !_document.Bookmarks.Exists(name));
        }

        private static void DeleteVariables(Func<string, bool> isUnused)
        {
            // ToList takes a snapshot of the matching variables first, so deleting them does not
            // change the collection while it is being enumerated.
            foreach (var variable in _document.Variables.Cast<Variable>().Where(v => isUnused(v.Name)).ToList())
            {
                variable.Delete();
            }
        }

        private static bool IsObjectifShapeName(string name)
        {
            // objectiF-prefixed names count too, so shapes carrying such a name are handled like
            // diagrams and pictures, which matches DeleteUnusedObjectifVariables checking shapes
            // for these names.
            return BookmarkEditorHelper.IsPrefixedDiagramBookmarkName(name) ||
                   BookmarkEditorHelper.IsPrefixedPictureBookmarkName(name) ||
                   BookmarkEditorHelper.IsPrefixedObjectifBookmarkName(name);
        }

        /// <summary>The name, display name and kind of a bookmark, read from its variable; null without one.</summary>
        private static BookmarkInfoViewModel ToBookmarkInfo(string name)
        {
            var variable = GetVariable(name);
            if (variable == null)
            {
                return null;
            }
            // The variable value must be well-formed XML; otherwise XElement.Parse throws, and the
            // exception reaches the caller and ends the whole listing.
            var xBookmark = XElement.Parse(variable.Value);
            return new BookmarkInfoViewModel
            {
                BookmarkID = name,
                BookmarkName = (string)xBookmark.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME) ?? name,
                BookmarkKind = (string)xBookmark.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND)
            };
        }

        private static IEnumerable<Bookmark> Bookmarks()
        {
            return _document.Bookmarks.Cast<Bookmark>();
        }

        private static IEnumerable<Shape> Shapes()
        {
            // InnerObject gives the underlying interop document, whose Shapes collection holds
            // floating shapes only.
            return _document.InnerObject.Shapes.Cast<Shape>();
        }

        private static IEnumerable<InlineShape> InlineShapes()
        {
            return _document.InnerObject.InlineShapes.Cast<InlineShape>();
        }
    }
}
