// Stand-in for Infragistics' charts, tree map, timeline and syntax editor (namespaces
// Infragistics.Controls.Charts, .Controls.Timelines, .Controls.Editors (XamSyntaxEditor),
// Infragistics.Documents and .Documents.Parsing): plain WPF controls with the members the project uses.
// The chart keeps its axes and visible window, the timeline axis its range and selected time; no chart
// or timeline rendering engine is rebuilt. The syntax editor edits a text document whose snapshots map
// offsets to lines; an XML language reports the parse errors of the text as diagnostics.
// Written from the project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;

namespace Infragistics.Controls.Charts
{
    /// <summary>A chart: its axes, and the part of it shown (fractions of the whole, 0 to 1).</summary>
    public class XamDataChart : Control
    {
        public static readonly DependencyProperty WindowRectProperty = DependencyProperty.Register(
            nameof(WindowRect), typeof(Rect), typeof(XamDataChart), new PropertyMetadata(new Rect(0, 0, 1, 1), OnWindowRectChanged, CoerceWindowRect));

        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();

        public Rect WindowRect
        {
            get => (Rect)GetValue(WindowRectProperty);
            set => SetValue(WindowRectProperty, value);
        }

        public event EventHandler<RectChangedEventArgs> WindowRectChanged;

        /// <summary>Keeps the window inside the chart.</summary>
        private static object CoerceWindowRect(DependencyObject d, object value)
        {
            var rect = (Rect)value;
            double width = Math.Min(1, Math.Max(0, rect.Width)), height = Math.Min(1, Math.Max(0, rect.Height));
            double left = Math.Min(1 - width, Math.Max(0, rect.X)), top = Math.Min(1 - height, Math.Max(0, rect.Y));
            return new Rect(left, top, width, height);
        }

        private static void OnWindowRectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((XamDataChart)d).WindowRectChanged?.Invoke(d, new RectChangedEventArgs((Rect)e.OldValue, (Rect)e.NewValue));
    }

    /// <summary>An axis of a chart, with the settings of its labels.</summary>
    public abstract class Axis : Control
    {
        public AxisLabelSettings LabelSettings { get; set; }
    }

    public class CategoryXAxis : Axis { }
    public class NumericYAxis : Axis { }

    /// <summary>How an axis shows its labels.</summary>
    public class AxisLabelSettings : FrameworkElement { }

    /// <summary>The legend of a chart.</summary>
    public class Legend : ContentControl { }

    /// <summary>A node of a tree map: a rectangle filled with a brush.</summary>
    public class TreemapNode : ContentControl
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            nameof(Fill), typeof(Brush), typeof(TreemapNode));

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }
    }

    /// <summary>Gives tree map nodes a look from their values.</summary>
    public abstract class ValueMapper : DependencyObject
    {
        public abstract void MapValue(TreemapNode node);
        public abstract void ResetValue(TreemapNode node);
    }

    /// <summary>Maps a node's value within a range to a fill.</summary>
    public abstract class RangeMapper : ValueMapper
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }
}

namespace Infragistics.Controls.Timelines
{
    /// <summary>A timeline's axis. Its template's "ThumbCanvasElement" canvas holds the thumb that marks the selected position.</summary>
    public abstract class TimelineAxis : Control
    {
        public static readonly DependencyProperty ThumbStyleProperty = DependencyProperty.Register(
            nameof(ThumbStyle), typeof(Style), typeof(TimelineAxis));

        private Canvas _rootCanvas;
        private AxisThumb _thumb;

        public Style ThumbStyle
        {
            get => (Style)GetValue(ThumbStyleProperty);
            set => SetValue(ThumbStyleProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _rootCanvas = GetTemplateChild("ThumbCanvasElement") as Canvas;
            _thumb = new AxisThumb();
            if (ThumbStyle != null) _thumb.Style = ThumbStyle;
            UpdateThumb();
        }

        /// <summary>The position of the selected point, as a fraction of the axis (0 to 1).</summary>
        protected abstract double SelectedFraction { get; }

        /// <summary>Puts the thumb into the canvas at the selected position.</summary>
        private void UpdateThumb()
        {
            if (_rootCanvas == null || _thumb == null) return;
            if (!_rootCanvas.Children.Contains(_thumb)) _rootCanvas.Children.Add(_thumb);
            Canvas.SetLeft(_thumb, Math.Max(0, Math.Min(1, SelectedFraction)) * _rootCanvas.ActualWidth);
        }

        protected static void OnAxisValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((TimelineAxis)d).UpdateThumb();
    }

    /// <summary>A timeline axis over dates: its range and the selected time.</summary>
    public class DateTimeAxis : TimelineAxis
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(DateTime), typeof(DateTimeAxis), new PropertyMetadata(DateTime.Today, OnAxisValueChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(DateTime), typeof(DateTimeAxis), new PropertyMetadata(DateTime.Today.AddYears(1), OnAxisValueChanged));
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            nameof(SelectedTime), typeof(DateTime), typeof(DateTimeAxis), new PropertyMetadata(DateTime.Today, OnAxisValueChanged, CoerceSelectedTime));

        public DateTime Minimum
        {
            get => (DateTime)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public DateTime Maximum
        {
            get => (DateTime)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>The time selected, kept between Minimum and Maximum.</summary>
        public DateTime SelectedTime
        {
            get => (DateTime)GetValue(SelectedTimeProperty);
            set => SetValue(SelectedTimeProperty, value);
        }

        protected override double SelectedFraction
        {
            get
            {
                var total = (Maximum - Minimum).TotalMilliseconds;
                return total <= 0 ? 0 : (SelectedTime - Minimum).TotalMilliseconds / total;
            }
        }

        private static object CoerceSelectedTime(DependencyObject d, object value)
        {
            var axis = (DateTimeAxis)d;
            var time = (DateTime)value;
            return time < axis.Minimum ? axis.Minimum : time > axis.Maximum ? axis.Maximum : time;
        }
    }

    /// <summary>The thumb that marks the selected position on an axis.</summary>
    public class AxisThumb : Thumb { }

    /// <summary>The title of a timeline event, with its time.</summary>
    public class EventTitle : ContentControl
    {
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register(
            nameof(Time), typeof(object), typeof(EventTitle));

        public object Time
        {
            get => GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }
    }

    /// <summary>The details shown for a timeline event.</summary>
    public class EventDetails : ContentControl { }

    /// <summary>A timeline: its axis and the zoom bar that picks the visible part of it.</summary>
    public class XamTimeline : Control
    {
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register(
            nameof(Axis), typeof(TimelineAxis), typeof(XamTimeline));

        public TimelineAxis Axis
        {
            get => (TimelineAxis)GetValue(AxisProperty);
            set => SetValue(AxisProperty, value);
        }

        public Infragistics.Controls.XamZoombar Zoombar { get; } = new Infragistics.Controls.XamZoombar();
    }
}

namespace Infragistics.Documents
{
    public enum NewLineSequence { SystemDefault, CarriageReturnLineFeed, LineFeed, CarriageReturn }
    public enum SpanTrackingMode { EdgeExclusive, EdgeInclusive, EdgePositive, EdgeNegative }

    /// <summary>A position as a zero-based line and character.</summary>
    public struct SnapshotLineColumn
    {
        public SnapshotLineColumn(int line, int character)
        {
            Line = line;
            Character = character;
        }

        public int Line { get; }
        public int Character { get; }
    }

    /// <summary>A range of text: start offset and length.</summary>
    public struct TextSpan
    {
        public TextSpan(int startOffset, int length)
        {
            StartOffset = startOffset;
            Length = length;
        }

        public int StartOffset { get; }
        public int Length { get; }
        public int EndOffset => StartOffset + Length;
        public bool IntersectsWith(TextSpan other) => StartOffset <= other.EndOffset && other.StartOffset <= EndOffset;
    }

    /// <summary>The text of a document at one moment; later snapshots know the edits since this one.</summary>
    public class TextDocumentSnapshot
    {
        private readonly int[] lineStarts;

        internal TextDocumentSnapshot(string text, TextDocumentSnapshot previous, int changeOffset, int removedLength, int insertedLength)
        {
            Text = text ?? string.Empty;
            Previous = previous;
            ChangeOffset = changeOffset;
            RemovedLength = removedLength;
            InsertedLength = insertedLength;
            Version = previous == null ? 0 : previous.Version + 1;
            var starts = new List<int> { 0 };
            for (int i = 0; i < Text.Length; i++)
                if (Text[i] == '\n') starts.Add(i + 1);
            lineStarts = starts.ToArray();
        }

        public string Text { get; }
        public int Length => Text.Length;
        public int Version { get; }
        public int LineCount => lineStarts.Length;
        internal TextDocumentSnapshot Previous { get; }
        internal int ChangeOffset { get; }
        internal int RemovedLength { get; }
        internal int InsertedLength { get; }

        public string GetText() => Text;

        /// <summary>The zero-based line and character of the offset.</summary>
        public SnapshotLineColumn LocationFromOffset(int offset)
        {
            offset = Math.Max(0, Math.Min(offset, Length));
            int line = Array.BinarySearch(lineStarts, offset);
            if (line < 0) line = ~line - 1;
            return new SnapshotLineColumn(line, offset - lineStarts[line]);
        }

        public int OffsetFromLocation(SnapshotLineColumn location)
        {
            int line = Math.Max(0, Math.Min(location.Line, lineStarts.Length - 1));
            return Math.Min(Length, lineStarts[line] + Math.Max(0, location.Character));
        }
    }

    /// <summary>A span in one snapshot; translated to a later snapshot it follows the edits made since.</summary>
    public struct SnapshotSpan
    {
        public SnapshotSpan(TextDocumentSnapshot snapshot, int offset, int length)
        {
            Snapshot = snapshot;
            Offset = offset;
            Length = length;
        }

        public TextDocumentSnapshot Snapshot { get; }
        public int Offset { get; }
        public int Length { get; }
        public int EndOffset => Offset + Length;

        /// <summary>The span in the target snapshot: each edit since moves it, an insert at its edges staying outside (EdgeExclusive) or inside.</summary>
        public SnapshotSpan TranslateTo(TextDocumentSnapshot target, SpanTrackingMode mode)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var edits = new List<TextDocumentSnapshot>();
            for (var s = target; s != null && s != Snapshot; s = s.Previous) edits.Add(s);
            int start = Offset, end = EndOffset;
            for (int i = edits.Count - 1; i >= 0; i--)
            {
                var edit = edits[i];
                start = Move(start, edit, mode == SpanTrackingMode.EdgeInclusive || mode == SpanTrackingMode.EdgeNegative);
                end = Move(end, edit, !(mode == SpanTrackingMode.EdgeInclusive || mode == SpanTrackingMode.EdgePositive));
            }
            end = Math.Max(start, end);
            return new SnapshotSpan(target, Math.Min(start, target.Length), Math.Min(end, target.Length) - Math.Min(start, target.Length));
        }

        private static int Move(int position, TextDocumentSnapshot edit, bool stayBeforeInsert)
        {
            int changeEnd = edit.ChangeOffset + edit.RemovedLength;
            if (position < edit.ChangeOffset || (position == edit.ChangeOffset && stayBeforeInsert)) return position;
            if (position <= changeEnd && edit.RemovedLength > 0) return edit.ChangeOffset + (stayBeforeInsert ? 0 : edit.InsertedLength);
            return position - edit.RemovedLength + edit.InsertedLength;
        }
    }

    /// <summary>A text document: its current snapshot, the syntax tree its language parses from it, and saving.</summary>
    public class TextDocument : INotifyPropertyChanged
    {
        private TextDocumentSnapshot currentSnapshot = new TextDocumentSnapshot(string.Empty, null, 0, 0, 0);
        private SyntaxTree syntaxTree;
        private LanguageBase language = PlainTextLanguage.Instance;

        public event PropertyChangedEventHandler PropertyChanged;

        public TextDocumentSnapshot CurrentSnapshot => currentSnapshot;
        public SyntaxTree SyntaxTree => syntaxTree;

        /// <summary>The language that parses the text into the syntax tree.</summary>
        public LanguageBase Language
        {
            get => language;
            set
            {
                language = value ?? PlainTextLanguage.Instance;
                OnPropertyChanged(nameof(Language));
                Parse();
            }
        }

        /// <summary>Replaces the whole text.</summary>
        public void InitializeText(string text) => SetSnapshot(new TextDocumentSnapshot(text, null, 0, 0, (text ?? string.Empty).Length));

        /// <summary>Replaces the text of the span in the current snapshot.</summary>
        public void ReplaceText(TextSpan span, string text)
        {
            var current = currentSnapshot.Text;
            var newText = current.Substring(0, span.StartOffset) + (text ?? string.Empty) + current.Substring(span.EndOffset);
            SetSnapshot(new TextDocumentSnapshot(newText, currentSnapshot, span.StartOffset, span.Length, (text ?? string.Empty).Length));
        }

        /// <summary>Writes the text to the stream as UTF-8 with the given line ends.</summary>
        public void Save(Stream stream, NewLineSequence newLines)
        {
            var text = currentSnapshot.Text.Replace("\r\n", "\n").Replace('\r', '\n');
            var newLine = newLines == NewLineSequence.LineFeed ? "\n" : newLines == NewLineSequence.CarriageReturn ? "\r"
                : newLines == NewLineSequence.CarriageReturnLineFeed ? "\r\n" : Environment.NewLine;
            var bytes = new UTF8Encoding(false).GetBytes(text.Replace("\n", newLine));
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private void SetSnapshot(TextDocumentSnapshot snapshot)
        {
            currentSnapshot = snapshot;
            OnPropertyChanged(nameof(CurrentSnapshot));
            Parse();
        }

        private void Parse()
        {
            syntaxTree = new SyntaxTree(currentSnapshot, language.Parse(currentSnapshot).ToList());
            OnPropertyChanged(nameof(SyntaxTree));
        }

        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace Infragistics.Documents.Parsing
{
    /// <summary>A problem the parser found in a span of the text.</summary>
    public class NodeDiagnostic
    {
        public NodeDiagnostic(SnapshotSpan snapshotSpan, string message)
        {
            SnapshotSpan = snapshotSpan;
            Message = message;
        }

        public SnapshotSpan SnapshotSpan { get; }
        public string Message { get; }
    }

    /// <summary>The parse of one snapshot.</summary>
    public class SyntaxTree
    {
        internal SyntaxTree(TextDocumentSnapshot snapshot, IList<NodeDiagnostic> diagnostics)
        {
            Snapshot = snapshot;
            RootNode = new SyntaxNode(new TextSpan(0, snapshot.Length), diagnostics);
        }

        public TextDocumentSnapshot Snapshot { get; }
        public SyntaxNode RootNode { get; }
    }

    /// <summary>A node of the syntax tree, with the diagnostics in its span.</summary>
    public class SyntaxNode
    {
        private readonly IList<NodeDiagnostic> diagnostics;

        internal SyntaxNode(TextSpan span, IList<NodeDiagnostic> diagnostics)
        {
            Span = span;
            this.diagnostics = diagnostics;
        }

        public TextSpan Span { get; }

        /// <summary>The diagnostics whose span meets the given span.</summary>
        public IEnumerable<NodeDiagnostic> GetDiagnostics(TextSpan span) =>
            diagnostics.Where(d => new TextSpan(d.SnapshotSpan.Offset, d.SnapshotSpan.Length).IntersectsWith(span));
    }

    /// <summary>Parses a snapshot into diagnostics.</summary>
    public abstract class LanguageBase
    {
        public abstract IEnumerable<NodeDiagnostic> Parse(TextDocumentSnapshot snapshot);
    }

    /// <summary>Plain text: nothing to report.</summary>
    public sealed class PlainTextLanguage : LanguageBase
    {
        public static readonly PlainTextLanguage Instance = new PlainTextLanguage();
        public override IEnumerable<NodeDiagnostic> Parse(TextDocumentSnapshot snapshot) => Enumerable.Empty<NodeDiagnostic>();
    }

    /// <summary>XML: the first error the XML reader meets, at its line and position.</summary>
    public sealed class XmlLanguage : LanguageBase
    {
        public static readonly XmlLanguage Instance = new XmlLanguage();

        public override IEnumerable<NodeDiagnostic> Parse(TextDocumentSnapshot snapshot)
        {
            try
            {
                using (var reader = XmlReader.Create(new StringReader(snapshot.Text), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                    while (reader.Read()) { }
                return Enumerable.Empty<NodeDiagnostic>();
            }
            catch (XmlException e)
            {
                int offset = snapshot.OffsetFromLocation(new SnapshotLineColumn(Math.Max(0, e.LineNumber - 1), Math.Max(0, e.LinePosition - 1)));
                return new[] { new NodeDiagnostic(new SnapshotSpan(snapshot, offset, Math.Min(1, snapshot.Length - offset)), e.Message) };
            }
        }
    }
}

namespace Infragistics.Controls.Editors
{
    /// <summary>Edits a text document: a plain TextBox over the document's text.</summary>
    public class XamSyntaxEditor : TextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
            nameof(Document), typeof(TextDocument), typeof(XamSyntaxEditor), new PropertyMetadata(null, OnDocumentChanged));

        private bool updating;

        public XamSyntaxEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            ActiveDocumentView = new DocumentView(this);
            Document = new TextDocument();
            TextChanged += (s, e) =>
            {
                if (updating || Document == null) return;
                updating = true;
                try
                {
                    var change = e.Changes.FirstOrDefault();
                    if (change != null && e.Changes.Count == 1)
                        Document.ReplaceText(new TextSpan(change.Offset, change.RemovedLength), Text.Substring(change.Offset, change.AddedLength));
                    else
                        Document.InitializeText(Text);
                }
                finally
                {
                    updating = false;
                }
            };
        }

        public TextDocument Document
        {
            get => (TextDocument)GetValue(DocumentProperty);
            set => SetValue(DocumentProperty, value);
        }

        /// <summary>The view of the document: it moves the caret.</summary>
        public DocumentView ActiveDocumentView { get; }

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (XamSyntaxEditor)d;
            if (e.OldValue is TextDocument oldDocument) oldDocument.PropertyChanged -= editor.OnDocumentPropertyChanged;
            if (e.NewValue is TextDocument newDocument)
            {
                newDocument.PropertyChanged += editor.OnDocumentPropertyChanged;
                editor.ShowDocumentText();
            }
        }

        private void OnDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TextDocument.CurrentSnapshot)) ShowDocumentText();
        }

        private void ShowDocumentText()
        {
            if (updating) return;
            updating = true;
            try
            {
                Text = Document.CurrentSnapshot.Text;
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>A view of the editor's document.</summary>
        public class DocumentView
        {
            private readonly XamSyntaxEditor editor;

            internal DocumentView(XamSyntaxEditor editor)
            {
                this.editor = editor;
            }

            /// <summary>Puts the caret at the offset and scrolls to it.</summary>
            public void GoToOffset(int offset)
            {
                editor.CaretIndex = Math.Max(0, Math.Min(offset, editor.Text.Length));
                var line = editor.GetLineIndexFromCharacterIndex(editor.CaretIndex);
                if (line >= 0) editor.ScrollToLine(line);
            }
        }
    }
}
