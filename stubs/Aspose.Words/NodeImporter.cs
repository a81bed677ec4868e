// Stand-in for Aspose.Words' NodeImporter (Aspose.Words is a paid library that is not to be used): nodes of one
// document copied for another, over the WordprocessingML of both packages (DocumentFormat.OpenXml).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>How imported nodes take their styles: the destination's, with those it lacks brought along.</summary>
    public enum ImportFormatMode
    {
        UseDestinationStyles
    }

    /// <summary>
    /// Copies nodes of one document for another, ready to be inserted there: their pictures, links and the styles they
    /// name come along, bookmark and picture ids are made unique in the destination (a bookmark's start and end imported
    /// by one importer keep one id), and list numbering the destination does not define and section breaks are dropped.
    /// </summary>
    public class NodeImporter
    {
        private readonly Document source;
        private readonly Document destination;
        private readonly Dictionary<string, string> bookmarkIds = new Dictionary<string, string>();
        private int bookmarkId;
        private uint pictureId;

        public NodeImporter(Document srcDoc, Document dstDoc, ImportFormatMode importFormatMode)
        {
            source = srcDoc;
            destination = dstDoc;
            bookmarkId = dstDoc.Element.Descendants<W.BookmarkStart>().Select(b => { int n; return int.TryParse(b.Id?.Value, out n) ? n : 0; }).DefaultIfEmpty(0).Max();
            pictureId = dstDoc.Element.Descendants<DW.DocProperties>().Select(p => p.Id?.Value ?? 0).DefaultIfEmpty(0u).Max();
        }

        /// <summary>A copy of the node (with <paramref name="isImportChildren"/> its children too) that belongs to the
        /// destination and stands nowhere yet.</summary>
        public Node ImportNode(Node srcNode, bool isImportChildren)
        {
            var from = source.Package.MainDocumentPart;
            var main = destination.Package.MainDocumentPart;
            var block = srcNode.Element.CloneNode(isImportChildren);
            var all = new[] { block }.Concat(block.Descendants());
            foreach (var element in all.OfType<W.SectionProperties>().ToList())
                element.Remove();
            foreach (var blip in all.OfType<A.Blip>().Where(b => b.Embed != null))
            {
                var image = from.GetPartById(blip.Embed.Value) as ImagePart;
                if (image == null)
                    continue;
                var copy = main.AddImagePart(image.ContentType);
                using (var data = image.GetStream())
                    copy.FeedData(data);
                blip.Embed = main.GetIdOfPart(copy);
            }
            foreach (var link in all.OfType<W.Hyperlink>().Where(h => h.Id != null))
            {
                var relationship = from.HyperlinkRelationships.FirstOrDefault(r => r.Id == link.Id.Value);
                link.Id = relationship == null ? null : main.AddHyperlinkRelationship(relationship.Uri, relationship.IsExternal).Id;
            }
            var lists = main.NumberingDefinitionsPart?.Numbering?.Elements<W.NumberingInstance>().Select(n => n.NumberID?.Value).ToList();
            foreach (var numbering in all.OfType<W.NumberingProperties>().ToList())
            {
                var numberId = numbering.NumberingId?.Val?.Value;
                if (numberId != null && numberId != 0 && (lists == null || !lists.Contains(numberId)))
                    numbering.Remove();
            }
            foreach (var mark in all.Where(e => e is W.BookmarkStart || e is W.BookmarkEnd))
            {
                var id = mark.GetAttribute("id", mark.NamespaceUri).Value;
                string newId;
                if (!bookmarkIds.TryGetValue(id, out newId))
                    bookmarkIds[id] = newId = (++bookmarkId).ToString(CultureInfo.InvariantCulture);
                mark.SetAttribute(new OpenXmlAttribute("w", "id", mark.NamespaceUri, newId));
            }
            foreach (var properties in all.OfType<DW.DocProperties>())
                properties.Id = ++pictureId;
            // Styles the copy names and the destination lacks come along from the source.
            var styleIds = new HashSet<string>(all.OfType<W.ParagraphStyleId>().Select(s => s.Val?.Value).Concat(all.OfType<W.RunStyle>().Select(s => s.Val?.Value)).Where(s => s != null));
            var sourceStyles = from.StyleDefinitionsPart?.Styles;
            if (sourceStyles != null && styleIds.Count > 0)
            {
                var styles = destination.Styles();
                foreach (var style in sourceStyles.Elements<W.Style>().Where(s => styleIds.Contains(s.StyleId?.Value)))
                    if (!styles.Elements<W.Style>().Any(s => s.StyleId?.Value == style.StyleId.Value))
                        styles.Append(style.CloneNode(true));
            }
            return destination.Wrap(block);
        }
    }
}
