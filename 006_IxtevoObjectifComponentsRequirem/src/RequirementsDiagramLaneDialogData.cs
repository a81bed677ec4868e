/*
 * Dialog data for one lane of a requirements diagram. It holds a name, description, package id and
 * name, orientation, start and width, a nested element view, tab position settings, two flags and
 * the dialog settings.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsDiagramLaneDialogData : ViewData
	{
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string PackageName { get; set; }
		/// <summary>
		/// The enum is serialized by member name, so a value outside OrientationKind's defined
		/// members cannot be written.
		/// </summary>
		[DataMember]
		public OrientationKind Orientation { get; set; }
		[DataMember]
		public double Start { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public EntityId PackageId { get; set; }
		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }
		[DataMember]
		public bool RemoveAllNodes { get; set; }
		/// <summary>
		/// DataMember sets no Name, so the wire name equals this property name, and renaming the
		/// property changes the contract.
		/// </summary>
		[DataMember]
		public bool LaneHasNoveReferences { get; set; }
		[DataMember]
		[ViewDataChildView]
		public DialogSettingsViewData DialogSettings { get; set; }
	}
}
