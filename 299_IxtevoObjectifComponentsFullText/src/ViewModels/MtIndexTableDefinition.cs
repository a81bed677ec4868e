using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    /// <summary>
    /// Definition of objective table to create index from.
    /// </summary>
    public class MtIndexTableDefinition
    {
        /// <summary>
        /// Table name.
        /// </summary>
        public string Table { get; set; }


        /// <summary>
        /// Entity name (mainly for TOC reference in getting trilingual entity name).
        /// </summary>
        public string Entity { get; set; }


        /// <summary>
        /// Index column definitions.
        /// </summary>
        public IList<MtIndexColumnDefinition> IndexColumns { get; set; }


        /// <summary>
        /// Creates new definition from XML element.
        /// </summary>
        /// <param name="tableElement">Element to parse.</param>
        public static MtIndexTableDefinition Init(XElement tableElement)
        {
            // Checks run in order (table, then entity, then columns), so only the first invalid
            // value is reported.
            string table = tableElement.Attribute("table").Value;
            if (String.IsNullOrWhiteSpace(table))
            {
                throw new ArgumentException("Table name attribute cannot be empty");
            }
            string entity = tableElement.Attribute("entity").Value;
            if (String.IsNullOrWhiteSpace(entity))
            {
                throw new ArgumentException("Entity name attribute cannot be empty");
            }
            // Each column element is parsed here, so an invalid column throws its own error before
            // the empty-list check runs.
            IList<MtIndexColumnDefinition> columns = tableElement.Elements("IndexColumnElement")
                .Select(MtIndexColumnDefinition.Init).ToList();
            // A table must define at least one IndexColumnElement child. Zero children gives this
            // error.
            if (columns == null || !columns.Any())
            {
                throw new ArgumentException("No index column definitions defined");
            }

            return new MtIndexTableDefinition() { Table = table, Entity = entity, IndexColumns = columns };
        }
    }


    /// <summary>
    /// Definition on single index of table column.
    /// </summary>
    public class MtIndexColumnDefinition
    {
        /// <summary>
        /// Column name.
        /// </summary>
        public string Column { get; set; }


        /// <summary>
        /// Column for type definition (mainly for detecting files).
        /// </summary>
        public string TypeColumn { get; set; }


        /// <summary>
        /// Indicates whether index is index of file.
        /// </summary>
        public bool IsFileIndex { get; set; }


        /// <summary>
        /// Creates new definition from XML element.
        /// </summary>
        /// <param name="columnElement">Element to parse.</param>
        public static MtIndexColumnDefinition Init(XElement columnElement)
        {
            // Whitespace-only names count as empty, so "  " is rejected just like "".
            string column = columnElement.Attribute("column").Value;
            if (String.IsNullOrWhiteSpace(column))
            {
                throw new ArgumentException("Column name cannot be empty.");
            }
            // Without a typeColumn attribute, TypeColumn stays null and IsFileIndex stays false.
            string type = null;
            bool isFile = false;
            // The mere presence of typeColumn marks the column as holding files, so IsFileIndex is
            // never set without a TypeColumn.
            XAttribute typeAttribute = columnElement.Attribute("typeColumn") ;
            if (typeAttribute != null)
            {
                // An empty or blank typeColumn is rejected rather than read as absent, so a column
                // is never a file index with no type column.
                if (String.IsNullOrWhiteSpace(typeAttribute.Value))
                {
                    throw new ArgumentException("Type column name cannot be empty.");
                }
                type = typeAttribute.Value;
                isFile = true;
            }

            return new MtIndexColumnDefinition() { Column = column, TypeColumn = type, IsFileIndex = isFile };
        }
    }
}
