namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants
{
    internal class NamingConvention
    {
        /// <summary>
        /// The Pattern is used to match object names of blueprojectimportservice in-Step BLUE products not to overwrite the same one.
        /// {0} stands for the project name.
        /// Pattern description: The match syntax must be a case-sensitive match of the project name, eventually followed by a space and an opening bracket, one or more digits and a closing bracket.
        /// This pattern should match strings from the following list:
        /// SubProductName
        /// SubProductName (0)
        /// SubProductName (1)
        /// </summary>
        internal const string DefaultNameMatchPattern = "^{0}( \\(\\d+\\))?$";

        /// <summary>
        /// The Pattern is used to name objects of blueprojectimportservice in-Step BLUE products not to overwrite the same one.
        /// {0} stands for the project name.
        /// {1} stands for a number which is incremented on evey check until a name is found which is not used by an other object.
        /// </summary>
        internal const string DefaultNamePattern = "{0} ({1})";
    }
}
