/*
 * Serializes a functional scope's name along with its stereotype name, id and hierarchy string.
 * Two ViewDataExtension attributes link this type to package view-data types through their
 * AdditionalChildren member.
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

/// <summary>
/// The extension targets are given as plain type-name strings, so the compiler will not catch a
/// rename or typo in them.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
public class FunctionalScopeViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string StereoTypeName { get; set; }
	[DataMember]
	public EntityId StereoTypeId { get; set; }
	[DataMember]
	public string StereoTypeHierarchy { get; set; }

    }
}
