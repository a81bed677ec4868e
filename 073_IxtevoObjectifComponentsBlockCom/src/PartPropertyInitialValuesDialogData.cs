/*
 * Wraps one serialized collection of initial value property rows. The collection is not created
 * here, so a new instance, or a deserialized one without it, holds null.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class PartPropertyInitialValuesDialogData : ViewData
    {
        #region Managed

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<InitialValuesDialogInitialValuePropertyViewData> InitialValueProperties { get; set; }
        #endregion
    }
}
