/*
 * Immutable record of a type name with a start index and a stop index, set once in the constructor
 * and exposed through read-only public properties.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public class TypeReference
    {
        public TypeReference(string typeName, int startIndex, int stopIndex)
        {
            TypeName = typeName;
            StartIndex = startIndex;
            StopIndex = stopIndex;
        }

        public string TypeName { get; private set; }
        public int StartIndex { get; private set; }
        public int StopIndex { get; private set; }
    }
}
