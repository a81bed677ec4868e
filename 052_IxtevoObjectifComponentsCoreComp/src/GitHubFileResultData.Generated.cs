namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Represents a file from GitHub Repo or local disk
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class GitHubFileResultData : ViewData
    {
        #region Properties

        /// <summary>
        /// RepositoryId of the remote gitHub repository
        /// </summary>
        [DataMember]
        public string RepositoryId { get; set; }

        /// <summary>
        /// Path of the file on the remote server
        /// </summary>
        [DataMember]
        public string ServerTempFilePath { get; set; }

        /// <summary>
        /// CommitId indicates GitHub commit(SHA1)
        /// </summary>
        [DataMember]
        public string CommitId { get; set; }

        /// <summary>
        /// Path of the file on GitHub 
        /// </summary>
        [DataMember]
        public string GitHubFilePath { get; set; }

        /// <summary>
        /// Name of the file
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// FIle size in bytes.
        /// </summary>
        [DataMember]
        public long FileSizeInBytes { get; set; }
        #endregion
    }
}
