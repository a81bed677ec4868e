/*
 * Holds one user's detail record (a disabled flag, a full name, two entity ids and a timestamp)
 * plus a dictionary of extra keyed values, and mirrors it to and from its view data through
 * CopyFromViewData and CopyToViewData. The string indexer gives bindings one lookup path over both
 * stores: reads try the dictionary first and then fall back to the named properties, while writes
 * go to a named property or into the dictionary. Each setter that changes a value raises "Item[]"
 * as well as its own name, so indexer bindings refresh too. GetObservedEntityIds reports the ids
 * that are set so the framework can watch those entities.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	#region Generated class ViewModel ActivityReport.ActivityResourceProjectUserDetail

	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModel( typeof( ActivityResourceProjectUserDetailViewData ) )]
	public class ActivityResourceProjectUserDetailViewModel : ValidatingViewModel
	{
		#region Variables

		// Variables for this viewmodel's properties
		private System.Collections.Generic.Dictionary<string, Object> _additionalValues;

		private Ixtevo.RiaFramework.RiaViewData.EntityId _databaseUserId;

		private Boolean _userIsDisabled;

		private DateTime _timeStamp;

		private String _databaseUserFullName;

		private Ixtevo.RiaFramework.RiaViewData.EntityId _userId;


		#endregion

		#region Constructor

		public ActivityResourceProjectUserDetailViewModel()
		{
		}

		#endregion

		#region Public properties

		public System.Collections.Generic.Dictionary<string, Object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}
			private set
			{
				if( _additionalValues != value )
				{
					_additionalValues = value;
					// The dictionary is compared by reference, so putting a different dictionary
					// here notifies listeners, but changing entries in the same instance does not.
					// Validate runs before the events fire.
					Validate();					FirePropertyChanged( "AdditionalValues" );
					FirePropertyChanged( "Item[]" );
				}
			}
		}

		
		/// <summary>
		/// A dictionary entry wins over a named property with the same key, so an "UserId" entry
		/// would hide the real UserId. A key that is neither in the dictionary nor a known name
		/// returns null.
		/// </summary>
		public Object this[ string index ]
		{
			get
			{
				if( _additionalValues != null && _additionalValues.ContainsKey( index ) )
				{
					return _additionalValues[ index ];
				}
				
				// Use local value otherwise
				switch( index )
				{
					case "UserIsDisabled":
						return this.UserIsDisabled;
					case "DatabaseUserFullName":
						return this.DatabaseUserFullName;
					case "DatabaseUserId":
						return this.DatabaseUserId;
					case "UserId":
						return this.UserId;
					case "TimeStamp":
						return this.TimeStamp;
					default:
						return null;
				}
			}
			set
			{
				// Named keys cast the value to the property type, so a wrong type throws
				// InvalidCastException, and a null for "UserIsDisabled" fails on unboxing.
				// "TimeStamp" has no case here, so it falls to the default and is stored in the
				// dictionary, where the getter then finds it first.
				switch( index )
				{
					case "UserIsDisabled":
						this.UserIsDisabled = (Boolean)value;
						break;
					case "DatabaseUserFullName":
						this.DatabaseUserFullName = (String)value;
						break;
					case "DatabaseUserId":
						this.DatabaseUserId = (Ixtevo.RiaFramework.RiaViewData.EntityId)value;
						break;
					case "UserId":
						this.UserId = (Ixtevo.RiaFramework.RiaViewData.EntityId)value;
						break;
					default:
						// If the dictionary is null, this line throws, because nothing creates it
						// here.
						_additionalValues[ index ] = value;
						FirePropertyChanged( "Item[]" );
						break;
				}
			}
		}
		#endregion

		/// <summary>
		/// Each validator passes a null error, which clears any error recorded for that property
		/// name.
		/// </summary>
		protected override void Validate()
		{
			ValidateAdditionalValues();
			ValidateDatabaseUserId();
			ValidateUserIsDisabled();
			ValidateDatabaseUserFullName();
			ValidateUserId();
			ValidateTimeStamp();
		}
		
		private void ValidateAdditionalValues()
		{
			string error = null;
			SetValidationError( "AdditionalValues", error );
		}
		/// <summary>
		/// Values are assigned through the setters, so each one triggers validation and change
		/// events. AdditionalValues is assigned last, and it is the same dictionary instance that
		/// the view data holds.
		/// </summary>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ActivityResourceProjectUserDetailViewData data = (ActivityResourceProjectUserDetailViewData)viewData;
			UserIsDisabled = data.UserIsDisabled;
			DatabaseUserFullName = data.DatabaseUserFullName;
			DatabaseUserId = data.DatabaseUserId;
			UserId = data.UserId;
			TimeStamp = data.TimeStamp;
			AdditionalValues = data.AdditionalValues;
		}

		/// <summary>
		/// TimeStamp only flows in from the view data and is not copied back. The dictionary
		/// reference is handed back as it is.
		/// </summary>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ActivityResourceProjectUserDetailViewData data = (ActivityResourceProjectUserDetailViewData)viewData;
			data.UserIsDisabled = UserIsDisabled;
			data.DatabaseUserFullName = DatabaseUserFullName;
			data.DatabaseUserId = DatabaseUserId;
			data.UserId = UserId;
			data.AdditionalValues = AdditionalValues;
		}

		/// <summary>
		/// Yields only the ids that are set, in the order own EntityId, DatabaseUserId, UserId. For
		/// example, with only UserId set it yields just that one.
		/// </summary>
		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
				yield return EntityId;
			if( DatabaseUserId != null )
				yield return DatabaseUserId;
			if( UserId != null )
				yield return UserId;
			
		}
		#region Public properties

		public Ixtevo.RiaFramework.RiaViewData.EntityId DatabaseUserId
		{
			get
			{
				return _databaseUserId;
			}
			set
			{
				// The new value is always stored and validated, even when it is equal.
				// "DatabaseUserId" fires only when the id changes while ignoring version, so the
				// same id with a newer version replaces the stored value silently. "Item[]" fires
				// every time.
				Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _databaseUserId;
				_databaseUserId = value;
				Validate();
				if( (oldValue == null && _databaseUserId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)) )
				{
					FirePropertyChanged( "DatabaseUserId" );
				}
				FirePropertyChanged( "Item[]" );
			}
		}

		#endregion

		
		private void ValidateUserIsDisabled()
		{
			string error = null;
			SetValidationError( "UserIsDisabled", error );
		}
		
		private void ValidateDatabaseUserFullName()
		{
			string error = null;
			SetValidationError( "DatabaseUserFullName", error );
		}
		
		private void ValidateUserId()
		{
			string error = null;
			SetValidationError( "UserId", error );
		}
		
		private void ValidateDatabaseUserId()
		{
			string error = null;
			SetValidationError( "DatabaseUserId", error );
		}
		#region Public properties

		public bool UserIsDisabled
		{
			get
			{
				return _userIsDisabled;
			}
			set
			{
				if( _userIsDisabled != value )
				{
					_userIsDisabled = value;
					Validate();					FirePropertyChanged( "UserIsDisabled" );
					FirePropertyChanged( "Item[]" );
				}
			}
		}

		public string DatabaseUserFullName
		{
			get
			{
				return _databaseUserFullName;
			}
			set
			{
				if( _databaseUserFullName != value )
				{
					_databaseUserFullName = value;
					Validate();					FirePropertyChanged( "DatabaseUserFullName" );
					FirePropertyChanged( "Item[]" );
				}
			}
		}

		public DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			// Unlike the other setters, this one does not call Validate.
			internal set
			{
				if( _timeStamp != value )
				{
					_timeStamp = value;
					FirePropertyChanged( "TimeStamp" );
					FirePropertyChanged( "Item[]" );
				}
			}
		}
		public Ixtevo.RiaFramework.RiaViewData.EntityId UserId
		{
			get
			{
				return _userId;
			}
			set
			{
				// Follows the same pattern as DatabaseUserId: it always stores the value, raises
				// "UserId" only for an id change that ignores version, and always raises "Item[]".
				Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _userId;
				_userId = value;
				Validate();
				if( (oldValue == null && _userId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)) )
				{
					FirePropertyChanged( "UserId" );
				}
				FirePropertyChanged( "Item[]" );
			}
		}

		#endregion

		
		private void ValidateTimeStamp()
		{
			string error = null;
			SetValidationError( "TimeStamp", error );
		}
	}
	#endregion
}
