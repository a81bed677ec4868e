using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Dialog model for editing a form's metadata: its context, its context-menu commands, icons
	/// and localizations. Each Create/Edit pair of members is kept separately per command.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormEditDialogData : ViewData
	{
		#region public string Name

		/// <summary>
		/// Name of the form being edited.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion

		#region public ElementStateViewData Element

		/// <summary>
		/// This is a child view, so the element state is sent together with the dialog.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementStateViewData Element { get; set; }

		#endregion
        
		#region public System.String ContextStereoTypeName

        /// <summary>
        /// Gets the name of the context StereoType (this is not the name of the context entity)
        /// </summary>
        /// <value>The name of the stereo type.</value>
        [DataMember]
        public System.String ContextStereoTypeName { get; set; }

        #endregion

		#region public string TabPositionSettings

		/// <summary>
		/// Json representation of the GroupTabPositionSettings
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }

		#endregion
        
		#region public EntityId ContextStereoTypeId

        /// <summary>
        /// Gets the Id of the StereoType from which the context element has been created
        /// </summary>
        /// <value>A StereoType Id</value>
        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        #endregion

		#region public bool IsDefault

		/// <summary>
		/// Gets or sets a value indicating whether the form instance is default (not customized)
		/// </summary>
		[DataMember]
		public bool IsDefault { get; set; }

		#endregion

		#region public bool EditCommandIsTopLevelCommandInContextMenu

		/// <summary>
		/// Gets or sets a value indicating whether this <c>FormEditDialogData</c> is the top level command in context menu.
		/// </summary>
		/// <value>
		///   <c>true</c> if this <c>FormEditDialogData</c> is the top level command in context menu; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool EditCommandIsTopLevelCommandInContextMenu { get; set; }

		#endregion

		#region public bool CreateCommandIsTopLevelCommandInContextMenu

		/// <summary>
		/// Gets or sets a value indicating whether this <c>FormEditDialogData</c> is the top level command in context menu.
		/// </summary>
		/// <value>
		///   <c>true</c> if this <c>FormEditDialogData</c> is the top level command in context menu; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool CreateCommandIsTopLevelCommandInContextMenu { get; set; }

		#endregion

		#region public string CreateCommandContextMenuGroupName

		/// <summary>
		/// Gets or sets the context menu group name.
		/// </summary>
		/// <value>
		/// The context menu group name.
		/// </value>
		[DataMember]
		public string CreateCommandContextMenuGroupName { get; set; }

		#endregion

		#region public string EditCommandContextMenuGroupName

		/// <summary>
		/// Gets or sets the context menu group name.
		/// </summary>
		/// <value>
		/// The context menu group name.
		/// </value>
		[DataMember]
		public string EditCommandContextMenuGroupName { get; set; }

		#endregion

		#region public long CreateCommandContextMenuWeight

		/// <summary>
		/// Gets or sets the context menu weight.
		/// </summary>
		/// <value>
		/// The context menu weight.
		/// </value>
		[DataMember]
		public long CreateCommandContextMenuWeight { get; set; }

		#endregion

		#region public long EditCommandContextMenuWeight

		/// <summary>
		/// Gets or sets the context menu weight.
		/// </summary>
		/// <value>
		/// The context menu weight.
		/// </value>
		[DataMember]
		public long EditCommandContextMenuWeight { get; set; }

		#endregion

		#region public string CreateCommandLocalizations

		/// <summary>
		/// Gets or sets the localizations JSON.
		/// </summary>
		/// <value>
		/// The localizations JSON.
		/// </value>
		[DataMember]
		public string CreateCommandLocalizations { get; set; }

		#endregion

		#region public string EditCommandLocalizations

		/// <summary>
		/// Gets or sets the localizations JSON.
		/// </summary>
		/// <value>
		/// The localizations JSON.
		/// </value>
		[DataMember]
		public string EditCommandLocalizations { get; set; }

		#endregion

		#region public byte[] CreateCommandIcon

		/// <summary>
		/// Gets or sets the create command icon.
		/// </summary>
		/// <value>
		/// The create command icon.
		/// </value>
		[DataMember]
		public byte[] CreateCommandIcon { get; set; }

		#endregion

		#region public byte[] EditCommandIcon

		/// <summary>
		/// Gets or sets the edit command icon.
		/// </summary>
		/// <value>
		/// The edit command icon.
		/// </value>
		[DataMember]
		public byte[] EditCommandIcon { get; set; }

		#endregion

		#region public string ContextStereoTypeHierarchy

		/// <summary>
		/// Gets or sets the the current element *whole* StereoType hierarchy (from topmost to this StereoType)
		/// </summary>
		[DataMember]
		public string ContextStereoTypeHierarchy { get; set; }

		#endregion

		#region public FormUsageKind FormUsageKind

		/// <summary>
		/// Gets or sets the <see cref="FormUsageKind"/> of this form instance in its current context
		/// </summary>
		[DataMember]
		public FormUsageKind FormUsageKind { get; set; }

		#endregion

		#region public string ContextQueryInstanceName

		/// <summary>
		/// Gets or sets the name of the Context QueryInstance
		/// </summary>
		/// <remarks>Used for form execution that is limited to query instance's context element</remarks>

		[DataMember]
		public string ContextQueryInstanceName { get; set; }

		#endregion

		#region public EntityId ContextQueryInstanceId

		/// <summary>
		/// Gets or sets the Id of the Context QueryInstance
		/// </summary>
		/// <remarks>Used for form execution that is limited to query instance's context element</remarks>
		[DataMember]
		public EntityId ContextQueryInstanceId { get; set; }

		#endregion

		#region public FormExecutionKind FormExecutionKind

		/// <summary>
		/// Gets or sets the form's <see cref="FormExecutionKind"/> in the current context
		/// </summary>
		[DataMember]
		public FormExecutionKind FormExecutionKind { get; set; }

		#endregion
	}
}
