// Stand-in for Aspose.Words.Drawing (Aspose.Words is a paid library that is not to be used): the pictures of the node
// tree, with the members the project calls. A shape is a DrawingML drawing of the WordprocessingML body, its image an
// image part of the package (DocumentFormat.OpenXml).
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Drawing
{
    /// <summary>A picture in the text: its name, the size of its frame in points and the image it shows.</summary>
    public class Shape : Node
    {
        private const double EmuPerPoint = 12700;

        internal Shape(Document document, W.Drawing element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Shape; } }

        public string Name
        {
            get { return Element.Descendants<DW.DocProperties>().FirstOrDefault()?.Name?.Value ?? string.Empty; }
            set { Element.Descendants<DW.DocProperties>().First().Name = value; }
        }

        public bool HasImage
        {
            get { return Element.Descendants<A.Blip>().Any(b => b.Embed != null); }
        }

        public ImageData ImageData
        {
            get { return new ImageData(this); }
        }

        /// <summary>The width of the frame, in points; the other side keeps its size.</summary>
        public double Width
        {
            get { return Element.Descendants<DW.Extent>().First().Cx.Value / EmuPerPoint; }
            set
            {
                long cx = (long)(value * EmuPerPoint);
                Element.Descendants<DW.Extent>().First().Cx = cx;
                foreach (var extents in Element.Descendants<A.Extents>())
                    extents.Cx = cx;
            }
        }

        /// <summary>The height of the frame, in points; the other side keeps its size.</summary>
        public double Height
        {
            get { return Element.Descendants<DW.Extent>().First().Cy.Value / EmuPerPoint; }
            set
            {
                long cy = (long)(value * EmuPerPoint);
                Element.Descendants<DW.Extent>().First().Cy = cy;
                foreach (var extents in Element.Descendants<A.Extents>())
                    extents.Cy = cy;
            }
        }

        internal A.Blip Blip
        {
            get { return Element.Descendants<A.Blip>().First(b => b.Embed != null); }
        }
    }

    /// <summary>The image a shape shows.</summary>
    public class ImageData
    {
        private readonly Shape shape;

        internal ImageData(Shape shape)
        {
            this.shape = shape;
        }

        /// <summary>The size of the image, from its pixels and its resolution.</summary>
        public ImageSize ImageSize
        {
            get
            {
                var part = (ImagePart)shape.Document.Package.MainDocumentPart.GetPartById(shape.Blip.Embed.Value);
                using (var stream = part.GetStream())
                using (var image = System.Drawing.Image.FromStream(stream))
                    return new ImageSize(image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution);
            }
        }

        /// <summary>Shows the image read from the stream; the image shown before goes where no other picture shows it.</summary>
        public void SetImage(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            var main = shape.Document.Package.MainDocumentPart;
            var part = main.AddImagePart(DocumentBuilder.ImageType(bytes.ToArray()));
            bytes.Position = 0;
            part.FeedData(bytes);
            var blip = shape.Blip;
            var oldId = blip.Embed.Value;
            blip.Embed = main.GetIdOfPart(part);
            if (!main.Document.Descendants<A.Blip>().Any(b => b.Embed?.Value == oldId))
                main.DeletePart(oldId);
        }
    }

    /// <summary>The size of an image in points: its pixels at its resolution (96 dpi where it gives none).</summary>
    public class ImageSize
    {
        internal ImageSize(int widthPixels, int heightPixels, double horizontalResolution, double verticalResolution)
        {
            WidthPoints = widthPixels * 72.0 / (horizontalResolution > 0 ? horizontalResolution : 96);
            HeightPoints = heightPixels * 72.0 / (verticalResolution > 0 ? verticalResolution : 96);
        }

        public double WidthPoints { get; private set; }

        public double HeightPoints { get; private set; }
    }
}
