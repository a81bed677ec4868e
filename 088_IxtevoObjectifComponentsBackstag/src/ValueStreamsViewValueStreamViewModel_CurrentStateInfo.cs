/*
 * Holds the current state data of a value stream row: icon bytes, name, id and stereotype
 * hierarchy. Each setter reruns Validate. All but the id notify only on change, while the id
 * notifies only when it changes regardless of version.
 */
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	public partial class ValueStreamsViewValueStreamViewModel
	{
		private byte[] _currentStateIcon;
		public byte[] CurrentStateIcon
		{
			get
			{
				return _currentStateIcon;
			}
			set
			{
				// Arrays are compared by reference, so a new array with identical bytes still
				// counts as a change.
				if ( _currentStateIcon != value )
				{
					_currentStateIcon = value;
					Validate();
					FirePropertyChanged( "CurrentStateIcon" );
				}
			}
		}

		private string _currentStateName;
		public string CurrentStateName
		{
			get
			{
				return _currentStateName;
			}
			set
			{
				if ( _currentStateName != value )
				{
					_currentStateName = value;
					Validate();
					FirePropertyChanged( "CurrentStateName" );
				}
			}
		}

		private EntityId _currentStateId;
		public EntityId CurrentStateId
		{
			get
			{
				return _currentStateId;
			}
			set
			{
				// The new id is always stored and validated, even when it matches the old one.
				var oldId = _currentStateId;
				_currentStateId = value;
				Validate();
				// Notifies when going from null to an id, or when the ids differ regardless of
				// version. Example: the same id with a new version replaces the stored value
				// without a notification, and null to null raises none.
				if (((oldId) == null && (_currentStateId) != null) || ((oldId) != null && !oldId.EqualsIgnoreVersion(_currentStateId)))
				{
					FirePropertyChanged("CurrentStateId");
				}
			}
		}

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				// When no project is set, IconStereoTypeHierarchy returns this value.
				if ( _stereoTypeHierarchy != value )
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged( "StereoTypeHierarchy" );
				}
			}
		}

		private void ValidateCurrentStateIcon()
		{
			string errorMessage = null;
			SetValidationError( "CurrentStateIcon", errorMessage );
		}

		private void ValidateCurrentStateName()
		{
			string errorMessage = null;
			SetValidationError( "CurrentStateName", errorMessage );
		}

		private void ValidateCurrentStateId()
		{
			string errorMessage = null;
			SetValidationError( "CurrentStateId", errorMessage );
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;
			SetValidationError( "StereoTypeHierarchy", errorMessage );
		}
	}
}
