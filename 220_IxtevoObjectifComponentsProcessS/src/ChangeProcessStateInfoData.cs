/*
 * Holds an event id, an event name and a LocalVersionCheck flag as a data contract; no member sets
 * a Name, so each property name is its name on the wire.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The serialized type's XML namespace comes from this string, so sender and receiver must use
    /// the same one.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class ChangeProcessStateInfoData : ViewData
    {
        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId EventId
        {
            get;
            set;
        }

        [DataMember]
        public string EventName
        {
            get;
            set;
        }

        [DataMember]
        public bool LocalVersionCheck
        {
            get;
            set;
        }
    }
}
