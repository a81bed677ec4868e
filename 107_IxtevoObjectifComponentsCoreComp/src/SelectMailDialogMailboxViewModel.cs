/*
 * Models one mailbox in the mail selection dialog as a tree node: a name, nested child mailboxes
 * of the same type, and the mails it holds. Each child list is a private ViewModelCollection
 * exposed through a ReadOnlyObservableCollection wrapper built in the constructor. Outside code
 * therefore sees changes but cannot add or remove items. CopyFromViewData fills the name and both
 * collections from view data. AddChild and GetChildren let the framework attach and enumerate the
 * same children by property name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ViewData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectMailDialogMailboxViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// SelectMailDialogMailboxViewDataに関連するデータを保持するクラスです。
    /// </summary>
    [ViewModel(typeof(ViewData))]
    public class SelectMailDialogMailboxViewModel : ViewModel
    {
        /// <summary>
        /// MailboxNameの初期値
        /// </summary>
        private string _mailboxName;

        /// <summary>受信箱名</summary>
        public string MailboxName
        {
            get
            {
                return this._mailboxName;
            }
            internal set
            {
                if (_mailboxName != value)
                {
                    this._mailboxName = value;
                    FirePropertyChanged(nameof(MailboxName));
                }
            }
        }

        /// <summary>受信箱のコレクション</summary>
        public ReadOnlyObservableCollection<SelectMailDialogMailboxViewModel> Mailboxes
        {
            get;
            private set;
        }
        /// <summary>
        /// This is the backing list for Mailboxes; only AddChild and CopyFromViewData change it.
        /// </summary>
        private readonly ViewModelCollection<SelectMailDialogMailboxViewModel> _mailboxes = new ViewModelCollection<SelectMailDialogMailboxViewModel>();

        /// <summary>メールのコレクション</summary>
        public ReadOnlyObservableCollection<SelectMailDialogMailViewModel> Mails
        {
            get;
            private set;
        }
        /// <summary>
        /// This is the backing list for Mails, changed the same way as the mailbox list.
        /// </summary>
        private readonly ViewModelCollection<SelectMailDialogMailViewModel> _mails = new ViewModelCollection<SelectMailDialogMailViewModel>();

        /// <summary>
        /// SelectMailDialogMailboxViewModelのインスタンスを作成します。
        /// </summary>
        public SelectMailDialogMailboxViewModel()
        {
            // The wrappers are created once and stay bound to the backing collections, so later
            // additions and removals show through them.
            this.Mailboxes = new ReadOnlyObservableCollection<SelectMailDialogMailboxViewModel>(this._mailboxes);
            this.Mails = new ReadOnlyObservableCollection<SelectMailDialogMailViewModel>(this._mails);
        }

        /// <summary>
        /// 子ViewModelの一覧を返します。
        /// </summary>
        /// <returns>子ViewModelの一覧</returns>
        protected override List<ViewModel> GetChildren()
        {
            // The result holds the base class's children, then every child mailbox, then every
            // mail.
            var children = base.GetChildren();
            children.AddRange(this._mailboxes.Cast<ViewModel>());
            children.AddRange(this._mails.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// 子ViewModelを追加します。
        /// </summary>
        /// <param name="childViewModel">子ViewModel</param>
        /// <param name="propertyName">子ViewModelを参照しているプロパティの名前</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name chooses the target list; a name that matches neither list falls
            // back to the base class.
            if (propertyName == nameof(Mailboxes))
            {
                this._mailboxes.Add((SelectMailDialogMailboxViewModel)childViewModel);
            }
            else if (propertyName == nameof(Mails))
            {
                this._mails.Add((SelectMailDialogMailViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set in every branch, including the base fallback.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// ViewModelとして作成したdataにViewDataからpropertyの値をセットします。
        /// </summary>
        /// <param name="viewData">コピー元</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var castedViewData = (ViewData)viewData;
            // The name is set before the collections, and its internal setter notifies only on a
            // change.
            this.MailboxName = castedViewData.MailboxName;
            this._mailboxes.CopyFromViewDataCollection(this, castedViewData.Mailboxes);
            this._mails.CopyFromViewDataCollection(this, castedViewData.Mails);
        }

        /// <summary>
        /// フレームワークからこのViewModelが値変更の通知を受け取ることができるEntityIdを返します。
        /// </summary>
        /// <returns>EntityIdの一覧</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Child mailboxes and mails are not included here; only this node's own id is
            // observed.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
