/*
 * Holds a pattern project group dialog's name, its functional scope assignments, and a placeholder
 * flag.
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
public class PatternProjectGroupDialogData : ViewData {
	[DataMember]
	public string Name { get; set; }
	/// <summary>
	/// The collection stays null unless a caller assigns it.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<PatternProjectGroupDialogFunctionalScopeData> FunctionalScopeAssignments { get; set; }
	
	/// <summary>
	/// A plain flag that nothing in this type reads or acts on.
	/// </summary>
	[DataMember]
	public bool IsPlaceholder { get; set; }

		}
}
