namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    #endregion

    /// <summary>
    /// Represents a rest callable used to pass along commit infos.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class WebhookCommitInfoData : ViewData
    {
        #region Properties

        /// <summary>
        /// Name of the committer, if undefined git committer.
        /// </summary>
        [DataMember]
        public string Author { get; set; }

        /// <summary>
        /// Commit sha1 hash
        /// </summary>
        [DataMember]
        public string CommitId { get; set; }

        /// <summary>
        /// Commit tree id
        /// </summary>
        [DataMember]
        public string CommitTreeId { get; set; }

        /// <summary>
        /// The commit message.
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Url for the commit.
        /// </summary>
        [DataMember]
        public string Url { get; set; }

        /// <summary>
        /// Time of commit
        /// </summary>
        [DataMember]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Name of the GIT repository
        /// </summary>
        [DataMember]
        public string RepositoryName { get; set; }

        /// <summary>
        /// Identifier of the GIT repository
        /// </summary>
        [DataMember]
        public string RepositoryId { get; set; }

        /// <summary>
        /// Refers to added files.
        /// </summary>
        [DataMember]
        public List<string> Added { get; set; }

        /// <summary>
        /// Refers to removed files.
        /// </summary>
        [DataMember]
        public List<string> Removed { get; set; }

        /// <summary>
        /// Refers to modified files.
        /// </summary>
        [DataMember]
        public List<string> Modified { get; set; }

        /// <summary>
        /// Extracted RequirementIdentifiers
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<WebhookCommitReqIdentifiersData> WebhookCommitReqIdentifiers{ get; set; }

        /// <summary>
        /// Represents the context. Can be a wiki, a project or an iServer id. 
        /// </summary>
        [DataMember]
        public string Context{ get; set; }

        /// <summary>
        /// The kind of this commit - Rename, Create or Default.
        /// </summary>
        [DataMember]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.VersionControlCommitKind VersionControlCommitKind { get; set; }

        /// <summary>
        /// The name of the VersionControlCommit.
        /// </summary>
        [DataMember]
        public string VersionControlCommitName { get; set; }

        /// <summary>
        /// The Identifier of the VersionControlCommit.
        /// </summary>
        [DataMember]
        public string VersionControlCommitIdentifier { get; set; }
        #endregion
    }
}
