/*
 * Returns a rendered project plan document as raw bytes in one data member. The whole document
 * travels in memory, and the array is null until set.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ProjectPlanRenderResultViewData
	: ViewData
{
	[DataMember]
	public Byte[] DocumentByteArray
	{ get; set; }
}
