/*
 * Reports the custom size of the nested dialog content, or 0 when no content is set.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    public partial class GeneralisationSetNodeDialogModel
    {
        public long GetCustomWidth()
        {
            return _semanticElement?.GetCustomWidth() ?? 0;
        }

        public long GetCustomHeight()
        {
            return _semanticElement?.GetCustomHeight() ?? 0;
        }
    }
}
