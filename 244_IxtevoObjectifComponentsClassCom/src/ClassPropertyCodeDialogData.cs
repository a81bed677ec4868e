using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the Dialog for a ClassProperty. 
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassPropertyCodeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Technical name of the class property
		/// </summary>
		[DataMember]
		public string TechnicalName { get; set; }
		
		/// <summary>
		/// Indicates whether the class property has getter code.
		/// </summary>
		[DataMember]
		public bool HasGetterCode { get; set; }
		
		/// <summary>
		/// Indicates whether the class property has setter code.
		/// </summary>
		[DataMember]
		public bool HasSetterCode { get; set; }
		
		/// <summary>
		/// The getter access type
		/// </summary>
		[DataMember]
		public AccessRight GetterAccessType { get; set; }
		
		/// <summary>
		/// The setter access type
		/// </summary>
		[DataMember]
		public AccessRight SetterAccessType { get; set; }
		
		/// <summary>
		/// indicates whether the getter and setter are automatically implemented
		/// </summary>
		[DataMember]
		public bool IsAutoImplemented { get; set; }
		
		/// <summary>
		/// indicates whether the getter and setter have the PetSet_Auto attribute
		/// </summary>
		[DataMember]
		public bool HasAutoAttribute { get; set; }
		
		/// <summary>
		/// The Code for the Body of the Method
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public CodeViewData Code { get; set; }
		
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
	}
}
