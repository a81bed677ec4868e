/*
 * Carries an organization wizard configuration as a single string together with a name. This type
 * does not define or parse the string's format.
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
public class OrganizationWizardConfigurationDialogData : ViewData {
	[DataMember]
	public string OrgWizardConfiguration { get; set; }
	[DataMember]
	public string Name { get; set; }

		}
}
