/*
 * Dialog payload that holds only a child collection of BlockDiagramElementViewData entries. A null
 * list and an empty list are different states that a reader must tell apart.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class ShowBlockDiagramsDialogData : ViewData
	{
		#region Data members
		
		[DataMember] [ViewDataChildViewCollection] public ViewDataCollection<BlockDiagramElementViewData> BlockDiagrams
		{
			get;
			set; 
		}
		

		#endregion
	}
}
