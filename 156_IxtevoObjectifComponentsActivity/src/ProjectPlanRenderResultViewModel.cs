/*
 * Carries the result of rendering a project plan as a byte array. The array is copied to and from
 * the paired view data. A change of array validates and raises a change notification.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectPlanRenderResultViewData))]
    public class ProjectPlanRenderResultViewModel : ValidatingViewModel
    {
        #region DocumentByteArray

        private byte[] _documentByteArray;
        public byte[] DocumentByteArray
        {
            get { return _documentByteArray; }
            set
            {
                // Arrays compare by reference. A new array with identical bytes counts as a
                // change, while an existing array changed in place goes unnoticed.
                if(_documentByteArray != value)
                {
                    var oldValue = _documentByteArray;
                    _documentByteArray = value;

                    Validate();
                    FirePropertyChanged(nameof(DocumentByteArray));
                }
            }
        }


        #endregion DocumentByteArray

        /// <summary>
        /// Only the array is validated, and its validator passes a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateDocumentByteArray();
        }

        private void ValidateDocumentByteArray()
        {
            string validationError = null;
            SetValidationError(nameof(DocumentByteArray), validationError);
        }


        #region ViewData handling

        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (ProjectPlanRenderResultViewData) viewData;
            DocumentByteArray = localViewData.DocumentByteArray;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (ProjectPlanRenderResultViewData) viewData;
            localViewData.DocumentByteArray = this.DocumentByteArray;
        }

        #endregion

        /// <summary>
        /// Yields only the model's own EntityId, when set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

        }
    }
}
