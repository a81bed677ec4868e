//#region Using Directives

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

//#endregion

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas
{
	/// <summary>
	/// Same contract namespace as the clipboard dialog data; keep both identical.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/LinkConnectorComponent/LinkConnectorViewDatas")]
	public class OpenLinkAsDialogData : ViewData
	{
		[DataMember]
		public bool OpenAsGoToDefinitionElement { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public bool IsDiagramLink { get; set; }
	}
}
