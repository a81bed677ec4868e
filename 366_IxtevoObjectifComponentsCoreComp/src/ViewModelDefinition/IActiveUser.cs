/*
 * Describes the active user; unlike IActiveDatabaseUser, it carries an instance id and allows the
 * name and e-mail to be set.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
	using EntityComponent.EntityEnums;
	using RiaFramework.RiaViewData;

	public interface IActiveUser
	{
		EntityId EntityId { get; }

		long InstanceId { get; }

		string FullName { get; set; }

		string EMail { get; set; }

		bool IsAdministrator { get; }

		ExportImportRights ExportImportRights { get; }

		bool DatabaseUserPasswordHasToBeChangedAtNextLogin { get; }
	}
}
