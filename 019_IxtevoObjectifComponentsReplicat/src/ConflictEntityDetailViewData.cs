#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The detail viewdata for concrete conflict entities.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ConflictEntityDetailViewData : ViewData
    {
        #region [Public properties]

        /// <summary>
        /// Gets or sets the attribute value pairs that describe this conflict.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ConflictEntityAttributeViewData> Attributes { get; set; }

        /// <summary>
        /// Gets or sets the references that describe this conflict.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ConflictEntityAttributeViewData> References { get; set; }

        /// <summary>
        /// Gets or sets the subconflict of that conflict.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ConflictEntityDetailViewData> SubConflicts { get; set; }

        /// <summary>
        /// Gets or sets the Name of this entity.
        /// Can me a system generated name if entity is unnamed during creation/instanciation.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the conflictKind.
        /// This is used to group the conflicts into classes.
        /// </summary>
        [DataMember]
        public ConflictKind ConflictKind { get; set; }

        /// <summary>
        /// Description of the conflict.
        /// This description will be a fitting message for the context of this entity.
        /// Which means that this description is ment to be used in the detailview for this conflict.
        /// </summary>
        [DataMember]
        public string ConflictDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this conflict is considered invalid (valid by marginal cost perspective,
        /// but the price can still be significant).
        /// </summary>
        [DataMember]
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Gets or sets the ImportType.
        /// </summary>
        [DataMember]
        public ImportType ImportType { get; set; }

        /// <summary>
        /// The localization key for the name of this entity.
        /// </summary>
        [DataMember]
        public string NameLocalizationKey { get; set; }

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
        /// Gets or sets the revisionEntityId.
        /// </summary>
        [DataMember]
        public EntityId RevisionEntityId { get; set; }

        /// <summary>
        /// Gets or sets the revisionOrEntityId by combining the revisionEntityId and the entityId if possible.
        /// </summary>
        [DataMember]
        public EntityId RevisionOrEntityId { get; set; }
        #endregion
    }
}
