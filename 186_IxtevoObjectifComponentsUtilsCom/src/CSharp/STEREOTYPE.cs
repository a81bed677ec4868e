/*
 * Holds the stereotype name for C# code files, kept in a CSharp namespace apart from the other
 * STEREOTYPE classes.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.Constants.CSharp
{
    public class STEREOTYPE
    {
        /// <summary>
        /// The private constructor blocks instances, so the value is read only through the static
        /// field.
        /// </summary>
        private STEREOTYPE()
        {
        }

        /// <summary>
        /// C# Code File
        /// </summary>
        public static readonly string CSHARP_CODE_FILE = "C# CodeFile";
    }
}
