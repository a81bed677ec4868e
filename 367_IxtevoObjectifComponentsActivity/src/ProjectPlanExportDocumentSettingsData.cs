/*
 * Holds page and file settings for a project plan export. It carries the selectable page size
 * presets, the chosen page width and height, four margins, the target folder and file name, and
 * the file format.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ProjectPlanExportDocumentSettingsData
	: ViewData
{
	/// <summary>
	/// Presets sit apart from the chosen size, and nothing here copies a preset's dimensions into
	/// PageWidthInInch and PageHeightInInch.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<ProjectPlanExportPageSizeViewData>
		PageSizePresets
	{ get; set; }

	[DataMember]
	public Double PageWidthInInch
	{ get; set; }

	[DataMember]
	public Double PageHeightInInch
	{ get; set; }

	[DataMember]
	public String FolderPath
	{ get; set; }

	[DataMember]
	public String FileName
	{ get; set; }

	/// <summary>
	/// The margins share the page's inch unit, so an 8.5 by 11 inch page with 1 inch margins leaves
	/// 6.5 by 9 inches between them.
	/// </summary>
	[DataMember]
	public Double PageMarginTopInInch
	{ get; set; }

	[DataMember]
	public Double PageMarginBottomInInch
	{ get; set; }

	[DataMember]
	public Double PageMarginLeftInInch
	{ get; set; }

	[DataMember]
	public Double PageMarginRightInInch
	{ get; set; }

	[DataMember]
	public ProjectPlanExportFileFormat SelectedFileFormat { get; set; }
}
