/*
 * Holds data for selecting element group items: root activities, view groups, the id of an entity
 * to preload, and a collection of packages.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectElementGroupItemsDialogData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CoreActivityViewData> RootActivities { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CoreViewGroupViewData> ViewGroups { get; set; }

        [DataMember] public EntityId PreloadedEntityId { get; set; }

        /// <summary>
        /// Typed as the ViewData base, so any view data subtype can appear here, unlike the typed
        /// collections above.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> Packages { get; set; }
    }
}
