/*
 * Extension helpers over WPF FlowDocument and TextRange that work out which paragraphs, runs and
 * table cells a selection covers, rebuild those paragraphs and runs in place, and read facts about
 * the whole document. Paragraphs and Runs both branch on IsTableCellSelectionOnly. That method
 * uses FirstTableCell and LastTableCell to decide whether the range lies within one table's cells,
 * and TableCells then expands those two corner cells into a rectangle. ReInsertRuns replaces each
 * run by a clone and can wrap that in FormatWithoutRunCountChangeAndRestoreSelection, which stores
 * the selection as counts before the edit and rebuilds it afterwards. Other members test underline
 * and strikethrough through parent spans and paragraphs, save to RTF unless the document is empty,
 * and collect images and widths.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor.Converter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    public static class FlowDocumentExtensions
    {
        /// <summary>
        /// Returns the paragraphs touched by the range by one of three paths. A caret (empty range)
        /// yields only its own paragraph, or nothing. A cells-only table selection yields every
        /// paragraph found in each cell from TableCells. Any other selection yields the Paragraph
        /// elements that FindChildRange returns between the range's first and last paragraph.
        /// </summary>
        public static List<Paragraph> Paragraphs(
            this TextRange range,
            FlowDocument document)
        {
            if (range.IsEmpty)
            {
                var paragraph = range.FirstParagraph();
                return paragraph != null
                    ? new List<Paragraph> { paragraph }
                    : new List<Paragraph>();
            }

            if (range.IsTableCellSelectionOnly())
            {
                var tableCells = range.TableCells();
                var paragraphs = new List<Paragraph>();
                foreach (var tableCell in tableCells)
                {
                    paragraphs.AddRange(tableCell.FindAllChildren<Paragraph>());
                }
                return paragraphs;
            }

            var firstParagraph = range.FirstParagraph();
            return document.FindChildRange<TextElement>(firstParagraph, range.LastParagraph()).OfType<Paragraph>().ToList();
        }

        /// <summary>
        /// When the end pointer is inside a paragraph, that paragraph counts only if the end lies
        /// more than one symbol past its content start. An end at offset 0 or 1, as when a
        /// selection stops at the very beginning of the next paragraph, is attributed to the
        /// previous paragraph instead. Outside a paragraph, the last paragraph found under the
        /// end's parent is used, or null when there is no parent.
        /// </summary>
        private static Paragraph LastParagraph(this TextRange range)
        {
            if (range.End.Paragraph != null)
            {
                return range.End.Paragraph.ContentStart.GetOffsetToPosition(range.End) > 1
                    ? range.End.Paragraph
                    : GetPreviousParagraph(range.End.Paragraph);
            }

            if (range.End.Parent == null)
            {
                return null;
            }

            return range.End.Parent.FindAllChildren<Paragraph>().LastOrDefault();
        }

        /// <summary>
        /// Steps back to the nearest earlier paragraph and crosses list boundaries on the way. The
        /// first paragraph of a list item continues in the last block of the previous list item,
        /// and a preceding List is entered through its last item's last block.
        /// </summary>
        private static Paragraph GetPreviousParagraph(Paragraph paragraph)
        {
            var previousBlock = paragraph.PreviousBlock;
            if (previousBlock == null && paragraph.Parent is ListItem listItem && listItem.PreviousListItem != null)
            {
                previousBlock = listItem.PreviousListItem.Blocks.LastBlock;
            }
            else if (previousBlock is List list && list.ListItems.LastListItem != null)
            {
                previousBlock = list.ListItems.LastListItem.Blocks.LastBlock;
            }

            // Non-paragraph blocks such as tables are skipped as whole blocks rather than searched
            // inside; null is returned once no earlier block remains at this level.
            while (!(previousBlock is Paragraph) && previousBlock != null)
            {
                previousBlock = previousBlock.PreviousBlock;
            }
            return previousBlock as Paragraph;
        }

		/// <summary>
		/// Each run is replaced by a fresh Run with the same text. With applyFormattingsManually
		/// the clone also receives the source's font, brush and decoration values; otherwise it has
		/// no local formatting and takes whatever it inherits from its new parent. Any exception
		/// during replacement or selection restore is swallowed, so runs already processed stay
		/// replaced.
		/// </summary>
		public static void ReInsertRuns(this IEnumerable<Run> runs, FlowDocument document, TextRange selection, bool applyFormattingsManually, bool restoreSelection)
		{
			var applyNewRun = new Action(() =>
			{
				foreach (var run in runs)
				{
					var paragraph = run.Paragraph();
					var newRun = run.Clone(applyFormattingsManually);
					// When SiblingInlines is null, the inline collection of the paragraph found
					// through the Paragraph helper is used instead.
					var siblingInlines = run.SiblingInlines ?? paragraph.Inlines;
					// The clone is inserted before the original is removed because InsertAfter
					// needs the original as its anchor in the collection.
					siblingInlines.InsertAfter(run, newRun);
					siblingInlines.Remove(run);
				}
			});

			try
			{
                if (restoreSelection)
                {
                    // With restoreSelection the whole loop runs inside the restore helper, so the
                    // selection is measured before the first replacement and rebuilt after the
                    // last.
                    FormatWithoutRunCountChangeAndRestoreSelection(applyNewRun, selection, document.ContentStart, document.ContentEnd);
                }
                else
                {
                    applyNewRun();
                }
            }
            catch
			{
			}
		}

		/// <summary>
		/// Builds one new Paragraph per selected paragraph, hands it the old inlines, and swaps it
		/// into the parent's block collection at the same place. Only parents that are the
		/// document, a TableCell or a ListItem get the swap; for any other parent the new paragraph
		/// still appears in the returned list but is not inserted. Only inlines are transferred,
		/// not the old paragraph's own properties.
		/// </summary>
		public static List<Paragraph> ReInsertParagraphs(IEnumerable<Paragraph> selectedParagraphs, FlowDocument document)
		{
			var paragraphs = new List<Paragraph>();
			foreach (var para in selectedParagraphs)
			{
				var newParagraph = new Paragraph();
				// Taking an array snapshot first means AddRange works from a fixed list rather
				// than from the live collection of the old paragraph.
				var currentChildren = new Inline[para.Inlines.Count];
				para.Inlines.CopyTo(currentChildren, 0);
				newParagraph.Inlines.AddRange(currentChildren);
				if (para.Parent == document)
				{
					document.Blocks.InsertAfter(para, newParagraph);
					document.Blocks.Remove(para);
				}
				else if (para.Parent is TableCell tableCell)
				{
					tableCell.Blocks.InsertAfter(para, newParagraph);
					tableCell.Blocks.Remove(para);
				}
				else if (para.Parent is ListItem listItem)
				{
					listItem.Blocks.InsertAfter(para, newParagraph);
					listItem.Blocks.Remove(para);
				}
				paragraphs.Add(newParagraph);
			}
			return paragraphs;
		}

		/// <summary>
		/// Uses the paragraph holding the start pointer, falling back to FindAncestor&lt;Paragraph,
		/// Window&gt; on the start's parent when the start lies outside any paragraph.
		/// </summary>
		private static Paragraph FirstParagraph(this TextRange range)
		{
			return range.Start.Paragraph ?? range.Start.Parent.FindAncestor<Paragraph, System.Windows.Window>();
		}

		/// <summary>
		/// Returns an empty list when FirstRun finds no run. Otherwise it gathers runs from
		/// FirstRun through LastRun. For a cells-only selection, FindChildRange is called once per
		/// selected cell with the same two bounds; for any other selection it is called once over
		/// the whole document, and only Run elements are kept.
		/// </summary>
		public static IList<Run> Runs(this TextRange range, FlowDocument document)
		{
			var runs = new List<Run>();
			var firstRun = range.FirstRun();
			if (firstRun != null)
			{
				var lastRun = range.LastRun();
				if (range.IsTableCellSelectionOnly())
				{
					var tableCells = range.TableCells();
					foreach (var tableCell in tableCells)
					{
						runs.AddRange(tableCell.FindChildRange<Run>(firstRun, lastRun));
					}
				}
				else
				{
					var currentRuns = document.FindChildRange<TextElement>(firstRun, lastRun);
					runs.AddRange(currentRuns.OfType<Run>());
				}
			}
			return runs;
		}

		/// <summary>
		/// A start inside a run but already at its content end (offset 0 to ContentEnd) adds no
		/// text from that run, so the search moves forward from its end. A start at document level
		/// scans from the document's ContentStart, and a start inside any other text element scans
		/// from that element's ContentEnd. Other parents give null.
		/// </summary>
		public static Run FirstRun(this TextRange range)
		{
			if (range == null) throw new ArgumentNullException("range");

			Run firstRun = null;
            if (range.Start.Parent is Run)
            {
                var firstRunParent = ((Run)range.Start.Parent);
                firstRun = (range.Start.GetOffsetToPosition(firstRunParent.ContentEnd) > 0)
                    ? firstRunParent
                    : range.FirstRunFromContextPosition(firstRunParent.ContentEnd);
            }
            else if (range.Start.Parent is FlowDocument)
            {
                var start = ((FlowDocument)range.Start.Parent).ContentStart;
                firstRun = range.FirstRunFromContextPosition(start);
            }
            else if (range.Start.Parent is TextElement)
            {
                var start = ((TextElement)range.Start.Parent).ContentEnd;
                firstRun = range.FirstRunFromContextPosition(start);
            }
			return firstRun;
		}

		/// <summary>
		/// Walks context positions forward until the position whose backward neighbour is an
		/// element start and whose parent is a Run, which is the first position inside a run. That
		/// run is returned unless it begins after range.End; the result is null in that case or
		/// when the positions run out.
		/// </summary>
		private static Run FirstRunFromContextPosition(this TextRange range, TextPointer curPos)
		{
			Run firstRun = null;
			while (curPos != null)
			{
				if (curPos.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.ElementStart && curPos.Parent is Run)
				{
					var nextRun = (Run)curPos.Parent;
					if (nextRun.ElementStart.GetOffsetToPosition(range.End) < 0)
					{ // nextRun is after desired range.End
						break;
					}
					firstRun = nextRun;
					break;
				}
				curPos = curPos.GetNextContextPosition(LogicalDirection.Forward);
			}
			return firstRun;
		}

		/// <summary>
		/// A null range returns null here, whereas FirstRun throws. An end inside a run returns
		/// that run wherever in it the end lies. A document-level end takes the last run under the
		/// document, and a table-row end takes the last run of LastParagraph.
		/// </summary>
		private static Run LastRun(this TextRange range)
		{
			if (range == null)
			{
				return null;
			}

			if (range.End.Parent is Run)
			{
				return (Run)range.End.Parent;
			}

			if (range.End.Parent is FlowDocument)
			{
				return range.End.Parent.FindAllChildren<Run>().LastOrDefault();
			}

			if (range.End.Parent is TableRow)
			{
				return (range.LastParagraph()).FindAllChildren<Run>().LastOrDefault();
			}

			TextPointer curPos;
			if (range.End.Parent is TextElement)
			{
				curPos = ((TextElement)range.End.Parent).ContentStart;
			}
			else
			{
				return null;
			}

			// Walking backward from the element's ContentStart leaves that element at once, so the
			// first position just before a run's element end belongs to the nearest run preceding
			// the element.
			while (curPos != null)
			{
				if (curPos.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementEnd && curPos.Parent is Run)
				{
					return (Run)curPos.Parent;
				}
				curPos = curPos.GetNextContextPosition(LogicalDirection.Backward);
			}
			return null;
		}

		/// <summary>
		/// The direct-parent test handles a run placed straight in a paragraph before the general
		/// FindAncestor search.
		/// </summary>
		private static Paragraph Paragraph(this TextElement element)
		{
			return element as Paragraph ?? element.Parent as Paragraph ?? element.FindAncestor<Paragraph>();
		}

		/// <summary>
		/// Uses the start pointer's parent when it is itself a cell, else searches its ancestors; a
		/// start without a parent gives null.
		/// </summary>
		public static TableCell FirstTableCell(this TextRange range)
		{
			var startParent = range.Start.Parent;
			var firstTableCell = startParent as TableCell;
			if (firstTableCell != null)
			{
				return firstTableCell;
			}

			if (startParent == null)
			{
				return null;
			}

			return startParent.FindAncestor<TableCell>();
		}

		/// <summary>
		/// True when the element's content span covers the range. With content from 10 to 50, a
		/// range from 12 to 40 is enclosed, while a range from 12 to 60 is not.
		/// </summary>
		private static bool Encloses(this TextElement element, TextRange range)
		{
			return element.ContentEnd.CompareTo(range.End) >= 0 &&
				!(element.ContentStart.CompareTo(range.Start) > 0);
		}

		/// <summary>
		/// Resolves the cell where the selection ends. If the end's parent is a cell that does not
		/// enclose the range, the cell to its left in the same row is returned, or null for a row's
		/// first cell. An end at row level gives that row's last cell.
		/// </summary>
		private static TableCell LastTableCell(this TextRange range)
		{
			var endParent = range.End.Parent;
			var currentTableCell = endParent as TableCell;
			if (currentTableCell != null)
			{
				if (currentTableCell.Encloses(range))
				{
					return currentTableCell;
				}

				var currentTableRow = currentTableCell.FindAncestor<TableRow>();
				var currentTableCellIndex = currentTableRow.Cells.IndexOf(currentTableCell);
				if (currentTableCellIndex > 0)
				{
					return currentTableRow.Cells[currentTableCellIndex - 1];
				}
				return null;
			}

			var endTableRow = endParent as TableRow;
			if (endTableRow != null)
			{
				currentTableCell = endTableRow.Cells.LastOrDefault();
			}
			else if (endParent != null)
			{
				// For an end deeper inside a cell, that cell is kept when it is also the first
				// cell; otherwise the cell one to its left is used when it exists. Example: start
				// in another cell and end inside cell index 2 returns cell index 1, while an end
				// in cell index 0 keeps cell 0.
				endTableRow = endParent.FindAncestor<TableRow>();
				currentTableCell = endParent.FindAncestor<TableCell>();
				if (currentTableCell != null && endTableRow != null)
				{
					var firstTableCell = range.FirstTableCell();
					if (currentTableCell == firstTableCell)
					{
						return currentTableCell;
					}
					var currentTableCellIndex = endTableRow.Cells.IndexOf(currentTableCell) - 1;
					if (currentTableCellIndex >= 0 && currentTableCellIndex < endTableRow.Cells.Count)
					{
						currentTableCell = endTableRow.Cells[currentTableCellIndex];
					}
				}
			}
			return currentTableCell;
		}

		/// <summary>
		/// True only when both ends resolve to cells of the same table and either the first cell's
		/// content starts at or after selection.Start, or the last cell's content ends at or before
		/// selection.End. A selection running from mid-text in one cell to mid-text in another
		/// fails both comparisons and returns false.
		/// </summary>
		public static bool IsTableCellSelectionOnly(this TextRange selection)
		{
			var firstTableCell = selection.FirstTableCell();
			var lastTableCell = selection.LastTableCell();

			var startTable = firstTableCell.FindAncestor<Table>();
			var endTable = lastTableCell.FindAncestor<Table>();
			if (firstTableCell != null && lastTableCell != null && startTable != null && endTable != null)
			{
				if (firstTableCell.ContentStart.CompareTo(selection.Start) != -1 || lastTableCell.ContentEnd.CompareTo(selection.End) != 1)
				{
					return startTable == endTable;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the selected table cells
		/// </summary>
		public static IEnumerable<TableCell> TableCells(this TextRange range)
		{
			// Returns null without a start cell, and a one-cell list when both corners match or no
			// end cell is found. Otherwise the rows of every row group are flattened and the
			// rectangle between the corners is taken by row and cell index. Example: start at row
			// 0 cell 1 and end at row 2 cell 2 select six cells, cells 1 and 2 of rows 0 to 2.
			var startTableCell = range.FirstTableCell();
			var endTableCell = range.LastTableCell();

			if (startTableCell == null)
			{
				return null;
			}
			var selectedCells = new List<TableCell>();
			if (startTableCell == endTableCell || endTableCell == null)
			{
				selectedCells.Add(startTableCell);
				return selectedCells;
			}
			var table = startTableCell.FindAncestor<Table>();

			var rows = new List<TableRow>();
			foreach (var rowGroup in table.RowGroups)
			{
				rows.AddRange(rowGroup.Rows);
			}

			var startPos = -1;
			var startRow = -1;
			var endPos = -1;
			var endRow = -1;

			// search start and end position
			for (var i = 0; i < rows.Count; i++)
			{
				var row = rows[i];
				if (row.Cells.Contains(startTableCell))
				{
					startRow = i;
					startPos = row.Cells.IndexOf(startTableCell);
				}
				if (row.Cells.Contains(endTableCell))
				{
					endRow = i;
					endPos = row.Cells.IndexOf(endTableCell);
				}
				// The search stops as soon as both corners are located, so later rows are not
				// examined.
				if (startPos != -1 && endPos != -1)
				{
					break;
				}
			}

			if (startPos == -1)
			{
				// only table cell(s) which are unfinished are selected
				startPos = 0;
				startRow = 0;
			}

			// An end cell not found in this table stretches the rectangle to the last row and to
			// the last column index of table.Columns.
			if (endPos == -1)
			{
				endPos = table.Columns.Count - 1;
				endRow = rows.Count - 1;
			}

			// run through the selected rows
			for (var rowIndex = startRow; rowIndex <= endRow; rowIndex++)
			{
				for (var cellIndex = startPos; cellIndex <= endPos; cellIndex++)
				{
					// Rows shorter than the rectangle contribute only the cells they have;
					// positions past a row's cell count are skipped.
					if (rows.Count > rowIndex && rows[rowIndex].Cells.Count > cellIndex)
					{
						selectedCells.Add(rows[rowIndex].Cells[cellIndex]);
					}
				}
			}
			return selectedCells;
		}

		/// <summary>
		/// Without the flag the clone carries only the text and no local formatting.
		/// </summary>
		private static Run Clone(this Run sourceRun, bool setCustomFormattingPropertiesManually)
		{
			var newRun = new Run { Text = sourceRun.Text };
			if (setCustomFormattingPropertiesManually)
			{
				CopyTextFormat(sourceRun, newRun);
				//font underline and overstrike are stored here
				if (sourceRun.TextDecorations != null)
				{
					newRun.TextDecorations = sourceRun.TextDecorations;
				}
			}
			return newRun;
		}

		/// <summary>
		/// Copies eight formatting properties using GetValue, which yields each property's
		/// effective value at the source, not only locally set values. A null source or target
		/// leaves everything unchanged.
		/// </summary>
		private static void CopyTextFormat(TextElement copyFrom, TextElement copyTo)
		{
			if (copyFrom == null || copyTo == null)
				return;

			ApplyFormattingValue(copyFrom, copyTo, TextElement.FontFamilyProperty);
			ApplyFormattingValue(copyFrom, copyTo, TextElement.FontSizeProperty);
			ApplyFormattingValue(copyFrom, copyTo, TextElement.FontStretchProperty);
			ApplyFormattingValue(copyFrom, copyTo, TextElement.FontStyleProperty);
			ApplyFormattingValue(copyFrom, copyTo, TextElement.FontWeightProperty);
			ApplyFormattingValue(copyFrom, copyTo, TextElement.BackgroundProperty);
			ApplyFormattingValue(copyFrom, copyTo, TextElement.ForegroundProperty);
			ApplyFormattingValue(copyFrom, copyTo, Inline.TextDecorationsProperty);
		}

		/// <summary>
		/// Values listed in applyIfValueNotEqual are not copied, but CopyTextFormat passes none, so
		/// the empty array never matches and every property is set. Failures are caught per
		/// property, so one failing property does not stop the others.
		/// </summary>
		private static void ApplyFormattingValue(TextElement copyFrom, TextElement copyTo, DependencyProperty formattingProperty, params object[] applyIfValueNotEqual)
		{
			try
			{
				var value = copyFrom.GetValue(formattingProperty);
				if (!applyIfValueNotEqual.Contains(value))
				{
					copyTo.SetValue(formattingProperty, value);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The selection is stored as numbers rather than pointers: the start paragraph's symbol
		/// offset from the document start, the insertion positions from the cursor back to the
		/// paragraph start, and the insertion positions within the selection. After
		/// applyFormatting, those counts are replayed forward from the paragraph found again at
		/// that offset. The rebuilt selection matches the old one only if the edit leaves that
		/// offset and those positions as they were.
		/// </summary>
		public static void FormatWithoutRunCountChangeAndRestoreSelection(Action applyFormatting, TextRange selection, TextPointer documentStart, TextPointer documentEnd)
		{
			if (applyFormatting == null)
				return;

			var selectedTextBefore = selection.Text;

			var paragraphStart = selection.Start.Paragraph;

			//numbers of insertion positions inside paragraph until cursor
			var sizeOfParaStart = 0;
			var posTraverser = selection.Start;
			while (posTraverser != null && posTraverser.Paragraph == paragraphStart)
			{
				sizeOfParaStart++;
				posTraverser = posTraverser.GetNextInsertionPosition(LogicalDirection.Backward);
			}

			//numbers of insertion positions inside selection
			var selectionRunLength = 0;
			posTraverser = selection.Start;
			while (posTraverser != null && posTraverser.CompareTo(selection.End) < 0)
			{
				selectionRunLength++;
				posTraverser = posTraverser.GetNextInsertionPosition(LogicalDirection.Forward);
			}

			// The offset is measured before the edit, from the document start, so the paragraph
			// can be found again after its runs change.
			var offsetToParagraphStart = documentStart.GetOffsetToPosition(paragraphStart.ContentStart);

			//format text
			try
			{
				applyFormatting();

				//create new selection
				var startTextPointer = documentStart.GetPositionAtOffset(offsetToParagraphStart);
				posTraverser = startTextPointer;
				// Each pass consumes one count and keeps the last non-null position, so reaching
				// the document end leaves the pointer at the last reachable position.
				while (posTraverser != null && sizeOfParaStart >= 0)
				{
					sizeOfParaStart--;
					startTextPointer = posTraverser;
					posTraverser = posTraverser.GetNextInsertionPosition(LogicalDirection.Forward);
				}

				TextPointer endTextPointer = null;
				posTraverser = startTextPointer;
				while (posTraverser != null && selectionRunLength >= 0)
				{
					selectionRunLength--;
					endTextPointer = posTraverser;
					posTraverser = posTraverser.GetNextInsertionPosition(LogicalDirection.Forward);
				}

				selection.Select(startTextPointer, endTextPointer);
			}
			catch
			{
				return;
			}

			if (selectedTextBefore != selection.Text)
			{
				selectedTextBefore.Equals(selection.Text + Environment.NewLine);
			}
		}

		/// <summary>
		/// Acts only on a document with no blocks. It creates an empty run at contentStart, gives
		/// it the default font, and executes AlignLeft on the editor element; any existing block
		/// makes this a no-op.
		/// </summary>
		public static void EnsureFirstRunExists(IInputElement rtbContent, string defaultFontFamily, double defaultFontSize, TextPointer contentStart, BlockCollection blocks)
		{
			if (blocks.Count == 0)
			{
				var run = new Run("", contentStart);
				SetDefaultTextFormat(defaultFontFamily, defaultFontSize, run);
				SetAlignLeft(rtbContent);
			}
		}

		public static void SetDefaultTextFormat(string defaultFontFamily, double defaultFontSize, TextElement element)
		{
			element.FontFamily = new FontFamily(defaultFontFamily);
			// The converter is called with no parameter or culture, and its result is cast to
			// double, so it must return a boxed double.
			element.FontSize = (double)FontSizeToPointConverter.Instance.Convert(defaultFontSize, typeof(double), null, null);
		}

		public static void SetAlignLeft(IInputElement rtbContent)
		{
			EditingCommands.AlignLeft.Execute(null, rtbContent);
		}

		private static bool IsUnderlined(this Paragraph paragraph)
		{
			return paragraph.TextDecorations.Count != 0 && paragraph.TextDecorations.Any(decoration => decoration.Location == TextDecorationLocation.Underline);
		}

		private static bool IsUnderlined(this Span span)
		{
			return (span.TextDecorations.Count != 0 && span.TextDecorations.Any(decoration => decoration.Location == TextDecorationLocation.Underline))
				|| (span.Parent is Paragraph && IsUnderlined(span.Parent as Paragraph));
		}

		/// <summary>
		/// Checks the run's own decorations, then a parent Span, which in turn consults its parent
		/// Paragraph, then a parent Paragraph. Only one Span level is examined, so an outer span
		/// around an inner span is not consulted.
		/// </summary>
		public static bool IsUnderLined(this Run run)
		{
			return run.TextDecorations.Any(decoration => decoration.Location == TextDecorationLocation.Underline)
				|| (run.Parent is Span && IsUnderlined(run.Parent as Span))
				|| (run.Parent is Paragraph && IsUnderlined(run.Parent as Paragraph));
		}

		private static bool IsStrikeThrough(this Paragraph paragraph)
		{
			return paragraph.TextDecorations.Any(decoration => decoration.Location == TextDecorationLocation.Strikethrough);
		}

		private static bool IsStrikeThrough(this Span span)
		{
			return span.TextDecorations.Any(decoration => decoration.Location == TextDecorationLocation.Strikethrough)
				|| (span.Parent is Paragraph && IsStrikeThrough(span.Parent as Paragraph));
		}

		/// <summary>
		/// Same lookup order as IsUnderLined, matching strikethrough decorations instead.
		/// </summary>
		public static bool IsStrikeThrough(this Run run)
		{
			return run.TextDecorations.Any(decoration => decoration.Location == TextDecorationLocation.Strikethrough)
				|| (run.Parent is Span && IsStrikeThrough(run.Parent as Span))
				|| (run.Parent is Paragraph && IsStrikeThrough(run.Parent as Paragraph));
		}

		/// <summary>
		/// A null stream throws, and an empty document writes nothing to the stream. Otherwise the
		/// full content range is saved as RTF, with an exception if the range reports that it
		/// cannot save that format.
		/// </summary>
		public static void SaveDocumentContent(this FlowDocument flowDocument, Stream targetStream)
		{
			if (targetStream == null) throw new ArgumentNullException("targetStream");

			if (IsDocumentEmpty(flowDocument))
			{
				return;
			}

			var tr = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
			if (!tr.CanSave(DataFormats.Rtf))
			{
				throw new Exception("Can't save to RTF");
			}
			tr.Save(targetStream, DataFormats.Rtf);
		}

		/// <summary>
		/// Tests run cheapest first. More than 4 symbols between content start and end means not
		/// empty without reading any text. Within that size, any non-whitespace text means not
		/// empty, and finally any image found means not empty.
		/// </summary>
		private static bool IsDocumentEmpty(FlowDocument flowDocument)
		{
			const int emptyRtfByteCount = 4;

			// catches empty strings and strings with only whitespaces
			var offset = flowDocument.ContentStart.GetOffsetToPosition(flowDocument.ContentEnd);
			if (offset > emptyRtfByteCount)
			{
				return false;
			}
			if (!string.IsNullOrWhiteSpace(new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).Text))
			{
				return false;
			}
			// catches images
			if (FindImages(flowDocument).Any())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gathers Image controls through tables, paragraphs, block UI containers and lists,
		/// recursing into cell and list-item blocks. In a paragraph, only images in direct
		/// InlineUIContainer children are found. The sequences are lazy, so a block of any other
		/// type throws InvalidOperationException when enumeration reaches it, not at call time.
		/// </summary>
		public static IEnumerable<Image> FindImages(this FlowDocument document)
		{
			return document.Blocks.SelectMany(block => FindImages(block));
		}

		private static IEnumerable<Image> FindImages(Block block)
		{
			if (block is Table)
			{
				return (block as Table)
					.RowGroups.SelectMany(x => x.Rows)
					.SelectMany(x => x.Cells)
					.SelectMany(x => x.Blocks)
					.SelectMany(innerBlock => FindImages(innerBlock));
			}
			if (block is Paragraph)
			{
				return (block as Paragraph)
					.Inlines.OfType<InlineUIContainer>()
					.Where(x => x.Child is Image)
					.Select(x => x.Child as Image);
			}
			if (block is BlockUIContainer)
			{
				var image = (block as BlockUIContainer).Child as Image;
				if (image != null)
				{
					return new List<Image>(new [] { image });
				}
				return new List<Image>();
			}
			if (block is List)
			{
				return (block as List).ListItems.SelectMany(listItem => listItem.Blocks.SelectMany(FindImages));
			}
			throw new InvalidOperationException("Unknown block type: " + block.GetType());
		}

		/// <summary>
		/// Looks only at top-level blocks. A table counts as the sum of its column Width values
		/// plus 10, and an image as its Width; the largest is returned, or 0 if none. Example:
		/// columns 120 and 80 give 210, and a later image 250 wide raises the result to 250.
		/// </summary>
		public static double GetHighestTableOrImageWidth(this FlowDocument doc)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			double highestWidth = 0;
			foreach (var block in doc.Blocks)
			{
				if (block is Table)
				{
					var width = (block as Table).Columns.Sum(tableColumn => tableColumn.Width.Value) + 10;
					if (width > highestWidth)
					{
						highestWidth = width;
					}
				}
				else if (block is Paragraph)
				{
					var images = (block as Paragraph).Inlines.OfType<InlineUIContainer>();
					foreach (var image in images)
					{
						if (image.Child is Image)
						{
							var img = image.Child as Image;
							// An image with unset Width has NaN, which fails this comparison and
							// never becomes the highest width.
							if (img.Width > highestWidth)
							{
								highestWidth = img.Width;
							}
						}
					}
				}
			}

			return highestWidth;
		}
	}
}
