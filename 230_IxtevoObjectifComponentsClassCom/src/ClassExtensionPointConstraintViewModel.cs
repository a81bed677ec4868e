/*
 * Edits one constraint of a class extension point: its constraint kind, a free-text value, and an
 * optional reference given by id and display name. Changing Value also calls
 * ExtendConstraintsCollection on the parent when that parent is a ClassExtensionPointDialogModel,
 * so every edit of a value reaches the owning dialog. Values arrive from
 * ClassExtensionPointConstraintViewData in CopyFromViewData and go back in CopyToViewData, where
 * ReferenceName is left out. GetObservedEntityIds reports the own id and the reference id.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    [ViewModel(typeof(ClassExtensionPointConstraintViewData))]
    public class ClassExtensionPointConstraintViewModel : ValidatingViewModel
    {
        public ClassExtensionPointConstraintViewModel()
        {
        }



        private ClassExtensionPointConstraintKind _kind;
        public ClassExtensionPointConstraintKind Kind
        {
            get { return _kind; }
            set
            {
                // Kind is compared by value; only a different kind triggers Validate and the
                // change event.
                if (_kind != value)
                {
                    var oldValue = _kind;
                    _kind = value;
                    Validate();
                    this.FirePropertyChanged("Kind");
                }
            }
        }


        private string _value;
        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    var oldValue = _value;
                    _value = value;

                    // The parent hook runs after the field is stored and before Validate and the
                    // event, so the dialog sees the new value; with no parent, or a parent of
                    // another type, it is skipped. It also runs when CopyFromViewData assigns
                    // Value, if a parent is already set.
                    var classExtensionPointDialogModel = (ParentViewModel as ClassExtensionPointDialogModel);
                    if (classExtensionPointDialogModel != null)
                    {
                        (ParentViewModel as ClassExtensionPointDialogModel).ExtendConstraintsCollection();
                    }
                    Validate();
                    this.FirePropertyChanged("Value");
                }
            }
        }


        private string _referenceName;
        /// <summary>
        /// Display name for ReferenceId, set internally from the view data and not written back by
        /// CopyToViewData.
        /// </summary>
        public string ReferenceName
        {
            get { return _referenceName; }
            internal set
            {
                if (_referenceName != value)
                {
                    _referenceName = value;
                    this.FirePropertyChanged("ReferenceName");
                }
            }
        }


        private EntityId _referenceId;
        /// <summary>
        /// Stored and validated on every assignment; the change event fires only for null to
        /// non-null or when EqualsIgnoreVersion reports a different id.
        /// </summary>
        public EntityId ReferenceId
        {
            get { return _referenceId; }
            set
            {
                var oldValue = _referenceId;
                _referenceId = value;
                Validate();
                if ((oldValue == null && _referenceId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_referenceId) == false))
                {
                    this.FirePropertyChanged("ReferenceId");
                }
            }
        }

        /// <summary>
        /// Validate both own and children.
        /// </summary>
        protected override void Validate()
        {
            // Every validator passes null under its property name, so no property is given an
            // error message.
            ValidateKind();
            ValidateValue();
            ValidateReferenceName();
            ValidateReferenceId();
        }

        private void ValidateKind()
        {
            string errorMessage = null;
            SetValidationError("Kind", errorMessage);
        }

        private void ValidateValue()
        {
            string errorMessage = null;
            SetValidationError("Value", errorMessage);
        }

        private void ValidateReferenceName()
        {
            string errorMessage = null;
            SetValidationError("ReferenceName", errorMessage);
        }

        private void ValidateReferenceId()
        {
            string errorMessage = null;
            SetValidationError("ReferenceId", errorMessage);
        }


        /// <summary>
        /// Assigns in the order Kind, Value, ReferenceName, ReferenceId, so the Value step may call
        /// into the parent dialog before the reference is filled.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassExtensionPointConstraintViewData)viewData;
            Kind = data.Kind;
            Value = data.Value;
            ReferenceName = data.ReferenceName;
            ReferenceId = data.ReferenceId;
        }

        /// <summary>
        /// ViewData may not be in final editable state - this method should copy from view-model to view-data.
        /// Implement according to changes of ViewData in CopyFromViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Copies Kind, Value and ReferenceId; ReferenceName is left out and flows only from
            // the view data into this model.
            var data = (ClassExtensionPointConstraintViewData)viewData;
            data.Kind = Kind;
            data.Value = Value;
            data.ReferenceId = ReferenceId;
        }

        /// <summary>
        /// Yields the own EntityId, then ReferenceId, each skipped when null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ReferenceId != null)
            {
                yield return ReferenceId;
            }
        }

    }
}
