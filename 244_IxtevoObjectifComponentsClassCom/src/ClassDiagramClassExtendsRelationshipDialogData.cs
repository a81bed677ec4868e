using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a ClassDiagramClassExtendsRelationship. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassDiagramClassExtendsRelationshipDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the ID of the ClassNode the extends relationship stemds from
		/// </summary>
		[DataMember]
		public EntityId ExtendingClassId { get; set; }
		
		/// <summary>
		/// Return the ID of the ClassNode the extends relationship points to
		/// </summary>
		[DataMember]
		public EntityId ExtendedClassId { get; set; }
		
		/// <summary>
		/// Return the ID of the ClassExtensionPoint that denotes the extend
		/// </summary>
		[DataMember]
		public EntityId ClassExtensionPointId { get; set; }
		
		/// <summary>
		/// Return the element
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }
		
		/// <summary>
		/// Return the note.
		/// </summary>
		[DataMember]
		public string Note { get; set; }
		
		/// <summary>
		/// Return the name.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// Return the tab position settings (only used by IntelliType)
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
	}
}
