namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    /// <summary>
    /// Indexable column
    /// </summary>
    internal class IndexableColumn
    {
        /// <summary>
        /// Gets or sets a column name
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets a boolean value indicating whether this column is a file type indexable column
        /// </summary>
        public bool IsFileIndex { get; set; }
    }
}
