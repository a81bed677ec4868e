/*
 * A data-contract view data type that groups a package collection, the browser settings and two
 * entity identifiers so they serialize together as one object.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/SystemBrowserComponent/SystemBrowserViewDatas")]
	public class SystemViewData : ViewData
	{
		/// <summary>
		/// The element type is the base ViewData, so entries are typed only as ViewData.
		/// </summary>
		[DataMember]
		public ViewDataCollection<ViewData> Packages { get; set; }		

		[DataMember]
		public SystemBrowserSettingsViewData SystemBrowserSettings { get; set; }

		[DataMember]
		public EntityId SelectedElementId { get; set; }

		[DataMember]
		public EntityId EntityIdToPreload { get; set; }
	}
}
