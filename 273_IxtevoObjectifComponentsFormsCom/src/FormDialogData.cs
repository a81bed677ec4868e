using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Represents the context-dependent image of a Form.
	/// </summary>
	/// <remarks>
	/// As opposed to <see cref="FormViewData"/>, this entity contains the Context Entity information, and references the Form view objects.
	/// </remarks>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDialogData : ViewData
	{
		#region public FormLayoutViewData Layout

		/// <summary>
		/// Gets the view model referenced to this Form
		/// </summary>
		/// <remarks>
		/// This is used for <c>Create in Context</c> calls
		/// </remarks>
		[DataMember]
		[ViewDataChildView]
		public FormLayoutViewData Layout { get; set; }

		#endregion

		#region public EntityId ContextEntityId

		/// <summary>
		/// Gets or sets the ID of the context entity
		/// </summary>
		[DataMember]
		public EntityId ContextEntityId { get; set; }

		#endregion

		#region public QueryPropertiesViewData Data

		/// <summary>
		/// Gets the Properties object referenced to this Form
		/// </summary>
		/// <remarks>
		/// This is used for <c>Edit in Context</c> calls
		/// </remarks>
		[DataMember]
		[ViewDataChildView]
		public QueryPropertiesViewData Data { get; set; }

		#endregion

		#region public System.String CustomSaveServiceId

		/// <summary>
		/// Gets a value that represents a custom save service
		/// </summary>
		[DataMember]
		public string CustomSaveServiceId { get; set; }

		#endregion

		#region public System.String CustomSaveOperationId

		/// <summary>
		/// Gets a value that represents custom save operation
		/// </summary>
		[DataMember]
		public string CustomSaveOperationId { get; set; }

		#endregion

		#region public string InitialStereoTypeHierarchy

		/// <summary>
		/// Gets or sets the stereotype hierarchy for which to open the form. From top-down.
		/// </summary>
		[DataMember]
		public string InitialStereoTypeHierarchy { get; set; }

		#endregion

		#region public string TabPositionSettings

		/// <summary>
		/// Json representation of the GroupTabPositionSettings
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }

		#endregion

		#region public string ListViewSettings

		/// <summary>
		/// Json representation of the ListViewSettings
		/// </summary>
		[DataMember]
		public string ListViewSettings { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

        /// <summary>
        /// Gets the Id of the StereoType from which the context element has been created
        /// </summary>
        /// <value>A StereoType Id</value>
        [DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion

		#region public ViewDataCollection<FormReferenceViewData> ChildFormReferences

		/// <summary>
		/// Gets the collection of property types to its child-forms
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<FormReferenceViewData> ChildFormReferences { get; set; }

		#endregion

		#region public EntityId FormEntityId

		/// <summary>
		/// Gets or sets a value that represents the id entity
		/// </summary>
		[DataMember]
		public EntityId FormEntityId { get; set; }

		#endregion

		#region public System.String CustomEditServiceId

		/// <summary>
		/// Gets a value that represents a custom edit service
		/// </summary>
		[DataMember]
		public string CustomEditServiceId { get; set; }

		#endregion

		#region public System.String CustomEditOperationId

		/// <summary>
		/// Gets a value that represents custom edit operation
		/// </summary>
		[DataMember]
		public string CustomEditOperationId { get; set; }

		#endregion

		#region public EntityId CurrentStereoTypeId

		/// <summary>
		/// Context element's stereotype id
		/// </summary>
		/// <remarks>
		/// Used to reorder child forms sorting the ones corresponding to the <i>Current</i> stereotype at the top
		/// </remarks>
		[DataMember]
		public EntityId CurrentStereoTypeId { get; set; }

		#endregion

		#region public String QueryInstanceContextElementName

        /// <summary>
        /// Gets or sets the name of the Context element if the args context kind is QueryInstance
        /// </summary>
		/// <remarks>
		/// Used in message generation
		/// </remarks>
        [DataMember]
        public String QueryInstanceContextElementName { get; set; }

        #endregion

		#region FormUsageKind FormUsageKind

        /// <summary>
        /// Gets the usage of this Form in the current context
        /// </summary>
        [DataMember]
        public FormUsageKind FormUsageKind { get; set; }

        #endregion

		#region public bool IsCreateOnReferencesControlDisabled

		/// <summary>
		/// Gets or sets a value indicating whether the <c>Create In Context</c> button on 
		/// some Reference Edit controls is disabled
		/// </summary>
		/// <value>
		///   <c>true</c> if the button is disabled; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool IsCreateOnReferencesControlDisabled { get; set; }

		#endregion

		#region public bool IsCreateWithDialog

		/// <summary>
		/// Gets or sets a value indicating whether this form shows a dialog after successful create.
		/// </summary>
		/// <value>
		///   <c>true</c> if show dialog on create; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool IsCreateWithDialog { get; set; }

		#endregion

		#region public string ContextEntityFullTypeName

		/// <summary>
		/// Full type name of the context entity, passed as a plain string.
		/// </summary>
		[DataMember]
		public string ContextEntityFullTypeName { get; set; }

		#endregion

		#region public DialogSettingsViewData DialogSettings

		/// <summary>
		/// Dialog settings travel as a child view. ListViewSettings and TabPositionSettings, by
		/// contrast, are JSON strings.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public DialogSettingsViewData DialogSettings { get; set; }

		#endregion

		#region public bool ReinitDialogOnSaveAndNew

		/// <summary>
		/// Gets or sets a value indicating whether the corresponding dialog should cleared and populated again on save and new.
		/// </summary>
		[DataMember]
		public bool ReinitDialogOnSaveAndNew { get; set; }

		#endregion

		#region public FormNodeViewData NodeView

		/// <summary>
		/// Node view of the form, serialized as a child view.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormNodeViewData NodeView { get; set; }

		#endregion

		#region public bool IsContextEntityDiagram

		/// <summary>
		/// Gets or sets a value indicating whether the context element (for this form) is a diagram.
		/// </summary>
		/// <value>
		///   <c>true</c> if the context element is diagram otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool IsContextEntityDiagram { get; set; }

		#endregion

		#region public bool IsStane

		/// <summary>
		/// Gets or sets a value indicating whether the element created with this form stands alone
		/// (its context element is no artifact it would nest in).
		/// </summary>
		[DataMember]
		public bool IsStane { get; set; }

		#endregion
	}
}
