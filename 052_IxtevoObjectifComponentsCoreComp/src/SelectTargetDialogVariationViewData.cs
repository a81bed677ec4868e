/*
 * Describes one variation listed in the Variations of SelectTargetAndStereoTypeDialogData, with
 * its name, id, stereotype name and variation point name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectTargetDialogVariationViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public EntityId VariationId { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        [DataMember] public string VariationPointName { get; set; }
    }
}
