using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Window model for the form designer. It carries the context stereotype, the layout being
	/// edited and the child views of the dialogs it opens.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerWindowData : ViewData
	{
		#region public System.String ContextStereoTypeName

		/// <summary>
		/// This is the display name of the context stereotype. The context entity is identified
		/// separately by ContextEntityId.
		/// </summary>
		[DataMember]
		public System.String ContextStereoTypeName { get; set; }

		#endregion

		#region public System.String Name

		[DataMember]
		public System.String Name { get; set; }

		#endregion

		#region public FormSelectPropertyDialogData FormSelectPropertyDialog

		/// <summary>
		/// Gets the view model created as a result of a modal dialog opened from the FormDesignerWindowData view
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormSelectPropertyDialogData FormSelectPropertyDialog { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

		/// <summary>
		/// This is the identifier paired with ContextStereoTypeName. The two should describe the
		/// same stereotype.
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion

		#region public FormLayoutViewData Layout

		/// <summary>
		/// Gets the view model referenced to this Form Window.
		/// </summary>
		/// <remarks>
		/// This is used for <c>Create in Context</c> calls
		/// </remarks>
		[DataMember]
		[ViewDataChildView]
		public FormLayoutViewData Layout { get; set; }

		#endregion

		#region public ViewDataCollection<FormReferenceViewData> ChildFormReferences

		/// <summary>
		/// Gets the collection of property types to its child-forms
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<FormReferenceViewData> ChildFormReferences { get; set; }


		#endregion

		#region public FormDesignerSettingsViewData FormDesignerSettings

		/// <summary>
		/// The designer settings travel as a child view, so they are serialized together with this
		/// window.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormDesignerSettingsViewData FormDesignerSettings { get; set; }

		#endregion

		#region public FormLayoutAutoGeneratorDialogData FormLayoutAutoGeneratorDialog

		/// <summary>
		/// Gets the view model created as a result of a modal dialog opened from the FormDesignerWindowData view
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormLayoutAutoGeneratorDialogData FormLayoutAutoGeneratorDialog { get; set; }

		#endregion

		#region public string ContextStereoTypeHierarchy

		/// <summary>
		/// Serialized as a single string rather than a collection. Every reader must agree on how
		/// the hierarchy is encoded.
		/// </summary>
		[DataMember]
		public string ContextStereoTypeHierarchy { get; set; }

		#endregion

		#region public System.String ContextObjectifType

		/// <summary>
		/// This member is declared as string even though its region header says System.String. The
		/// two are the same type, so the contract is unchanged.
		/// </summary>
		[DataMember]
		public string ContextObjectifType { get; set; }

		#endregion

		#region public EntityId ContextEntityId

		/// <summary>
		/// Gets or sets the service-side identifier of the context Element
		/// </summary>
		[DataMember]
		public EntityId ContextEntityId { get; set; }

		#endregion


		#region FormUsageKind FormUsageKind

		/// <summary>
		/// Gets the usage of this Form in the current context
		/// </summary>
		[DataMember]
		public FormUsageKind FormUsageKind { get; set; }

		#endregion

		#region string ContextQueryInstanceName

		/// <summary>
		/// Gets or sets the name of the Context QueryInstance
		/// </summary>
		/// <remarks>Used for context-sensitive query instance forms</remarks>
		[DataMember]
		public string ContextQueryInstanceName { get; set; }

		#endregion

		#region EntityId ContextQueryInstanceId

		/// <summary>
		/// Gets or sets the id of the Context QueryInstance
		/// </summary>
		/// <remarks>Used for context-sensitive query instance forms</remarks>
		[DataMember]
		public EntityId ContextQueryInstanceId { get; set; }

		#endregion
	}
}
