using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a EnumerationValue. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class EnumerationValueDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the value.
		/// </summary>
		[DataMember]
		public string Value { get; set; }
		
		/// <summary>
		/// Return the note.
		/// </summary>
		[DataMember]
		public string Note { get; set; }
		
		/// <summary>
		/// Return the technical name.
		/// </summary>
		[DataMember]
		public string TechnicalName { get; set; }
		
		/// <summary>
		/// Returns the Language that should be used for code editing.
		/// </summary>
		[DataMember]
		public string AssignedLanguage { get; set; }
		
		/// <summary>
		/// Return the parent technical name.
		/// </summary>
		[DataMember]
		public string ParentTechnicalName { get; set; }
		
		/// <summary>
		/// Return the name of the parent.
		/// </summary>
		[DataMember]
		public string ParentName { get; set; }
		
		/// <summary>
		/// Return the id of the parent.
		/// </summary>
		[DataMember]
		public EntityId ParentId { get; set; }
		
		/// <summary>
		/// Returns the name of the EnumerationValue.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// Return the tab position settings (only used by IntelliType).
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
	}
}
