/*
 * Holds one attribute of a conflicting entity, pairing a source value with a target value and a
 * display name. CopyFromViewData fills every property from the view data and builds or reuses both
 * value view models through the factory. It then derives LocalizedName from the key and name it
 * has just set. GetChildren and AddChild expose and restore the two values as children, and each
 * value is parented to this instance. HasComparableRtfValues lets a parent decide whether a
 * rich-text comparison of the pair is possible.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    // NOTE: This file is generated! Do not change it manually.
    [ViewModel(typeof(ConflictEntityAttributeViewData))]
    public class ConflictEntityAttributeViewModel : ViewModel
    {
        private string _name;
        private ConflictEntityAttributeValueViewModel _sourceValue;
        private ConflictEntityAttributeValueViewModel _targetValue;
        private string _localizationKey;
        private string _localizedName;

        public ConflictEntityAttributeViewModel()
        {
        }
        /// <summary>
        /// Raises a change event only when the new string differs from the stored one, so assigning
        /// the same name twice notifies once.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value) { _name = value; FirePropertyChanged("Name"); }
            }
        }

        /// <summary>
        /// Compares by reference, so assigning an equal but distinct instance still counts as a
        /// change; assigning null clears the value and raises the event without reparenting
        /// anything.
        /// </summary>
        public ConflictEntityAttributeValueViewModel TargetValue
        {
            get { return _targetValue; }
            set
            {
                if (!ReferenceEquals(_targetValue, value))
                {
                    _targetValue = value;
                    if (_targetValue != null)
                    {
                        // The new value records this view model as its parent.
                        _targetValue.SetParentViewModel(this);
                    }
                    FirePropertyChanged("TargetValue");
                }
            }
        }

        public ConflictEntityAttributeValueViewModel SourceValue
        {
            get { return _sourceValue; }
            set
            {
                if (!ReferenceEquals(_sourceValue, value))
                {
                    _sourceValue = value;
                    if (_sourceValue != null)
                    {
                        _sourceValue.SetParentViewModel(this);
                    }
                    FirePropertyChanged("SourceValue");
                }
            }
        }
        /// <summary>
        /// Assignment order matters: Name and LocalizationKey must be set before the last step,
        /// which reads both to build LocalizedName.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ConflictEntityAttributeViewData data = (ConflictEntityAttributeViewData)viewData;

            Name = data.Name;
            LocalizationKey = data.LocalizationKey;
            // A missing source in the view data clears SourceValue; otherwise the factory returns
            // an existing or new view model parented to this instance.
            SourceValue = data.SourceValue != null ? ViewModelFactory.GetOrCreate< ConflictEntityAttributeValueViewModel >(this, data.SourceValue) : null;
            TargetValue = data.TargetValue != null ? ViewModelFactory.GetOrCreate< ConflictEntityAttributeValueViewModel >(this, data.TargetValue) : null;
            // LocalizedName is written only here, so it changes only when view data is copied in.
            LocalizedName = LocalizationKey.GetLocalizedString(Name);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <summary>
        /// Appends the source value and then the target value after whatever the base class
        /// reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_sourceValue);
            children.Add(_targetValue);

            return children;
        }

        /// <summary>
        /// Writes the backing fields directly instead of going through the setters, so restoring a
        /// child raises no property change; unknown property names fall through to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SourceValue":
                    _sourceValue = (ConflictEntityAttributeValueViewModel)childViewModel;
                    break;
                case "TargetValue":
                    _targetValue = (ConflictEntityAttributeValueViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including the default one, so each restored child points back
            // to this instance.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Returns true only when both values exist and both are rich text; for example, a RichText
        /// source with a null target gives false.
        /// </summary>
        public bool HasComparableRtfValues()
        {
            if (SourceValue == null || TargetValue == null)
            {
                return false;
            }
            return SourceValue.PropertyTypeKind == PropertyTypeKind.RichText
                && TargetValue.PropertyTypeKind == PropertyTypeKind.RichText;
        }

        public string LocalizationKey
        {
            get { return _localizationKey; }
            internal set
            {
                if (_localizationKey != value) { _localizationKey = value; FirePropertyChanged("LocalizationKey"); }
            }
        }

        public string LocalizedName
        {
            get { return _localizedName; }
            private set
            {
                if (_localizedName != value) { _localizedName = value; FirePropertyChanged("LocalizedName"); }
            }
        }
    }
}
