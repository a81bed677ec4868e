/*
 * Presents one input or output port of a road map activity as a row that can be bound by property
 * name or through the string indexer. CopyFromViewData fills it from a
 * RoadMapActivityPortViewData: fixed fields, extra AdditionalValues and extra child rows. Every
 * setter raises both its own name and "Item[]", so indexer bindings refresh too. The model
 * observes its own, element and stereotype entity ids. It wraps each base generic command in
 * OrganizationRoadMapActivityPortGenericCommandWrapper.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// CopyFromViewData casts to RoadMapActivityPortViewData, the type named here.
    /// </summary>
    [ViewModel(typeof(RoadMapActivityPortViewData))]
    public class RoadMapActivityPortViewModel : ViewModel
    {
        private bool _isInput;
        public bool IsInput
        {
            get { return _isInput; }
            internal set
            {
                if (_isInput != value)
                {
                    _isInput = value;
                    FirePropertyChanged(nameof(IsInput));
                    // "Item[]" is the change name that indexer bindings listen to, so cells
                    // reading this["IsInput"] refresh as well.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _elementName;
        public string ElementName
        {
            get { return _elementName; }
            internal set
            {
                if (_elementName != value)
                {
                    _elementName = value;
                    FirePropertyChanged(nameof(ElementName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private EntityId _elementId;
        public EntityId ElementId
        {
            get { return _elementId; }
            internal set
            {
                var oldValue = _elementId;
                _elementId = value;
                // Ids are compared ignoring version: the change event for ElementId fires when the
                // old id was null and the new one is not, or when EqualsIgnoreVersion reports a
                // difference. Null to null raises nothing here.
                if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged(nameof(ElementId));
                }
                // Raised on every assignment, even when the id counts as unchanged, so indexer
                // bindings always refresh.
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                // Compares by reference, so mutating the same dictionary in place raises no event;
                // only assigning a different instance does.
                if (!ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Read-only lookup that checks AdditionalValues first, so an extra key named, for example,
        /// "ElementName" hides the real property. Unknown keys return null. A null index with a
        /// non-null dictionary makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (AdditionalValues != null && AdditionalValues.ContainsKey(index))
                {
                    return AdditionalValues[index];
                }
                else if (index == nameof(IsInput))
                {
                    return IsInput;
                }
                else if (index == nameof(ElementName))
                {
                    return ElementName;
                }
                else if (index == nameof(StereoTypeName))
                {
                    return StereoTypeName;
                }
                else if (index == nameof(ElementId))
                {
                    return ElementId;
                }
                else if (index == nameof(StereoTypeId))
                {
                    return StereoTypeId;
                }
                else if (index == nameof(StereoTypeHierarchy))
                {
                    return StereoTypeHierarchy;
                }
                else
                {
                    return null;
                }
            }
        }

        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// Each read builds a new read-only wrapper over the same backing collection, so later
        /// changes to the rows stay visible through it.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
        public List<ViewModel> GetTreeGridChildRows()
        {
            var tableRows = new List<ViewModel>();
            // Returns a new list holding the current child rows; changing the list does not touch
            // the backing collection.
            tableRows.AddRange(_additionalChildRows.Cast<ViewModel>());

            return tableRows;
        }

        /// <summary>
        /// The cast throws for any other ViewData type. Child rows are synced into the existing
        /// collection before AdditionalValues is assigned, so the final "Item[]" event comes after
        /// the rows are in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var roadMapActivityPortViewData = (RoadMapActivityPortViewData)viewData;
            IsInput = roadMapActivityPortViewData.IsInput;
            ElementName = roadMapActivityPortViewData.ElementName;
            StereoTypeName = roadMapActivityPortViewData.StereoTypeName;
            ElementId = roadMapActivityPortViewData.ElementId;
            StereoTypeId = roadMapActivityPortViewData.StereoTypeId;
            StereoTypeHierarchy = roadMapActivityPortViewData.StereoTypeHierarchy;
            _additionalChildRows.CopyFromViewDataCollection(this, roadMapActivityPortViewData.AdditionalChildRows);
            AdditionalValues = roadMapActivityPortViewData.AdditionalValues;
        }

        /// <summary>
        /// Observes this row, its element and its stereotype; each id is yielded only when
        /// non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (ElementId != null)
                yield return ElementId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        /// <summary>
        /// Builds a new list on each read. The foreach casts each base command to
        /// GenericViewModelCommand, so a base command of another type throws InvalidCastException
        /// here.
        /// </summary>
        public override IEnumerable<IViewModelCommand> GenericCommands
        {
            get
            {
                var genericCommands = new List<IViewModelCommand>();
                foreach (GenericViewModelCommand command in base.GenericCommands)
                {
                    genericCommands.Add(new OrganizationRoadMapActivityPortGenericCommandWrapper(command));
                }
                return genericCommands;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields ElementId unconditionally, so the sequence holds one null item when no
            // element is set.
            yield return ElementId;
        }

        /// <summary>
        /// Backing field for StereoTypeHierarchy, filled only from view data in CopyFromViewData.
        /// </summary>
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Complete stereotype hierarchy chain.
        /// E.g. X.Parent.Child <see cref="StereoTypeName">StereoTypeName</see> has <see cref="StereoTypeHierarchy">StereoTypeHierarchy</see> X-&gt;Parent-&gt;Child.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
}
