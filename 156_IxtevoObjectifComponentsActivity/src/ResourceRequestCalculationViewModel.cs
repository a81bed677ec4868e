using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Binds this view model to ResourceRequestCalculationViewData so it is refreshed from that
    /// server data; its extra column values are read through the string indexer.
    /// </summary>
    [ViewModelAttribute(typeof(ResourceRequestCalculationViewData))]
    public class ResourceRequestCalculationViewModel : ViewModel
    {
        #region Private Fields

        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private long _workTime;
        private Dictionary<string, object> _additionalValues;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Start DateTime of the Resource Request.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return _dateFrom;
            }
            internal set
            {
                if (_dateFrom != value)
                {
                    _dateFrom = value;
                    FirePropertyChanged("DateFrom");
                    // "Item[]" tells bindings that use the indexer to re-read, because the indexer
                    // falls back to DateFrom for old configurations.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets the End DateTime of the Resource Request.
        /// </summary>
        public DateTime? DateTo
        {
            get
            {
                return _dateTo;
            }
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

        /// <summary>
        /// Gets the work time which this activity consumes in its period.
        /// </summary>
        public long WorkTime
        {
            get
            {
                return _workTime;
            }
            internal set
            {
                if (_workTime != value)
                {
                    _workTime = value;
                    // The indexer also serves "WorkTime", so a change here raises "Item[]" as well
                    // as the property name.
                    FirePropertyChanged("WorkTime");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gets a dictionary with values that should be shown as additional values in filters and calculations. The dictionary contains
        /// values for every column that is defined in the json configuration. The key represents the column name and the value
        /// represents the value of the column.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            } 
            private set
            {
                // This compares references only, so a new dictionary with the same contents still
                // raises both notifications, and changing entries inside the current dictionary
                // raises none.
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Indexer

        public object this[string index]
        {
            get
            {
                // Configured column values win over the built-in fallbacks, so a column named
                // "WorkTime" hides the WorkTime property. An unknown key or a null dictionary
                // gives null, not an exception.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                // Fallback for old json configurations that still refer to the values defined in this class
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
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets a collection of child rows for a treegrid view. Contains all generated views calculations that are defined in the json configuration.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Each call returns a new read-only wrapper over the same live collection, so two
                // reads are not reference-equal but both reflect later changes.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }
        
        /// <summary>
        /// Returns a snapshot list; changes to the rows after this call are not reflected in the
        /// result.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var resultChildren = new List<ViewModel>();
            resultChildren.AddRange(_additionalChildRows.Cast<ViewModel>());

            return resultChildren;
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConcrete = (ResourceRequestCalculationViewData)viewData;

            // The scalar properties are set before AdditionalValues, so the final "Item[]" change
            // fires after all the fallback values are current.
            this.WorkTime = viewDataConcrete.WorkTime;
            this.DateFrom = viewDataConcrete.DateFrom;
            this.DateTo = viewDataConcrete.DateTo;
            _additionalChildRows.CopyFromViewDataCollection(this, viewDataConcrete.AdditionalChildRows);
            AdditionalValues = viewDataConcrete.AdditionalValues;
        }

        /// <summary>
        /// Only this request's own entity is watched; with no EntityId nothing is watched and no
        /// change refresh is triggered.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
