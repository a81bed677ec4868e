/*
 * Presents the result of a mailbox connection test: whether the configuration worked, and the
 * error text. Values arrive only through CopyFromViewData. Both setters are internal, there is no
 * validation, and nothing is copied back to view data.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ViewData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ProjectMailboxConfigurationTestResultData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// ProjectMailboxConfigurationTestResultDataに関連するデータを保持するクラスです。
    /// </summary>
    [ViewModel(typeof(ViewData))]
    public class ProjectMailboxConfigurationTestResultModel : ViewModel
    {
        /// <summary>
        /// IsConfigurationValidの初期値
        /// </summary>
        private bool _isConfigurationValid;

        /// <summary>接続確認結果</summary>
        public bool IsConfigurationValid
        {
            get
            {
                return this._isConfigurationValid;
            }
            internal set
            {
                // A notification fires only on a real change, so loading the same result again
                // raises nothing.
                if (_isConfigurationValid != value)
                {
                    this._isConfigurationValid = value;
                    FirePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        /// <summary>
        /// ConnectionErrorの初期値
        /// </summary>
        private string _connectionError;

        /// <summary>接続エラー</summary>
        public string ConnectionError
        {
            get
            {
                return this._connectionError;
            }
            internal set
            {
                // Strings compare by value, so an identical error text raises no event.
                if (_connectionError != value)
                {
                    this._connectionError = value;
                    FirePropertyChanged(nameof(ConnectionError));
                }
            }
        }

        /// <summary>
        /// ViewModelとして作成したdataにViewDataからpropertyの値をセットします。
        /// </summary>
        /// <param name="viewData">コピー元</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of any other type.
            var castedViewData = (ViewData)viewData;
            this.IsConfigurationValid = castedViewData.IsConfigurationValid;
            this.ConnectionError = castedViewData.ConnectionError;
        }

        /// <summary>
        /// フレームワークからこのViewModelが値変更の通知を受け取ることができるEntityIdを返します。
        /// </summary>
        /// <returns>EntityIdの一覧</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this model's own id is observed, and only when it is set.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
