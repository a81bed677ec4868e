/*
 * Holds the state of a dialog that picks a target for an activity port. It includes the selectable
 * setting elements as a child collection, the chosen target id, the setting name, and a flag for
 * showing the target directory.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectActivityPortTargetDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectTargetDialogSettingElementViewData> SettingElementViews { get; set; }
        
        [DataMember]
        public EntityId SelectedTargetId { get; set; }

        [DataMember]
        public string SettingName { get; set; }

        /// <summary>
        /// IsInput and IsOutput are separate bools, so both may be true or both false.
        /// </summary>
        [DataMember]
        public bool IsInput { get; set; }

        [DataMember]
        public bool IsOutput { get; set; }

        [DataMember]
        public bool ShowTargetDirectory { get; set; }
    }
}
