/*
 * Properties of a group item view model: names, stereotype data, a target entity id and an
 * activity flag. The string and bool setters store the value, validate the whole item and notify
 * only when the value changed. The two EntityId setters always store and validate but notify only
 * when the id changes without regard to its version. The validators here record a null error,
 * which clears any error under their property names.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property Name */

	public partial class ElementGroupItemViewModel
	{
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;

					_name = value;
					// Validate covers every property of the item, so setting Name re-runs all the
					// item's validators.
					Validate();					
					FirePropertyChanged("Name");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property StereoTypeName */

	public partial class ElementGroupItemViewModel
	{
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// Settable only inside the assembly and, unlike Name, it does not trigger validation.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;						
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property GroupItemTargetId */

	public partial class ElementGroupItemViewModel
	{
		public EntityId GroupItemTargetId
		{
			get { return _groupItemTargetId; }
			set
			{
				// No equality guard before the store: the field is replaced and validation runs on
				// every assignment, even for an equal id.
				var oldValue = _groupItemTargetId;
				_groupItemTargetId = value;
				Validate();

				// Notifies when going from null to a value, or when the old id differs from the
				// new one ignoring version. For example, replacing an id with the same entity at
				// another version updates the field but raises nothing, and null to null raises
				// nothing.
				if ((oldValue == null && _groupItemTargetId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_groupItemTargetId)))
				{
					FirePropertyChanged("GroupItemTargetId");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property StereoTypeId */

	public partial class ElementGroupItemViewModel
	{
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();

				// Same rule as GroupItemTargetId: a change of version alone does not cause a
				// notification.
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property StereoTypeHierarchy */

	public partial class ElementGroupItemViewModel
	{
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;

					_stereoTypeHierarchy = value;
					// Store, validate the whole item, then notify, as in the other guarded
					// setters.
					Validate();					
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property IsGroupTargetItemPatternActivity */

	public partial class ElementGroupItemViewModel
	{
		public bool IsGroupTargetItemPatternActivity
		{
			get { return _isGroupTargetItemPatternActivity; }
			set
			{
				if (_isGroupTargetItemPatternActivity != value)
				{
					bool oldValue = _isGroupTargetItemPatternActivity;

					_isGroupTargetItemPatternActivity = value;
					// Same order here: the bool is validated with all other properties before
					// listeners hear of it.
					Validate();					
					FirePropertyChanged("IsGroupTargetItemPatternActivity");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property IsConfigTargetItemPatternActivity */

	public partial class ElementGroupItemViewModel
	{
		private void ValidateIsConfigTargetItemPatternActivity()
		{
			string errorText = null;

			SetValidationError("IsConfigTargetItemPatternActivity", errorText);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* ReadWrite2 part for class ElementGroupItemViewModel */

	public partial class ElementGroupItemViewModel
	{
		private void ValidateGroupItemTargetId()
		{
			string errorText = null;

			// A null error text clears any earlier error for GroupItemTargetId.
			SetValidationError("GroupItemTargetId", errorText);
		}
		private void ValidateIsGroupTargetItemPatternActivity()
		{
			string errorText = null;

			SetValidationError("IsGroupTargetItemPatternActivity", errorText);
		}
	}
}
