/*
 * Backs a dialog that inserts a document template tied to a context stereotype. CopyFromViewData
 * loads the name, data format, template content, stereotype id, element view and lookup
 * dictionaries from InsertDocumentTemplateDialogData, and CopyToViewData writes the same fields
 * back. Each public setter that accepts a change reruns Validate, which refreshes an error entry
 * for every property; of the shown checks, only ValidateName produces a message. The element view
 * is held as a child model, with its parent link set both by its setter and by AddChild. The
 * observed ids are the dialog's own id and the stereotype id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(InsertDocumentTemplateDialogData))]
    public class InsertDocumentTemplateDialogModel : ValidatingViewModel
    {
        private string _templateContent;
        public string TemplateContent
        {
            get
            {
                return _templateContent;
            }

            // Internal setter with no Validate call: template content arrives from view data and
            // does not affect validation state when it changes.
            internal set
            {
                if (_templateContent == value)
                {
                    return;
                }

                _templateContent = value;
                FirePropertyChanged(nameof(TemplateContent));
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            // Validate runs before the Name notification, so the name error entry is already
            // current when listeners are told of the change.
            set
            {
                // String == is ordinal, and null and "" count as different values, so switching
                // between them counts as a change.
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

        private EntityId _contextStereoTypeId;
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }

            set
            {
                // There is no equality guard, so every assignment reruns Validate, even when the
                // id is unchanged.
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;

                Validate();

                // Notifies only on a real change of stereotype: null to an id fires; an id
                // replaced by one that EqualsIgnoreVersion reports equal does not fire; null to
                // null does not fire.
                if ((oldValue == null && _contextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged(nameof(ContextStereoTypeId));
                }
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
                // Compared by reference, so a new ElementViewModel instance counts as a change
                // even when it wraps the same element data.
                if (ReferenceEquals(_elementView, value))
                {
                    return;
                }

                _elementView = value;
                // A null view is stored without a parent link. A non-null view is attached to this
                // dialog as its parent before validation runs.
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
        /// changed, so every error entry is recomputed from the current state.
        /// </summary>
        protected override void Validate()
        {
            ValidateTemplateContent();
            ValidateName();
            ValidateContextStereoTypeId();
            ValidateElementView();
            ValidateDataFormat();
            ValidateNewlySelectedContextStereoTypeName();
            ValidateNewlySelectedPackageName();
            ValidateExistingBookmarks();
            ValidateExistingQueryInstances();
            ValidateCalculatedChecksum();
            ValidateExistingDashBoardItems();
        }

        private void ValidateTemplateContent()
        {
            string validationError = null;

            SetValidationError(nameof(TemplateContent), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            // Null and empty names fail with the localized message. A name made only of spaces
            // passes, because IsNullOrEmpty does not trim.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateContextStereoTypeId()
        {
            string validationError = null;

            SetValidationError(nameof(ContextStereoTypeId), validationError);
        }

        private void ValidateElementView()
        {
            string validationError = null;

            SetValidationError(nameof(ElementView), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Adds the element view to the base children so that operations walking the child list
            // also reach it.
            List<ViewModel> children = base.GetChildren();

            children.Add(_elementView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ElementView))
            {
                // Writes the field directly and bypasses the ElementView setter, so adding a child
                // this way runs no validation and raises no ElementView notification.
                _elementView = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for both branches, so every child added through AddChild ends up with this
            // dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            InsertDocumentTemplateDialogData insertDocumentTemplateDialogData = (InsertDocumentTemplateDialogData)viewData;
            // Each assignment goes through its setter, so a single load can run Validate several
            // times, once for each value that differs from the current one.
            Name = insertDocumentTemplateDialogData.Name;
            DataFormat = insertDocumentTemplateDialogData.DataFormat;
            TemplateContent = insertDocumentTemplateDialogData.TemplateContent;
            ContextStereoTypeId = insertDocumentTemplateDialogData.ContextStereoTypeId;
            ExistingBookmarks = insertDocumentTemplateDialogData.ExistingBookmarks;
            ExistingQueryInstances = insertDocumentTemplateDialogData.ExistingQueryInstances;
            CalculatedChecksum = insertDocumentTemplateDialogData.CalculatedChecksum;
            ExistingDashBoardItems = insertDocumentTemplateDialogData.ExistingDashBoardItems;

            // The factory either reuses or creates the child model for the element view data, with
            // this dialog as owner. Data without an element view sets the property to null.
            ElementView = insertDocumentTemplateDialogData.ElementView != null
                ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, insertDocumentTemplateDialogData.ElementView)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            InsertDocumentTemplateDialogData insertDocumentTemplateDialogData = (InsertDocumentTemplateDialogData)viewData;
            insertDocumentTemplateDialogData.Name = Name;
            insertDocumentTemplateDialogData.DataFormat = DataFormat;
            insertDocumentTemplateDialogData.TemplateContent = TemplateContent;
            insertDocumentTemplateDialogData.ContextStereoTypeId = ContextStereoTypeId;
            // Turns the child model back into its view data; a null ElementView writes null.
            insertDocumentTemplateDialogData.ElementView = ElementView?.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>();
            // The dictionaries are assigned by reference, so after the copy the view data and this
            // model share the same instances.
            insertDocumentTemplateDialogData.ExistingBookmarks = ExistingBookmarks;
            insertDocumentTemplateDialogData.ExistingQueryInstances = ExistingQueryInstances;
            insertDocumentTemplateDialogData.CalculatedChecksum = CalculatedChecksum;
            insertDocumentTemplateDialogData.ExistingDashBoardItems = ExistingDashBoardItems;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids and skips any that is null. The dialog's own id comes
            // before the stereotype id.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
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
                // A null-to-empty switch counts as a change here, as it does for Name, and
                // triggers validation and a notification.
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

        private string _newlySelectedContextStereoTypeName;

        public string NewlySelectedContextStereoTypeName
        {
            get
            {
                return _newlySelectedContextStereoTypeName;
            }

            set
            {
                // There is no equality guard: assigning the same name again still reruns Validate
                // and raises a notification.
                _newlySelectedContextStereoTypeName = value;

                Validate();
                // Raises the notification for DisplayedContextStereoTypeName, not for
                // NewlySelectedContextStereoTypeName itself.
                FirePropertyChanged(nameof(DisplayedContextStereoTypeName));
            }
        }

        public string DisplayedContextStereoTypeName
        {
            // Maps null to an empty string, so the displayed name is never null.
            get { return _newlySelectedContextStereoTypeName ?? string.Empty; }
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
                // The notification goes to DisplayedPackageName; the matching property in the
                // document dialog is called DisplayedParentName instead.
                FirePropertyChanged(nameof(DisplayedPackageName));
            }
        }

        public string DisplayedPackageName
        {
            get { return _newlySelectedPackageName ?? string.Empty; }
        }

        private void ValidateNewlySelectedContextStereoTypeName()
        {
            string validationError = null;

            SetValidationError(nameof(NewlySelectedContextStereoTypeName), validationError);
        }

        private void ValidateNewlySelectedPackageName()
        {
            string validationError = null;

            SetValidationError(nameof(NewlySelectedPackageName), validationError);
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
                // Compared by reference only: a different dictionary with the same entries counts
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
                // Uses the same reference rule as ExistingBookmarks, so in-place edits are not
                // noticed.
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
                // Uses ordinal string equality, so checksums that differ only in letter case count
                // as different values.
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
