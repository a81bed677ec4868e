using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassNodeClass.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassNodeClassViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Returns the upmost name in the hierarchy path.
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
		/// Returns the collection of the attributes
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeAttributeViewData> Attributes { get; set; }
		
		/// <summary>
		/// Returns the collection of the class properties
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeClassPropertyViewData> ClassProperties { get; set; }
		
		/// <summary>
		/// Returns the collection of the methods
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeMethodViewData> Methods { get; set; }
		
		/// <summary>
		/// Returns the collection of the delegates
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeDelegateViewData> Delegates { get; set; }
		
		/// <summary>
		/// Returns the collection of the events
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeClassEventViewData> ClassEvents { get; set; }
		
		/// <summary>
		/// Indicates whether the class node denotes a QueryOnly ClassViewData.
		/// </summary>
		[DataMember]
		public bool IsQueryOnly { get; set; }
		
		/// <summary>
		/// Returns the Stereotypes upmost Super-(-Super)*-Stereotype.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		
		/// <summary>
		/// Returns the collection of the extension points
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeClassExtensionPointViewData> ClassExtensionPoints { get; set; }
		
		/// <summary>
		/// Returns the collection of the enumerations
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassNodeEnumerationViewData> Enumerations { get; set; }
		
		/// <summary>
		/// Returns the Language that should be used for code editing.
		/// </summary>
		[DataMember]
		public string AssignedLanguage { get; set; }
		
		/// <summary>
		/// Returns the stereotype's node color
		/// </summary>
		[DataMember]
		public long? StereoTypeCustomColor { get; set; }
	}
}
