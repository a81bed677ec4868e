//#region Using Directives

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

//#endregion

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas
{
	/// <summary>
	/// The contract namespace is part of the serialized name; changing it breaks exchange with
	/// peers expecting this one.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/LinkConnectorComponent/LinkConnectorViewDatas")]
	public class CopyToClipboardDialogData : ViewData
	{
		[DataMember]
		public string Hyperlink { get; set; }
	}
}
