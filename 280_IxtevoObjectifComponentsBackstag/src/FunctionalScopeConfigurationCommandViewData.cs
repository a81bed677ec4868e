/*
 * Describes one command in a functional scope configuration: its full name, its context-menu group
 * and weight, a hidden flag, and the EntityId of the stereotype that originally owned it.
 * Stereotype configuration nodes list these in GenericCommandViews.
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
public class FunctionalScopeConfigurationCommandViewData : ViewData {
	[DataMember]
	public string FullName { get; set; }
	[DataMember]
	public string ContextMenuGroup { get; set; }
	/// <summary>
	/// A long value, and nothing here fixes its range.
	/// </summary>
	[DataMember]
	public long ContextMenuWeight { get; set; }
	[DataMember]
	public bool IsHidden { get; set; }
	[DataMember]
	public EntityId OriginalOwnerStereoTypeId { get; set; }

		}
}
