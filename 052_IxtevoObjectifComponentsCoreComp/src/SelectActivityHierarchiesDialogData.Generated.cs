namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// This ViewData is used by the Select ActivityHirarchy Dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectActivityHierarchiesDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Property which holds the contained element's shortname
        /// </summary>
        [DataMember]
        public string ShortName { get; set; }

        /// <summary>
        /// Property which holds the contained element's name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Property which holds the contained element's stereotype name
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Property which holds the contained element's stereotype's entity id
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Property which holds all activities of the activty hierarchy
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CoreActivityViewData> RootActivities { get; set; }

        /// <summary>
        /// Property which holds the activity hierarchy's stereotype hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Property which holds the enitity id of the preloaded entity
        /// </summary>
        [DataMember]
        public EntityId PreloadedEntityId { get; set; }
        #endregion
    }
}
