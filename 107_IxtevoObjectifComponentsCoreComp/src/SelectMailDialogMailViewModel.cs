/*
 * Shows one mail in the mail selection dialog: its subject, sender and receive time. These values
 * are copied one way from view data. The setters are internal and raise PropertyChanged only on a
 * real change. There is no validation and no copy back to view data.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ViewData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// SelectMailDialogMailViewDataに関連するデータを保持するクラスです。
    /// </summary>
    [ViewModel(typeof(ViewData))]
    public class SelectMailDialogMailViewModel : ViewModel
    {
        /// <summary>
        /// Subjectの初期値
        /// </summary>
        private string _subject;

        /// <summary>件名</summary>
        public string Subject
        {
            get
            {
                return this._subject;
            }
            internal set
            {
                // String equality is by value, so an unchanged subject raises no event.
                if (_subject != value)
                {
                    this._subject = value;
                    FirePropertyChanged(nameof(Subject));
                }
            }
        }

        /// <summary>
        /// Fromの初期値
        /// </summary>
        private string _from;

        /// <summary>送信者</summary>
        public string From
        {
            get
            {
                return this._from;
            }
            internal set
            {
                // The sender follows the same rule: it notifies only when the text actually
                // differs.
                if (_from != value)
                {
                    this._from = value;
                    FirePropertyChanged(nameof(From));
                }
            }
        }

        /// <summary>
        /// ReceiveDateTimeの初期値
        /// </summary>
        private DateTime? _receiveDateTime;

        /// <summary>受信日時</summary>
        public DateTime? ReceiveDateTime
        {
            get
            {
                return this._receiveDateTime;
            }
            internal set
            {
                // This is a lifted nullable comparison: null against null counts as equal, and
                // null against a date counts as a change. Example: a missing receive time that is
                // later filled in fires PropertyChanged once.
                if (_receiveDateTime != value)
                {
                    this._receiveDateTime = value;
                    FirePropertyChanged(nameof(ReceiveDateTime));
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
            this.Subject = castedViewData.Subject;
            this.From = castedViewData.From;
            this.ReceiveDateTime = castedViewData.ReceiveDateTime;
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
