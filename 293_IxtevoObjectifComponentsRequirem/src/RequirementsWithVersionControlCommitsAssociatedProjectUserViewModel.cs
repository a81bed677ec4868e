/*
 * Holds a working time, a user's full name and id, a timestamp and a dictionary of further values,
 * loaded from and saved to the matching view data. A string indexer gives one way in to all of
 * them: the four named keys map to the typed properties, and any other key maps to the dictionary.
 * Each typed setter validates, raises its own notification and also raises "Item[]", so bindings
 * through the indexer refresh when a typed property changes.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsAssociatedProjectUserViewData))]
	public class RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel: ValidatingViewModel
	{
		private long _workingTime;

		private string _databaseUserFullName;

		private System.DateTime _timeStamp;

		private EntityId _databaseUserId;

		private System.Collections.Generic.Dictionary<string, object> _additionalValues;

		public long WorkingTime
		{
			get
			{
				return this._workingTime;
			}

			set
			{
				if (this._workingTime != value)
				{
					var oldValue = this._workingTime;
					this._workingTime = value;
					this.Validate();
					this.FirePropertyChanged("WorkingTime");
                    // "Item[]" is the notification name for the indexer, so bindings such as
                    // this["WorkingTime"] read the value again.
                    this.FirePropertyChanged("Item[]");
				}
			}
		}

		public string DatabaseUserFullName
		{
			get
			{
				return this._databaseUserFullName;
			}

			set
			{
				if (this._databaseUserFullName != value)
				{
					var oldValue = this._databaseUserFullName;
					this._databaseUserFullName = value;
					this.Validate();
					this.FirePropertyChanged("DatabaseUserFullName");
                    this.FirePropertyChanged("Item[]");
				}
			}
		}

		public System.DateTime TimeStamp
		{
			get
			{
				return this._timeStamp;
			}

			set
			{
				if (this._timeStamp != value)
				{
					var oldValue = this._timeStamp;
					this._timeStamp = value;
					this.Validate();
					this.FirePropertyChanged("TimeStamp");
                    this.FirePropertyChanged("Item[]");
				}
			}
		}

		public EntityId DatabaseUserId
		{
			get
			{
				return this._databaseUserId;
			}

			set
			{
                // Unlike the other setters, this one has no equality guard. It always stores,
                // validates and raises "Item[]", and raises "DatabaseUserId" only when
                // EqualsIgnoreVersion finds a difference.
                var oldValue = this._databaseUserId;
				this._databaseUserId = value;
				this.Validate();
				if (oldValue == null && this._databaseUserId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._databaseUserId))
				{
	                this.FirePropertyChanged("DatabaseUserId");
				}
	            this.FirePropertyChanged("Item[]");
			}
		}

		public System.Collections.Generic.Dictionary<string, object> AdditionalValues
		{
			get
			{
				return this._additionalValues;
			}

    		// Private, so only CopyFromViewData replaces the dictionary. The comparison is by
    		// reference, so edits made inside the same dictionary never pass through here.
    		private set
			{
				if (this._additionalValues != value)
				{
					var oldValue = this._additionalValues;
					this._additionalValues = value;
					this.Validate();
					this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
				}
			}
		}

        public object this[string index]
        {
            get
            {
                // The dictionary is checked first, so an entry stored under a typed name such as
                // "WorkingTime" is returned instead of the property. An unknown key that is not in
                // the dictionary gives null.
                if (this._additionalValues != null && this._additionalValues.ContainsKey(index))
                {
                    return this._additionalValues[index];
                }
                if (index == "WorkingTime")
                {
                    return this.WorkingTime;
                }
                if (index == "DatabaseUserFullName")
                {
                    return this.DatabaseUserFullName;
                }
                if (index == "TimeStamp")
                {
                    return this.TimeStamp;
                }
                if (index == "DatabaseUserId")
                {
                    return this.DatabaseUserId;
                }
                
                return null;
            }
            set
            {
				
                // Values are cast, not converted. A boxed int for "WorkingTime" throws
                // InvalidCastException, and null throws NullReferenceException for the value-type
                // keys "WorkingTime" and "TimeStamp".
                if (index == "WorkingTime")
                {
                    WorkingTime = ((long) value);
                    return;
                }
                if (index == "DatabaseUserFullName")
                {
                    DatabaseUserFullName = ((string) value);
                    return;
                }
                if (index == "TimeStamp")
                {
                    TimeStamp = ((System.DateTime) value);
                    return;
                }
                if (index == "DatabaseUserId")
                {
                    DatabaseUserId = ((EntityId) value);
                    return;
                }
                // Any other key goes into AdditionalValues, which is created when
                // CopyFromViewData has not set the dictionary yet.
                (this._additionalValues ??= new System.Collections.Generic.Dictionary<string, object>())[index] = value;
                // Writes into the dictionary skip the AdditionalValues setter, so Validate does
                // not run and only "Item[]" is raised.
                this.FirePropertyChanged("Item[]");
            }
        }



		public RequirementsWithVersionControlCommitsAssociatedProjectUserViewModel()
		{
		}

		/// <summary>
		/// Each of the five checks passes a null message to SetValidationError under its property
		/// name.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateWorkingTime();
			this.ValidateDatabaseUserFullName();
			this.ValidateTimeStamp();
			this.ValidateDatabaseUserId();
			this.ValidateAdditionalValues();
		}

		private void ValidateWorkingTime()
		{
			System.String errorMessage = null;
			this.SetValidationError("WorkingTime", errorMessage);
		}

		private void ValidateDatabaseUserFullName()
		{
			System.String errorMessage = null;
			this.SetValidationError("DatabaseUserFullName", errorMessage);
		}

		private void ValidateTimeStamp()
		{
			System.String errorMessage = null;
			this.SetValidationError("TimeStamp", errorMessage);
		}

		private void ValidateDatabaseUserId()
		{
			System.String errorMessage = null;
			this.SetValidationError("DatabaseUserId", errorMessage);
		}

		private void ValidateAdditionalValues()
		{
			System.String errorMessage = null;
			this.SetValidationError("AdditionalValues", errorMessage);
		}

		/// <summary>
		/// Goes through the setters, so each value that differs validates and notifies, and
		/// DatabaseUserId raises "Item[]" on every copy.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataAsT = (Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsAssociatedProjectUserViewData)viewData;
			this.WorkingTime = viewDataAsT.WorkingTime;
			this.DatabaseUserFullName = viewDataAsT.DatabaseUserFullName;
			this.TimeStamp = viewDataAsT.TimeStamp;
			this.DatabaseUserId = viewDataAsT.DatabaseUserId;
			this.AdditionalValues = viewDataAsT.AdditionalValues;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataAsT = (Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsAssociatedProjectUserViewData)viewData;
			viewDataAsT.WorkingTime = this.WorkingTime;
			viewDataAsT.DatabaseUserFullName = this.DatabaseUserFullName;
			viewDataAsT.TimeStamp = this.TimeStamp;
			viewDataAsT.DatabaseUserId = this.DatabaseUserId;
			viewDataAsT.AdditionalValues = this.AdditionalValues;
		}

		/// <summary>
		/// Yields the model's own id and the user id, each when not null, so zero to two ids in
		/// all.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.DatabaseUserId != null)
			{
				yield return this.DatabaseUserId;
			}
		}
	}
}
