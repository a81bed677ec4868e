/*
 * Carries a named reference to an entity across the data contract as a ViewData subclass with two
 * serialized properties and no behavior of its own.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.ElementLink</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementLinkViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Display name of the link; null until set, since nothing here assigns it.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Entity the link is tied to, kept as an EntityId like the other views in this namespace.
		/// </summary>
		[DataMember]
		public EntityId ContextEntityId { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
