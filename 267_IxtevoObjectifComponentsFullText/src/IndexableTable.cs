namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    using System.Collections.Generic;

    /// <summary>
    /// Indexable table
    /// </summary>
    internal class IndexableTable
    {
        /// <summary>
        /// Gets or sets a table name
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Gets a <see cref="IList{IndexableColumn}"/> of indexable columns for this table
        /// </summary>
        public IList<IndexableColumn> Columns { get; set; }
    }
}
