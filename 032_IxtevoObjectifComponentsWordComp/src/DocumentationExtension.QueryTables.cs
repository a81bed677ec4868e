/*
 * Turns query results into Aspose.Words tables written at a named bookmark in a text document.
 * GenerateQueryInstance handles a flat query grid whose optional "Details" column expands into
 * sub-rows. GenerateHierarchicalQuery handles a tree of rows, which WriteRows writes depth-first
 * with deeper levels indented. Both methods resolve the query from the document or the database,
 * stop on the first row the user cannot read, clear the bookmark and build the table at its end.
 * Both then move the bookmark start into the first cell and drop the paragraph the bookmark left
 * empty. Every cell goes through WriteCellValue, which picks how to render the value from the
 * column's PropertyTypeKind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Color = System.Drawing.Color;
using UtcDateTimeExtensions = Ixtevo.Objectif.Components.CoreComponent.CoreCommon.UtcDateTimeExtensions;
using Newtonsoft.Json;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind;
using PropertyTypeKind = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    public static partial class DocumentationExtension
    {
        /// <summary>
        /// The bookmark's XML element must carry the query instance id. The optional template index
        /// element selects one of TableStyleTemplates.AvailableTableStyles. When isInnerInvocation
        /// is true, the bookmark and its variable are removed once the table is written.
        /// </summary>
        private static void GenerateQueryInstance(RiaSession session, object documentOrTemplate, ITextDocument textDocument, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation)
        {
            var idElement = bookmarkElement.Element(OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_ENTITYID);

            if (idElement == null)
            {
                throw new Exception("No query id found.");
            }

            // The instance held by the document or template wins; the database is asked by id only
            // when none is found there.
            var queryInstance = GetQueryInstance(documentOrTemplate, bookmarkName);

            if (queryInstance == null)
            {
                queryInstance = session.GetNHibernateSession().Get<QueryInstance>(Convert.ToInt64(idElement.Value));
            }

            if (queryInstance == null)
            {
                throw new Exception(string.Format("_MESSAGE_|QueryInstanceFromDocumentNotFoundException|{0}", textDocument.HierarchicalDocumentName));
            }

            // Runs the "Query" command with no extra view data and no filters, so the table holds
            // the full result of the stored query.
            var queryGrid = (QueryGridViewData)ModelServiceFactory.ExecuteCommand(session, typeof(QueryGridService).FullName, "Query", queryInstance, new List<ViewData>(), new Filter[0]);

            // Access is checked for every row before anything in the document changes, so a
            // refused user leaves the bookmark content untouched.
            var firstRowWithoutAccessRights = queryGrid.Rows.Items.FirstOrDefault(row => !row.EntityId.HasReadAccessKind());

            if (firstRowWithoutAccessRights != null)
            {
                throw new RiaFramework.RiaServiceInterface.InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Read, firstRowWithoutAccessRights.EntityId.ElementAccessKind);
            }

            // Old content is cleared first so that a regenerated table replaces the previous one
            // rather than being added next to it.
            textDocument.RemoveBookmarkContent(bookmarkName);
            var builder = new DocumentBuilder(textDocument.UnderlyingDocument);

            // Without an index element, style 0 is used; an index outside the list makes the
            // lookup throw.
            var indexElement = bookmarkElement?.Element(OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_TEMPLATE_INDEX);

            var tableStyle = indexElement != null
                ? TableStyleTemplates.AvailableTableStyles[Convert.ToInt32(indexElement.Value)]
                : TableStyleTemplates.AvailableTableStyles[0];

            var bookmark = textDocument.UnderlyingDocument.Range.Bookmarks[bookmarkName];

            if (bookmark == null)
            {
                throw new ArgumentException($"Can't find bookmark {bookmarkName} in {textDocument.HierarchicalDocumentName}");
            }

            // The table is built after the bookmark end, and the bookmark start is moved into the
            // table afterwards.
            builder.MoveTo(bookmark.BookmarkEnd);

            builder.StartTable();

            // Header formatting is copied into the builder before the header cells, so every
            // header cell takes it.
            tableStyle.CopyToBuilder(builder, TableStyleSectionType.HeaderRow);

            // The "Details" column holds nested grids rather than a value, so it gets no header
            // cell of its own; its sub-columns are appended after the plain columns instead.
            foreach (var column in queryGrid.Columns.Items.Where(c => c.Key != "Details"))
            {
                // Each cell takes size, name and colour from the current paragraph style's font,
                // so the table text matches its surroundings.
                var font = builder?.ParagraphFormat?.Style?.Font;

                if (font != null)
                {
                    builder.Font.Size = font.Size;
                    builder.Font.Name = font.Name;
                    builder.Font.Color = font.Color;
                }

                builder.InsertCell();
                builder.Write(column.DisplayName);
            }

            var detailsColumn = queryGrid.Columns.Items.FirstOrDefault(c => c.Key == "Details");
            var hasDetailsColumn = detailsColumn != null;

            if (hasDetailsColumn)
            {
                foreach (var detailsColumnDetailGridColumn in detailsColumn.DetailGridColumns.Items)
                {
                    var font = builder?.ParagraphFormat?.Style?.Font;

                    if (font != null)
                    {
                        builder.Font.Size = font.Size;
                        builder.Font.Name = font.Name;
                        builder.Font.Color = font.Color;
                    }

                    builder.InsertCell();
                    builder.Write(detailsColumnDetailGridColumn.DisplayName);
                }
            }

            builder.EndRow();

            // Rows alternate between the Row1 (even index) and Row2 (odd index) sections.
            for (var rowNumber = 0; rowNumber < queryGrid.Rows.Items.Count; rowNumber++)
            {
                if (rowNumber % 2 == 0)
                {
                    tableStyle.CopyToBuilder(builder, TableStyleSectionType.Row1);
                }
                else
                {
                    tableStyle.CopyToBuilder(builder, TableStyleSectionType.Row2);

                }

                // With a details column, the last Word row is the last detail row, so LastRow is
                // applied inside the detail loop instead.
                if (rowNumber == queryGrid.Rows.Items.Count - 1 && !hasDetailsColumn)
                {
                    tableStyle.CopyToBuilder(builder, TableStyleSectionType.LastRow);
                }

                var row = queryGrid.Rows.Items[rowNumber];

                var parentColumns = queryGrid.Columns.Items.Where(c => c.Key != "Details").ToList();
                var columnCount = parentColumns.Count;

                for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    var column = parentColumns[columnIndex];
                    // Parent cells start a vertical merge only when more than one detail row will
                    // follow; with zero or one detail row they stay single cells.
                    var hasDetailRow = hasDetailsColumn && row.DetailGridRows.Items.Count > 1;
                    WriteCellValue(textDocument, builder, row.Values, column, hasDetailRow);
                }

                if (hasDetailsColumn)
                {
                    if (row.DetailGridRows.Items.Count > 0)
                    {
                        // Detail row 0 shares the Word row that holds the parent cells, because no
                        // EndRow is called between them. Later detail rows open new Word rows.
                        for (var detailRowNumber = 0; detailRowNumber < row.DetailGridRows.Items.Count; detailRowNumber++)
                        {
                            if (detailRowNumber % 2 == 0)
                            {
                                tableStyle.CopyToBuilder(builder, TableStyleSectionType.Row1);
                            }
                            else
                            {
                                tableStyle.CopyToBuilder(builder, TableStyleSectionType.Row2);
                            }

                            if (rowNumber == queryGrid.Rows.Items.Count - 1 && detailRowNumber == row.DetailGridRows.Items.Count - 1)
                            {
                              tableStyle.CopyToBuilder(builder, TableStyleSectionType.LastRow);
                            }

                            // Example: 2 parent columns and 3 detail rows give rows [P1,P2,D0],
                            // [merged,merged,D1], [merged,merged,D2]. The empty cells continue the
                            // merge started by the parent cells above.
                            if (detailRowNumber > 0)
                            {
                                foreach (var ignored in queryGrid.Columns.Items.Where(c => c.Key != "Details"))
                                {
                                    builder.InsertCell();
                                    builder.CellFormat.VerticalMerge = CellMerge.Previous;
                                }
                            }

                            for (var detailColumnIndex = 0; detailColumnIndex < detailsColumn.DetailGridColumns.Items.Count; detailColumnIndex++)
                            {
                                var detailRow = row.DetailGridRows.Items[detailRowNumber];
                                var detailColumn = detailsColumn.DetailGridColumns.Items[detailColumnIndex];

                                // WriteCellValue sets VerticalMerge again for each detail cell, so
                                // the Previous value set for the placeholders does not carry over
                                // into the detail columns.
                                WriteCellValue(textDocument, builder, detailRow.Values, detailColumn, false);
                            }
                            builder.EndRow();
                        }
                    }
                    else
                    {
                        // A parent row without detail rows still gets empty cells under every
                        // detail header, so all rows keep the same cell count.
                        foreach (var ignored in detailsColumn.DetailGridColumns.Items)
                        {
                            builder.InsertCell();
                        }
                        builder.EndRow();
                    }
                }
                else
                {
                    builder.EndRow();
                }
            }

            var table = builder.EndTable();

            // Fits the table to the page width after all cells exist.
            table.AutoFit(AutoFitBehavior.AutoFitToWindow);
           
            // The paragraph is looked up before the bookmark start is moved, so it still refers to
            // the paragraph the bookmark sat in.
            var bookmarkParagraph = GetParentParagraph(bookmark.BookmarkStart);

            if (table != null && table.FirstRow != null && table.FirstRow.FirstCell != null)
            {
                // The bookmark start goes to the front of the first header cell, so the bookmark
                // now spans the table and a later run can find and replace it.
                bookmark.BookmarkStart.Remove();
                var firstTableParagraph = table.FirstRow.FirstCell.Paragraphs[0];
                firstTableParagraph.InsertBefore(bookmark.BookmarkStart, firstTableParagraph.FirstChild);
            }

            // The paragraph is dropped if nothing, or only one node without text, remains after
            // the bookmark start moved out. This avoids an empty line above the table.
            if (bookmarkParagraph.ChildNodes.Count == 0 || (bookmarkParagraph.ChildNodes.Count == 1 && bookmarkParagraph.FirstChild.Range.Text == ""))
            {
                bookmarkParagraph.RemoveAllChildren();
                bookmarkParagraph.Remove();
            }

            if (isInnerInvocation)
            {
                textDocument.RemoveBookmarkAndVariable(bookmarkName);
            }
        }

        /// <summary>
        /// Same flow as GenerateQueryInstance, but for a hierarchical query. Its rows form a tree
        /// and are written as one indented, flattened table.
        /// </summary>
        private static void GenerateHierarchicalQuery(RiaSession session, object documentOrTemplate, ITextDocument textDocument, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation)
        {
            var idElement = bookmarkElement.Element(OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_ENTITYID);

            if (idElement == null)
            {
                throw new Exception("No query id found.");
            }

            var hierarchicalQuery = GetHierarchicalQuery(documentOrTemplate, bookmarkName);

            if (hierarchicalQuery == null)
            {
                hierarchicalQuery = session.GetNHibernateSession().Get<HierarchicalQuery>(Convert.ToInt64(idElement.Value));
            }

            if (hierarchicalQuery == null)
            {
                throw new Exception(string.Format("_MESSAGE_|HierarchicalQueryFromDocumentNotFoundException|{0}", textDocument.HierarchicalDocumentName));
            }

            // "QueryEntireGrid" returns the whole tree in one call, so every nested level is
            // present before writing starts.
            var queryGrid = (HierarchicalQueryGridViewData)ModelServiceFactory.ExecuteCommand(session, typeof(HierarchicalQueryGridService).FullName, "QueryEntireGrid", hierarchicalQuery, new List<ViewData>(), new Filter[0]);

            // The grid's own EntityId is the root of the path used to detect cycles while walking
            // the tree.
            var firstRowWithoutAccessRights = GetFirstRowWithoutAccessRights(queryGrid.Rows.Items, queryGrid.EntityId, new Stack<EntityId>());

            if (firstRowWithoutAccessRights != null)
            {
                throw new RiaFramework.RiaServiceInterface.InsufficientAccessRightsException(RiaFramework.RiaAccessScopes.AccessKind.Read, firstRowWithoutAccessRights.EntityId.ElementAccessKind);
            }
            textDocument.RemoveBookmarkContent(bookmarkName);
            var builder = new DocumentBuilder(textDocument.UnderlyingDocument);

            var indexElement = bookmarkElement?.Element(OfficeCoreComponent.OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_TEMPLATE_INDEX);

            var tableStyle = indexElement != null
                ? TableStyleTemplates.AvailableTableStyles[Convert.ToInt32(indexElement.Value)]
                : TableStyleTemplates.AvailableTableStyles[0];

            var bookmark = textDocument.UnderlyingDocument.Range.Bookmarks[bookmarkName];

            if (bookmark == null)
            {
                throw new ArgumentException($"Can't find bookmark {bookmarkName} in {textDocument.HierarchicalDocumentName}");
            }

            builder.MoveTo(bookmark.BookmarkEnd);

            builder.StartTable();

            tableStyle.CopyToBuilder(builder, TableStyleSectionType.HeaderRow);

            // Every column gets a header cell here; this grid has no nested details column.
            foreach (var column in queryGrid.Columns.Items)
            {
                builder.InsertCell();
                builder.Write(column.DisplayName);
            }

            builder.EndRow();

            var rowIndex = 0;
            var rowCount = 0;
            // The total over all levels is needed up front, so SetTableStyle can recognise the
            // final row while recursion is still under way.
            CountRowsAndSubRows(queryGrid.Rows.Items, ref rowCount);

            // rowIndex is passed by reference so row numbering continues across levels and the
            // striping alternates through the whole flattened table.
            WriteRows(queryGrid.Rows.Items, queryGrid.Columns.Items, ref rowIndex, rowCount, queryGrid.EntityId, new Stack<EntityId>(), builder, tableStyle, textDocument, 0);

            var table = builder.EndTable();

            table.AutoFit(AutoFitBehavior.AutoFitToWindow);

            var bookmarkParagraph = GetParentParagraph(bookmark.BookmarkStart);

            if (table != null && table.FirstRow != null && table.FirstRow.FirstCell != null)
            {
                bookmark.BookmarkStart.Remove();
                var firstTableParagraph = table.FirstRow.FirstCell.Paragraphs[0];
                firstTableParagraph.InsertBefore(bookmark.BookmarkStart, firstTableParagraph.FirstChild);
            }

            if (bookmarkParagraph.ChildNodes.Count == 0 || (bookmarkParagraph.ChildNodes.Count == 1 && bookmarkParagraph.FirstChild.Range.Text == ""))
            {
                bookmarkParagraph.RemoveAllChildren();
                bookmarkParagraph.Remove();
            }

            if (isInnerInvocation)
            {
                textDocument.RemoveBookmarkAndVariable(bookmarkName);
            }
        }

        /// <summary>
        /// Adds the rows of every level to rowCount. Example: two top rows, one with three
        /// children, give 5.
        /// </summary>
        private static void CountRowsAndSubRows(List<HierarchicalQueryRowViewData> rows, ref int rowCount)
        {
            rowCount += rows.Count();
            foreach (var row in rows)
            {
                CountRowsAndSubRows(row.Rows.Items, ref rowCount);
            }
        }

        /// <summary>
        /// Returns the first row at this level that cannot be read. Failing that, it returns the
        /// first row at this level whose subtree holds such a row, so the reported row may be an
        /// ancestor of the unreadable one.
        /// </summary>
        private static HierarchicalQueryRowViewData GetFirstRowWithoutAccessRights(List<HierarchicalQueryRowViewData> rows, EntityId parentEntityId, Stack<EntityId> currentHierachy)
        {
            if (rows == null)
            {
                return null;
            }

            // currentHierachy holds the entity ids on the path from the root. Meeting one of them
            // again means the tree loops back, and that branch is cut off instead of recursing
            // without end.
            if (currentHierachy.Contains(parentEntityId))
            {
                return null;
            }

            currentHierachy.Push(parentEntityId);

            var rowWithoutAccessRights = rows.FirstOrDefault(row => !row.EntityId.HasReadAccessKind());

            if (rowWithoutAccessRights == null)
            {
                // The check goes deeper only when every row at this level is readable, and it
                // stops at the first subtree that reports a row.
                rowWithoutAccessRights = rows.FirstOrDefault(row => GetFirstRowWithoutAccessRights(row.Rows.Items, row.EntityId, currentHierachy) != null);
            }

            // Popping on the way out keeps the stack equal to the current path, so the same entity
            // in sibling branches is not taken for a cycle.
            currentHierachy.Pop();

            return rowWithoutAccessRights;
        }

        /// <summary>
        /// Writes each row, then its children straight after it. Parents precede children and keep
        /// one column layout. The same path stack as in GetFirstRowWithoutAccessRights guards
        /// against cycles.
        /// </summary>
        private static void WriteRows(List<HierarchicalQueryRowViewData> rows, List<ColumnViewData> columns, ref int rowIndex, int rowCount, EntityId parentEntityId, Stack<EntityId> currentHierachy, DocumentBuilder builder, TableStyle tableStyle, ITextDocument textDocument, int subLevel)
        {
            if (rows == null)
            {
                return;
            }

            if (currentHierachy.Contains(parentEntityId))
            {
                return;
            }

            currentHierachy.Push(parentEntityId);

            foreach (var rowViewData in rows)
            {
                // Cell values are turned into a key-to-value dictionary, the shape WriteCellValue
                // expects; a duplicate ColumnKey in one row makes ToDictionary throw.
                var rowValues = rowViewData.CellValues.Items.ToDictionary(r => r.ColumnKey, r => r.CellValue);

                SetTableStyle(rowIndex, rowCount, builder, tableStyle);
                foreach (var column in columns)
                {
                    WriteCellValue(textDocument, builder, rowValues, column, false);
                }

                // Indents the first cell by nesting depth: level 0 gets 3, level 1 gets 18, level
                // 2 gets 33.
                builder.EndRow().FirstCell.CellFormat.LeftPadding = 15 * subLevel + 3;

                rowIndex++;

                // Recursion uses this row's EntityId as the parent, so the row's children are
                // checked against the path that now includes it.
                WriteRows(rowViewData.Rows.Items, columns, ref rowIndex, rowCount, rowViewData.EntityId, currentHierachy, builder, tableStyle, textDocument, subLevel + 1);
            }
            currentHierachy.Pop();
        }

        /// <summary>
        /// Picks Row1 or Row2 by index parity, then layers LastRow on top for the final index.
        /// Example with rowCount 5: indexes 0, 2 and 4 get Row1, 1 and 3 get Row2, and 4 also gets
        /// LastRow.
        /// </summary>
        private static void SetTableStyle(int rowIndex, int rowCount, DocumentBuilder builder, TableStyle tableStyle)
        {
            if (rowIndex % 2 == 0)
            {
                tableStyle.CopyToBuilder(builder, TableStyleSectionType.Row1);
            }
            else
            {
                tableStyle.CopyToBuilder(builder, TableStyleSectionType.Row2);
            }

            if (rowIndex == rowCount - 1)
            {
                tableStyle.CopyToBuilder(builder, TableStyleSectionType.LastRow);
            }
        }

        /// <summary>
        /// Inserts one cell and renders a single value into it, according to the column's
        /// PropertyTypeKind. cellMergeFirst makes the cell the start of a vertical merge.
        /// </summary>
        private static void WriteCellValue(ITextDocument textDocument, DocumentBuilder builder, Dictionary<string, object> rowValues, ColumnViewData column, bool cellMergeFirst)
        {
            builder.InsertCell();
            // VerticalMerge is set on every call, because builder cell formatting otherwise
            // carries over to the next inserted cell.
            builder.CellFormat.VerticalMerge = cellMergeFirst ? CellMerge.First : CellMerge.None;
            object value;

            // A column missing from the row falls back to its DefaultValue, and null becomes an
            // empty string, so each later branch can call ToString on it.
            if (rowValues.ContainsKey(column.Key))
            {
                value = rowValues[column.Key];
            }
            else
            {
                value = column.DefaultValue;
            }

            if (value == null)
            {
                value = "";
            }

            try
            {
                var font = builder?.ParagraphFormat?.Style?.Font;

                if (font != null)
                {
                    // Real RTF content brings its own formatting, so the style font is copied only
                    // when the value will not be inserted as RTF.
                    if (!(column.PropertyTypeKind == PropertyTypeKind.Rtf && value.ToString().StartsWith(@"{\rtf")))
                    {
                        builder.Font.Size = font.Size;
                        builder.Font.Name = font.Name;
                        builder.Font.Color = font.Color;
                        builder.Font.Bold = font.Bold;
                        builder.Font.Italic = font.Italic;
                        builder.Font.Underline = font.Underline;
                    }
                }

                var valueBytes = value as byte[];

                // Byte values of these two kinds become images: calculated references at their
                // natural size, pictures scaled to 16 by 16.
                if (column.PropertyTypeKind == PropertyTypeKind.CalculatedQueryPropertyReferencedEntityValueType && valueBytes != null)
                {
                    builder.InsertImage(valueBytes);
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.Picture && valueBytes != null)
                {
                    builder.InsertImage(valueBytes, 16, 16);
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.Enum)
                {
                    // The stored value is the enum's numeric key, looked up in the column's
                    // EnumValues; a missing key throws and ends in the empty-cell fallback.
                    builder.Write(column.EnumValues[Convert.ToInt64(value)]);
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.Boolean)
                {
                    builder.Write(Convert.ToBoolean(value) ? "true" : "false");
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.Link && !string.IsNullOrWhiteSpace(value.ToString()))
                {
                    // A non-blank link shows its own address as the text; a blank one falls
                    // through to the plain ToString branch.
                    var link = value.ToString();
                    GenerateLink(builder, link, link);
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.ProductlineWeblink)
                {
                    // Product-line web links show the WeblinkAlias text and point at the value.
                    GenerateLink(builder, WeblinkAlias, value.ToString());
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.Rtf && value.ToString().StartsWith(@"{\rtf"))
                {
                    var rtfValue = value.ToString();

                    // Only values starting with the RTF header are inserted as RTF; other text in
                    // an Rtf column is written as plain text by the last branch.
                    textDocument.InsertRTF(builder.CurrentParagraph, rtfValue);
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.AssignedResourceInitials)
                {
                    var initials = value.ToString();
                    if (!string.IsNullOrWhiteSpace(initials))
                    {
                        // The value is JSON listing initials, written as a comma-separated list,
                        // for example "AB, CD".
                        var colType = JsonConvert.DeserializeObject<AssignedResourcesInitialsProperty>(initials);

                        var names = string.Join(", ", colType.Initials.Select(i => i.Initial));

                        builder.Write(names);
                    }
                    else
                    {
                        builder.Write(initials);
                    }
                }
                else if (column.PropertyTypeKind == PropertyTypeKind.AssignedResource)
                {
                    var resources = value.ToString();
                    if (!string.IsNullOrWhiteSpace(resources))
                    {
                        // The value is JSON whose Names property is written as it is.
                        var colType = JsonConvert.DeserializeObject<AssignedResourcesProperty>(resources);

                        builder.Write(colType.Names);
                    }
                    else
                    {
                        builder.Write(resources);
                    }
                }
                else
                {
                    // UTC date and time values are shown in local time; values of other types are
                    // written unchanged.
                    if (column.IsUtc && (column.PropertyTypeKind == PropertyTypeKind.DateTime || column.PropertyTypeKind == PropertyTypeKind.Date) && value is DateTime)
                    {
                        var dateTime = (DateTime)value;
                        value = UtcDateTimeExtensions.ConvertUtcTimeToLocalTime(dateTime);
                    }

                    builder.Write(value.ToString());
                }
            }
            catch (Exception)
            {
                // Any failure while rendering, such as bad JSON or an unknown enum key, leaves the
                // cell blank instead of ending table generation.
                builder.Write(string.Empty);
            }
        }

        /// <summary>
        /// Writes a hyperlink in blue with single underline. The last InsertHyperlink argument is
        /// false, so the target is taken as a URL and not a bookmark name.
        /// </summary>
        private static void GenerateLink(DocumentBuilder builder, string linkAlias, string link)
        {
            // The current colour and underline are saved so the link styling does not spread to
            // the text written after it.
            var tempColor = builder.Font.Color;
            var tempUnderline = builder.Font.Underline;

            builder.Font.Color = Color.Blue;
            builder.Font.Underline = Underline.Single;

            builder.InsertHyperlink(linkAlias, link, false);

            builder.Font.Color = tempColor;
            builder.Font.Underline = tempUnderline;
        }
    }
}
