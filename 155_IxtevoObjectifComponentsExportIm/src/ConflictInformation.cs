using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ConflictInformation
    {
        #region Properties

        /// <summary>
        /// Returns the last revision id which denotes the conflicting entity.
        /// </summary>
        public long LastRevisionId { get; set; }

        /// <summary>
        /// Returns the id of the conflicting entity.
        /// </summary>
        public object EntityId { get; set; }

        /// <summary>
        /// Returns the hierarchical entity id of the entity that cannot be imported e.g. "0,1" in case the import is for a stab entity.
        /// </summary>
        public string HierarchicalEntityId { get; set; }

        /// <summary>
        /// Returns the hierarchical entity type id of the entity that cannot be imported e.g. "0,Model" in case the import is for a stab entity.
        /// </summary>
        public string HierarchicalEntityTypeId { get; set; }

        /// <summary>
        /// Returns the XmiId of the conflicting entity
        /// </summary>
        public string XmiId { get; set; }

        /// <summary>
        /// Returns the parent identifier of the entity with the conflict.
        /// </summary>
        public EntityIdentifier ParentIdentifier { get; set; }

        /// <summary>
        /// Returns the parent child propertyname that is importet in this case.
        /// </summary>
        public string ParentChildPropertyName { get; set; }

        /// <summary>
        /// Returns the element import mode of the entity that the conflictinformation was created for.
        /// </summary>
        public ElementImportMode ElementImportMode { get; set; }

        /// <summary>
        /// Returns the key/value - pairs describing the reference that has to be set after all historical entities are imported.
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; }

        public bool ReEvaluateReferences { get; set; }

        /// <summary>
        /// Returns the Type of the conflicting entity.
        /// </summary>
        public Type EntityType { get; set; }

        /// <summary>
        /// Returns the Guid of the conflict information.
        /// </summary>
        public Guid ConflictInformationUuid { get; set; }

        /// <summary>
        /// Returns the description if the conflict.
        /// </summary>
        public string Description { get; set; }

        public XmiImportConflictKind ConflictKind { get; set; }

        /// <summary>
        /// Returns a bool which determines whether the target entity will be updated by the import (by overriding it), even if no change can be detected between the source and
        /// the target entitys' last revision.
        /// </summary>
        public bool OverrideTarget { get; set; }
        public bool ForceOverrideTargetOnParentImport { get; set; }

        public string ParentElementHierarchicalEntityId { get; set; }

        public bool IsAutomaticallyResolved { get; set; }

        public bool IsInvalid { get; set; }

        public bool IsWrapperPropertyConflict { get; set; }

        public bool ImportAsStub { get; set; }

        public bool CheckCanDeleteInContext { get; set; }

        public bool HasFileStreamConflict { get; set; }

        public bool HasReferenceValidationConflict { get; set; }

        /// <summary>
        /// Both lists are created per instance, so they are never null after construction.
        /// </summary>
        public IList<long?> ResolvableInternalConflicts = new List<long?>();

        public IList<long> NotResolvableInternalConflicts = new List<long>();

        /// <summary>
        /// Every conflict gets its own fresh Guid.
        /// </summary>
        public ConflictInformation()
        {
            this.ConflictInformationUuid = Guid.NewGuid();
        }

        public bool HasExternalDeleteConflicts { get; set; }
        public bool HasResolvableInternalDeleteConflicts { get; set; }
        public bool HasNotResolvableInternalDeleteConflicts { get; set; }
        #endregion Properties
    }
}
