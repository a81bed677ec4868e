/*
 * Models one weekday of a working calendar: a Weekday value, that weekday's list of time-interval
 * view models and a set of extra values, kept in step with its view data. Each property setter
 * stores only a changed value, reruns Validate, and notifies both the property and the indexer.
 * The intervals are held privately and exposed only through a read-only wrapper, so they change
 * through the create and remove methods or through AddChild. CopyFromViewData rebuilds the list
 * from interval view data, and CopyToViewData writes it back through the collection's helper.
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
	[ViewModel(typeof(CalendarWorkingWeekdayViewData))]
	public class CalendarWorkingWeekdayViewModel : ValidatingViewModel
	{
		#region Fields

		/// <summary>
		/// The weekday this entry describes. It is also reachable through the indexer as "Weekday".
		/// </summary>
		private Weekday _weekday;
		private Dictionary<string, object> _additionalValues;
		
		#endregion

		#region Collections

        /// <summary>
        /// This is the backing list for the intervals. It is readonly so the wrapper created in the
        /// constructor stays bound to this one instance.
        /// </summary>
        private readonly ViewModelCollection<CalendarWorkingDayTimeIntervalViewModel> _workingDayTimeIntervals = new ViewModelCollection<CalendarWorkingDayTimeIntervalViewModel>();
        #endregion

		#region Initialization

        public CalendarWorkingWeekdayViewModel()
        {
            // The wrapper forwards the inner list's change notifications, so bindings stay current
            // while outside code is kept from adding or removing items directly.
            this.WorkingDayTimeIntervals = new ReadOnlyObservableCollection<CalendarWorkingDayTimeIntervalViewModel>(this._workingDayTimeIntervals);
            ObserveChildren(_workingDayTimeIntervals);
        }

		#endregion

		#region Properties

        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.Weekday Weekday
        {
            get
            {
                return _weekday;
            }
            set
            {
               
                // Enum values compare by value, so reassigning the same Weekday triggers neither
                // validation nor notifications.
                if (_weekday != value)
                {
                    Ixtevo.Objectif.Components.EntityComponent.EntityEnums.Weekday oldValue = _weekday;

					_weekday = value;
                    
					Validate();                
                    
                    FirePropertyChanged("Weekday");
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
		/// If localInitialization is true, the interval is constructed here with this weekday's
		/// EntityId and this object as parent. Otherwise ViewModelService creates it. The new
		/// interval is added to the internal list before it is returned.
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
				// AdditionalValues is consulted first, so a "Weekday" key stored there hides the
				// Weekday property on reads. Unmatched names yield null.
				if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                switch (index)
                {
                    case "Weekday": return Weekday; 
                    default: return null;
                }
			}
			set
			{
                // "Weekday" goes through the setter and must hold a boxed Weekday, or the cast
                // throws InvalidCastException. Every other key is written into AdditionalValues
                // and raises only "Item[]", without validation.
                switch (index)
                {
                    case "Weekday": Weekday = (Weekday)value; break;
                    default: _additionalValues[index] = value; FirePropertyChanged("Item[]"); break;
                }
			}
		}

		#endregion

		#region Validation
		
		/// <summary>
		/// Runs the weekday, interval-list and extra-value checks in that order. Each check records
		/// its result under its property name.
		/// </summary>
		protected override void Validate()
        {			            
			ValidateWeekday();
			ValidateWorkingDayTimeIntervals();
			ValidateAdditionalValues();			
        }

		
		private void ValidateWeekday()
        {
            String validationError = null;			
            SetValidationError("Weekday", validationError);
        }
		
		
		private void ValidateAdditionalValues()
        {
            String validationError = null;			
            SetValidationError("AdditionalValues", validationError);
        }

		#endregion 

		#region Child view models

		/// <summary>
		/// Appends the intervals to the base class's child list, so framework operations over
		/// children include them.
		/// </summary>
		protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren(); 
			list.AddRange(this._workingDayTimeIntervals.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// When the framework adds a child under "WorkingDayTimeIntervals", the child must be an
        /// interval view model, or the cast throws InvalidCastException. Other names fall through
        /// to the base class. The parent link is set for both paths.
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
		/// <summary>
		/// The cast requires weekday view data. Weekday loads through its setter first, then the
		/// interval list is rebuilt with this object as owner, and AdditionalValues comes last.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
        {            
            var data = (CalendarWorkingWeekdayViewData)viewData;            
			Weekday = data.Weekday;
            _workingDayTimeIntervals.CopyFromViewDataCollection<CalendarWorkingDayTimeIntervalViewData>(this, data.WorkingDayTimeIntervals);
            AdditionalValues = data.AdditionalValues;
            }
        
        
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CalendarWorkingWeekdayViewData)viewData;
            data.Weekday = Weekday;
            // The intervals are written back as the view data collection that
            // GetViewDataCollection builds from the current children.
            data.WorkingDayTimeIntervals = _workingDayTimeIntervals.GetViewDataCollection<CalendarWorkingDayTimeIntervalViewData>();
            data.AdditionalValues = AdditionalValues;
            }

		#endregion

		#region Entities used

        /// <summary>
        /// Yields this weekday's EntityId when it is set. Otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion


		/// <summary>
		/// Passes a null message for the interval list as a whole. Each interval validates its own
		/// fields.
		/// </summary>
		private void ValidateWorkingDayTimeIntervals()
        {
			String validationError = null;
			
            SetValidationError("WorkingDayTimeIntervals", validationError);
        }

	}

}
