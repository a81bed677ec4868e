/*
 * Presents a delegate element through bindable properties copied from DelegateViewData, plus two
 * pieces of display state that callers can set directly. CopyFromViewData fills the name,
 * stereotype, position and hierarchy through internal setters that notify only on change, with the
 * EntityId properties compared ignoring version. SubElementsSortCriteria and IsExpanded have
 * public setters and are not touched by CopyFromViewData, so reloading view data leaves them as
 * they were. GetObservedEntityIds yields the entity, stereotype and element position ids that are
 * set.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof (DelegateViewData))]	
	public class DelegateViewModel : ViewModel
	{
        /// <summary>
        /// The field is readonly, so this ObservableCompositeList instance is never replaced, and a
        /// binding made to SubElements stays on the same object.
        /// </summary>
        private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        private TreeViewSortCriteria _subElementsSortCriteria;
        /// <summary>
        /// One of the two properties with a public setter. It raises a notification only when the
        /// new criteria differ by the != operator.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        private bool _isExpanded;
        /// <summary>
        /// Expansion state is set from outside and is not read from view data, so CopyFromViewData
        /// does not reset it.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }

            // Internal, like the other data-backed setters; only a changed value raises Name.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;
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

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                // The field always takes the new value. The notification fires for null to an id,
                // or for an id that EqualsIgnoreVersion says is different, and not for null to
                // null.
                EntityId previousValue = _stereoTypeId;

                _stereoTypeId = value;
                if ((previousValue == null && _stereoTypeId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

	    #region protected methods

	    protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws for any other ViewData type. Each assignment goes through a
            // change-checking setter, so copying identical data twice raises no notifications the
            // second time.
            DelegateViewData data = (DelegateViewData) viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;

            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields lazily and skips null ids, in the order entity, stereotype, element position.
            if (EntityId != null) yield return EntityId;

            if (StereoTypeId != null) yield return StereoTypeId;

            if (ElementPositionId != null) yield return ElementPositionId;
        }

	    #endregion




        private Int64 _position;
        /// <summary>
        /// An Int64 compared by value; it notifies only on an actual change.
        /// </summary>
        public Int64 Position
        {
            get
            {
                return _position;
            }

            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        private EntityId _elementPositionId;
        public EntityId ElementPositionId
        {
            get
            {
                return _elementPositionId;
            }

            internal set
            {
                // Same ignore-version rule as StereoTypeId: the field is always updated, and a
                // notification fires only when the id really changes.
                EntityId previousValue = _elementPositionId;

                _elementPositionId = value;
                if ((previousValue == null && _elementPositionId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_elementPositionId) == false)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        private string _stereoTypeHierarchy;
        /// <summary>
        /// A plain string copied from the view data; it raises a notification only when the text
        /// differs.
        /// </summary>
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
    }
}
