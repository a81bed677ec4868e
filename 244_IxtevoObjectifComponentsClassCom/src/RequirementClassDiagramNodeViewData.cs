namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This class represents a view data for the diagram object within requirement diagrams.
	/// It contains enough information to be displayable on the diagram in a lightweight manner, but does not
	/// contain all information to fully inflate that diagram.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
	public class RequirementClassDiagramNodeViewData : ViewData
	{
		/// <summary>
		/// ZIndex
		/// </summary>
		[DataMember]
		public long ZIndex { get; set; }
		/// <summary>
		/// RelativeCompartmentHeightsAsString
		/// </summary>
		[DataMember]
		public string RelativeCompartmentHeightsAsString { get; set; }
		/// <summary>
		/// Width
		/// </summary>
		[DataMember]
		public double Width { get; set; }
		/// <summary>
		/// X
		/// </summary>
		[DataMember]
		public double X { get; set; }
		/// <summary>
		/// Y
		/// </summary>
		[DataMember]
		public double Y { get; set; }
		/// <summary>
		/// Height
		/// </summary>
		[DataMember]
		public double Height { get; set; }
		/// <summary>
		/// ClassDiagramSimpleView
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ClassDiagramSimpleViewData ClassDiagramSimpleView { get; set; }
		/// <summary>
		/// IsExpanded
		/// </summary>
		[DataMember]
		public bool IsExpanded { get; set; }
		/// <summary>
		/// ClassDiagram
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public RequirementClassDiagramNodeClassDiagramViewData ClassDiagram { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// IntermediaryId
		/// </summary>
		[DataMember]
		public string IntermediaryId { get; set; }
		/// <summary>
		/// CreationSemanticElementId
		/// </summary>
		[DataMember]
		public EntityId CreationSemanticElementId { get; set; }
		/// <summary>
		/// StereoTypeCustomColor
		/// </summary>
		[DataMember]
		public long? StereoTypeCustomColor { get; set; }
	}
}
