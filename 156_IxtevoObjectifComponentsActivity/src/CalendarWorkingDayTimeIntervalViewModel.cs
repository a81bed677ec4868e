/*
 * Holds one start and end time pair as a validating view model that is loaded from, and written
 * back to, its view data object. Each property setter stores only a changed value, reruns Validate
 * over all fields, and then raises notifications for the property and for the indexer. The string
 * indexer lets bindings reach a named property or an extra entry in AdditionalValues. When
 * reading, dictionary entries take precedence.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(CalendarWorkingDayTimeIntervalViewData))]
	public class CalendarWorkingDayTimeIntervalViewModel : ValidatingViewModel
	{
		#region Fields

		private DateTime _startTime;
		private DateTime _endTime;
		private Dictionary<string, object> _additionalValues;		
		#endregion

		#region Initialization

        public CalendarWorkingDayTimeIntervalViewModel()
        {
        }
		#endregion

		#region Properties

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
               
                // The inequality check stops a repeated assignment from revalidating or notifying
                // bindings, such as setting 08:00 when the value is already 08:00.
                if (_startTime != value)
                {
                    DateTime oldValue = _startTime;

					_startTime = value;
                    
					// Validation runs before the notifications, so any binding refreshed by them
					// reads the updated error state.
					Validate();                
                    
                    FirePropertyChanged("StartTime");
				    // "Item[]" is the property name that XAML bindings watch for indexer paths, so
				    // a binding written as [StartTime] also refreshes.
				    FirePropertyChanged("Item[]");
            	}
            }
        }
        
        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
               
                if (_endTime != value)
                {
                    DateTime oldValue = _endTime;

					_endTime = value;
                    
					Validate();                
                    
                    FirePropertyChanged("EndTime");
				    FirePropertyChanged("Item[]");
            	}
            }
        }
        
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
               
                // Dictionary defines no equality operator, so this compares references. A
                // different dictionary with identical entries still counts as a change and
                // triggers validation and notifications.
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
				// Dictionary entries win over the named properties. If AdditionalValues holds a
				// "StartTime" key, this["StartTime"] returns that entry and not the StartTime
				// property. Unknown keys give null instead of throwing.
				if ((_additionalValues != null) && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                switch (index)
                {
                    case "StartTime": return StartTime; 
                    case "EndTime": return EndTime; 
                    default: return null;
                }
			}
			set
			{
                // Writes to the two known names go through the property setters, so they get the
                // same change check, validation and notifications. The cast needs a boxed DateTime
                // and throws InvalidCastException for other types. Any other key is stored in
                // AdditionalValues and raises only "Item[]", without validation.
                switch (index)
                {
                    case "StartTime": StartTime = (DateTime)value; break;
                    case "EndTime": EndTime = (DateTime)value; break;
                    default: _additionalValues[index] = value; FirePropertyChanged("Item[]"); break;
                }
			}
		}

		#endregion

		#region Validation
		
		/// <summary>
		/// Each property setter calls this. It runs the field checks in turn, and each check
		/// records its result under the property's name through SetValidationError.
		/// </summary>
		protected override void Validate()
        {			            
			ValidateStartTime();
			ValidateEndTime();
			ValidateAdditionalValues();			
        }

		
		private void ValidateStartTime()
        {
            // A null message is passed, so the StartTime entry is recorded as having no error.
            String validationError = null;			
            SetValidationError("StartTime", validationError);
        }
		
		
		private void ValidateEndTime()
        {
            String validationError = null;			
            SetValidationError("EndTime", validationError);
        }
		
		
		private void ValidateAdditionalValues()
        {
            String validationError = null;			
            SetValidationError("AdditionalValues", validationError);
        }

		#endregion 

		#region CopyTo / CopyFrom
		protected override void CopyFromViewData(ViewData viewData)
        {            
            // The cast throws InvalidCastException if view data of another type arrives. Because
            // the values are assigned through the setters, each loaded field triggers Validate and
            // its notifications.
            var data = (CalendarWorkingDayTimeIntervalViewData)viewData;            
			StartTime = data.StartTime;
			EndTime = data.EndTime;
            AdditionalValues = data.AdditionalValues;
            }
        
        
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CalendarWorkingDayTimeIntervalViewData)viewData;
            data.StartTime = StartTime;
            data.EndTime = EndTime;
            data.AdditionalValues = AdditionalValues;
            }

		#endregion

		#region Entities used

        /// <summary>
        /// Yields this view model's EntityId when it is set. Otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
		}

		#endregion

	}

}
