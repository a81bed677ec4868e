using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for EnumerationValue.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class EnumerationValueViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the value.
		/// </summary>
		[DataMember]
		public string Value { get; set; }
		
		/// <summary>
		/// Return the position.
		/// </summary>
		[DataMember]
		public long Position { get; set; }
		
		/// <summary>
		/// Return the name.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// The entity id of the associated element position
		/// </summary>
		[DataMember]
		public EntityId ElementPositionId { get; set; }
		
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
		/// Returns the Stereotypes upmost Super-(-Super)*-Stereotype.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
