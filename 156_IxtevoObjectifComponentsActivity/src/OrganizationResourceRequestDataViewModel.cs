/*
 * Carries one read-only row of organization resource request data for a tree grid: a date range, a
 * work time, a project and its kind, a bag of extra named values, and nested child rows. The
 * string indexer gives a grid a single lookup point. It checks AdditionalValues first and then
 * falls back to the fixed properties. Because of this, every setter also raises "Item[]" so
 * indexer bindings refresh. Values arrive only through CopyFromViewData, since all setters are
 * internal or private.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(OrganizationResourceRequestDataViewData))]
    public class OrganizationResourceRequestDataViewModel: ViewModel
    {
        public OrganizationResourceRequestDataViewModel()
        {
        }

        public DateTime? DateFrom
        {
            get { return _dateFrom; }
            internal set
            {
                if (_dateFrom != value)
                {
                    _dateFrom = value;
                    FirePropertyChanged("DateFrom");
                    // Raising "Item[]" makes bindings that read through the indexer, for example
                    // this["DateFrom"], refresh as well.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public DateTime? DateTo
        {
            get { return _dateTo; }
            internal set
            {
                if (_dateTo != value)
                {
                    _dateTo = value;
                    FirePropertyChanged("DateTo");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long WorkTime
        {
            get { return _workTime; }
            internal set
            {
                if (_workTime != value)
                {
                    _workTime = value;
                    FirePropertyChanged("WorkTime");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one always stores the value and always raises "Item[]".
        /// "ProjectId" is raised only when the id differs, with versions ignored.
        /// </summary>
        public EntityId ProjectId
        {
            get { return _projectId; }
            internal set
            {
                EntityId oldValue = _projectId;
                _projectId = value;
                if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged("ProjectId");
                }
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// The comparison is by reference, so a different dictionary with the same contents still
        /// counts as a change.
        /// </summary>
        public Dictionary<String, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// An entry in AdditionalValues wins over a built-in field. If the dictionary holds
        /// "WorkTime" = 5 and WorkTime is 8, this["WorkTime"] returns 5. Unknown keys return null.
        /// A null index throws when a dictionary is present, because Dictionary.ContainsKey rejects
        /// null keys.
        /// </summary>
        public Object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == "WorkTime")
                {
                    return WorkTime;
                }
                if (index == "DateFrom")
                {
                    return DateFrom;
                }
                if (index == "DateTo")
                {
                    return DateTo;
                }
                if (index == "ProjectId")
                {
                    return ProjectId;
                }
                if (index == "ProjectKind")
                {
                    return ProjectKind;
                }
                return null;
            }
        }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            // Each read creates a new wrapper over the same collection, so the wrapper itself
            // changes per call but reflects later additions and removals.
            get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); }
        }               

        /// <summary>
        /// The child rows are copied before AdditionalValues is assigned, and AdditionalValues
        /// holds the view data's dictionary directly. The scalar setters run first and each can
        /// raise "Item[]".
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            OrganizationResourceRequestDataViewData vd = (OrganizationResourceRequestDataViewData)viewData;

            WorkTime = vd.WorkTime;                        
            DateFrom = vd.DateFrom;
            DateTo = vd.DateTo;            
            ProjectId = vd.ProjectId;
            ProjectKind = vd.ProjectKind;
            _additionalChildRows.CopyFromViewDataCollection(this, vd.AdditionalChildRows);
            AdditionalValues = vd.AdditionalValues;
        }

        /// <summary>
        /// Yields its own EntityId and then the ProjectId, skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ProjectId != null)
            {
                yield return ProjectId;
            }
            yield break;
        }

        /// <summary>
        /// Returns a new list each call, so a caller may reorder or trim it without affecting the
        /// stored rows.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> result = new List<ViewModel>();            
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }
        public ProjectKind ProjectKind
        {
            get { return _projectKind; }
            internal set
            {
                if (_projectKind != value)
                {
                    _projectKind = value;
                    FirePropertyChanged("ProjectKind");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private long _workTime;
        private EntityId _projectId;
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private Dictionary<String, object> _additionalValues;
        private ProjectKind _projectKind;
    }
}
