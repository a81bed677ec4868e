namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Represents data of the configuration for a customized connection of an iServer component to a newsfeed.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class NewsfeedViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Indicates whether this newsfeed has to be subscribed (Polled automatically) or not.
        /// </summary>
        [DataMember]
        public bool SubscribeToNewsfeed { get; set; }

        /// <summary>
        /// Designates the moment of the latest retrieval of a newsfeed (irrespective of whether it actually contained new entries since the last retrieval or not).
        /// </summary>
        [DataMember]
        public DateTime LastRetrievalOfNewsfeed { get; set; }

        /// <summary>
        /// Designates the moment of the first retrieval of a newsfeed
        /// </summary>
        [DataMember]
        public DateTime FirstRetrievalOfNewsfeed { get; set; }

        /// <summary>
        /// The entries of this newsfeed.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<NewsfeedEntryViewData> NewsfeedEntries { get; set; }

        /// <summary>
        /// Indicates whether the newsfeed should automatically display its latest unseen entry on start up or not.
        /// </summary>
        [DataMember]
        public bool ShowLatestUnseenEntryOnStartUp { get; set; }
        #endregion
    }
}
