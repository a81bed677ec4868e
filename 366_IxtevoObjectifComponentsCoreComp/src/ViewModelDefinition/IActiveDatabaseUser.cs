/*
 * Describes the signed-in database user as read-only data: identity, admin flag, contact details,
 * export and import rights, and whether a password change is due.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
	using EntityComponent.EntityEnums;
	using RiaFramework.RiaViewData;

	public interface IActiveDatabaseUser
	{
		EntityId EntityId { get; }
		
		bool IsAdministrator { get; }

		string FullName { get; }

		string StereoTypeHierarchy { get; }

		string EMail { get; }

		ExportImportRights ExportImportRights { get; }

		bool PasswordHasToBeChangedAtNextLogin { get; }
	}
}
