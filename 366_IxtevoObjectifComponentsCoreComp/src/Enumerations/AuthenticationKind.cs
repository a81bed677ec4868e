/*
 * Lists the two ways of authenticating: SQL Server and Windows.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations
{
	public enum AuthenticationKind
	{
		SqlServerAuthentication,
		WindowsAuthentication
	}
}
