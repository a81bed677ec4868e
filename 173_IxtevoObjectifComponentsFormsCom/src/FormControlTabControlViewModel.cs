/*
 * Keeps the designer and runtime state of a tab control: an ordered, observable list of tab page
 * view-models that can be created, inserted, moved and removed, exposed read-only to bindings and
 * to the tree of sub-elements. In designer context every change to that list recomputes
 * TabOrderHash from the page names, and the hash setter then revalidates the control and raises a
 * change notification. CopyFromViewData and CopyToViewData move the hash and the pages between
 * this view-model and its view data, while GetChildren and AddChild let the framework treat the
 * pages as children of this control. The tab position string is not held here but read from and
 * written to the settings of the top-most dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// Wraps all logic for a control which shows a <see cref="System.Windows.Controls.TabControl"/>.
    /// </summary>
    [ViewModel(typeof(FormControlTabControlViewData))]
    [FormControl(UsabilityKind.Enabled,
        toolboxGroup: ToolboxGroupKind.Arrangement,
        controlSupportedUsageKind: FormControlSupportedUsageKind.EditElementProperties)]
    public class FormControlTabControlViewModel : FormControlViewModel, IFormControlTabControlView
    {
    #region property: TabPages

        // NOTE: This property must be read-only since it is exposed via an interface.

        private readonly ViewModelCollection<FormControlTabPageViewModel> _tabPages = new ViewModelCollection<FormControlTabPageViewModel>();
        /// <summary>
        /// Returns the collection of tab pages.
        /// </summary>
        public ReadOnlyObservableCollection<FormControlTabPageViewModel> TabPages { get; private set; }

        /// <summary>
        /// Returns the collection of tab pages.
        /// </summary>
        IEnumerable<IFormControlPanelView> IFormControlTabControlView.TabPages => TabPages;

        /// <summary>
        /// Creates a new <see cref="FormControlTabPageViewModel"/>, initializes
        /// it locally if <paramref name="localInitialization"/> is true and adds it to <see cref="TabPages"/>.
        /// </summary>
        /// <param name="localInitialization">determines whether the view-model shall be initialized
        /// by its localized version ( <see cref="ViewModel.InitNew"/>) or not ( <see cref="ViewModelService.InitViewModel{T}"/>)</param>
        /// <returns>the initialized item</returns>
        public FormControlTabPageViewModel CreateItemInTabPages(bool localInitialization)
        {
            FormControlTabPageViewModel item;

            // Local initialization calls InitNew with this control's EntityId and the control
            // itself; otherwise creation and setup are left to ViewModelService, which is handed
            // this control.
            if (localInitialization)
            {
                item = new FormControlTabPageViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<FormControlTabPageViewModel>(this);
            }

            // Adding raises CollectionChanged, so in designer context the tab order hash already
            // reflects the new page by the time the item is returned.
            _tabPages.Add(this, item);
            return item;
        }

        public void RemoveItemFromTabPages(FormControlTabPageViewModel item)
        {
            _tabPages.Remove(item);
        }

    #endregion

        public FormControlTabControlViewModel()
        {
            // The read-only wrapper must exist before InitSubElements runs, because the composite
            // list is built over TabPages; subscribing here means every later add, insert, move,
            // remove or clear reaches TabPages_CollectionChanged.
            TabPages = new ReadOnlyObservableCollection<FormControlTabPageViewModel>(_tabPages);
            _tabPages.CollectionChanged += TabPages_CollectionChanged;
            InitSubElements();
        }

        #region Model Validation

        private void TabPages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Outside the designer the hash is left as it was loaded from view data.
            if (!IsDesignerContext)
            {
                return;
            }

            // Sets the tab page order hash.
            var sb = new StringBuilder();

            // Names are joined in current order, each followed by an underscore: pages A and B
            // give A_B_, and swapping them gives B_A_ and so a different hash.
            foreach (var tabPage in TabPages)
            {
                sb.Append(tabPage.Name + "_");
            }

            // The int hash is widened to long; the setter only revalidates and notifies when the
            // value differs from the stored one.
            TabOrderHash = sb.ToString().GetHashCode();
        }

        protected override void Validate()
        {
            // Base checks run first, then one entry per property of this control, each passed a
            // null message.
            base.Validate();
            ValidateTabPages();
            ValidateTabPositionSettings();
            ValidateTabOrderHash();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateTabPages()
        {
            string message = null;
            SetValidationError(nameof(TabPages), message);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Tab pages are appended after the base children, in tab order.
            children.AddRange(_tabPages.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(TabPages))
            {
                // The cast throws InvalidCastException if a child of another type arrives under
                // this property name.
                _tabPages.Add(((FormControlTabPageViewModel)childViewModel));
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Both branches end here, so every child added through this method gets this control
            // as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies data from viewData to the view-model.
        /// </summary>
        /// <remarks>The argument is type casted to the appropriate view-data type</remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            base.CopyFromViewData(viewData);

            var viewDataTyped = (FormControlTabControlViewData)viewData;

            // Copy properties.

            TabOrderHash = viewDataTyped.TabOrderHash;

            // The hash is assigned before the pages are copied; if copying changes the collection
            // in designer context, the handler recomputes the hash from the copied names and
            // replaces the loaded value.
            _tabPages.CopyFromViewDataCollection(this, viewDataTyped.TabPages);
        }

        /// <summary>
        /// Copies data from the view-model to viewData.
        /// </summary>
        /// <remarks>The argument is type casted to the appropriate view-data type</remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            base.CopyToViewData(viewData);

            var viewDataTyped = (FormControlTabControlViewData)viewData;

            // Copy properties.

            viewDataTyped.TabOrderHash = TabOrderHash;

            viewDataTyped.TabPages = _tabPages.GetViewDataCollection<FormControlTabPageViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This control's own id comes first and only when set; the iterator is lazy, so
            // nothing runs until it is enumerated.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            foreach (var entityId in base.GetObservedEntityIds())
            {
                yield return entityId;
            }
        }

        #endregion

        #region Implementation of IFormControlTabControlView

        public void AddTabPage(FormControlTabPageViewModel formTabPage)
        {
            _tabPages.Add(formTabPage);
        }

        public void InsertTabPage(int index, FormControlTabPageViewModel formTabPage)
        {
            _tabPages.Insert(index, formTabPage);
        }

        public void RemoveTabPage(FormControlTabPageViewModel formTabPage)
        {
            _tabPages.Remove(formTabPage);
        }

        public void RemoveAtTabPages(int index)
        {
            _tabPages.RemoveAt(index);
        }

        public void MoveTabPage(FormControlTabPageViewModel tabPage, int index)
        {
            // IndexOf yields -1 for a page that is not in the list, and that value is passed
            // straight to Move.
            _tabPages.Move(_tabPages.IndexOf(tabPage), index);
        }
        
        public int FindIndexTabPage(Predicate<FormControlTabPageViewModel> match)
        {
            // With no match FirstOrDefault gives null, and IndexOf(null) then gives -1 unless the
            // list holds a null entry; with a match, the index of its first occurrence is
            // returned.
            var item = this._tabPages.FirstOrDefault(tabPage => match(tabPage));
            return _tabPages.IndexOf(item);
        }

        public void ClearTabPages()
        {
            _tabPages.Clear();
        }

        public bool AllChildrenValuesAreEmptyOrDefault
        {
            get
            {
                // True only when this control's own values and those of every page, each page
                // checking its own children, are empty or default; with no pages, only the
                // control's own values count.
                if (!PropertyValuesAreEmptyOrDefault)
                {
                    return false;
                }

                if (TabPages.Any(tabPageViewModel => !tabPageViewModel.AllChildrenValuesAreEmptyOrDefault ))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        public string TabPositionSettings
        {
            // The value lives on the top-most dialog's settings, so all tab controls under one
            // dialog share it; it is null when the top-most view-model is not a FormDialogModel or
            // has no settings.
            get => (TopMostViewModel as FormDialogModel)?.DialogSettings?.TabPositionSettings;
            set
            { 
                var dialogSettings = (TopMostViewModel as FormDialogModel)?.DialogSettings;

                // Without such settings the value is dropped; no change notification is raised by
                // this setter in either case.
                if (dialogSettings != null)
                {
                    dialogSettings.TabPositionSettings = value;
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string message = null;
            SetValidationError(nameof(TabPositionSettings), message);
        }

        #region Model Validation

        private long _tabOrderHash;
        public long TabOrderHash
        {
            get => _tabOrderHash;
            set
            {
                // Validate runs before the notification, so listeners already see the validation
                // state for the new hash.
                if (_tabOrderHash != value)
                {
                    var oldValue = _tabOrderHash;
                    _tabOrderHash = value;
                    Validate();
                    FirePropertyChanged(nameof(TabOrderHash));
                }
            }
        }

        private void ValidateTabOrderHash()
        {
            string message = null;
            SetValidationError(nameof(TabOrderHash), message);
        }
        #endregion

        /// <summary>
        /// A new list is built on each read, naming ToolTip as hidden for this control.
        /// </summary>
        internal override List<string> HiddenProperties => new List<string>
        {
            nameof(ToolTip)
        };

        #region SubElements

        private ObservableCompositeList _subElements;

        private void InitSubElements()
        {
            // The list is built over the read-only wrapper, which is a live view of _tabPages, so
            // later page changes show up through SubElements without more wiring.
            var compositeList = new ObservableCompositeList();
            compositeList.AddList(TabPages);
            _subElements = compositeList;
        }

        public ObservableCompositeList SubElements
        {
            get => _subElements;
        }

        private TreeViewSortCriteria _subElementsSortCriteria;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                // Unlike the other setters in this class, this one does not call Validate.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;
            SetValidationError(nameof(SubElementsSortCriteria), message);
        }
        #endregion

        /// <summary>
        /// Both directions, where the text box prefers horizontal only.
        /// </summary>
        public override StretchingKind PreferedStretching => StretchingKind.Both;
        public override void OnCurrentCultureChanged()
        {
            // This control's bindable properties are refreshed first, then each page is told of
            // the culture change in tab order.
            FireBindablePropertiesChanged();
            foreach (var tabPage in TabPages)
            {
                tabPage.OnCurrentCultureChanged();
            }
        }
    }
}
