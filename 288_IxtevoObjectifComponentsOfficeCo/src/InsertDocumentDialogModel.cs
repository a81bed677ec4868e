/*
 * Backs a dialog that inserts a document. CopyFromViewData loads the name, data format, content,
 * context element, element view and lookup dictionaries from InsertDocumentDialogData, and
 * CopyToViewData writes them back. Each public setter that accepts a change reruns Validate, which
 * refreshes one error entry per property; of the shown checks, only an empty Name yields a
 * message. The element view is a child model: its setter and AddChild both make this dialog its
 * parent, and GetChildren lists it with the base children. The observed entities are the dialog's
 * own id and the context element id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(InsertDocumentDialogData))]
    public class InsertDocumentDialogModel : ValidatingViewModel
    {
        private string _content;
        public string Content
        {
            get
            {
                return _content;
            }

            // Internal setter with no Validate step: Content is filled from view data, and
            // changing it never reruns validation, unlike the public properties.
            internal set
            {
                if (_content == value)
                {
                    return;
                }

                _content = value;
                FirePropertyChanged(nameof(Content));
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            // Validate runs before the notification, so the Name error entry is updated before
            // listeners hear of the new value. Setting "" records the localized empty-name
            // message, and setting "Report" records none.
            set
            {
                if (_name == value)
                {
                    return;
                }

                string oldValue = _name;
                _name = value;

                Validate();
                FirePropertyChanged(nameof(Name));
            }
        }

        private ElementViewModel _elementView;
        public ElementViewModel ElementView
        {
            get
            {
                return _elementView;
            }

            set
            {
                // Compared by reference: another ElementViewModel instance counts as a change even
                // if it holds the same element data.
                if (ReferenceEquals(_elementView, value))
                {
                    return;
                }

                _elementView = value;
                // A null view is stored without a parent link. A non-null view is attached to this
                // dialog as its parent.
                if (_elementView != null)
                {
                    _elementView.SetParentViewModel(this);
                }

                Validate();
                FirePropertyChanged(nameof(ElementView));
            }
        }

        /// <summary>
        /// Every per-property check runs on each call, not only the one for the property that
        /// changed, so each error entry is recomputed from the current state.
        /// </summary>
        protected override void Validate()
        {
            ValidateContent();
            ValidateName();
            ValidateElementView();
            ValidateDataFormat();
            ValidateNewlySelectedContextElementName();
            ValidateNewlySelectedPackageName();
            ValidateContextElementId();
            ValidateExistingBookmarks();
            ValidateExistingQueryInstances();
            ValidateCalculatedChecksum();
            ValidateExistingDashBoardItems();
        }

        private void ValidateContent()
        {
            string validationError = null;

            SetValidationError(nameof(Content), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            // Null and empty names both fail. A name of only spaces passes, because IsNullOrEmpty
            // does not trim.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateElementView()
        {
            string validationError = null;

            SetValidationError(nameof(ElementView), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Extends the base list with the element view so that operations walking the children
            // also reach it.
            List<ViewModel> children = base.GetChildren();

            children.Add(_elementView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ElementView))
            {
                // Stores the element view directly in the field and bypasses the ElementView
                // setter, so this path runs no Validate and raises no notification.
                _elementView = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for both branches, so any child added through AddChild points back to this
            // dialog.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            InsertDocumentDialogData insertDocumentDialogData = (InsertDocumentDialogData)viewData;
            // Each assignment goes through its setter, so loading one view data can run Validate
            // many times, once for each value that changes.
            Name = insertDocumentDialogData.Name;
            DataFormat = insertDocumentDialogData.DataFormat;
            Content = insertDocumentDialogData.Content;
            ContextElementId = insertDocumentDialogData.ContextElementId;
            ExistingBookmarks = insertDocumentDialogData.ExistingBookmarks;
            ExistingQueryInstances = insertDocumentDialogData.ExistingQueryInstances;
            CalculatedChecksum = insertDocumentDialogData.CalculatedChecksum;
            ExistingDashBoardItems = insertDocumentDialogData.ExistingDashBoardItems;

            // The factory reuses or creates the child model for the element view data, with this
            // dialog as owner. A missing element view in the data sets the property to null.
            ElementView = insertDocumentDialogData.ElementView != null
                ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, insertDocumentDialogData.ElementView)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            InsertDocumentDialogData insertDocumentDialogData = (InsertDocumentDialogData)viewData;
            insertDocumentDialogData.Name = Name;
            insertDocumentDialogData.DataFormat = DataFormat;
            insertDocumentDialogData.Content = Content;
            insertDocumentDialogData.ContextElementId = ContextElementId;
            // Converts the child model back into its view data; a null ElementView writes null.
            insertDocumentDialogData.ElementView = ElementView?.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>();
            // The dictionaries are assigned by reference, so after the copy the view data and this
            // model share the same instances.
            insertDocumentDialogData.ExistingBookmarks = ExistingBookmarks;
            insertDocumentDialogData.ExistingQueryInstances = ExistingQueryInstances;
            insertDocumentDialogData.CalculatedChecksum = CalculatedChecksum;
            insertDocumentDialogData.ExistingDashBoardItems = ExistingDashBoardItems;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids and skips any that is null. The dialog's own id comes
            // before the context element id.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }

        private string _dataFormat;
        public string DataFormat
        {
            get
            {
                return _dataFormat;
            }

            set
            {
                // String == is ordinal, and null and "" are different values, so a switch between
                // them reruns Validate and notifies.
                if (_dataFormat == value)
                {
                    return;
                }

                string oldValue = _dataFormat;
                _dataFormat = value;

                Validate();
                FirePropertyChanged(nameof(DataFormat));
            }
        }

        private void ValidateDataFormat()
        {
            string validationError = null;

            SetValidationError(nameof(DataFormat), validationError);
        }

        private string _newlySelectedContextElementName;

        public string NewlySelectedContextElementName
        {
            get
            {
                return _newlySelectedContextElementName;
            }

            set
            {
                // There is no equality guard: every assignment, even of the same name, reruns
                // Validate and raises a notification.
                _newlySelectedContextElementName = value;

                Validate();
                // Raises the notification for DisplayedContextElementName, not for
                // NewlySelectedContextElementName itself.
                FirePropertyChanged(nameof(DisplayedContextElementName));
            }
        }

        public string DisplayedContextElementName
        {
            // Maps null to an empty string, so the displayed text is never null.
            get { return _newlySelectedContextElementName ?? string.Empty; }
        }

        private string _newlySelectedPackageName;

        public string NewlySelectedPackageName
        {
            get
            {
                return _newlySelectedPackageName;
            }

            set
            {
                _newlySelectedPackageName = value;

                Validate();
                // The notification goes to DisplayedParentName, whose name differs from the
                // NewlySelectedPackageName property that feeds it.
                FirePropertyChanged(nameof(DisplayedParentName));
            }
        }

        public string DisplayedParentName
        {
            get { return _newlySelectedPackageName ?? string.Empty; }
        }

        private void ValidateNewlySelectedContextElementName()
        {
            string validationError = null;

            SetValidationError(nameof(NewlySelectedContextElementName), validationError);
        }

        private void ValidateNewlySelectedPackageName()
        {
            string validationError = null;

            SetValidationError(nameof(NewlySelectedPackageName), validationError);
        }

        private EntityId _contextElementId;
        public EntityId ContextElementId
        {
            get
            {
                return _contextElementId;
            }

            set
            {
                // There is no equality guard, so Validate runs on every assignment. The old value
                // is kept only to decide whether to notify.
                EntityId oldValue = _contextElementId;
                _contextElementId = value;

                Validate();

                // Notifies only on a real change: null to an id fires; an id replaced by one that
                // EqualsIgnoreVersion reports equal does not fire; null to null does not fire.
                if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        private void ValidateContextElementId()
        {
            string validationError = null;

            SetValidationError(nameof(ContextElementId), validationError);
        }

        private Dictionary<string, string> _existingBookmarks;
        public Dictionary<string, string> ExistingBookmarks
        {
            get
            {
                return _existingBookmarks;
            }

            set
            {
                // Compared by reference only: a different dictionary with identical entries counts
                // as a change, while edits made inside the current dictionary raise nothing.
                if (ReferenceEquals(_existingBookmarks, value))
                {
                    return;
                }

                Dictionary<string, string> oldValue = _existingBookmarks;
                _existingBookmarks = value;

                Validate();
                FirePropertyChanged(nameof(ExistingBookmarks));
            }
        }

        private void ValidateExistingBookmarks()
        {
            string validationError = null;

            SetValidationError(nameof(ExistingBookmarks), validationError);
        }

        /// <summary>
        /// Lets callers assign the base OwnerEntityId, which no other member of this class changes.
        /// </summary>
        public void SetOwnerEntityId(EntityId ownerEntityId)
        {
            OwnerEntityId = ownerEntityId;
        }

        #region ExistingQueryInstances
        private Dictionary<string, string> _existingQueryInstances;
        public Dictionary<string, string> ExistingQueryInstances
        {
            get
            {
                return _existingQueryInstances;
            }

            set
            {
                // Uses the same reference rule as ExistingBookmarks, so in-place edits go
                // unnoticed.
                if (ReferenceEquals(_existingQueryInstances, value))
                {
                    return;
                }

                Dictionary<string, string> oldValue = _existingQueryInstances;
                _existingQueryInstances = value;

                Validate();
                FirePropertyChanged(nameof(ExistingQueryInstances));
            }
        }

        private void ValidateExistingQueryInstances()
        {
            string validationError = null;

            SetValidationError(nameof(ExistingQueryInstances), validationError);
        }
        #endregion

        #region CalculatedChecksum
        private string _calculatedChecksum;
        public string CalculatedChecksum
        {
            get
            {
                return _calculatedChecksum;
            }

            set
            {
                // Uses ordinal comparison, so checksums that differ only in letter case count as a
                // change.
                if (_calculatedChecksum == value)
                {
                    return;
                }

                string oldValue = _calculatedChecksum;
                _calculatedChecksum = value;

                Validate();
                FirePropertyChanged(nameof(CalculatedChecksum));
            }
        }

        private void ValidateCalculatedChecksum()
        {
            string validationError = null;

            SetValidationError(nameof(CalculatedChecksum), validationError);
        }
        #endregion

        #region ExistingDashBoardItems
        private Dictionary<string, string> _existingDashBoardItems;
        public Dictionary<string, string> ExistingDashBoardItems
        {
            get
            {
                return _existingDashBoardItems;
            }

            set
            {
                // Uses the same reference rule as the other dictionaries: a replacement instance
                // fires, an in-place edit does not.
                if (ReferenceEquals(_existingDashBoardItems, value))
                {
                    return;
                }

                Dictionary<string, string> oldValue = _existingDashBoardItems;
                _existingDashBoardItems = value;

                Validate();
                FirePropertyChanged(nameof(ExistingDashBoardItems));
            }
        }

        private void ValidateExistingDashBoardItems()
        {
            string validationError = null;

            SetValidationError(nameof(ExistingDashBoardItems), validationError);
        }
        #endregion
    }
}
