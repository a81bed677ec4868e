/*
 * Represents a variation point for display: its name, stereotype data and the variation view
 * models under it. CopyFromViewData loads the scalar values and rebuilds the variation list from
 * VariationPointViewData, and AddChild appends to the same list. The list is exposed read-only as
 * Variations and again through SubElements, and GetObservedEntityIds reports the point's own id
 * and its stereotype's id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels
{
    [ViewModelAttribute(typeof(VariationPointViewData))]
    public class VariationPointViewModel : ViewModel
    {
        /// <summary>
        /// This is the only writable variation list; Variations and SubElements wrap it, so changes
        /// come through AddChild or CopyFromViewData.
        /// </summary>
        readonly ViewModelCollection<VariationViewModel> _variations = new ViewModelCollection<VariationViewModel>();
        string _name;
        string _stereoTypeName;
        EntityId _stereoTypeId;
        ObservableCompositeList _subElements;

        public VariationPointViewModel()
        {
            // Variations has to be assigned before InitSubElements adds it to the composite list;
            // otherwise a null Variations would be handed over.
            Variations = new ReadOnlyObservableCollection<VariationViewModel>(_variations);

            InitSubElements();
        }

        void InitSubElements()
        {
            // The composite list is built once with Variations as its only list, so SubElements
            // returns this same instance.
            var children = new ObservableCompositeList();

            children.AddList(Variations);

            _subElements = children;
        }

        /// <summary>
        /// The sort criteria start at Custom, and the setter notifies only on an actual change.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Custom;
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

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        public string Name
        {
            get { return _name; }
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
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The field is always stored, but the event fires only when the id goes from null
                // to a value or the old id does not match the new one under EqualsIgnoreVersion.
                // For example, replacing an id with the same id at another version is stored
                // without notification.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public ReadOnlyObservableCollection<VariationViewModel> Variations { get; private set; }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            // The variations follow the base children in list order.
            children.AddRange(_variations.Cast<ViewModel>());

            return children;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Variations":
                    // A child under any other property name goes to the base, and in either case
                    // the child is parented to this point below.
                    _variations.Add((VariationViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            VariationPointViewData d = (VariationPointViewData)viewData;

            // Each setter notifies only on a change, and StereoTypeId compares ids ignoring their
            // version.
            Name = d.Name;
            StereoTypeName = d.StereoTypeName;
            StereoTypeId = d.StereoTypeId;
            StereoTypeHierarchy = d.StereoTypeHierarchy;
            // The variation list is refilled from d.Variations through CopyFromViewDataCollection,
            // with this point as owner.
            _variations.CopyFromViewDataCollection(this, d.Variations);
        }

        /// <summary>
        /// Yields zero, one or two ids: the point's own EntityId first, then StereoTypeId, each
        /// only when non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                // Observes StereoType changes
                yield return StereoTypeId;
            }
        }

        string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification, unlike the other properties here.
        /// </summary>
        public bool IsExpanded { get; set; }
    }
}
