using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Session context sent between client and server; it extends SessionInfo with the selected
    /// entity, the user, the profile and workspace visibility.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/ViewDatas")]
    public sealed class ObjectifSessionInfo : SessionInfo
    {
        /// <summary>Das Entity, welches aktuell ausgewählt ist.</summary>
        [DataMember]
        public EntityId ContextEntityId { get; set; }

        /// <summary>Der Name des Context Entities.</summary>
        [DataMember]
        public string ContextName { get; set; }

        [DataMember]
        public EntityId UserEntityId { get; set; }

        [DataMember]
        public EntityId DatabaseUserEntityId { get; set; }


        [DataMember]
        public EntityId ProjectUserEntityId { get; set; }

        /// <summary>Der Name des angeamdelten Benutzers.</summary>
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public EntityId ProfileEntityId { get; set; }
            
        /// <summary>Der Name des Profiles.</summary>
        [DataMember]
        public string ProfileName { get; set; }

        [DataMember]
        public bool CreateRevisions { get; set; }

        /// <summary>
        /// This session is visible as workspace. User is allowed to switch between multiple workspaces and let them visible or invisible.
        /// </summary>
        [DataMember]
        public bool IsWorkspaceVisible { get; set; }

        [DataMember]
        public ClientKind ClientKind { get; set; }

        /// <summary>
        /// Combines the database user id, the context entity id and the base hash. A null id counts
        /// as an empty string, so the hash never throws on a missing entity.
        /// </summary>
        public override int GetHashCode()
        {
            return $"{DatabaseUserEntityId?.Id ?? string.Empty}_{ContextEntityId?.Id ?? string.Empty}_{base.GetHashCode()}".GetHashCode();
        }

        /// <summary>
        /// Returns the context entity id as a number only for a visible workspace whose id parses
        /// as a long. For example, id "42" in a visible workspace gives 42, while a non-numeric id,
        /// a null entity or a hidden workspace gives 0.
        /// </summary>
        public override long GetContextId()
        {
            long id;
            // The null check must stay first, because TryParse reads ContextEntityId.Id.
            if (ContextEntityId != null && long.TryParse(ContextEntityId.Id, out id) && IsWorkspaceVisible)
            {
                return id;
            }
            return 0;
        }
    }
}
