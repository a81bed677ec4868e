/*
 * One row for ShowBlockElementsDialogData as a serializable contract: the element's name, id and
 * stereotype name, a PortPartId, and an IsVisibleInList flag.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class ShowBlockElementsEntryViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string ElementName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId ElementId
		{
			get;
			set; 
		}
		
		[DataMember] public string ElementStereotypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId PortPartId
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Reads false when incoming data leaves it out, so senders must set it explicitly.
		/// </summary>
		[DataMember] public bool IsVisibleInList
		{
			get;
			set; 
		}
		

		#endregion
	}
}
