using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.Core.Model.ActiveDatabaseUser</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ActiveDatabaseUserViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>  Indicates whether the user has role/rights of an administrator for this database </summary>
		[DataMember]
		public System.Boolean IsAdministrator { get; set; }

		/// <summary>  Concatenated string of salutation, academic title, firstname and surname of the currently active user </summary>
		[DataMember]
		public System.String FullName { get; set; }

		/// <summary> Used for access area handling </summary>
		[DataMember]
		public System.String StereoTypeHierarchy { get; set; }

		/// <summary>  Email address of the user (represented by a mailto-Reference) </summary>
		[DataMember]
		public System.String EMail { get; set; }

		/// <summary> Maps of rights for export import. </summary>
		[DataMember]
		public ExportImportRights ExportImportRights { get; set; }

		/// <summary>  User requires to change password </summary>
		[DataMember]
		public System.Boolean PasswordHasToBeChangedAtNextLogin { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
