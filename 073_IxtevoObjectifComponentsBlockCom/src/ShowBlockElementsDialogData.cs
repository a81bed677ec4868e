/*
 * Dialog payload with an ElementName and a child collection of ShowBlockElementsEntryViewData
 * rows.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class ShowBlockElementsDialogData : ViewData
	{
		#region Data members
		
		/// <summary>
		/// Entries can be null when unset, and readers must handle that apart from an empty list.
		/// </summary>
		[DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ShowBlockElementsEntryViewData> Entries
		{
			get;
			set; 
		}
		
		[DataMember] public string ElementName
		{
			get;
			set; 
		}
		

		#endregion
	}
}
