/*
 * Holds the file product name and id, and the stereotype name, id and hierarchy, for one mail
 * description attachment. These values are loaded from view data and validated whenever they
 * change. CopyFromViewData pushes each view data field through the property setters, so each
 * assignment can run Validate and raise a change notification. CopyToViewData writes back only the
 * file product name, the file product id and the stereotype id. Validate runs five per-property
 * checks, and each of them reports a null error for its property. The file product id and the
 * stereotype id also join the entity ids that the framework observes.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ViewData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MailDescriptionAttachmentViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// MailDescriptionAttachmentViewDataに関連する検証情報を保持するクラスです。
    /// </summary>
    [ViewModel(typeof(ViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class MailDescriptionAttachmentViewModel : ValidatingViewModel
    {
        /// <summary>
        /// FileProductNameの初期値
        /// </summary>
        private string _fileProductName;

        /// <summary>ファイル成果物の名前</summary>
        public string FileProductName
        {
            get
            {
                return this._fileProductName;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string runs no validation
                // and raises no notification.
                if (_fileProductName != value)
                {
                    var oldValue = this._fileProductName;
                    this._fileProductName = value;
                    // Validate runs before the notification, so handlers of the change event
                    // already see the updated validation errors.
                    Validate();

                    FirePropertyChanged(nameof(FileProductName));
                }
            }
        }

        /// <summary>
        /// FileProductIdの初期値
        /// </summary>
        private EntityId _fileProductId;

        /// <summary>ファイル成果物との関連</summary>
        public EntityId FileProductId
        {
            get
            {
                return this._fileProductId;
            }
            set
            {
                // Unlike the string setters, this one always stores the value and validates, even
                // when the id is unchanged. Only the notification depends on a change.
                EntityId oldValue = this._fileProductId;

                this._fileProductId = value;

                this.Validate();

                // A change counts when the id goes from null to set, or when the old id differs
                // from the new one apart from its version. Example: the same entity given again
                // with a higher version is stored, but no PropertyChanged is raised.
                var entityIsChanged = (oldValue == null && this._fileProductId != null) ||
                                      (oldValue != null && !oldValue.EqualsIgnoreVersion(this._fileProductId));
                if (entityIsChanged)
                {
                    this.FirePropertyChanged(nameof(FileProductId));
                }
            }
        }

        //===========================================================================
        // 入力検証（ValidatingViewModel）
        //===========================================================================

        /// <summary>
        /// 入力検証を行います。
        /// </summary>
        protected override void Validate()
        {
            // All five checks run on every call, whichever property changed. The whole error set
            // is therefore recomputed each time.
            this.ValidateFileProductName();
            this.ValidateFileProductId();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// FileProductNameの入力検証を行います。
        /// </summary>
        private void ValidateFileProductName()
        {
            // No rule is applied here; SetValidationError receives null for FileProductName.
            string errorMessage = null;

            this.SetValidationError(nameof(FileProductName), errorMessage);
        }

        /// <summary>
        /// FileProductIdの入力検証を行います。
        /// </summary>
        private void ValidateFileProductId()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(FileProductId), errorMessage);
        }

        /// <summary>
        /// ViewModelとして作成したdataにViewDataからpropertyの値をセットします。
        /// </summary>
        /// <param name="viewData">コピー元</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of another
            // type. The ViewModel attribute ties this class to MailDescriptionAttachmentViewData.
            var castedViewData = (ViewData)viewData;

            // The values are assigned through the properties rather than the fields, so each line
            // may validate and notify. StereoTypeName's internal setter notifies without
            // validating.
            this.FileProductName = castedViewData.FileProductName;
            this.FileProductId = castedViewData.FileProductId;
            this.StereoTypeName = castedViewData.StereoTypeName;
            this.StereoTypeId = castedViewData.StereoTypeId;
            this.StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
        }

        //===========================================================================
        // ViewModelとして作成したdataからViewDataにセットする
        //===========================================================================

        /// <summary>
        /// ViewDataにpropertyの値をセットします。
        /// </summary>
        /// <param name="viewData">レシーバ</param>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Only these three values are written back. StereoTypeName and StereoTypeHierarchy are
            // read from view data but not copied to it.
            var castedViewData = (ViewData)viewData;

            castedViewData.FileProductName = this.FileProductName;
            castedViewData.FileProductId = this.FileProductId;
            castedViewData.StereoTypeId = this.StereoTypeId;
        }

        /// <summary>
        /// フレームワークからこのViewModelが値変更の通知を受け取ることができるEntityIdを返します。
        /// </summary>
        /// <returns>EntityIdの一覧</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence holds zero to three ids: this model's own, the
            // file product's and the stereotype's.
            if (this.EntityId != null) 
            {
                yield return this.EntityId;
            }
            if (this.FileProductId != null) {
                yield return this.FileProductId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }

        /// <summary>
        /// 逸脱コマンド実行時の文脈に含まれるViewModelのEntityIdを返します。
        /// </summary>
        /// <returns>EntityIdの一覧</returns>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // The deviance command context consists of the file product id alone.
            yield return this.FileProductId;
        }

        //===========================================================================
        // ViewData属性
        //===========================================================================

        /// <summary>
        /// StereoTypeNameの初期値
        /// </summary>
        private string _stereoTypeName;

        /// <summary>ステレオタイプ名</summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                // A new name raises PropertyChanged but, unlike the public setters, does not run
                // Validate.
                if (_stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// StereoTypeIdの初期値
        /// </summary>
        private EntityId _stereoTypeId;

        /// <summary>ステレオタイプとの関連</summary>
        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            set
            {
                // This setter follows the same pattern as FileProductId: it always stores and
                // validates, and it notifies only when the id differs apart from its version.
                EntityId oldValue = this._stereoTypeId;

                this._stereoTypeId = value;

                this.Validate();

                var entityIsChanged = (oldValue == null && this._stereoTypeId != null) ||
                                      (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId));
                if (entityIsChanged)
                {
                    this.FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// StereoTypeHierarchyの初期値
        /// </summary>
        private string _stereoTypeHierarchy;

        /// <summary>ステレオタイプ階層</summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }
            set
            {
                // A real change to the hierarchy string re-runs all five checks before notifying.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = this._stereoTypeHierarchy;
                    this._stereoTypeHierarchy = value;
                    Validate();

                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// StereoTypeNameの入力検証を行います。
        /// </summary>
        private void ValidateStereoTypeName()
        {
            // No rule is applied; a null message is reported for StereoTypeName.
            string errorMessage = null;

            this.SetValidationError(nameof(StereoTypeName), errorMessage);
        }

        /// <summary>
        /// StereoTypeIdの入力検証を行います。
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        /// <summary>
        /// StereoTypeHierarchyの入力検証を行います。
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
        }
    }
}
