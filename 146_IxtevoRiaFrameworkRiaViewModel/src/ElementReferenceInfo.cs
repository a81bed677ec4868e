/*
 * Plain data holder for an identifier, a name and a stereotype name, with no behaviour.
 */
namespace Ixtevo.RiaFramework.RiaViewModel
{
    public class ElementReferenceInfo
    {
        public long Identifier { get; set; }

        public string Name { get; set; }

        public string StereoTypeName { get; set; }
    }
}
