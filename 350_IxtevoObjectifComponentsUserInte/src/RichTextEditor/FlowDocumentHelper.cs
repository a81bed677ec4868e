/*
 * Clears formatting in WPF flow documents, inserts tables at the caret and builds a default
 * document for RTF text. ResetSelectedFormattings first resets paragraph formatting, which clears
 * each paragraph's own values and then the character formatting inside it. It then resets
 * character formatting, which re-inserts the selected runs before clearing their properties.
 * ResetCharacterFormat handles three cases: an empty range clears only the first run, a normal
 * selection clears each run that has text, and a selection made only of table cells recurses once
 * per cell. Table editing also uses GetParentBlockCollection to find the collection that owns a
 * block.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor.Converter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    public static class FlowDocumentHelper
    {
        /// <summary>
        /// Properties whose local values are removed from paragraphs and from empty runs; both the
        /// Paragraph and the Inline text decoration properties are listed.
        /// </summary>
        private static readonly DependencyProperty[] FormattingProperties = new[]
        {
            TextElement.FontSizeProperty,
            TextElement.FontFamilyProperty,
            TextElement.FontStretchProperty,
            TextElement.FontStyleProperty,
            TextElement.FontWeightProperty,
            TextElement.ForegroundProperty,
            TextElement.BackgroundProperty,
            Paragraph.TextDecorationsProperty,
            Inline.TextDecorationsProperty,
            Block.TextAlignmentProperty
        };

        public static void ApplyCharacterFormat(
            TextSelection selection,
            DependencyProperty formatProperty,
            object propertyValue)
        {
            // A null value is ignored, so the selection keeps its current format instead of being
            // given null.
            if (propertyValue != null)
            {
                selection.ApplyPropertyValue(formatProperty, propertyValue);
            }
        }

        public static void InsertTable(TextPointer cursorPos, Table newTable)
        {
            // A paragraph with content is split at the caret; the returned pointer is at the start
            // of the new second paragraph, so the table lands between the two halves.
            if (cursorPos.Paragraph.Inlines.Count != 0)
            {
                cursorPos = cursorPos.InsertParagraphBreak();
            }

            // Add a table after the prepared table
            var cursorParagraph = cursorPos.Paragraph;
            // Only the paragraph's direct parent decides the collection, so a table inserted
            // inside a cell, list item or section stays inside it.
            var blockCollection = GetParentBlockCollection(cursorPos);

            // Required otherwise selecting the table will also select the content from the current paragraph.
            if (blockCollection.Contains(cursorParagraph))
            {
                blockCollection.InsertBefore(cursorParagraph, newTable);
            }
            else
            {
                // If the caret paragraph is not in that collection, the table is appended at its
                // end instead.
                blockCollection.Add(newTable);
            }

            // An empty paragraph is added whenever nothing follows the table, so the table is
            // never the last block of its collection.
            if (newTable.NextBlock == null)
            {
                var newParagraph = new Paragraph();
                blockCollection.InsertAfter(newTable, newParagraph);
            }
        }

        public static BlockCollection GetParentBlockCollection(TextPointer cursorPos)
        {
            return GetParentBlockCollection(cursorPos.Paragraph);
        }

        /// <summary>
        /// Checks only the immediate parent: table cells, list items and sections return their own
        /// blocks, and any other parent falls back to the top-level blocks of the enclosing
        /// FlowDocument.
        /// </summary>
        public static BlockCollection GetParentBlockCollection(Block block)
        {
            if (block.Parent is TableCell)
            {
                return (block.Parent as TableCell).Blocks;
            }

            if (block.Parent is ListItem)
            {
                return (block.Parent as ListItem).Blocks;
            }

            if (block.Parent is Section)
            {
                return (block.Parent as Section).Blocks;
            }

            return block.FindAncestor<FlowDocument>().Blocks;
        }

        public static void ResetCharacterFormat(
            FlowDocument document,
            TextRange textRange)
        {
            var runs = textRange.Runs(document);

            // An empty range is a bare caret, so only the first run at that position is reset.
            if (textRange.IsEmpty)
            {
                var firstRun = textRange.FirstRun();
                if (firstRun != null)
                {
                    var rangeForRun = new TextRange(firstRun.ContentStart, firstRun.ContentEnd);

                    // A run with text is cleared through a range over its content; an empty run
                    // gives an empty range, so its own local values for the formatting properties
                    // are cleared directly.
                    if (!rangeForRun.IsEmpty)
                    {
                        rangeForRun.ClearAllProperties();
                    }
                    else
                    {
                        ClearLocalDependencyPropertyValues(firstRun, FormattingProperties);
                    }
                }
            }
            else
            {
                if (!textRange.IsTableCellSelectionOnly())
                {
                    // Runs whose content range is empty are skipped in this branch.
                    foreach (var run in runs)
                    {
                        var rangeForRun = new TextRange(run.ContentStart, run.ContentEnd);

                        if (!rangeForRun.IsEmpty)
                        {
                            rangeForRun.ClearAllProperties();
                        }
                    }
                }
                else
                {
                    // Each selected cell is reset through a recursive call on a range spanning
                    // that cell's content.
                    var cells = textRange.TableCells();
                    if (cells != null)
                    {
                        foreach (var cell in cells)
                        {
                            ResetCharacterFormat(document, new TextRange(cell.ContentStart, cell.ContentEnd));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without changes when the selection covers no paragraphs; otherwise clears
        /// each paragraph's own formatting values, then resets the character formatting inside it.
        /// </summary>
        private static bool ApplyParagraphFormatToCurrentSelection(
            FlowDocument document,
            TextRange selection)
        {
            var paragraphs = selection.Paragraphs(document);
            if (paragraphs == null || paragraphs.Count == 0)
            {
                return false;
            }

            paragraphs.ForEach(
                cur =>
                {
                    ClearLocalDependencyPropertyValues(cur, FormattingProperties);
                    ResetCharacterFormat(document, new TextRange(cur.ContentStart, cur.ContentEnd));
                });
            return true;
        }

        public static void ResetSelectedParagraphFormattings(FlowDocument document, TextRange selection)
        {
            // The reset runs as a callback passed to the extension together with the selection and
            // the document's start and end.
            FlowDocumentExtensions.FormatWithoutRunCountChangeAndRestoreSelection(
                () =>
                {
                    ApplyParagraphFormatToCurrentSelection(document, selection);
                },
                selection,
                document.ContentStart,
                document.ContentEnd);
        }

        public static void ResetSelectedCharacterFormattings(FlowDocument document, TextRange selection)
        {
            // The selected runs are re-inserted first, and the character reset then works on the
            // same selection.
            selection.Runs(document).ReInsertRuns(document, selection, false, true);
            ResetCharacterFormat(document, selection);
        }

        public static void ResetSelectedFormattings(FlowDocument document, TextRange selection)
        {
            ResetSelectedParagraphFormattings(document, selection);
            ResetSelectedCharacterFormattings(document, selection);
        }

        /// <summary>
        /// Clears only values set locally on the element, so inherited and style values stay in
        /// effect, and returns true if at least one property was cleared.
        /// </summary>
        private static bool ClearLocalDependencyPropertyValues(
            DependencyObject run,
            IEnumerable<DependencyProperty> propertiesToClear)
        {
            var result = false;
            foreach (var property in propertiesToClear)
            {
                if (run.ReadLocalValue(property) != DependencyProperty.UnsetValue)
                {
                    run.ClearValue(property);
                    result = true;
                }
            }

            return result;
        }

        public static FlowDocument GetDefaultFlowDocumentForRtfText(
            string defaultFontFamily,
            double defaultFontSize)
        {
            // The converter's result is cast to double, so this succeeds only if the converter
            // returns a boxed double.
            var size = (double)FontSizeToPointConverter.Instance.Convert(defaultFontSize, typeof(double), null, null);

            var document = new FlowDocument
            {
                FontFamily = new FontFamily(defaultFontFamily),
                FontSize = size,
                TextAlignment = TextAlignment.Left
            };

            return document;
        }
    }
}
