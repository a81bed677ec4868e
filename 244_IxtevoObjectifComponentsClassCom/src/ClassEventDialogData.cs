using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a ClassEvent. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassEventDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the name.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// Return the note.
		/// </summary>
		[DataMember]
		public string Note { get; set; }
		
		/// <summary>
		/// Indicates whether the class event has add/remove code.
		/// </summary>
		[DataMember]
		public bool HasAddRemoveCode { get; set; }
		
		/// <summary>
		/// Return the element
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }
		
		/// <summary>
		/// Returns the Language that should be used for code editing.
		/// </summary>
		[DataMember]
		public string AssignedLanguage { get; set; }
		
		/// <summary>
		/// Method signature (without names of parameters)
		/// </summary>
		[DataMember]
		public string Signature { get; set; }
		
		/// <summary>
		/// Return the type selection view data (only used by IntelliType)
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public TypeSelectionViewData TypeSelection { get; set; }
		
		/// <summary>
		/// Return the tab position settings (only used by IntelliType)
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
	}
}
