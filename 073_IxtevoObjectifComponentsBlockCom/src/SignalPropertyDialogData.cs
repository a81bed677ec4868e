/*
 * Dialog payload for a signal property: its name, type id and name, a description, a tab position
 * settings string, and a nested ElementViewData child.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalPropertyDialogData : ViewData
	{
		#region Data members
		
		[DataMember] public string Name
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId TypeId
		{
			get;
			set; 
		}
		
		[DataMember] public string TypeName
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildView] public ElementViewData Element
		{
			get;
			set; 
		}
		
		[DataMember] public string Description
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Tab positions travel as one string, and this type does not parse it.
		/// </summary>
		[DataMember] public string TabPositionSettings
		{
			get;
			set; 
		}
		

		#endregion
	}
}
