/*
 * View model for a single "extends" relationship between two use cases: it holds the two use case
 * names and ids, a stereotype name and id, a name, a query-only flag and a list of extension-point
 * child view models. CopyFromViewData loads a UseCaseExtendsLinkSingleSemanticViewData through the
 * property setters, so each changed value raises its own change notification. CopyToViewData
 * writes a subset of those values back. Every setter that stores a value calls Validate, which
 * runs one validator per property and passes a null message to SetValidationError for each. The
 * parent/child hooks keep the extension points registered under this object.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// The attribute ties this view model to UseCaseExtendsLinkSingleSemanticViewData, the type
    /// that CopyFromViewData and CopyToViewData cast their argument to, so another view data type
    /// passed to them throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(UseCaseExtendsLinkSingleSemanticViewData))]
    public class UseCaseExtendsLinkSingleSemanticViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Field initializers run before this body, so _associatedExtensionPoints already exists
        /// here. The public read-only wrapper reflects later changes to that collection but gives
        /// callers no Add or Remove. ObserveChildren is handed the backing collection, not the
        /// wrapper.
        /// </summary>
        public UseCaseExtendsLinkSingleSemanticViewModel()
        {
            AssociatedExtensionPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ExtensionPointViewModel>(_associatedExtensionPoints);
            ObserveChildren(_associatedExtensionPoints);
        }

        #region ViewModel Properties

        public string ExtendingUseCaseName
        {
            get { return _extendingUseCaseName; }
            // The setter is internal, so outside the assembly the name is only filled from view
            // data. Equal strings, including null to null, return early with no notification.
            // Unlike Name, this setter does not call Validate.
            internal set
            {
                if (_extendingUseCaseName == value)
                    return;
                _extendingUseCaseName = value;
                FirePropertyChanged("ExtendingUseCaseName");
            }
        }
        private string _extendingUseCaseName;

        public string ExtendedUseCaseName
        {
            get { return _extendedUseCaseName; }
            internal set
            {
                if (_extendedUseCaseName == value)
                    return;
                _extendedUseCaseName = value;
                FirePropertyChanged("ExtendedUseCaseName");
            }
        }
        private string _extendedUseCaseName;

        public string Name
        {
            get { return _name; }
            // The string comparison is by value, so assigning an equal string does nothing.
            // Validate runs before FirePropertyChanged, so listeners see validation state that
            // already reflects the new name.
            set
            {
                if (_name == value)
                    return;
                var oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }
        private string _name;

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName == value)
                    return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }
        private string _stereoTypeName;

        public EntityId ExtendingUseCaseId
        {
            get { return _extendingUseCaseId; }
            // There is no early return: the field, OwnerEntityId and validation are updated on
            // every assignment. Only the notification is conditional. Null to non-null fires. A
            // change from a non-null id fires only when EqualsIgnoreVersion reports a difference.
            // A null-to-null assignment stays silent, and so does an id that differs only in
            // version, even though the new instance is stored.
            set
            {
                var oldValue = _extendingUseCaseId;
                _extendingUseCaseId = value;
                OwnerEntityId = value;
                Validate();
                if ((oldValue == null && _extendingUseCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_extendingUseCaseId)))
                    FirePropertyChanged("ExtendingUseCaseId");
            }
        }
        private EntityId _extendingUseCaseId;

        public EntityId ExtendedUseCaseId
        {
            get { return _extendedUseCaseId; }
            // This follows the ExtendingUseCaseId pattern, but it leaves OwnerEntityId alone. Only
            // the extending side sets the owner.
            set
            {
                var oldValue = _extendedUseCaseId;
                _extendedUseCaseId = value;
                Validate();
                if ((oldValue == null && _extendedUseCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_extendedUseCaseId)))
                    FirePropertyChanged("ExtendedUseCaseId");
            }
        }
        private EntityId _extendedUseCaseId;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
            }
        }
        private EntityId _stereoTypeId;

        /// <summary>
        /// This runs all nine property validators on every call, whichever property changed. A new
        /// validator has to be added here to take effect.
        /// </summary>
        protected override void Validate()
        {
            ValidateExtendingUseCaseName();
            ValidateExtendedUseCaseName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateExtendingUseCaseId();
            ValidateExtendedUseCaseId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateAssociatedExtensionPoints();
        }

        private void ValidateExtendingUseCaseName()
        {
            string newValue = null;
            SetValidationError("ExtendingUseCaseName", newValue);
        }

        private void ValidateExtendedUseCaseName()
        {
            string newValue = null;
            SetValidationError("ExtendedUseCaseName", newValue);
        }

        private void ValidateName()
        {
            string newValue = null;
            SetValidationError("Name", newValue);
        }

        private void ValidateStereoTypeName()
        {
            string newValue = null;
            SetValidationError("StereoTypeName", newValue);
        }

        private void ValidateExtendingUseCaseId()
        {
            string newValue = null;
            SetValidationError("ExtendingUseCaseId", newValue);
        }

        private void ValidateExtendedUseCaseId()
        {
            string newValue = null;
            SetValidationError("ExtendedUseCaseId", newValue);
        }

        private void ValidateStereoTypeId()
        {
            string newValue = null;
            SetValidationError("StereoTypeId", newValue);
        }

        #endregion ViewModel Properties

        #region DTO Mapping

        /// <summary>
        /// The first eight values go through their public or internal setters, so only the ones
        /// that differ raise notifications. The extension-point collection is synced in place and
        /// then announced with one AssociatedExtensionPoints notification, whether or not anything
        /// changed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var newViewData = (UseCaseExtendsLinkSingleSemanticViewData)viewData;
            ExtendingUseCaseName = newViewData.ExtendingUseCaseName;
            ExtendedUseCaseName = newViewData.ExtendedUseCaseName;
            Name = newViewData.Name;
            StereoTypeName = newViewData.StereoTypeName;
            ExtendingUseCaseId = newViewData.ExtendingUseCaseId;
            ExtendedUseCaseId = newViewData.ExtendedUseCaseId;
            StereoTypeId = newViewData.StereoTypeId;
            IsQueryOnly = newViewData.IsQueryOnly;

            _associatedExtensionPoints.CopyFromViewDataCollection(this, newViewData.AssociatedExtensionPoints);
            FireAssociatedExtensionPointsChanged();
        }

        /// <summary>
        /// This writes only Name, the three ids and IsQueryOnly. The three display names and the
        /// extension-point list are not written to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var newViewData = (UseCaseExtendsLinkSingleSemanticViewData)viewData;
            newViewData.Name = Name;
            newViewData.ExtendingUseCaseId = ExtendingUseCaseId;
            newViewData.ExtendedUseCaseId = ExtendedUseCaseId;
            newViewData.StereoTypeId = StereoTypeId;
            newViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// This lazy iterator yields up to four ids in a fixed order and skips nulls. For example,
        /// with only EntityId and ExtendedUseCaseId set it yields those two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ExtendingUseCaseId != null)
            {
                yield return ExtendingUseCaseId;
            }
            if (ExtendedUseCaseId != null)
            {
                yield return ExtendedUseCaseId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion DTO Mapping
        #region ViewModel Properties

        /// <summary>
        /// The bool comparison returns early on an unchanged value. Otherwise the setter validates
        /// and then notifies.
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                if (_isQueryOnly == value)
                    return;
                var oldValue = _isQueryOnly;
                _isQueryOnly = value;
                Validate();
                FirePropertyChanged("IsQueryOnly");
            }
        }
        private bool _isQueryOnly;

        private void ValidateIsQueryOnly()
        {
            string newValue = null;
            SetValidationError("IsQueryOnly", newValue);
        }

        #endregion ViewModel Properties
        #region ViewModel Branches

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ExtensionPointViewModel> AssociatedExtensionPoints { get; private set; }
        /// <summary>
        /// The readonly field holds the one backing list for the public wrapper. Replacing it would
        /// detach AssociatedExtensionPoints, which wraps this instance.
        /// </summary>
        private readonly ViewModelCollection<ExtensionPointViewModel> _associatedExtensionPoints = new ViewModelCollection<ExtensionPointViewModel>();

        #endregion ViewModel Branches
        #region Children Management

        /// <summary>
        /// The base list is extended with every extension point, each cast up to ViewModel, so the
        /// base class sees them as ordinary children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_associatedExtensionPoints.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// The nameof comparison keeps the routing key in step with the property name. Any other
        /// name goes to the base class. SetParentViewModel runs on both paths, so the child always
        /// ends up pointing to this object.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(AssociatedExtensionPoints))
                _associatedExtensionPoints.Add((ExtensionPointViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        #endregion Children Management
        #region ViewModel Properties Change Notification

        /// <summary>
        /// This is public so code that changes the collection from outside can raise the same
        /// notification that CopyFromViewData raises after a sync.
        /// </summary>
        public void FireAssociatedExtensionPointsChanged()
        {
            FirePropertyChanged("AssociatedExtensionPoints");
        }

        #endregion ViewModel Properties Change Notification
        #region ViewModel Properties Validation

        private void ValidateAssociatedExtensionPoints()
        {
            string newValue = null;
            SetValidationError("AssociatedExtensionPoints", newValue);
        }

        #endregion ViewModel Properties Validation
    }
}
