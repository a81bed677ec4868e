using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData
{
    /// <summary>
    /// Defines the context in which the query is run. The tree level (multi level or single level) is defined by given Context with a filtered ContextFieldName.
    /// </summary>
    public class TreeQueryContext
    {
        /// <summary>
        /// The kind follows whichever identifier list was set last. Setting one list does not clear
        /// the other.
        /// </summary>
        private List<string> _contextConditionIdentifiers;

        /// <summary>
        /// Constructor
        /// </summary>
        public TreeQueryContext()
        {
            // A new context counts as an element-identifier context until
            // ContextConditionIdentifiers is set.
            ContextKind = TreeQueryContextKind.ElementIdentifiers;
        }

        /// <summary>
        /// Gets or sets the context kind.
        /// </summary>
        /// <value>
        /// The context kind.
        /// </value>
        public TreeQueryContextKind ContextKind { get; set; }

        /// <summary>
        /// The property of the source table which is taken as context identifier
        /// </summary>
        public TreeQueryColumnValueProperty ContextProperty { get; set; }

        /// <summary>
        /// Gets or sets the context condition identifiers.
        /// </summary>
        /// <value>
        /// The context condition identifiers.
        /// </value>
        public List<string> ContextConditionIdentifiers
        {
            get
            {
                return _contextConditionIdentifiers;
            }
            set
            {
                _contextConditionIdentifiers = value;
                // Setting this, even to null, switches the kind to OtherContextIdentifiers.
                ContextKind = TreeQueryContextKind.OtherContextIdentifiers;
            }
        }

        /// <summary>
        /// Gets or sets the context database identifiers.
        /// </summary>
        /// <value>
        /// The context database identifiers.
        /// </value>
        private List<string> _elementIdentifiers;
        public List<string> ElementIdentifiers
        {
            get
            {
                return _elementIdentifiers;
            }
            set
            {
                _elementIdentifiers = value;
                // Setting this, even to null, switches the kind back to ElementIdentifiers.
                ContextKind = TreeQueryContextKind.ElementIdentifiers;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore where condition].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ignore where condition]; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreWhereCondition { get; set; }
    }
}
