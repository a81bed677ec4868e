/*
 * One named page size preset in inches, with a read-only flag.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ProjectPlanExportPageSizeViewData
	: ViewData
{
	[DataMember]
	public String Name
	{ get; set; }

	[DataMember]
	public Double WidthInInch
	{ get; set; }

	[DataMember]
	public Double HeightInInch
	{ get; set; }

	/// <summary>
	/// Only stored here; the public setters do not stop changes to a read-only preset's width or
	/// height.
	/// </summary>
	[DataMember]
	public Boolean IsReadOnly
	{ get; set; }
}
