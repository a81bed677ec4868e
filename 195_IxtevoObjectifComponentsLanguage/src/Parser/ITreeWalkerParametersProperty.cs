/*
 * Parameters of a walked element, one ParameterTreeWalker each, held in a list.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    public interface ITreeWalkerParametersProperty
    {
        IList<ParameterTreeWalker> Parameters { get; set; }
    }
}
