using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a ClassExtensionPoint. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassExtensionPointDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the name.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// Return the element
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }
		
		/// <summary>
		/// Return the constraints.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassExtensionPointConstraintViewData> Constraints { get; set; }
		
		/// <summary>
		/// Return the note.
		/// </summary>
		[DataMember]
		public string Note { get; set; }
		
		/// <summary>
		/// Return the tab position settings (only used by IntelliType)
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
	}
}
