using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaException;
using Ixtevo.RiaFramework.RiaSerializers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaIntegrityCheck;
using Ixtevo.RiaFramework.RiaViewData.AttributeInterfaces;
using Ixtevo.RiaFramework.RiaViewData.Interfaces;
using ProgramViewDatas = Ixtevo.RiaFramework.RiaViewData.ProgramViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a ClassDiagramClassExtendsRelationshipLink. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassDiagramClassExtendsRelationshipLinkDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Viewdata of the Referenced SemanticElement
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassDiagramClassExtendsRelationshipDialogData SemanticElement { get; set; }
	}
}
