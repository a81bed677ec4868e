/*
 * Bundles a list of element link view data into one serializable object, so the whole set of links
 * travels between the layers as one unit.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementLinksViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Typed to ElementLinkViewData, so only that type fills the list.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ElementLinkViewData> ElementLinks { get; set; }

        #endregion Properties
    }
}
