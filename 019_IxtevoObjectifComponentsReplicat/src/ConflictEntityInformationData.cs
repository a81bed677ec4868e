#region [Using directives]

using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The viewdata with the information about a conflict entity.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ConflictEntityInformationData : ViewData
    {
        #region [Public properties]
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
        public string Description { get; set; }

        /// <summary>
        /// The UUID of the internal conflictinformation of this entity.
        /// </summary>
        [DataMember]
        public Guid ConflictInfoUuid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this conflict is considered invalid (valid by marginal cost perspective,
        /// but the price can still be significant).
        /// </summary>
        [DataMember]
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Gets or sets the entityId.
        /// </summary>
        [DataMember]
        public EntityId Identifier { get; set; }

        /// <summary>
        /// Gets or sets the ParentXmiId.
        /// This is only used for human readable Xmi anchors.
        /// </summary>
        [DataMember]
        public string ParentXmiId { get; set; }

        /// <summary>
        /// Gets or sets the XmiId.
        /// This is only used for human readable Xmi anchors.
        /// </summary>
        [DataMember]
        public string XmiId { get; set; }

        /// <summary>
        /// Gets or sets the NameLocalizationKey.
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
        #endregion
    }
}
