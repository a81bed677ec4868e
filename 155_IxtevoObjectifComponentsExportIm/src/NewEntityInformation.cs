using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Records an entity created during import, with the references to be set once it exists.
    /// </summary>
    public class NewEntityInformation
    {
        #region Properties

        /// <summary>
        /// Returns the id of the xml element.
        /// </summary>
        public string XmiId { get; set; }

        /// <summary>
        /// Returns the type of the new entity.
        /// </summary>
        public Type EntityType { get; set; }

        /// <summary>
        /// Returns the hierarchical entity id of the xml element e.g. "0,1" in case the import is for a stab entity.
        /// </summary>
        public string HierarchicalEntityId { get; set; }

        /// <summary>
        /// Returns the parent identifier of the new entity.
        /// </summary>
        public EntityIdentifier ParentIdentifier { get; set; }        

        /// <summary>
        /// Returns a collection of references as key/value-pairs to be set after the entity-creation.
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; }

        #endregion Properties
    }
}
