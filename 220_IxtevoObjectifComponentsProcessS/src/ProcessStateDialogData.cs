/*
 * Carries the data a state dialog works on: the state's name, its stereotype by name and id, an
 * icon as raw bytes, a note, tab position settings, and three child views for core element data,
 * the state's configuration and dialog settings. ProcessStateNodeDialogData wraps it as its
 * SemanticElement and adds the diagram geometry.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ProcessStateDialogData : ViewData
    {
        [DataMember]
        public string StateName
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// StereoTypeName and StereoTypeId are set independently, and nothing here checks that they
        /// match.
        /// </summary>
        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public ProcessStateConfigurationData StateConfiguration
        {
            get;
            set;
        }

        /// <summary>
        /// The data contract serializer writes a byte array as base64, which makes an icon about a
        /// third larger in the message.
        /// </summary>
        [DataMember]
        public byte[] Icon
        {
            get;
            set;
        }

        [DataMember]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings
        {
            get;
            set;
        }
    }
}
