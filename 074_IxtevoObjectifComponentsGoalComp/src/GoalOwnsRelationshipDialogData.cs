/*
 * Holds the editable fields of an owns relationship for a dialog: content, weight, name, effect on
 * stakeholders and a tab-position string, plus a nested ElementViewData.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOwnsRelationshipDialogData : ViewData
    {
        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// This is a 64-bit integer, and nothing here limits its range.
        /// </summary>
        [DataMember]
        public long Weight { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        [DataMember]
        public string EffectOnStakeholders { get; set; }

        /// <summary>
        /// The settings arrive as an opaque string that this class does not interpret.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
