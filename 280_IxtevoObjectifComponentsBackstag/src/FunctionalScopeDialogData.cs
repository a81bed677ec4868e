/*
 * Carries the name and description of a functional scope for a dialog, together with an
 * ElementStateViewData child view from the core component.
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
public class FunctionalScopeDialogData : ViewData {
	[DataMember]
	public string Description { get; set; }
	[DataMember]
	public string Name { get; set; }
	
	/// <summary>
	/// Marked as a single child view, not a collection, and it stays null unless set.
	/// </summary>
	[DataMember]
	[ViewDataChildView]
	public CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }

		}
}
