/*
 * Type arguments of a walked element, one TypeTreeWalker each, held in a list.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerTypeArgumentsProperty
    {
        IList<TypeTreeWalker> TypeArguments { get; set; }
    }
}
