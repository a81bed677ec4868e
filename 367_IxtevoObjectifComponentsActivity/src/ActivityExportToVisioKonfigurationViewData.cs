/*
 * Holds two export options, a target file name and a flag for showing dates, as a serializable
 * view data object.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ActivityExportToVisioKonfigurationViewData
	: ViewData
{
	[DataMember]
	public string Filename
	{ get; set; }

	/// <summary>
	/// Defaults to false when the value is never set.
	/// </summary>
	[DataMember]
	public bool ShowDates
	{ get; set; }
}
