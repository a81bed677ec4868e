/*
 * Data contracts that describe an activity together with its ports, serialized as a three-level
 * tree. ActivityWithPortsViewData holds an identifier, a name and a collection of port entries.
 * Each port entry carries a direction flag, names, icons and ids for its element, element state,
 * port state and stereotype. Each port entry also holds its own collection of accepted port
 * states. Both nested collections are marked as child view collections of their parent ViewData.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityWithPortsActivityPortViewData : ViewData
	{
		/// <summary>
		/// Set for an input port; the port entry has no other field that gives its direction.
		/// </summary>
		[DataMember]
		public bool IsInput { get; set; }
		
		[DataMember]
		public string ElementName { get; set; }
		
		/// <summary>
		/// Icons travel as raw bytes inside the contract, next to the matching state name and state
		/// id.
		/// </summary>
		[DataMember]
		public byte[] CurrentElementStateIcon { get; set; }
		
		[DataMember]
		public string CurrentElementStateName { get; set; }
		
		[DataMember]
		public byte[] CurrentPortStateIcon { get; set; }
		
		[DataMember]
		public string CurrentPortStateName { get; set; }		
		
		[DataMember]
		public EntityId ElementId { get; set; }
		
		[DataMember]
		public EntityId CurrentElementStateId { get; set; }
		
		[DataMember]
		public EntityId CurrentPortStateId { get; set; }
		
		[DataMember]
		public string StereoTypeName { get; set; }
		
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// Second level of nesting: every port owns its own list of accepted states, so these
		/// entries belong to one port, not to the whole activity.
		/// </summary>
		[DataMember, ViewDataChildViewCollection]
		public ViewDataCollection<ActivityWithPortsAcceptedActivityPortStateViewData> AcceptedActivityPortStates { get; set; }
	}
	
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityWithPortsAcceptedActivityPortStateViewData : ViewData
	{
        [DataMember]
		public string StateElementName { get; set; }
		
		[DataMember]
		public EntityId StateElementId { get; set; }
		
		[DataMember]
		public byte[] Icon { get; set; }
	}
	
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityWithPortsViewData : ViewData
    {
		[DataMember]
		public string Identifier { get; set; }
		
		/// <summary>
		/// First level of the tree: each port entry here holds its own accepted-state collection.
		/// </summary>
		[DataMember, ViewDataChildViewCollection]
		public ViewDataCollection<ActivityWithPortsActivityPortViewData> ActivityPorts { get; set; }
		
		[DataMember]
		public string Name { get; set; }
    }
}
