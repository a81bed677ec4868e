using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassDependsRelationshipLinkSemantic.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassDependsRelationshipLinkSemanticViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the constraints.
		/// </summary>
		[DataMember]
		public string Constraints { get; set; }
		
		/// <summary>
		/// Returns (bean-)translations Property of this element.
		/// </summary>
		[DataMember]
		public string DependsRelationshipName { get; set; }
		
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
		/// Returns the client element Id
		/// </summary>
		[DataMember]
		public EntityId ClientElementId { get; set; }
		
		/// <summary>
		/// Returns the Guid of the server element that is referenced  by this
		/// semantic element
		/// </summary>
		[DataMember]
		public EntityId ServerElementId { get; set; }
		
		/// <summary>
		/// Returns whether the DependsRelationship is only used to query changes
		/// (no method calls used)
		/// </summary>
		[DataMember]
		public bool IsQueryOnly { get; set; }
	}
}
