/*
 * Data for a stereotype selection dialog: one child collection of simple stereotype data, each of
 * which can hold its own sub-stereotypes.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectStereoTypeDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemStereoTypeSimpleViewData> StereoTypes { get; set; }
    }
}
