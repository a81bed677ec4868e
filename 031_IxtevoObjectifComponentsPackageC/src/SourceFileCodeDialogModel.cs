/*
 * Holds a dialog's editable code for one source file: a name, a body, custom attributes and a
 * read-only flag. Text offers a single editable value over whichever of Body and CustomAttributes
 * is present, preferring Body. HasText records, at load time only, whether either one was present.
 * CopyFromViewData loads name, body and custom attributes from SourceFileCodeDialogData through
 * their setters, and CopyToViewData writes the same three back. The Name, Body and
 * CustomAttributes setters revalidate before notifying, while IsReadOnly and Text do not.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(SourceFileCodeDialogData))]
    public class SourceFileCodeDialogModel : ValidatingViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string Body
        {
            get
            {
                return _body;
            }

            set
            {
                if (_body != value)
                {
                    string oldValue = _body;
                    _body = value;
                    Validate();
                    FirePropertyChanged("Body");
                }
            }
        }

        /// <summary>
        /// Runs five checks, including one for Text. Each passes null to SetValidationError for its
        /// key.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateBody();
            ValidateCustomAttributes();
            ValidateText();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateBody()
        {
            string validationError = null;

            SetValidationError("Body", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            SourceFileCodeDialogData sourceViewData = (SourceFileCodeDialogData)viewData;
            Name = sourceViewData.Name;
            Body = sourceViewData.Body;
            CustomAttributes = sourceViewData.CustomAttributes;
            // HasText is computed only here, from the incoming view data, and is not recalculated
            // when Body or CustomAttributes change later. For example, a null Body with
            // CustomAttributes "" gives true, because an empty string is non-null.
            _hasText = sourceViewData.Body != null || sourceViewData.CustomAttributes != null;
        }

        /// <summary>
        /// Text and HasText are not written, since Text's value is already carried by Body or
        /// CustomAttributes.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            SourceFileCodeDialogData targetViewData = (SourceFileCodeDialogData)viewData;
            targetViewData.Name = Name;
            targetViewData.Body = Body;
            targetViewData.CustomAttributes = CustomAttributes;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region HasText

        /// <summary>
        /// Read-only to callers; its value changes only when CopyFromViewData runs.
        /// </summary>
        public bool HasText
        {
            get
            {
                return _hasText;
            }
        }

        #endregion

        #region CustomAttributes

        public string CustomAttributes
        {
            get
            {
                return _customAttributes;
            }

            set
            {
                if (_customAttributes != value)
                {
                    string oldValue = _customAttributes;
                    _customAttributes = value;
                    Validate();
                    FirePropertyChanged("CustomAttributes");
                }
            }
        }

        private void ValidateCustomAttributes()
        {
            string validationError = null;

            SetValidationError("CustomAttributes", validationError);
        }

        #endregion

        #region Text

        public string Text
        {
            get
            {
                // Body wins whenever it is non-null. For example, Body null with CustomAttributes
                // "attr" reads "attr", and Body "x" reads "x" whatever CustomAttributes holds.
                return _body ?? _customAttributes;
            }

            // A write goes to Body when it is non-null, otherwise to CustomAttributes when that is
            // non-null. When both are null, the value is dropped.
            set
            {
                // Writes the backing field directly rather than through the Body setter, so no
                // Validate or FirePropertyChanged follows. Writing null here clears Body, after
                // which reads and writes fall through to CustomAttributes.
                if (_body != null)
                {
                    if (_body != value)
                    {
                        _body = value;
                    }
                }

                else if (_customAttributes != null)
                {
                    if (_customAttributes != value)
                    {
                        _customAttributes = value;
                    }
                }
            }
        }

        private void ValidateText()
        {
            string validationError = null;

            SetValidationError("Text", validationError);
        }

        #endregion

        #region IsReadOnly

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                // Compares, stores and notifies without running Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError("IsReadOnly", validationError);
        }

        #endregion

        #region Fields

        private string _name;
        private string _body;
        private bool _hasText;
        private string _customAttributes;
        private bool _isReadOnly;

        #endregion
    }
}
