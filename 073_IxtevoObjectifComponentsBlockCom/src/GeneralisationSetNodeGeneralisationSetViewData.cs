/*
 * Holds a generalisation set as a serializable contract: a name, stereotype name and id, and the
 * flags IsCoverageComplete, IsOverlapping and IsQueryOnly.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class GeneralisationSetNodeGeneralisationSetViewData : ViewData
	{
		#region Data members
		
		/// <summary>
		/// The coverage and overlap flags are independent, so all four combinations can be sent,
		/// and each flag reads false if missing.
		/// </summary>
		[DataMember] public bool IsCoverageComplete
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsOverlapping
		{
			get;
			set; 
		}
		
		[DataMember] public string Name
		{
			get;
			set; 
		}
		
		[DataMember] public string StereoTypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId StereoTypeId
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsQueryOnly
		{
			get;
			set; 
		}
		

		#endregion
	}
}
