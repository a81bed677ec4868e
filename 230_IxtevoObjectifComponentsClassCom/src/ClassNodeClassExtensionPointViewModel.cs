/*
 * Represents one extension point shown on a class node: a name plus a stereotype given by id,
 * display name and hierarchy text. CopyFromViewData fills all four through their setters, but
 * CopyToViewData writes back only Name and StereoTypeId. The stereotype name and hierarchy
 * therefore come only from incoming data. GetObservedEntityIds adds the stereotype's id to this
 * model's own, so the set of observed ids follows whichever stereotype is currently referenced.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// ClassNodeClassExtensionPoint
    /// </summary>
    [ViewModel(typeof(ClassNodeClassExtensionPointViewData))]
    public class ClassNodeClassExtensionPointViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// Compared ignoring version in the StereoTypeId setter, not by plain equality.
        /// </summary>
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        #region public members

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Only code in the same assembly can set this, and unlike Name it does not revalidate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // Unlike the other setters, this one always stores the new value and revalidates;
                // the comparison only decides whether a notice is raised.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Because && binds before ||, a notice fires when an id appears where there was
                // none, or when the old id differs from the new one ignoring version. Example: old
                // null, new id gives a notice; the same entity with a newer version is stored
                // silently.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Validate
        /// </summary>
        protected override void Validate()
        {
            // All four validators report a null error, so none of these properties is ever flagged
            // here.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// Validate property 'Name'
        /// </summary>
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Validate property 'StereoTypeName'
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Validate property 'StereoTypeId'
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var classNodeClassExtensionPointViewData = (ClassNodeClassExtensionPointViewData)viewData;
            Name = classNodeClassExtensionPointViewData.Name;
            StereoTypeName = classNodeClassExtensionPointViewData.StereoTypeName;
            // Because this setter always stores the value, a newer version of the same stereotype
            // id replaces the older one even though no notice fires.
            StereoTypeId = classNodeClassExtensionPointViewData.StereoTypeId;
            StereoTypeHierarchy = classNodeClassExtensionPointViewData.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var classNodeClassExtensionPointViewData = (ClassNodeClassExtensionPointViewData)viewData;
            // StereoTypeName and StereoTypeHierarchy are not written, so whatever the target data
            // holds for them is left unchanged.
            classNodeClassExtensionPointViewData.Name = Name;
            classNodeClassExtensionPointViewData.StereoTypeId = StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, in this order: this model's id, then the stereotype's
            // id, each skipped when null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// StereoTypeHierarchy
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                // Ordinal comparison: a change of letter case alone counts as a change and
                // revalidates.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate property 'StereoTypeHierarchy'
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }
    }
}
