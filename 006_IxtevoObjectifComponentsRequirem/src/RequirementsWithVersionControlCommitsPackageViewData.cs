/*
 * One package node of a requirements tree with version control commits. It holds a name,
 * timestamp, stereotype data, its requirements, nested packages of this same type, extra values
 * and child rows. Packages makes the tree recursive, so a package can hold subpackages to whatever
 * depth the data supplies.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsWithVersionControlCommitsPackageViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		
		[DataMember]
		public DateTime TimeStamp { get; set; }
		
		[DataMember]
		public string StereoTypeName { get; set; }
		
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<RequirementsWithVersionControlCommitsRequirementViewData> Requirements { get; set; }
		
		/// <summary>
		/// This is a lazy collection type, unlike Requirements, which is an ordinary
		/// ViewDataCollection.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<RequirementsWithVersionControlCommitsPackageViewData> Packages { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		
		[DataMember]
		public Dictionary<string, Object> AdditionalValues { get; set; }
		
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
	}
}
