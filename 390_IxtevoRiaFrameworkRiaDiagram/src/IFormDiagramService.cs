using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// Forms that can create diagram nodes; the forms component supplies the implementation,
    /// found at start-up by the add-node handlers.
    /// </summary>
    public interface IFormDiagramService
    {
        List<IFormInfo> GetFormInfosByFullTypeName(string semanticEntityType, BaseSemanticStateMachine handler);
        bool TryGetFormByEntityId(EntityId formEntityId, EntityId ownerEntityId, ViewModel diagram, string ownerPropertyName, out ViewModel formViewModel);
        string GetStereoTypeNameByFullTypeName(string fullTypeName);
    }
}
