/*
 * Names a profile and holds its profile components in a lazily marked child collection rather than
 * an ordinary view data collection.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ProfileComponentViewData> ProfileComponents { get; set; }
	}
}
