/*
 * Backs the backstage view by holding the view model shown as backstage content and a user-board
 * editing flag. It derives two visibility flags from the content's entity type id. Setting the
 * content raises change notifications for the content and for both flags, so views bound to either
 * flag re-read it. Copying to and from BackstageViewData transfers no fields. Validation only
 * clears errors for its two properties.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

    /// <summary>
    /// The attribute pairs this view model with BackstageViewData, which is the type the copy
    /// overrides cast their argument to.
    /// </summary>
    [ViewModel(typeof(BackstageViewData))]
    public class BackstageViewModel : ValidatingViewModel,
                                      IBackstage
    {
        private ViewModel _backstageContent;
        private bool _isEditingUserBoard;
        public ViewModel BackstageContent
        {
            get => _backstageContent;
            set
            {
                if ((_backstageContent != value))
                {
                    _backstageContent = value;
                    FirePropertyChanged(nameof(BackstageContent));
                    // IsUserBoardVisible and IsDashBoardVisible have no setters and are computed
                    // from BackstageContent, so they are announced here; without this, bound views
                    // would keep the visibility of the previous content.
                    FirePropertyChanged(nameof(IsUserBoardVisible));
                    FirePropertyChanged(nameof(IsDashBoardVisible));
                }
            }
        }

        public bool IsEditingUserBoard
        {
            get => _isEditingUserBoard;
            set
            {
                if (_isEditingUserBoard != value)
                {
                    _isEditingUserBoard = value;
                    FirePropertyChanged(nameof(IsEditingUserBoard));
                }
            }
        }

        /// <summary>
        /// Each helper passes a null error, so validation never leaves an error on this view model.
        /// </summary>
        protected override void Validate()
        {
            ValidateBackstageContent();
            ValidateIsEditingUserBoard();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var backstageViewData = (BackstageViewData)viewData;

            // no content
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var backstageViewData = (BackstageViewData)viewData;

            // no content
        }

        /// <summary>
        /// Only this view model's own entity is observed; nothing is yielded while EntityId is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region Validation

        private void ValidateBackstageContent()
        {
            string oldError = null;
            SetValidationError("BackstageContent", oldError);
        }

        private void ValidateIsEditingUserBoard()
        {
            string oldError = null;
            SetValidationError("IsEditingUserBoard", oldError);
        }

        #endregion

        /// <summary>
        /// A null anywhere in the chain makes the left side null, and comparing null with the
        /// string gives false, so the flag is true only for content whose entity type id equals
        /// this string exactly.
        /// </summary>
        public bool IsUserBoardVisible => BackstageContent?.ViewDataId?.EntityId?.EntityTypeId ==
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard";

        public bool IsDashBoardVisible => BackstageContent?.ViewDataId?.EntityId?.EntityTypeId ==
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard";

        /// <summary>
        /// Explicit implementation, so callers holding IBackstage read the base InstanceId.
        /// </summary>
        long IBackstage.InstanceId => base.InstanceId; 
    }
}
