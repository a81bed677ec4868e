using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a DependsRelationshipLink. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class DependsRelationshipLinkDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Viewdata of the Referenced SemanticElement
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public DependsRelationshipDialogData DependsRelationship { get; set; }
	}
}
