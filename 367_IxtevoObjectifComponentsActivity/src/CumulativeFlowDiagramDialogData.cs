/*
 * Holds the settings of a cumulative flow diagram dialog. These are its name and a flag for
 * displaying requirement counts. They also include the state names assigned to the backlog,
 * development, testing and realized bands, and the package, activity and pattern that set its
 * context.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class CumulativeFlowDiagramDialogData
	: ViewData
{
	[DataMember]
	public Boolean DisplayRequirementCount
	{ get; set; }

	/// <summary>
	/// Each band keeps its state names in one string, so any splitting into separate names happens
	/// outside this class.
	/// </summary>
	[DataMember]
	public String BacklogStateNames
	{ get; set; }

	[DataMember]
	public String DevelopmentStateNames
	{ get; set; }

	[DataMember]
	public String TestingStateNames
	{ get; set; }

	[DataMember]
	public String RealizedStateNames
	{ get; set; }

	[DataMember]
	public String Name
	{ get; set; }

	[DataMember]
	public String ContextPackageName
	{ get; set; }

	[DataMember]
	public String ContextActivityName
	{ get; set; }

	[DataMember]
	public EntityId ContextPackageId
	{ get; set; }

	[DataMember]
	public EntityId ContextActivityId
	{ get; set; }

	[DataMember]
	public EntityId OwningPatternId
	{ get; set; }

	[DataMember]
	public String OwningPatternHierarchicalId
	{ get; set; }

	[DataMember]
	public String StateNamesFromExistingDataPoints
	{ get; set; }
}
