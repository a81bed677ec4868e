/*
 * Create-menu view data that declares no properties of its own, so anything it carries comes from
 * ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class CreateMenuViewData : ViewData
	{
    }
}
