/*
 * Looks up sibling items of the designer's properties pane by their short technical name. It
 * starts from one property item and climbs its ParentViewModel chain to reach the pane.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public class DesignerPropertySourceMapper
    {
        private readonly FormDesignerPropertiesItemViewModel _propertyItem;

        public DesignerPropertySourceMapper(FormDesignerPropertiesItemViewModel propertyItem)
        {
            if (propertyItem == null)
            {
                throw new ArgumentNullException("propertyItem");
            }
            _propertyItem = propertyItem;
        }

        /// <summary>
        /// Returns null when no ancestor is a FormDesignerPropertiesPaneModel. Otherwise it returns
        /// what TryFindPropertyItem gives for an item that is available in the context and whose
        /// ShortTechnicalName equals key exactly.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (_propertyItem == null)
                    return null;

                FormDesignerPropertiesPaneModel paneModel = null;
                var parentVm = _propertyItem.ParentViewModel;
                // The nearest pane ancestor is used, because the loop breaks at the first match.
                while (parentVm != null)
                {
                    if (parentVm is FormDesignerPropertiesPaneModel)
                    {
                        paneModel = (FormDesignerPropertiesPaneModel) parentVm;
                        break;
                    }

                    parentVm = parentVm.ParentViewModel;
                }

                if (paneModel == null)
                    return null;

                return paneModel.TryFindPropertyItem(item => item.AvailableInContext && item.ShortTechnicalName == key);
            }
        }
    }
}
