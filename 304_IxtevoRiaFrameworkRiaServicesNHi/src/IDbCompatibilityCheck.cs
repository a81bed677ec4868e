/*
 * Contract for checking a connection string's database, reporting failure through an error
 * message.
 */
namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    public interface IDbCompatibilityCheck
    {
        bool IsCompatible(string connString, out string errorMessage);
    }
}
