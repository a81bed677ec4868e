/*
 * Integer codes for the handled property types; GetPropertyTypeFilterString joins them as
 * "0,1,2,3,8,10,14,15".
 */
namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants
{
    internal class PropertyTypeType
    {
        internal const int AlphaNumeric = 0;
        internal const int Numeric = 1;
        internal const int Bool = 2;
        internal const int Enum = 3;
        internal const int Date = 8;
        internal const int Product = 10;
        internal const int Url = 14;
        internal const int AutoId = 15;

        /// <summary>
        /// A new constant is left out of this list until it is added here.
        /// </summary>
        internal static string GetPropertyTypeFilterString()
        {
            return $"{AlphaNumeric},{Numeric},{Bool},{Enum},{Date},{Product},{Url},{AutoId}";
        }
    }
}
