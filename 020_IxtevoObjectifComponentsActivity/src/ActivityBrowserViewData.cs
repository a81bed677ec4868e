/*
 * Defines a serializable view-data type that extends ViewData with two data-contract members: the
 * id of an entity to preload and a collection of extra child view data.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewDatas
{
    #region Attribute Enums
    #endregion
    #region ViewData Class

    [global::System.Runtime.Serialization.DataContractAttribute(
        Namespace = "http://Ixtevo.de/Objectif/Components/ActivityBrowserComponent/ActivityBrowserViewDatas")]
    public class ActivityBrowserViewData : ViewData
    {
        #region Persisted Attributes

        /// <summary>
        /// Marked as a data member, so its value is carried when the object is serialized.
        /// </summary>
        [DataMember]
        public EntityId EntityIdToPreload { get; set; }

        #endregion

        #region Computed Attributes
        #endregion

        #region View Children

        /// <summary>
        /// Also serialized, and it holds further ViewData children next to whatever the base type
        /// carries.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

        #endregion

    }
    #endregion
}
