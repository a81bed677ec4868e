namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Represents data of an individual entry in an iServer newsfeed.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class NewsfeedEntryViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// The id of the posting on the newsfeed.
        /// </summary>
        [DataMember]
        public string NewsfeedPostId { get; set; }

        /// <summary>
        /// The title of this entry.
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// The date of publication.
        /// </summary>
        [DataMember]
        public DateTime PublicationDate { get; set; }

        /// <summary>
        /// An URL for viewing the entry in a browser.
        /// </summary>
        [DataMember]
        public string URL { get; set; }

        /// <summary>
        /// Indicates whether the current user has already seen this newsfeed entry or not.
        /// </summary>
        [DataMember]
        public bool Seen { get; set; }

        /// <summary>
        /// The categories of this entry.
        /// </summary>
        [DataMember]
        public string Categories { get; set; }

        /// <summary>
        /// Excerpt from the newsfeed.
        /// </summary>
        [DataMember]
        public string Excerpt { get; set; }
        #endregion
    }
}
