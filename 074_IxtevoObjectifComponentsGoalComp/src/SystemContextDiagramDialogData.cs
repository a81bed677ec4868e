/*
 * Holds what a system context diagram dialog edits: name, diagram description, tab position
 * string, the diagram context as both id and name, and core child views for dialog settings and
 * element state.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextDiagramDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DiagramDescription { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// Context id and name are separate members, so setting one does not update the other.
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
    }
}
