/*
 * Describes a cumulative flow diagram element by its name and by its stereotype's name, id and
 * hierarchy string.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

/// <summary>
/// The attribute names the system package view data type and its AdditionalChildren member only as
/// strings, so renaming either does not raise a compile error.
/// </summary>
[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
[ViewDataExtension(
	"Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",
	"AdditionalChildren" )]
public class CumulativeFlowDiagramViewData
	: ViewData
{
	[DataMember]
	public String Name
	{ get; set; }

	[DataMember]
	public String StereoTypeName
	{ get; set; }

	[DataMember]
	public EntityId StereoTypeId
	{ get; set; }

	[DataMember]
	public String StereoTypeHierarchy
	{ get; set; }
}
