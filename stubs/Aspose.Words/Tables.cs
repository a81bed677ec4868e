// Stand-in for Aspose.Words.Tables (Aspose.Words is a paid library that is not to be used): tables, rows and cells
// of the node tree, with the members the project calls, over WordprocessingML elements (DocumentFormat.OpenXml).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    /// <summary>
    /// Tables, rows and cells are wrapped WordprocessingML table elements got through
    /// Document.Wrap. Their settings are written straight into the table and cell property
    /// elements, and Properties first creates a missing one at the front of the element.
    /// </summary>
    public enum AutoFitBehavior
    {
        AutoFitToContents,
        AutoFitToWindow,
        FixedColumnWidths
    }

    /// <summary>How a cell takes part in a vertical merge.</summary>
    public enum CellMerge
    {
        None,
        First,
        Previous
    }

    /// <summary>A preferred width: here only as a percentage of the available width.</summary>
    public sealed class PreferredWidth
    {
        private PreferredWidth(double percent)
        {
            Percent = percent;
        }

        public double Percent { get; private set; }

        public static PreferredWidth FromPercent(double percent)
        {
            if (percent <= 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");
            return new PreferredWidth(percent);
        }

        /// <summary>The width in fiftieths of a percent, as WordprocessingML writes a percentage.</summary>
        internal string Fiftieths
        {
            get { return ((int)Math.Round(Percent * 50)).ToString(CultureInfo.InvariantCulture); }
        }
    }

    public class Table : CompositeNode
    {
        internal Table(Document document, W.Table element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Table; } }

        public Row FirstRow
        {
            get { var row = Element.Elements<W.TableRow>().FirstOrDefault(); return row == null ? null : (Row)Document.Wrap(row); }
        }

        internal W.TableProperties Properties
        {
            get
            {
                var properties = Element.GetFirstChild<W.TableProperties>();
                if (properties == null)
                    properties = Element.PrependChild(new W.TableProperties());
                return properties;
            }
        }

        public PreferredWidth PreferredWidth
        {
            set
            {
                Properties.TableWidth = value == null
                    ? new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" }
                    : new W.TableWidth { Type = W.TableWidthUnitValues.Pct, Width = value.Fiftieths };
            }
        }

        public void AutoFit(AutoFitBehavior behavior)
        {
            switch (behavior)
            {
                case AutoFitBehavior.FixedColumnWidths:
                    Properties.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Fixed };
                    break;
                // Only the layout type is set here, while Aspose.Words also removes the preferred
                // widths of the table and its cells.
                case AutoFitBehavior.AutoFitToContents:
                    Properties.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Autofit };
                    break;
                case AutoFitBehavior.AutoFitToWindow:
                    Properties.TableLayout = new W.TableLayout { Type = W.TableLayoutValues.Autofit };
                    PreferredWidth = PreferredWidth.FromPercent(100);
                    break;
            }
        }
    }

    public class Row : CompositeNode
    {
        internal Row(Document document, W.TableRow element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Row; } }

        public Cell FirstCell
        {
            get { var cell = Element.Elements<W.TableCell>().FirstOrDefault(); return cell == null ? null : (Cell)Document.Wrap(cell); }
        }
    }

    public class Cell : CompositeNode
    {
        internal Cell(Document document, W.TableCell element) : base(document, element)
        {
        }

        public override NodeType NodeType { get { return NodeType.Cell; } }

        /// <summary>This cell's formatting (what is set through it changes this cell only).</summary>
        public CellFormat CellFormat
        {
            get { return new CellFormat(this); }
        }

        public ParagraphCollection Paragraphs
        {
            // The list holds only the cell's direct paragraphs and is a snapshot taken when read,
            // unlike the live collection in Aspose.Words.
            get { return new ParagraphCollection(Element.Elements<W.Paragraph>().Select(p => (Paragraph)Document.Wrap(p)).ToList()); }
        }

        internal W.TableCellProperties Properties
        {
            get
            {
                var properties = Element.GetFirstChild<W.TableCellProperties>();
                if (properties == null)
                    properties = Element.PrependChild(new W.TableCellProperties());
                return properties;
            }
        }
    }

    public class ParagraphCollection : IEnumerable<Paragraph>
    {
        private readonly IList<Paragraph> paragraphs;

        internal ParagraphCollection(IList<Paragraph> paragraphs)
        {
            this.paragraphs = paragraphs;
        }

        public int Count { get { return paragraphs.Count; } }

        public Paragraph this[int index] { get { return paragraphs[index]; } }

        public IEnumerator<Paragraph> GetEnumerator()
        {
            return paragraphs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
