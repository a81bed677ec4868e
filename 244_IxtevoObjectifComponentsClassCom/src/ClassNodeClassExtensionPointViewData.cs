using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassNodeClassExtensionPoint.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassNodeClassExtensionPointViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the name.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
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
	}
}
