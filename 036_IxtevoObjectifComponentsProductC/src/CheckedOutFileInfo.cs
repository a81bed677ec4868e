/*
 * Holds a file hierarchy string and a database user login, both set once by the constructor and
 * read-only afterwards through private setters.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    public class CheckedOutFileInfo
    {
        public CheckedOutFileInfo(string fileHierarchy, string databaseUserLogin)
        {
            FileHierarchy = fileHierarchy;
            DatabaseUserLogin = databaseUserLogin;
        }

        public string FileHierarchy { get; private set; }
        public string DatabaseUserLogin { get; private set; }
    }
}
