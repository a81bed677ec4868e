/*
 * Holds the backing list of child SelectFlowPropertyViewModels for the dialog model. It routes
 * children added under "FlowProperties" into that list, fills the list from the dialog's view
 * data, and reports its members as children. Validation records no error, CopyToViewData writes
 * nothing back, and only the dialog's own entity id is observed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    #region SelectFlowPropertiesDialogModel
    partial class SelectFlowPropertiesDialogModel
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists when the
        /// constructor wraps it in the read-only collection and observes it.
        /// </summary>
        private readonly ViewModelCollection<SelectFlowPropertyViewModel> m_FlowProperties = new ViewModelCollection<SelectFlowPropertyViewModel>();

        #region Validation

        protected override void Validate()
        {
            ValidateFlowProperties();
        }

        /// <summary>
        /// Validates association 'FlowProperty' which is stored in property 'FlowProperties'.
        /// <para>
        /// If validation error message is not empty, overrides the validation message added by view model framework (when displayed in UI).
        /// </para>
        /// </summary>
        private void ValidateFlowProperties()
        {            
            string validationError = null;
            // validationError stays null here, so this method never records a message for
            // FlowProperties.
            SetValidationError("FlowProperties", validationError);
        }

        #endregion // Validation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The base children come first and the flow property children are appended after them.
            children.AddRange(m_FlowProperties.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "FlowProperties":
                    // The cast throws if a child added under this name is not a
                    // SelectFlowPropertyViewModel.
                    m_FlowProperties.Add((SelectFlowPropertyViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (SelectFlowPropertiesDialogData) viewData;

            // The list is synchronised with the view data's FlowProperties, with this model passed
            // as owner of the entries.
            m_FlowProperties.CopyFromViewDataCollection<SelectFlowPropertyViewData>(this, typedViewData.FlowProperties);

        }
        #endregion

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (SelectFlowPropertiesDialogData) viewData;

        }

        /// <summary>
        /// Child entries' ids are not yielded here; only the dialog's own id is.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
                yield return EntityId;

        }
    }
    #endregion
}
