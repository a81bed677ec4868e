/*
 * Turns an XML payload, whose first child is a XAML FlowDocument and which also carries base64
 * images, into a StyledFlowDocument, and can write such a document out as RTF. Loading validates
 * the XAML namespaces, rewrites the two document schema URIs to CLR namespaces, parses the markup
 * and merges the document styles. It then runs visitors over the block tree: one rebinds
 * stylesheets to the embedded catalog, and one gives image placeholders their decoded pictures by
 * Uid. DoOnBlockCollection and DoOnInlineCollection perform the shared depth-first walk, calling a
 * visitor on every block and inline before descending into it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Windows.Markup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    public class StyledFlowDocument : FlowDocument
    {
        /// <summary>
        /// Accepted namespaces are the empty namespace used by unprefixed attributes, the two
        /// document schemas, the XAML language namespace, and every XML namespace the WPF assembly
        /// declares through XmlnsDefinitionAttribute.
        /// </summary>
        private static readonly string[] AllowedXamlNamespaces = new[] { "", "http://schema.ixtevo.de/rtf/document", "http://schema.ixtevo.de/rtf/viewmodel", System.Xaml.XamlLanguage.Xaml2006Namespace }
            .Concat(typeof(FlowDocument).Assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), false).Cast<XmlnsDefinitionAttribute>().Select(a => a.XmlNamespace)).ToArray();

        private static void EnsureAllowedXaml(XmlNode node)
        {
            // Visits every element in the subtree followed by its attributes, so element names and
            // attribute names are checked alike.
            foreach (XmlNode item in node.SelectNodes("descendant-or-self::*").Cast<XmlElement>().SelectMany(e => e.Attributes.Cast<XmlNode>().Prepend(e)))
            {
                // An xmlns declaration is itself an attribute in the reserved xmlns namespace,
                // which is not in the list. For declarations the declared URI in the value is
                // checked instead, so every namespace the markup brings in is vetted where it is
                // declared.
                var isDeclaration = item.Prefix == "xmlns" || item.Name == "xmlns";
                var uri = isDeclaration ? item.Value : item.NamespaceURI;
                // Nodes with the xml prefix such as xml:space pass, and anything with the local
                // name ObjectDataProvider is rejected whatever its namespace.
                if ((item.Prefix != "xml" && !AllowedXamlNamespaces.Contains(uri)) || item.LocalName == "ObjectDataProvider")
                {
                    throw new InvalidDataException("XAML enthält nicht erlaubte Elemente.");
                }
            }
        }
        public static StyledFlowDocument LoadDocumentContent(Stream sourceStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentException("sourceStream is null.");
            }

            // Every failure inside, including the InvalidDataException from the namespace check,
            // reaches the caller wrapped in a new InvalidDataException with the original as inner
            // exception.
            try
            {
                var document = new XmlDocument();
                document.Load(sourceStream);
                return LoadDocumentContent(document);
            }
            catch (Exception e)
            {
                throw new InvalidDataException("XML konnte nicht geladen werden", e);
            }
        }

        private static StyleSheetCatalogViewModel GetStyleSheetCatalogViewModel()
        {
            // Load Default (hard-coded) Stylesheet Catalog
            var stylesheetCatalog = new XmlDocument();            
            // Parses the embedded catalog on each call, so every loaded document gets its own new
            // catalog instance.
            stylesheetCatalog.LoadXml(Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Properties.Resources.StylesheetCatalog);
            return StyleSheetCatalogDataProvider.Load(stylesheetCatalog);
        }

        [STAThread]
        private static StyledFlowDocument LoadDocumentContent(XmlDocument document)
        {
            // StyledFlowDocument erwartet, dass das Blocks-Element vor dem ViewModel 
            // in der XAML liegt. Webservice gibt jedoch die Reihenfolge ImagesReferenced vor Blocks zurück
            // und die StyleSheets am Ende des XMLs. Hier wird die Reihenfolge getauscht, so dass
            // das XAML zuerst geladen und verarbeitet wird und danach die Images
            EnsureAllowedXaml(document.DocumentElement.FirstChild);
            // Validation runs on the unmodified markup. The clr-namespace strings are substituted
            // only afterwards, because they are not in the allowed list and would be rejected. The
            // parsed root must be a StyledFlowDocument, otherwise the cast throws.
            var styledDocument =
                (StyledFlowDocument)XamlReader.Parse(document.DocumentElement.FirstChild.OuterXml.Replace("http://schema.ixtevo.de/rtf/document", "clr-namespace:Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument;assembly=BlueProductImportServices").Replace("http://schema.ixtevo.de/rtf/viewmodel", "clr-namespace:Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument;assembly=BlueProductImportServices"));
            var resourceDictionary = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/BlueProductImportServices;component/StyledFlowDocument/DocumentStyles.xaml")
            };
            styledDocument.Resources.MergedDictionaries.Add(resourceDictionary);            
            // Stylesheets are bound before images are attached, using the embedded catalog rather
            // than anything carried in the payload.
            ApplyStyleSheetsOnBlockCollection(styledDocument.Blocks, GetStyleSheetCatalogViewModel());

            // Then load referenced images from the xml
            var imageLookUp = new Dictionary<string, ImageSource>();
            var imageReference = document.DocumentElement.SelectNodes("ImagesReferenced/ImageReferenced");
            if (imageReference != null)
            {
                foreach (XmlElement item in imageReference)
                {
                    var guid = item.GetAttribute("Guid");
                    // Each ImageReferenced element supplies a Guid key and base64 Data. Bad base64
                    // throws FormatException and a repeated Guid makes Add throw; either one
                    // aborts the load.
                    var imageStringData = Convert.FromBase64String(item.GetAttribute("Data"));
                    var imageStream = new MemoryStream(imageStringData);

                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = imageStream;
                    bitmapImage.EndInit();

                    var image = new Image { Source = bitmapImage };

                    imageLookUp.Add(guid, image.Source);
                }
            }
            // Process all text-elements and content-controls, in this case images and
            // replace them with a real WPF-Control
            ReplaceImageDummiesOnBlockCollection(styledDocument.Blocks, imageLookUp);

            return styledDocument;
        }

        private static void ReplaceImageDummiesOnBlockCollection(
            IEnumerable<Block> collection,
            Dictionary<string, ImageSource> imageLookUp)
        {
            DoOnBlockCollection(collection, imageLookUp, ApplyImageToUIContainer);
        }

        private static void MarkImagesWithUidOnBlockCollection(
            IEnumerable<Block> collection,
            Dictionary<string, ImageSource> imageLookUp)
        {
            DoOnBlockCollection(collection, imageLookUp, ApplyGuidToChildImage);
        }

        private static void ApplyStyleSheetsOnBlockCollection(
            IEnumerable<Block> collection,
            StyleSheetCatalogViewModel catalog)
        {
            DoOnBlockCollection(collection, catalog, ApplyStyleSheetFromCatalog);
        }

        /// <summary>
        /// Gives each container image a Uid and records its source. When the pixel data matches an
        /// image already in the lookup, that key is reused, so identical pictures share one key.
        /// </summary>
        private static void ApplyGuidToChildImage(TextElement element,
            Dictionary<string, ImageSource> imageLookUp)
        {
            Image image = null;
            if (element is BlockUIContainer container)
            {
                image = container.Child as Image;
            }
            else if (element is InlineUIContainer inlineContainer)
            {
                image = inlineContainer.Child as Image;
            }

            if (image != null)
            {
                if (string.IsNullOrEmpty(image.Uid) && imageLookUp.Count > 0)
                {
                    // Manual check on equality
                    var imageData = (BitmapImage)image.Source;
                    // Buffer size and stride come from width, height and bits per pixel: a 10 by 4
                    // image at 32 bits needs 160 bytes, with a stride of (10*32+7)/8 = 40 bytes
                    // per row. The casts require both sources to be bitmaps.
                    var imagePixels = new byte[imageData.PixelWidth * imageData.PixelHeight * imageData.Format.BitsPerPixel / 8];
                    imageData.CopyPixels(imagePixels, (imageData.PixelWidth * imageData.Format.BitsPerPixel + 7) / 8, 0);

                    Console.WriteLine(imagePixels.Min(a => (int)a));

                    foreach (var imageLookUpKeyValue in imageLookUp)
                    {
                        var otherSource = (BitmapSource)imageLookUpKeyValue.Value;
                        // Only images of equal size are compared, and the first entry with
                        // identical bytes wins.
                        if (imageData.PixelWidth == otherSource.PixelWidth && imageData.PixelHeight == otherSource.PixelHeight)
                        {
                            var otherImagePixels = new byte[otherSource.PixelWidth * otherSource.PixelHeight * otherSource.Format.BitsPerPixel / 8];
                            otherSource.CopyPixels(otherImagePixels, (otherSource.PixelWidth * otherSource.Format.BitsPerPixel + 7) / 8, 0);

                            // Compare the pixel data
                            if (otherImagePixels.SequenceEqual(imagePixels))
                            {
                                image.Uid = imageLookUpKeyValue.Key;
                                break;
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(image.Uid))
                {
                    // An image without a match gets a new unique Uid and is then added, so later
                    // identical images can match it.
                    image.Uid = Guid.NewGuid().ToString();
                }
                if (!imageLookUp.ContainsKey(image.Uid))
                {
                    imageLookUp.Add(image.Uid, image.Source);
                }
            }
        }

        private static void ApplyImageToUIContainer(TextElement element,
            Dictionary<string, ImageSource> imageLookUp)
        {
            if (element is BlockUIContainer container)
            {
                // Only images whose Uid names a lookup entry are changed; all others keep their
                // current Source.
                if (container.Child is Image image && !string.IsNullOrEmpty(image.Uid) && imageLookUp.TryGetValue(image.Uid, out var imageSource))
                {
                    ((Image)container.Child).Source = imageSource;
                    return;
                }
            }
            else if (element is InlineUIContainer inlineContainer)
            {
                if (inlineContainer.Child is Image image && !string.IsNullOrEmpty(image.Uid) && imageLookUp.TryGetValue(image.Uid, out var imageSource))
                {
                    ((Image)inlineContainer.Child).Source = imageSource;
                }
            }
        }

        /// <summary>
        /// Pre-order walk: the action sees each block before its children. It descends into
        /// paragraph inlines, section blocks, the blocks of every table cell and the blocks of
        /// every list item. Rows, cells and list items themselves are not passed to the action, and
        /// other block types are visited without descending.
        /// </summary>
        private static void DoOnBlockCollection<T>(
            IEnumerable<Block> collection,
            T param,
            Action<TextElement, T> childAction)
        {
            foreach (var block in collection)
            {
                childAction(block, param);

                if (block is Paragraph)
                {
                    DoOnInlineCollection((block as Paragraph).Inlines, param, childAction);
                }
                if (block is Section)
                {
                    DoOnBlockCollection((block as Section).Blocks, param, childAction);
                }
                if (block is Table)
                {
                    foreach (var rowGroup in ((block as Table).RowGroups))
                    {
                        foreach (var row in rowGroup.Rows)
                        {
                            foreach (var cell in row.Cells)
                            {
                                DoOnBlockCollection(cell.Blocks, param, childAction);
                            }
                        }
                    }
                }
                if (block is List)
                {
                    foreach (ListItem item in (block as List).ListItems)
                    {
                        DoOnBlockCollection(item.Blocks, param, childAction);
                    }
                }
            }
        }

        /// <summary>
        /// Spans are entered recursively, so nested Bold, Italic and Hyperlink inlines are visited
        /// too; other inlines, such as InlineUIContainer, are visited only themselves.
        /// </summary>
        private static void DoOnInlineCollection<T>(
            IEnumerable<Inline> inlines,
            T param,
            Action<TextElement, T> childAction)
        {
            foreach (var inline in inlines)
            {
                childAction(inline, param);
                if (inline is Span)
                {
                    DoOnInlineCollection((inline as Span).Inlines, param, childAction);
                }
            }
        }

        private static void ApplyStyleSheetFromCatalog(TextElement element, StyleSheetCatalogViewModel catalog)
        {
            StyleSheetViewModel stylesheet = null;
            // ReadLocalValue returns UnsetValue when the markup did not set the property on this
            // element, so inherited values are ignored.
            var value = element.ReadLocalValue(StyledDocument.StyleSheetProperty);
            if (value != DependencyProperty.UnsetValue && value != null)
            {
                // The parsed stylesheet is swapped for the catalog's entry of the same name, and
                // an unknown name becomes null.
                if (!catalog.TryGetStyle(((StyleSheetViewModel)value).Name, out stylesheet))
                {
                    stylesheet = null;
                }
            }
            else if (element is Paragraph)
            {
                stylesheet = catalog.DefaultStyleSheet;
            }

            // Always writes a local value. Elements without a stylesheet are set to null
            // explicitly, and paragraphs without one get the catalog default.
            StyledDocument.SetStyleSheet(element, stylesheet);
        }

        public static string TranscodeToRtf(FlowDocument styledDocument)
        {
            return Transcode(styledDocument, DataFormats.Rtf);
        }

        private static string Transcode(FlowDocument styledDocument, string dataformat)
        {
            using (var textRangeStream = new MemoryStream())
            {
                var textRange = new TextRange(styledDocument.ContentStart, styledDocument.ContentEnd);
                textRange.Save(textRangeStream, dataformat);
                // GetBuffer returns the whole internal array, including unused capacity filled
                // with zero bytes, so the decoded text is cut at the first NUL. For example, 300
                // written bytes in a 512-byte buffer leave 212 trailing zeros to drop.
                var data = System.Text.Encoding.UTF8.GetString(textRangeStream.GetBuffer());
                var stopIndex = data.IndexOf("\0");
                if (stopIndex > 0)
                {
                    data = data.Substring(0, stopIndex);
                }

                return data;
            }
        }
    }
}
