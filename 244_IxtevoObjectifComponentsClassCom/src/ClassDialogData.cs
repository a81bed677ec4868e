namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	/// <summary>
	/// This view data contains all attributes and methodes attached to a class object.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassDialogData : ViewData
	{
		/// <summary>
		/// Name
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Color
		/// </summary>
		[DataMember]
		public long Color { get; set; }
		/// <summary>
		/// Note
		/// </summary>
		[DataMember]
		public string Note { get; set; }
		/// <summary>
		/// AssignedLanguage
		/// </summary>
		[DataMember]
		public string AssignedLanguage { get; set; }
		/// <summary>
		/// Signature
		/// </summary>
		[DataMember]
		public string Signature { get; set; }
		/// <summary>
		/// TechnicalName
		/// </summary>
		[DataMember]
		public string TechnicalName { get; set; }
		/// <summary>
		/// AccessType
		/// </summary>
		[DataMember]
		public AccessRight AccessType { get; set; }
		/// <summary>
		/// TemplateParameterString
		/// </summary>
		[DataMember]
		public string TemplateParameterString { get; set; }
		/// <summary>
		/// IsPartial
		/// </summary>
		[DataMember]
		public bool IsPartial { get; set; }
		/// <summary>
		/// SuperTypes
		/// </summary>
		[DataMember]
		public string SuperTypes { get; set; }
		/// <summary>
		/// Constraints
		/// </summary>
		[DataMember]
		public string Constraints { get; set; }
		/// <summary>
		/// Specifiers
		/// </summary>
		[DataMember]
		public long Specifiers { get; set; }
		/// <summary>
		/// AdditionalChildren
		/// </summary>
		[DataMember]
		[ViewDataChildViewExtensionCollection]
		public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
		/// <summary>
		/// Element
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementStateViewData Element { get; set; }
		/// <summary>
		/// ElementVariation
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementVariationViewData ElementVariation { get; set; }
		/// <summary>
		/// TabPositionSettings
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
		/// <summary>
		/// DialogSettings
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public DialogSettingsViewData DialogSettings { get; set; }
	}
}
