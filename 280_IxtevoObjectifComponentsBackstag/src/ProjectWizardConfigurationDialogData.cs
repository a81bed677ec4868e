/*
 * Carries a project wizard configuration as one string, together with a name and a flag for
 * whether activities exist. This type does not interpret the string.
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
public class ProjectWizardConfigurationDialogData : ViewData {
	[DataMember]
	public string ProjectWizardConfiguration { get; set; }
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public bool HasActivities { get; set; }

		}
}
