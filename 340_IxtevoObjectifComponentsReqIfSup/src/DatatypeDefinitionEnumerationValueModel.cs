/*
 * Holds one enumeration value: Identifier, Description, LongName and a long Index. Every setter
 * ignores equal values, and on a change it re-runs Validate before raising PropertyChanged.
 * CopyFromViewData and CopyToViewData move all four members to and from
 * DatatypeDefinitionEnumerationValueData.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(DatatypeDefinitionEnumerationValueData))]
	public class DatatypeDefinitionEnumerationValueModel : ValidatingViewModel
	{
		string _identifier;

		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				if (_identifier != value)
				{
					_identifier = value;
					Validate();
					FirePropertyChanged(nameof(Identifier));
				}
			}
		}

		string _description;

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description != value)
				{
					_description = value;
					Validate();
					FirePropertyChanged(nameof(Description));
				}
			}
		}

		string _longName;

		public string LongName
		{
			get
			{
				return _longName;
			}
			set
			{
				if (_longName != value)
				{
					_longName = value;
					Validate();
					FirePropertyChanged(nameof(LongName));
				}
			}
		}

		long _index;

		public long Index
		{
			get
			{
				return _index;
			}
			// Index is a long, so any 64-bit value is accepted; no range is checked here.
			set
			{
				if (_index != value)
				{
					_index = value;
					Validate();
					FirePropertyChanged(nameof(Index));
				}
			}
		}
		public DatatypeDefinitionEnumerationValueModel()
		{
		}
		/// <summary>
		/// Runs all four checks in order whenever any one member changes.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateDescription();
			ValidateLongName();
			ValidateIndex();
		}

		void ValidateIdentifier()
		{
			const string message = null;
			SetValidationError(nameof(Identifier), message);
		}

		void ValidateDescription()
		{
			const string message = null;
			SetValidationError(nameof(Description), message);
		}

		void ValidateLongName()
		{
			const string message = null;
			SetValidationError(nameof(LongName), message);
		}

		void ValidateIndex()
		{
			const string message = null;
			SetValidationError(nameof(Index), message);
		}

		/// <summary>
		/// Because the setters are used, loading data fires Validate and PropertyChanged once for
		/// each member that differs from its current value. A view-data object of another type
		/// makes the cast throw InvalidCastException.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (DatatypeDefinitionEnumerationValueData)viewData;

			Identifier = vd.Identifier;
			Description = vd.Description;
			LongName = vd.LongName;
			Index = vd.Index;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (DatatypeDefinitionEnumerationValueData)viewData;

			vd.Identifier = Identifier;
			vd.Description = Description;
			vd.LongName = LongName;
			vd.Index = Index;
		}

		/// <summary>
		/// Observes only its own EntityId, and nothing while that is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
	}
}
