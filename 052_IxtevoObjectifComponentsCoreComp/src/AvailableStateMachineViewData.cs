using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.States.Model.AvailableStateMachine</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class AvailableStateMachineViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> View onto the collection of all States children. </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StateViewData> States { get; set; }

		/// <summary> Name of this StateMachine </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Child view collection of stereotype behaviours, serialized with this state machine. It
		/// can be null when nothing fills it, so readers should check before iterating over the
		/// entries.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StereoTypeBehaviourViewData> StereoTypeBehaviours { get; set; }

		/// <summary> <b>If this property is set to true then a sent StateChangeSignallingEvent triggers all conditional transitions that acknowledge this said event at once. Otherwise (default setting) it triggers only the first applicable one.</b> </summary>
		[DataMember]
		public System.Boolean AllowTriggeringMultipleStateTransitionsAtOnce { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
