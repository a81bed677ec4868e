/*
 * Holds one configuration placeholder: its name, whether a replacement is requested, question and
 * tooltip text, the replacement name, the GUIDs of context organizations or projects, and a
 * position.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using global::System.Collections.Generic;
	using global::System.Collections;
	using global::System.ComponentModel;
	using global::System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

[DataContract (Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
public class ConfigurationPlaceholderViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public bool RequestReplacement { get; set; }
	[DataMember]
	public string Question { get; set; }
	[DataMember]
	public string ToolTip { get; set; }
	[DataMember]
	public string ReplacementName { get; set; }
	/// <summary>
	/// This list is null unless a caller assigns it, because nothing here initializes it.
	/// </summary>
	[DataMember]
	public List<System.Guid> ContextOrganizationsOrProjects { get; set; }
	
	/// <summary>
	/// Stored as a 64-bit long, and nothing here enforces a range or uniqueness.
	/// </summary>
	[DataMember]
	public long Position { get; set; }

		}
}
