/*
 * Display names of the built-in profiles; being const, their text is compiled into every caller.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public class BuiltInProfiles
    {
        public const string PIM = "Platform Independent Model";
        public const string PSM = "Platform Specific Model";
        public const string SPECIFICATION = "Specification";
        public const string PRODUCTS = "Products";
    }
}
