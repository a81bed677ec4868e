using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.CurrentElementState</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class CurrentElementStateViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Identifier of an <see cref="Ixtevo.Objectif.States.Model.AvailableState" />. </summary>
		[DataMember]
		public EntityId CurrentStateId { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
