/*
 * Groups a collection of usage entry view data with a context element id. The collection is never
 * created here, so it stays null until a caller assigns one.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class ElementUsageContextViewData : ViewData
    {
        #region Managed

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementUsageContextEntryViewData> UsageEntries { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }
        #endregion
    }
}
