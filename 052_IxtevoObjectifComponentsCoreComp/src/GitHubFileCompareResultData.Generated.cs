namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Represents two files to compare in the Diff viewer.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class GitHubFileCompareResultData : ViewData
    {
        #region Properties

        /// <summary>
        /// File value of the old version file
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public GitHubFileResultData OlderFile { get; set; }

        /// <summary>
        /// File value of the new version file
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public GitHubFileResultData NewerFile { get; set; }
        #endregion
    }
}
