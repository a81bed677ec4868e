/*
 * Type parameters of a walked element, one TypeParameterTreeWalker each, in a list.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerTypeParametersProperty
    {
        IList<TypeParameterTreeWalker> TypeParameters { get; set; }
    }
}
