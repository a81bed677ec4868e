// Stand-in for Aspose.Words (a paid library that is not to be used): the document's node tree, with the members
// the project calls. It hands on to DocumentFormat.OpenXml: each node wraps an element of the WordprocessingML
// body, so reading, changing and saving a .docx is done by that package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Aspose.Words.Drawing;
using Aspose.Words.Properties;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Each node object wraps one WordprocessingML element of a package held in memory.
    /// Document.Wrap hands out the one node for an element: it makes it by the element's type and
    /// keeps it in a weak table, so asking again gives the same object. Navigation, child lists and
    /// text are worked out from the element tree on every call, with IsNodeElement skipping
    /// formatting elements. Inserting and removing move the elements themselves. Save writes the
    /// package, with its core properties copied over, to a stream.
    /// </summary>
    public enum NodeType
    {
        Any,
        Document,
        Body,
        Paragraph,
        Run,
        BookmarkStart,
        BookmarkEnd,
        CommentRangeStart,
        CommentRangeEnd,
        Table,
        Row,
        Cell,
        Comment,
        Footnote,
        HeaderFooter,
        OfficeMath,
        Shape,
        SpecialChar,
        Other
    }

    /// <summary>The protection of a document: the changes it allows.</summary>
    public enum ProtectionType
    {
        AllowOnlyRevisions = 0,
        AllowOnlyComments = 1,
        AllowOnlyFormFields = 2,
        ReadOnly = 3,
        NoProtection = -1
    }

    /// <summary>A node of a document: a wrapped element of its body.</summary>
    public abstract class Node
    {
        internal Node(Document document, OpenXmlElement element)
        {
            Document = document ?? (Document)this;
            Element = element;
        }

        internal OpenXmlElement Element { get; private set; }

        public Document Document { get; private set; }

        public abstract NodeType NodeType { get; }

        public CompositeNode ParentNode
        {
            get { return Element.Parent == null ? null : Document.Wrap(Element.Parent) as CompositeNode; }
        }

        public Node NextSibling
        {
            get
            {
                for (var e = Element.NextSibling(); e != null; e = e.NextSibling())
                    if (Document.IsNodeElement(e))
                        return Document.Wrap(e);
                return null;
            }
        }

        public Node PreviousSibling
        {
            get
            {
                for (var e = Element.PreviousSibling(); e != null; e = e.PreviousSibling())
                    if (Document.IsNodeElement(e))
                        return Document.Wrap(e);
                return null;
            }
        }

        public Range Range
        {
            get { return new Range(this); }
        }

        /// <summary>Takes the node out of its parent; a node that stands nowhere stays so.</summary>
        public void Remove()
        {
            if (Element.Parent != null)
                Element.Remove();
        }

        /// <summary>A copy of the node that stands nowhere yet, with <paramref name="isCloneChildren"/> its children too.</summary>
        public Node Clone(bool isCloneChildren)
        {
            return Document.Wrap(Element.CloneNode(isCloneChildren));
        }

        /// <summary>The node after this one in a depth-first walk of <paramref name="rootNode"/>, or null at its end.</summary>
        public Node NextPreOrder(Node rootNode)
        {
            var composite = this as CompositeNode;
            if (composite != null && composite.FirstChild != null)
                return composite.FirstChild;
            for (Node node = this; node != null && node.Element != rootNode.Element; node = node.ParentNode)
            {
                var next = node.NextSibling;
                if (next != null)
                    return next;
            }
            return null;
        }

        /// <summary>The node before this one in a depth-first walk of <paramref name="rootNode"/>, or null at its start.</summary>
        public Node PreviousPreOrder(Node rootNode)
        {
            if (Element == rootNode.Element)
                return null;
            var previous = PreviousSibling;
            if (previous == null)
                return ParentNode;
            for (var composite = previous as CompositeNode; composite != null && composite.LastChild != null; composite = previous as CompositeNode)
                previous = composite.LastChild;
            return previous;
        }

        /// <summary>
        /// Only text, tabs and breaks are read here, so field codes and field start, separator and
        /// end marks add nothing, while Range.Text in Aspose.Words includes the code and the marks
        /// of each field.
        /// </summary>
        internal virtual void AppendText(StringBuilder text)
        {
            foreach (var element in Element.Descendants())
            {
                if (element is W.Text)
                    text.Append(((W.Text)element).Text);
                else if (element is W.TabChar)
                    text.Append('\t');
                else if (element is W.Break)
                    text.Append(((W.Break)element).Type != null && ((W.Break)element).Type.Value == W.BreakValues.Page ? '\f' : '\v');
            }
        }
    }

    /// <summary>A node that holds other nodes.</summary>
    public abstract class CompositeNode : Node, IEnumerable<Node>
    {
        internal CompositeNode(Document document, OpenXmlElement element) : base(document, element)
        {
        }

        internal IEnumerable<OpenXmlElement> NodeElements
        {
            get { return Element.ChildElements.Where(Document.IsNodeElement); }
        }

        public Node FirstChild
        {
            get { var e = NodeElements.FirstOrDefault(); return e == null ? null : Document.Wrap(e); }
        }

        public Node LastChild
        {
            get { var e = NodeElements.LastOrDefault(); return e == null ? null : Document.Wrap(e); }
        }

        public bool HasChildNodes
        {
            get { return NodeElements.Any(); }
        }

        /// <summary>
        /// The list is built when this property is read, so later inserts or removals do not show
        /// in it, unlike Aspose.Words, whose ChildNodes is a live collection.
        /// </summary>
        public NodeCollection ChildNodes
        {
            get { return new NodeCollection(NodeElements.Select(Document.Wrap).ToList()); }
        }

        /// <summary>The nodes of a type under this one: its children, or with <paramref name="isDeep"/> all below it.</summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            var elements = isDeep ? Element.Descendants() : Element.ChildElements;
            var nodes = elements.Where(e => nodeType == NodeType.Any ? Document.IsNodeElement(e) : Document.TypeOf(e) == nodeType)
                .Select(Document.Wrap).ToList();
            // Header and footer nodes come only from a deep search of the document, and each call
            // makes new objects that Wrap has not registered; the result is a snapshot too, where
            // Aspose.Words returns a live collection.
            if (nodeType == NodeType.HeaderFooter && isDeep && this is Document)
                nodes.AddRange(((Document)this).HeaderFooters());
            return new NodeCollection(nodes);
        }

        /// <summary>Inserts <paramref name="newChild"/> right after <paramref name="refChild"/>, or first when that is null.</summary>
        public Node InsertAfter(Node newChild, Node refChild)
        {
            newChild.Remove();
            // The code never checks that refChild is a child of this node, so the element goes
            // beside refChild wherever it stands; Aspose.Words throws an ArgumentException in that
            // case.
            if (refChild != null)
                refChild.Element.InsertAfterSelf(newChild.Element);
            else
            {
                var first = NodeElements.FirstOrDefault();
                if (first != null)
                    first.InsertBeforeSelf(newChild.Element);
                else
                    Append(newChild.Element);
            }
            return newChild;
        }

        /// <summary>Inserts <paramref name="newChild"/> right before <paramref name="refChild"/>, or last when that is null.</summary>
        public Node InsertBefore(Node newChild, Node refChild)
        {
            newChild.Remove();
            // As in InsertAfter, refChild is not checked to be a child of this node.
            if (refChild != null)
                refChild.Element.InsertBeforeSelf(newChild.Element);
            else
                Append(newChild.Element);
            return newChild;
        }

        public Node AppendChild(Node newChild)
        {
            return InsertBefore(newChild, null);
        }

        /// <summary>
        /// Cells and rows add no end marks, so a table's text has no '\a' characters, unlike
        /// Range.Text in Aspose.Words.
        /// </summary>
        internal override void AppendText(StringBuilder text)
        {
            foreach (var element in NodeElements)
                Document.Wrap(element).AppendText(text);
        }

        public void RemoveAllChildren()
        {
            foreach (var element in NodeElements.ToList())
                element.Remove();
        }

        /// <summary>Adds an element at the end of the nodes (the body keeps its section properties last).</summary>
        internal void Append(OpenXmlElement element)
        {
            var sectionProperties = Element.ChildElements.LastOrDefault() as W.SectionProperties;
            if (sectionProperties != null)
                sectionProperties.InsertBeforeSelf(element);
            else
                Element.AppendChild(element);
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return ChildNodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        private readonly IList<Node> nodes;

        internal NodeCollection(IList<Node> nodes)
        {
            this.nodes = nodes;
        }

        public int Count { get { return nodes.Count; } }

        public Node this[int index] { get { return nodes[index]; } }

        public IEnumerator<Node> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Body : CompositeNode
    {
        internal Body(Document document, W.Body element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Body; } }
    }

    public class Paragraph : CompositeNode
    {
        public Paragraph(Document doc) : this(doc, new W.Paragraph())
        {
        }

        internal Paragraph(Document doc, W.Paragraph element) : base(doc, element)
        {
            doc.Register(element, this);
        }

        public override NodeType NodeType { get { return NodeType.Paragraph; } }

        public ParagraphFormat ParagraphFormat
        {
            get { return new ParagraphFormat(Document, () => (W.Paragraph)Element); }
        }

        /// <summary>Whether the paragraph ends a section: it holds the section's properties, or it is the body's last.</summary>
        public bool IsEndOfSection
        {
            get
            {
                var element = (W.Paragraph)Element;
                return element.ParagraphProperties?.SectionProperties != null || element.Parent is W.Body && element.NextSibling<W.Paragraph>() == null;
            }
        }

        internal override void AppendText(StringBuilder text)
        {
            base.AppendText(text);
            text.Append('\r');
        }
    }

    /// <summary>A node that stands within a paragraph.</summary>
    public abstract class Inline : Node
    {
        internal Inline(Document document, OpenXmlElement element) : base(document, element)
        {
        }
    }

    public class Run : Inline
    {
        /// <summary>A new run of the text, not yet in the document.</summary>
        public Run(Document doc, string text) : this(doc, new W.Run())
        {
            doc.Register(Element, this);
            Text = text;
        }

        internal Run(Document document, W.Run element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Run; } }

        /// <summary>The run's formatting; a change is written into the run.</summary>
        public Font Font
        {
            get { return Font.Of((W.Run)Element); }
        }

        /// <summary>The text: '\t' a tab, '\v' or a new line a line break, '\f' a page break. Setting it replaces what the
        /// run shows and keeps its formatting.</summary>
        public string Text
        {
            get { var text = new StringBuilder(); AppendText(text); return text.ToString(); }
            set
            {
                foreach (var child in Element.ChildElements.Where(c => !(c is W.RunProperties)).ToList())
                    child.Remove();
                var part = new StringBuilder();
                foreach (var c in (value ?? string.Empty).Replace("\r\n", "\n"))
                {
                    if (c != '\n' && c != '\v' && c != '\f' && c != '\t')
                    {
                        part.Append(c);
                        continue;
                    }
                    AppendPart(part);
                    Element.AppendChild(c == '\t' ? (OpenXmlElement)new W.TabChar() : c == '\f' ? new W.Break { Type = W.BreakValues.Page } : new W.Break());
                }
                AppendPart(part);
            }
        }

        private void AppendPart(StringBuilder part)
        {
            if (part.Length > 0)
                Element.AppendChild(new W.Text(part.ToString()) { Space = SpaceProcessingModeValues.Preserve });
            part.Clear();
        }
    }

    public class BookmarkStart : Node
    {
        internal BookmarkStart(Document document, W.BookmarkStart element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.BookmarkStart; } }

        public string Name
        {
            get { return ((W.BookmarkStart)Element).Name?.Value; }
        }
    }

    public class BookmarkEnd : Node
    {
        internal BookmarkEnd(Document document, W.BookmarkEnd element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.BookmarkEnd; } }

        /// <summary>The name of the bookmark, found through its start with the same id.</summary>
        public string Name
        {
            get
            {
                var id = ((W.BookmarkEnd)Element).Id?.Value;
                var start = Document.Element.Descendants<W.BookmarkStart>().FirstOrDefault(s => s.Id?.Value == id);
                return start?.Name?.Value;
            }
        }
    }

    /// <summary>Any other node: counted by its type, not otherwise handled.</summary>
    internal class OtherNode : Node
    {
        private readonly NodeType nodeType;

        internal OtherNode(Document document, OpenXmlElement element, NodeType nodeType) : base(document, element)
        {
            this.nodeType = nodeType;
        }

        public override NodeType NodeType { get { return nodeType; } }
    }

    internal class OtherCompositeNode : CompositeNode
    {
        internal OtherCompositeNode(Document document, OpenXmlElement element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Other; } }
    }

    /// <summary>A bookmark: its name and the nodes where it starts and ends.</summary>
    public class Bookmark
    {
        internal Bookmark(BookmarkStart start, BookmarkEnd end)
        {
            BookmarkStart = start;
            BookmarkEnd = end;
        }

        public string Name { get { return BookmarkStart.Name; } }

        public BookmarkStart BookmarkStart { get; private set; }

        public BookmarkEnd BookmarkEnd { get; private set; }
    }

    public class BookmarkCollection
    {
        private readonly Node node;

        internal BookmarkCollection(Node node)
        {
            this.node = node;
        }

        /// <summary>The bookmark of that name that starts within the node, or null.</summary>
        public Bookmark this[string bookmarkName]
        {
            get
            {
                var start = node.Element.Descendants<W.BookmarkStart>().FirstOrDefault(s => s.Name?.Value == bookmarkName);
                if (start == null)
                    return null;
                var end = node.Document.Element.Descendants<W.BookmarkEnd>().FirstOrDefault(e => e.Id?.Value == start.Id?.Value);
                if (end == null)
                    return null;
                return new Bookmark((BookmarkStart)node.Document.Wrap(start), (BookmarkEnd)node.Document.Wrap(end));
            }
        }
    }

    /// <summary>The text and the bookmarks of a node.</summary>
    public class Range
    {
        private readonly Node node;

        internal Range(Node node)
        {
            this.node = node;
        }

        public BookmarkCollection Bookmarks { get { return new BookmarkCollection(node); } }

        /// <summary>The text: paragraphs end with '\r', page breaks are '\f', line breaks '\v'.</summary>
        public string Text
        {
            get { var text = new StringBuilder(); node.AppendText(text); return text.ToString(); }
        }
    }

    public class BuiltInDocumentProperties
    {
        private readonly OpenXmlPackage package;

        internal BuiltInDocumentProperties(OpenXmlPackage package)
        {
            this.package = package;
        }

        public string Author
        {
            get { return package.PackageProperties.Creator ?? string.Empty; }
            set { package.PackageProperties.Creator = value; }
        }

        public string LastSavedBy
        {
            get { return package.PackageProperties.LastModifiedBy ?? string.Empty; }
            set { package.PackageProperties.LastModifiedBy = value; }
        }

        public DateTime LastSavedTime
        {
            get { return package.PackageProperties.Modified ?? DateTime.MinValue; }
            set { package.PackageProperties.Modified = value; }
        }
    }

    /// <summary>A Word document, held in memory as a WordprocessingML package.</summary>
    public class Document : CompositeNode
    {
        private readonly MemoryStream stream;
        private readonly WordprocessingDocument package;
        private readonly ConditionalWeakTable<OpenXmlElement, Node> nodes = new ConditionalWeakTable<OpenXmlElement, Node>();

        /// <summary>A new empty document.</summary>
        public Document() : this(CreateEmpty())
        {
        }

        /// <summary>A document read from a .docx stream.</summary>
        public Document(Stream stream) : this(Load(stream))
        {
        }

        /// <summary>
        /// The document's only node child is the body itself, with no Section level between them,
        /// whereas in Aspose.Words a document's children are Section nodes.
        /// </summary>
        private Document(Tuple<MemoryStream, WordprocessingDocument> opened) : base(null, opened.Item2.MainDocumentPart.Document)
        {
            stream = opened.Item1;
            package = opened.Item2;
            nodes.Add(Element, this);
            if (package.MainDocumentPart.Document.Body == null)
                package.MainDocumentPart.Document.AppendChild(new W.Body());
        }

        private static Tuple<MemoryStream, WordprocessingDocument> CreateEmpty()
        {
            var memory = new MemoryStream();
            var package = WordprocessingDocument.Create(memory, WordprocessingDocumentType.Document);
            package.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph()));
            return Tuple.Create(memory, package);
        }

        private static Tuple<MemoryStream, WordprocessingDocument> Load(Stream input)
        {
            var memory = new MemoryStream();
            // Only a WordprocessingML package opens here, while Aspose.Words also detects and
            // loads other formats such as .doc, .rtf and HTML.
            input.CopyTo(memory);
            memory.Position = 0;
            return Tuple.Create(memory, WordprocessingDocument.Open(memory, true));
        }

        public override NodeType NodeType { get { return NodeType.Document; } }

        internal WordprocessingDocument Package { get { return package; } }

        internal Body Body { get { return (Body)Wrap(package.MainDocumentPart.Document.Body); } }

        public BuiltInDocumentProperties BuiltInDocumentProperties
        {
            get { return new BuiltInDocumentProperties(package); }
        }

        /// <summary>The custom properties of the document (its custom file properties part).</summary>
        public CustomDocumentProperties CustomDocumentProperties
        {
            get { return new CustomDocumentProperties(package); }
        }

        /// <summary>The protection the document's settings enforce.</summary>
        public ProtectionType ProtectionType
        {
            get
            {
                var protection = package.MainDocumentPart.DocumentSettingsPart?.Settings?.GetFirstChild<W.DocumentProtection>();
                if (protection?.Enforcement == null || !protection.Enforcement.Value || protection.Edit == null)
                    return ProtectionType.NoProtection;
                var edit = protection.Edit.Value;
                if (edit == W.DocumentProtectionValues.ReadOnly) return ProtectionType.ReadOnly;
                if (edit == W.DocumentProtectionValues.Comments) return ProtectionType.AllowOnlyComments;
                if (edit == W.DocumentProtectionValues.TrackedChanges) return ProtectionType.AllowOnlyRevisions;
                if (edit == W.DocumentProtectionValues.Forms) return ProtectionType.AllowOnlyFormFields;
                return ProtectionType.NoProtection;
            }
        }

        /// <summary>The document variables (kept in the document's settings).</summary>
        public VariableCollection Variables
        {
            get { return new VariableCollection(package); }
        }

        /// <summary>Writes the document as .docx to <paramref name="output"/>.</summary>
        public void Save(Stream output)
        {
            package.MainDocumentPart.Document.Save();
            using (var copy = package.Clone(output, true))
            {
                // The clone takes the parts; the package's own properties are carried over here.
                var from = package.PackageProperties;
                var to = copy.PackageProperties;
                to.Creator = from.Creator;
                to.Title = from.Title;
                to.Subject = from.Subject;
                to.LastModifiedBy = from.LastModifiedBy;
                to.Created = from.Created;
                to.Modified = from.Modified;
            }
        }

        /// <summary>The styles of the document, its styles part added where it has none.</summary>
        internal W.Styles Styles()
        {
            var part = package.MainDocumentPart.StyleDefinitionsPart ?? package.MainDocumentPart.AddNewPart<StyleDefinitionsPart>();
            return part.Styles ?? (part.Styles = new W.Styles());
        }

        internal IEnumerable<Node> HeaderFooters()
        {
            var main = package.MainDocumentPart;
            return main.HeaderParts.Select(p => (OpenXmlElement)p.Header).Concat(main.FooterParts.Select(p => (OpenXmlElement)p.Footer))
                .Where(e => e != null).Select(e => (Node)new OtherNode(this, e, NodeType.HeaderFooter));
        }

        internal void Register(OpenXmlElement element, Node node)
        {
            nodes.Remove(element);
            nodes.Add(element, node);
        }

        /// <summary>Elements that are nodes; formatting (properties) elements are not.</summary>
        internal bool IsNodeElement(OpenXmlElement element)
        {
            return !(element is W.ParagraphProperties || element is W.RunProperties || element is W.TableProperties ||
                     element is W.TableGrid || element is W.TableRowProperties || element is W.TableCellProperties ||
                     element is W.SectionProperties || element is W.TablePropertyExceptions || element is W.ProofError);
        }

        internal NodeType TypeOf(OpenXmlElement element)
        {
            if (element is W.Paragraph) return NodeType.Paragraph;
            if (element is W.Run) return NodeType.Run;
            if (element is W.BookmarkStart) return NodeType.BookmarkStart;
            if (element is W.BookmarkEnd) return NodeType.BookmarkEnd;
            if (element is W.CommentRangeStart) return NodeType.CommentRangeStart;
            if (element is W.CommentRangeEnd) return NodeType.CommentRangeEnd;
            if (element is W.Table) return NodeType.Table;
            if (element is W.TableRow) return NodeType.Row;
            if (element is W.TableCell) return NodeType.Cell;
            if (element is W.Body) return NodeType.Body;
            if (element is W.CommentReference) return NodeType.Comment;
            if (element is W.FootnoteReference || element is W.EndnoteReference) return NodeType.Footnote;
            if (element is DocumentFormat.OpenXml.Math.OfficeMath) return NodeType.OfficeMath;
            if (element is W.Drawing || element is W.Picture || element is W.EmbeddedObject) return NodeType.Shape;
            if (element is W.Break || element is W.TabChar || element is W.FieldChar || element is W.NoBreakHyphen ||
                element is W.SoftHyphen || element is W.CarriageReturn || element is W.PageNumber) return NodeType.SpecialChar;
            return NodeType.Other;
        }

        /// <summary>The one node object of an element (the same object each time).</summary>
        internal Node Wrap(OpenXmlElement element)
        {
            Node node;
            if (nodes.TryGetValue(element, out node))
                return node;
            node = Create(element);
            Register(element, node);
            return node;
        }

        private Node Create(OpenXmlElement element)
        {
            if (element is W.Paragraph) return new Paragraph(this, (W.Paragraph)element);
            if (element is W.Run) return new Run(this, (W.Run)element);
            if (element is W.BookmarkStart) return new BookmarkStart(this, (W.BookmarkStart)element);
            if (element is W.BookmarkEnd) return new BookmarkEnd(this, (W.BookmarkEnd)element);
            if (element is W.Table) return new Tables.Table(this, (W.Table)element);
            if (element is W.TableRow) return new Tables.Row(this, (W.TableRow)element);
            if (element is W.TableCell) return new Tables.Cell(this, (W.TableCell)element);
            if (element is W.Body) return new Body(this, (W.Body)element);
            if (element is W.Drawing) return new Shape(this, (W.Drawing)element);
            if (element is W.Hyperlink || element is W.SdtBlock || element is W.SdtContentBlock || element is W.SdtRun ||
                element is W.SdtContentRun || element is W.CustomXmlBlock || element is W.SimpleField)
                return new OtherCompositeNode(this, element);
            return new OtherNode(this, element, TypeOf(element));
        }
    }
}
