/*
 * Supplies a cumulative flow diagram pane with its context activity and package names and ids. It
 * also holds the data points to plot, a requirement-count display flag, and a MaxValue.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class CumulativeFlowDiagramPaneData
	: ViewData
{
	[DataMember]
	public Boolean DisplayRequirementCount
	{ get; set; }

	[DataMember]
	public String ContextActivityName
	{ get; set; }

	[DataMember]
	public String ContextPackageName
	{ get; set; }

	[DataMember]
	public String Name
	{ get; set; }

	[DataMember]
	public EntityId ContextActivityId
	{ get; set; }

	[DataMember]
	public EntityId ContextPackageId
	{ get; set; }

	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<CumulativeFlowDiagramPaneDataPointData>
		DataPoints
	{ get; set; }

	/// <summary>
	/// Not derived from DataPoints in this class, so whoever fills the pane sets both.
	/// </summary>
	[DataMember]
	public Double MaxValue
	{ get; set; }
}
