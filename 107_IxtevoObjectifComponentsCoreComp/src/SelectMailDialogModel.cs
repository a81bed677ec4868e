/*
 * Root model of the mail selection dialog, holding the top-level mailbox tree and the mail the
 * user selected. CopyFromViewData obtains the mailbox model through ViewModelFactory.GetOrCreate.
 * It assigns that model through the private setter, which links it to this parent. AddChild can
 * also install the mailbox directly. SelectedMail is set from outside and is never filled from
 * view data.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ViewData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// SelectMailDialogDataに関連する検証情報を保持するクラスです。
    /// </summary>
    [ViewModel(typeof(ViewData))]
    public class SelectMailDialogModel : ViewModel
    {
        /// <summary>
        /// Mailboxの初期値
        /// </summary>
        private SelectMailDialogMailboxViewModel _mailbox;

        /// <summary>受信箱情報</summary>
        public SelectMailDialogMailboxViewModel Mailbox
        {
            get
            {
                return this._mailbox;
            }
            private set
            {
                // The comparison is by reference, so reassigning the same mailbox model does
                // nothing.
                if (_mailbox != value)
                {
                    this._mailbox = value;

                    // Assigning null clears the mailbox without any parent call.
                    if (_mailbox != null)
                    {
                        // register mailbox view model to the parent
                        this._mailbox.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged(nameof(Mailbox));
                }
            }
        }

        /// <summary>
        /// SelectMailDialogModelのインスタンスを作成します。
        /// </summary>
        public SelectMailDialogModel()
        {
        }

        /// <summary>
        /// 子ViewModelの一覧を返します。
        /// </summary>
        /// <returns>子ViewModelの一覧</returns>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The mailbox is the only child added on top of the base list.
            children.Add(this.Mailbox);
            return children;
        }

        /// <summary>
        /// 子ViewModelを追加します。
        /// </summary>
        /// <param name="childViewModel">子ViewModel</param>
        /// <param name="propertyName">子ViewModelを参照しているプロパティの名前</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Mailbox)) {
                // This writes the field directly, bypassing the setter, so no PropertyChanged
                // fires for Mailbox; the parent link is still set below.
                this._mailbox = (SelectMailDialogMailboxViewModel)childViewModel;
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel (this);
        }

        /// <summary>
        /// ViewModelとして作成したdataにViewDataからpropertyの値をセットします。
        /// </summary>
        /// <param name="viewData">コピー元</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var castedViewData = (ViewData)viewData;
            // A null mailbox in view data clears Mailbox. Otherwise GetOrCreate supplies the model
            // for that view data, and the setter links it to this parent.
            this.Mailbox = (castedViewData.Mailbox != null) ? ViewModelFactory.GetOrCreate<SelectMailDialogMailboxViewModel>(this, castedViewData.Mailbox) : null;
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

        /// <summary>
        /// SelectedMailの初期値
        /// </summary>
        private SelectMailDialogMailViewModel _selectedMail;

        /// <summary>選択メール</summary>
        public SelectMailDialogMailViewModel SelectedMail
        {
            get
            {
                return this._selectedMail;
            }
            set
            {
                // SelectedMail lives only in this model. CopyFromViewData never sets it, and a
                // notification fires only when a different mail model is assigned.
                if (_selectedMail != value)
                {
                    this._selectedMail = value;
                    FirePropertyChanged(nameof(SelectedMail), false);
                }
            }
        }
    }
}
