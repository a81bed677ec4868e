using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassNodeClassEvent.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassNodeClassEventViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the name of the Type of this Event.
		/// </summary>
		[DataMember]
		public string TypeName { get; set; }
		
		/// <summary>
		/// Return the Name of this Event.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// Returns the id of the Type of this Event.    
		/// </summary>
		[DataMember]
		public EntityId TypeId { get; set; }
		
		/// <summary>
		/// Returns the name of the Stereotype (ourStereotypeName) for IntelliType.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		
		/// <summary>
		/// Returns the Id of the Stereotype (ourStereotypeId).
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// Returns the Stereotypes uppermost Super-(-Super)*-Stereotype.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		
		/// <summary>
		/// Return the position.
		/// </summary>
		[DataMember]
		public long Position { get; set; }
		
		/// <summary>
		/// The entity id of the associated element position
		/// </summary>
		[DataMember]
		public EntityId ElementPositionId { get; set; }
	}
}
