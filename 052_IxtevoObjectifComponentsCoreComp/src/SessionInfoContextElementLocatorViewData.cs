using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SessionInfoContextElementLocator</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SessionInfoContextElementLocatorViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Contains the id of the project from the session which is active if there is some </summary>
		[DataMember]
		public System.Int64 ProjectId { get; set; }

		/// <summary> Contains the path to the project like: &quot;OrganizationName::ProjectName&quot;. Empty when there is no project ID in the session. </summary>
		[DataMember]
		public System.String ProjectPath { get; set; }

		/// <summary> Contains the id of the organization from the session. </summary>
		[DataMember]
		public System.Int64 OrganizationId { get; set; }

		/// <summary> Contains an concatenated string which is build by the organization names like: &quot; ORGANIZATION1::ORG2::ORG3 &quot;. Empty when there is no organization ID in the session. </summary>
		[DataMember]
		public System.String OrganizationPath { get; set; }

		/// <summary> Session info data. Identifyer. </summary>
		[DataMember]
		public System.String ProjectUuid { get; set; }

		/// <summary> Session info data. Identifyer. </summary>
		[DataMember]
		public System.String OrganizationUuid { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
