/*
 * Holds a signal as a serializable contract: name, stereotype name, id and hierarchy, a
 * SignalProperties collection and a nested CurrentElementStateViewData child. Two
 * ViewDataExtension attributes attach it to an AdditionalChildren member of a system package type
 * and of a pattern type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	/// <summary>
	/// The target types are given by full name strings, so the compiler will not catch a rename or
	/// move of those types.
	/// </summary>
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",  "AdditionalChildren")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData",  "AdditionalChildren")]
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalViewData : ViewData
	{
		#region Data members
		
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
		
		[DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<SignalPropertyViewData> SignalProperties
		{
			get;
			set; 
		}
		
		[DataMember] public string StereoTypeHierarchy
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildView] public CurrentElementStateViewData CurrentElementStateView
		{
			get;
			set; 
		}
		

		#endregion
	}
}
