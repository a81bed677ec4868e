/*
 * Represents a calendar working day as a validating view model: a start and end date, a
 * WorkingKind, a list of child time-interval view models and a set of extra values, all loaded
 * from and saved to its view data. Scalar setters store only changed values, rerun Validate and
 * notify both the property and the indexer. The intervals live in a private collection that
 * outside code sees only through a read-only wrapper. They are added through
 * CreateItemInWorkingDayTimeIntervals or by the framework via AddChild, and removed through
 * RemoveItemFromWorkingDayTimeIntervals. The copy methods translate the interval list with the
 * collection's own view data helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(CalendarWorkingDayViewData))]
	public class CalendarWorkingDayViewModel : ValidatingViewModel
	{
		#region Fields

		private DateTime _startDate;
		private WorkingKind _workingKind;
		private DateTime _endDate;
		private Dictionary<string, object> _additionalValues;
		
		#endregion

		#region Collections

        /// <summary>
        /// This is the backing store for the intervals. It is readonly, so the wrapper built in the
        /// constructor keeps pointing at the same list for the object's lifetime.
        /// </summary>
        private readonly ViewModelCollection<CalendarWorkingDayTimeIntervalViewModel> _workingDayTimeIntervals = new ViewModelCollection<CalendarWorkingDayTimeIntervalViewModel>();
        #endregion

		#region Initialization

        public CalendarWorkingDayViewModel()
        {
            // ReadOnlyObservableCollection passes on the inner collection's change notifications.
            // Bindings on WorkingDayTimeIntervals therefore see items added or removed through
            // this class, while callers cannot change the list directly.
            this.WorkingDayTimeIntervals = new ReadOnlyObservableCollection<CalendarWorkingDayTimeIntervalViewModel>(this._workingDayTimeIntervals);
            // Registers the interval collection with the base class's child observation during
            // construction, before any interval has been added.
            ObserveChildren(_workingDayTimeIntervals);
        }

		#endregion

		#region Properties

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
               
                // DateTime compares by value, so assigning the same date again skips validation
                // and both notifications.
                if (_startDate != value)
                {
                    DateTime oldValue = _startDate;

					_startDate = value;
                    
					Validate();                
                    
                    FirePropertyChanged("StartDate");
				    FirePropertyChanged("Item[]");
            	}
            }
        }
        
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkingKind WorkingKind
        {
            get
            {
                return _workingKind;
            }
            set
            {
               
                // Enum values compare by value, so assigning the current WorkingKind again does
                // nothing.
                if (_workingKind != value)
                {
                    Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkingKind oldValue = _workingKind;

					_workingKind = value;
                    
					Validate();                
                    
                    FirePropertyChanged("WorkingKind");
				    FirePropertyChanged("Item[]");
            	}
            }
        }
        
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
               
                if (_endDate != value)
                {
                    DateTime oldValue = _endDate;

					_endDate = value;
                    
					Validate();                
                    
                    FirePropertyChanged("EndDate");
				    FirePropertyChanged("Item[]");
            	}
            }
        }
        
        public ReadOnlyObservableCollection<CalendarWorkingDayTimeIntervalViewModel> WorkingDayTimeIntervals
        {
            get;
            private set;
        }

		/// <summary>
		/// If localInitialization is true, the interval is constructed here and initialised with
		/// this day's EntityId and this view model as parent. Otherwise ViewModelService builds it.
		/// In both cases the interval is appended to the internal collection and returned, and the
		/// caller fills in its times afterwards.
		/// </summary>
		public CalendarWorkingDayTimeIntervalViewModel CreateItemInWorkingDayTimeIntervals(bool localInitialization)
        {
            CalendarWorkingDayTimeIntervalViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CalendarWorkingDayTimeIntervalViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
				viewModel = ViewModelService.InitViewModel<CalendarWorkingDayTimeIntervalViewModel>(this, 0, null);
			}

            _workingDayTimeIntervals.Add(this, viewModel);

            return viewModel;
        }

        public void RemoveItemFromWorkingDayTimeIntervals(CalendarWorkingDayTimeIntervalViewModel item)
        {
            _workingDayTimeIntervals.Remove(item);
        }
        
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
               
                if (_additionalValues != value)
                {
                    Dictionary<string, object> oldValue = _additionalValues;

					_additionalValues = value;
                    
					Validate();                
                    
                    FirePropertyChanged("AdditionalValues");
				    FirePropertyChanged("Item[]");
            	}
            }
        }
		
        public object this[string index]
		{
			get
			{
				// Entries in AdditionalValues take precedence. A "WorkingKind" key in the
				// dictionary hides the WorkingKind property from indexer reads. Names matching
				// nothing return null.
				if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                switch (index)
                {
                    case "StartDate": return StartDate; 
                    case "WorkingKind": return WorkingKind; 
                    case "EndDate": return EndDate; 
                    default: return null;
                }
			}
			set
			{
                // The three known names are routed through their setters and need a boxed DateTime
                // or WorkingKind, or the cast throws InvalidCastException. Other keys go into
                // AdditionalValues and raise only "Item[]", with no validation.
                switch (index)
                {
                    case "StartDate": StartDate = (DateTime)value; break;
                    case "WorkingKind": WorkingKind = (WorkingKind)value; break;
                    case "EndDate": EndDate = (DateTime)value; break;
                    default: _additionalValues[index] = value; FirePropertyChanged("Item[]"); break;
                }
			}
		}

		#endregion

		#region Validation
		
		/// <summary>
		/// Every scalar change runs all five checks, including the one for the interval list. The
		/// validation state is refreshed for the whole day at once.
		/// </summary>
		protected override void Validate()
        {			            
			ValidateStartDate();
			ValidateWorkingKind();
			ValidateEndDate();
			ValidateWorkingDayTimeIntervals();
			ValidateAdditionalValues();			
        }

		
		private void ValidateStartDate()
        {
            String validationError = null;			
            SetValidationError("StartDate", validationError);
        }
		
		
		private void ValidateWorkingKind()
        {
            String validationError = null;			
            SetValidationError("WorkingKind", validationError);
        }
		
		
		private void ValidateEndDate()
        {
            String validationError = null;			
            SetValidationError("EndDate", validationError);
        }
		
		
		private void ValidateAdditionalValues()
        {
            String validationError = null;			
            SetValidationError("AdditionalValues", validationError);
        }

		#endregion 

		#region Child view models

		/// <summary>
		/// Starts from the base class's children and appends each interval, so any framework walk
		/// over child view models also reaches the intervals.
		/// </summary>
		protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren(); 
			list.AddRange(this._workingDayTimeIntervals.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// The framework attaches children by property name. "WorkingDayTimeIntervals" adds the
        /// child to the interval list, and the cast throws InvalidCastException for any other type.
        /// Any other name goes to the base class. In both cases this day becomes the child's parent
        /// afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
				case "WorkingDayTimeIntervals": _workingDayTimeIntervals.Add((CalendarWorkingDayTimeIntervalViewModel)childViewModel);break;
                
				default: base.AddChild(childViewModel, propertyName); break;
            }
            childViewModel.SetParentViewModel(this);
        }

		#endregion

		#region CopyTo / CopyFrom
		protected override void CopyFromViewData(ViewData viewData)
        {            
            var data = (CalendarWorkingDayViewData)viewData;            
			// The scalars are assigned through their setters, so each one revalidates and notifies
			// as it loads. AdditionalValues is set last, after the interval list has been rebuilt
			// from the view data with this view model as owner.
			StartDate = data.StartDate;
			WorkingKind = data.WorkingKind;
			EndDate = data.EndDate;
            _workingDayTimeIntervals.CopyFromViewDataCollection<CalendarWorkingDayTimeIntervalViewData>(this, data.WorkingDayTimeIntervals);
            AdditionalValues = data.AdditionalValues;
            }
        
        
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CalendarWorkingDayViewData)viewData;
            data.StartDate = StartDate;
            data.WorkingKind = WorkingKind;
            data.EndDate = EndDate;
            // The interval list is written back as whatever GetViewDataCollection produces from
            // the current child view models.
            data.WorkingDayTimeIntervals = _workingDayTimeIntervals.GetViewDataCollection<CalendarWorkingDayTimeIntervalViewData>();
            data.AdditionalValues = AdditionalValues;
            }

		#endregion

		#region Entities used

        /// <summary>
        /// Yields this day's EntityId when it is set. Otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion


		private void ValidateWorkingDayTimeIntervals()
        {
			// Records a null message for the list as a whole. Each interval's own fields are
			// checked by that interval's Validate.
			String validationError = null;
			
            SetValidationError("WorkingDayTimeIntervals", validationError);
        }

	}

}
