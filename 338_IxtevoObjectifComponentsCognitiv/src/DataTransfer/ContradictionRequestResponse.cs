/*
 * Wraps the list of contradiction items returned for one comparison request.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class ContradictionRequestResponse
    {
        public List<ContradictionItem> ContradictionItems { get; set; }
    }
}
