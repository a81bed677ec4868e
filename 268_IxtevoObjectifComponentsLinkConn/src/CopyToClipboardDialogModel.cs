/*
 * Backs a dialog that holds a single hyperlink string. The view-model framework loads it from
 * CopyToClipboardDialogData and writes it back there. Each real change to the string reruns
 * validation and then raises a change notification under the name in _hyperlinkPropertyName. The
 * model reports its own entity id as the only observed id, and only when that id is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels
{
    [ViewModel(typeof(CopyToClipboardDialogData))]
    public class CopyToClipboardDialogModel : ValidatingViewModel
    {
        #region private fields

        private string _hyperlink;

        #endregion

        #region construction / finalization

        public CopyToClipboardDialogModel()
        {
        }

        #endregion

        #region ValidatingViewModel

        protected override void Validate()
        {
            ValidateHyperlink();
        }        
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = ((CopyToClipboardDialogData)viewData);

            // Assigning through the property rather than the field means a changed value also runs
            // Validate and raises the Hyperlink notification.
            Hyperlink = data.Hyperlink;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((CopyToClipboardDialogData)viewData).Hyperlink = Hyperlink;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region Hyperlink property

        public string Hyperlink
        {
            get
            {
                return _hyperlink;
            }

            set
            {
                // An equal string ends the setter early, so reassigning the same link neither
                // revalidates nor notifies. Validation runs before the notification, so listeners
                // already see the refreshed error state.
                if (_hyperlink != value)
                {
                    var oldValue = _hyperlink;
                    _hyperlink = value;
                    Validate();
                    FirePropertyChanged(_hyperlinkPropertyName);
                }
            }
        }
        /// <summary>
        /// One name serves both SetValidationError and FirePropertyChanged, so the error entry and
        /// the notification name the same property.
        /// </summary>
        private const string _hyperlinkPropertyName = "Hyperlink";

        private void ValidateHyperlink()
        {
            // Hyperlink has no rule: a null key is always what goes to SetValidationError here.
            string errorMessageKey = null;
            SetValidationError(_hyperlinkPropertyName, errorMessageKey);
        }
      
        #endregion
    }
}
