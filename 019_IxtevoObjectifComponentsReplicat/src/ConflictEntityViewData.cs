#region [Using directives]

using System;
using System.Linq;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The viewdata for concrete conflict entities.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ConflictEntityViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the child entities of this conflict entity.
        /// This is to make the conflicts hierarchical, to make managing thm easier.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ConflictEntityViewData> SubConflictEntities { get; set; }

        /// <summary>
        /// Gets or sets the Name of this entity.
        /// Can me a system generated name if entity is unnamed during creation/instanciation.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Contains the stereotype name of this entity and the hierarchy up.
        /// This is to present the user all necessary information in a DataComboBox.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// The identifier of the entity.
        /// </summary>
        [DataMember]
        public EntityId Identifier { get; set; }

        /// <summary>
        /// The name of the stereotype.
        /// This is the localized name of the stereotype of this entity.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Description of the conflict.
        /// This description will be a fitting message for the context of this entity.
        /// Which means that this description is ment to be used in the detailview for this conflict.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// The UUID of the internal conflictinformation of this entity.
        /// </summary>
        [DataMember]
        public Guid ConflictInfoUuid { get; set; }

        /// <summary>
        /// Used by merge session to mark the entity for merge or not.
        /// </summary>
        [DataMember]
        public Nullable<bool> IsMarkedForImport { get; set; }

        /// <summary>
        /// Gets or sets the conflictKind.
        /// This is used to group the conflicts into classes.
        /// </summary>
        [DataMember]
        public ConflictKind ConflictKind { get; set; }

        /// <summary>
        /// Gets or sets the hierarchical entityid.
        /// </summary>
        [DataMember]
        public string HierarchicalEntityId { get; set; }

        /// <summary>
        /// The type of the conflict entity.
        /// </summary>
        [DataMember]
        public string EntityType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this conflict is considered invalid.
        /// This is normally used when a conflict is considered invalid by a cost estimation
        /// because some other conflict was included (and causes a different adaptation).
        /// The price can still be significant.
        /// </summary>
        [DataMember]
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Gets or sets the mixed entityId (concatenated by the entityIds of all its owners with the entity id)
        /// </summary>
        [DataMember]
        public string HierarchicalOwnerEntityId { get; set; }

        /// <summary>
        /// Gets or sets a list of delete conflicts, which reference the internal delete conflict information for deleting a referenced entity.
        /// These conflicts are declared as internal and not visible in the UI, because their information is added to the containing conflict class.
        /// They hold the necessary delete operations to make the import session consistent.
        /// If the containing conflict entity is deleted from the model, then all internal and referenced delete conflicts will be also deleted.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DeleteConflictEntityViewData> InternalDeleteConflicts { get; set; }

        /// <summary>
        /// Gets or sets the number of references to/from this conflict. Used for displaying whether an entity has any references in the ConflictBrowser tree. 
        /// </summary>
        [DataMember]
        public long ReferencesCount { get; set; }

        /// <summary>
        /// Gets or sets the selection state of the conflicts for the merge dialog (none, some or all).
        /// </summary>
        [DataMember]
        public SelectionState SelectionState { get; set; }

        /// <summary>
        /// Gets or sets the parent xmi-id. This is only used in xmi merges.
        /// </summary>
        [DataMember]
        public string ParentXmiId { get; set; }

        /// <summary>
        /// Gets or sets the xmi-id. This is only used in xmi merges.
        /// </summary>
        [DataMember]
        public string XmiId { get; set; }

        /// <summary>
        /// Gets or sets the multiVariantKind.
        /// </summary>
        [DataMember]
        public MultiVariantKind MultiVariantKind { get; set; }

        /// <summary>
        /// Gets or sets HasMultiVariantsInHierarchy.
        /// Used for enabling/disabling checkboxes in GUI based on variant statuses.
        /// </summary>
        [DataMember]
        public bool HasMultiVariantsInHierarchy { get; set; }

        /// <summary>
        /// Gets or sets IsVariantDisabled.
        /// Used for enabling/disabling checkboxes in GUI based on variant statuses.
        /// </summary>
        [DataMember]
        public bool IsVariantDisabled { get; set; }

        /// <summary>
        /// Gets or sets a list of delete conflicts, which reference external conflicts that need to bee deleted to keep the import session consistent.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DeleteConflictEntityViewData> DependingDeleteConflicts { get; set; }

        /// <summary>
        /// Gets or sets IsSelectionDisabled.
        /// Used to show or hide the selection Check box on a conflict entity in the ConflictBrowser.        
        /// </summary>
        [DataMember]
        public bool IsSelectionDisabled { get; set; }

        /// <summary>
        /// The localization key for the name of this entity.
        /// </summary>
        [DataMember]
        public string NameLocalizationKey { get; set; }

        /// <summary>
        /// The localization key for the name of this entity type as a stereotype if any.
        /// </summary>
        [DataMember]
        public string StereoTypeLocalizationKey { get; set; }

        /// <summary>
        /// Whether this viewData is currently disabled since the entity is not accessible by the
        /// current user because his role doesn't contain appropriate rights.
        /// </summary>
        [DataMember]
        public bool IsDisabledWithInsufficientRights { get; set; }

        /// <summary>
        /// Gets or sets the access kind for this entity. First try to return the viewData's calculated value for
        /// the access kind
        /// </summary>
        [DataMember]
        public AccessKind ExistingOrCalculatedAccessKind { get; set; }

        /// <summary>
        /// Gets or sets the referencedEntities.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ReferencedEntityViewData> ReferencedEntities { get; set; }
        #endregion
    }
}
