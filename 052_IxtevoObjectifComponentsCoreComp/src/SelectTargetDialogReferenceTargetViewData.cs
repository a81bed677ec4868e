/*
 * Describes one reference target offered in ReferenceTargetViews of
 * SelectTargetAndStereoTypeDialogData, by its id, name and context name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectTargetDialogReferenceTargetViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public EntityId TargetId { get; set; }

        [DataMember] public string TargetName { get; set; }

        [DataMember] public string TargetContextName { get; set; }
    }
}
