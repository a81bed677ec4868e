//#region Using Directives

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

//#endregion

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas
{
	/// <summary>
	/// Same contract namespace as the clipboard dialog data; keep both identical. Declares no
	/// members, so only inherited ViewData members serialize.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/LinkConnectorComponent/LinkConnectorViewDatas")]
	public class OpenLinkAsDialogData : ViewData
	{
	}
}
