namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Specifies additional info for modified file, Contains information about File path, file Stereotype and status.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class VersionControlCommitFileViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Relative file path of the file.
        /// </summary>
        [DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// File status Added or Removed or Modified.
        /// </summary>
        [DataMember]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.CommitFileStatus Status { get; set; }

        /// <summary>
        /// File StereoType hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Name of the file
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Entity Id of the RevisionPoint Entity of the respective file.
        /// </summary>
        [DataMember]
        public EntityId RevisionPointId { get; set; }
        #endregion
    }
}
