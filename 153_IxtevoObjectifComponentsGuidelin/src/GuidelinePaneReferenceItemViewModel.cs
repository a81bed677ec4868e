/*
 * Holds one reference entry of a guideline chapter: the referenced element's name, stereotype
 * name, stereotype hierarchy and the ids of the element and its stereotype, filled from
 * GuidelinePaneReferenceItemViewData. Access checks are answered from the referenced element's
 * ElementAccessKind, not from the item itself. A missing reference or no known access lets the
 * item be listed and counts as having every right. The item observes its own id and both
 * referenced ids, and points deviance commands at the referenced element.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels
{
    [ViewModel(typeof(GuidelinePaneReferenceItemViewData))]
    public class GuidelinePaneReferenceItemViewModel : ViewModel
    {
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// The two EntityId fields are compared with EqualsIgnoreVersion in their setters rather
        /// than with reference equality.
        /// </summary>
        private EntityId _referencedElementId;
        private EntityId _referencedElementStereoTypeId;
        private string _stereoTypeHierarchy;

        #region Properties

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId ReferencedElementId
        {
            get
            {
                return _referencedElementId;
            }
            internal set
            {
                // The new value is always stored, but PropertyChanged fires only when the id
                // differs ignoring version; e.g. the same id with a newer version is stored
                // silently.
                var oldValue = _referencedElementId;
                _referencedElementId = value;
                if ((oldValue == null && _referencedElementId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedElementId)))
                {
                    FirePropertyChanged("ReferencedElementId");
                }
            }
        }

        public EntityId ReferencedElementStereoTypeId
        {
            get
            {
                return _referencedElementStereoTypeId;
            }
            internal set
            {
                // Same rule as ReferencedElementId: stored always, announced only when the id
                // differs ignoring version.
                var oldValue = _referencedElementStereoTypeId;
                _referencedElementStereoTypeId = value;
                if ((oldValue == null && _referencedElementStereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_referencedElementStereoTypeId)))
                {
                    FirePropertyChanged("ReferencedElementStereoTypeId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion
        #region GetDevianceCommandContextEntityIds
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // This yields ReferencedElementId even when it is null, unlike GetObservedEntityIds.
            yield return ReferencedElementId; // A reference item handles its deviance via its reference element
        }
        #endregion
        #region CopyFromViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if view data of another type is passed in; each setter then decides
            // on its own whether to raise PropertyChanged.
            var viewdata = (GuidelinePaneReferenceItemViewData)viewData;
            this.Name = viewdata.Name;
			this.StereoTypeName = viewdata.StereoTypeName;
			this.ReferencedElementId = viewdata.ReferencedElementId;
            this.ReferencedElementStereoTypeId = viewdata.ReferencedElementStereoTypeId;
			this.StereoTypeHierarchy = viewdata.StereoTypeHierarchy;
        }

        #endregion
        #region GetObservedEntityIds

        /// <summary>
        /// Up to three ids are yielded, each one skipped when null: the item's own, the referenced
        /// element's and its stereotype's.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ReferencedElementId != null)
            {
                yield return ReferencedElementId;
            }
            if (ReferencedElementStereoTypeId != null)
            {
                yield return ReferencedElementStereoTypeId;
            }
        }

        #endregion

        /// <summary>
        /// if the referenced element ist null or the referenced element access kind is 
        /// none then the Item should be shown, because the user may have writeaccess to the ReferenceItem 
        /// to add some referecne 
        /// or the referenced element is invisible we still want to show the name and the type in the guidline in such case 
        /// but there should be not jump to the referanced element because the user can't see its content 
        /// </summary>
        public override bool HasAccessRightsToBeListed()
        {
            if (ReferencedElementId == null)
            {
                return true;
            }

            if (ReferencedElementId.ElementAccessKind == AccessKind.None)
            {
                return true;
            }

            // Both flags are needed: Read together with List gives true, while Read alone gives
            // false.
            return (ReferencedElementId.ElementAccessKind.HasFlag(AccessKind.Read)) &&
                (ReferencedElementId.ElementAccessKind.HasFlag(AccessKind.List));

        }

        /// <summary>
        /// Each access property below asks ReferencedElementHasAccessKind for a single flag, so
        /// item rights follow the referenced element.
        /// </summary>
        public override bool HasWriteAccessKind
        {
            get
            {
                return ReferencedElementHasAccessKind(AccessKind.Write);
            }
        }
 
        public override bool HasChangeStateAccessKind
        {
            get
            {
                return ReferencedElementHasAccessKind(AccessKind.ChangeState);
            }
        }

        public override bool HasDeleteAccessKind
        {
            get
            {
                return ReferencedElementHasAccessKind(AccessKind.Delete);
            }
        }

        public override bool HasCreateAccessKind
        {
            get
            {
                return ReferencedElementHasAccessKind(AccessKind.Create);
            }
        }

        public override bool HasReadAccessKind
        {
            get
            {
                return ReferencedElementHasAccessKind(AccessKind.Read);
            }
        }
        /// <summary>
        /// True for an item still in the Added state, for an item without a reference, for an
        /// access kind of None, or when any bit of accessKindToCheck is set; e.g. an element with
        /// Read only answers true for Read and false for Write.
        /// </summary>
        public bool ReferencedElementHasAccessKind(AccessKind accessKindToCheck)
        {
            return ViewModelState == ViewModelState.Added
                || ReferencedElementId == null
                || ReferencedElementId.ElementAccessKind == AccessKind.None
                || (ReferencedElementId.ElementAccessKind & accessKindToCheck) > 0;
        }
    }
}
