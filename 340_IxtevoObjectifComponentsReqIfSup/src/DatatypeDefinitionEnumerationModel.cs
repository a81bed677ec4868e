/*
 * Holds an enumeration datatype definition: Identifier, Description and LongName, plus an ordered
 * list of DatatypeDefinitionEnumerationValueModel children. Each text setter re-runs Validate
 * before raising PropertyChanged. The value list is private and is reached through the read-only
 * Values wrapper. CreateItemInValues, RemoveItemFromValues and AddChild change the list, and
 * GetChildren reports it. CopyFromViewData and CopyToViewData move all four members to and from
 * DatatypeDefinitionEnumerationData.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
	[ViewModel(typeof(DatatypeDefinitionEnumerationData))]
	public class DatatypeDefinitionEnumerationModel : ValidatingViewModel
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
				// Equal values are skipped, so assigning the same text again neither validates nor
				// notifies.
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
		public ReadOnlyObservableCollection<DatatypeDefinitionEnumerationValueModel> Values { get; private set; }
		
		/// <summary>
		/// localInitialization defaults to true here, so the item is built locally with this
		/// model's EntityId and this model as parent. Passing false lets ViewModelService create it
		/// instead. The new item is appended at the end of Values.
		/// </summary>
		public DatatypeDefinitionEnumerationValueModel CreateItemInValues(bool localInitialization = true)
		{
			DatatypeDefinitionEnumerationValueModel item;

			if (localInitialization)
			{
				item = new DatatypeDefinitionEnumerationValueModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<DatatypeDefinitionEnumerationValueModel>(this, 0);
			}

			_values.Add(this, item);

			return item;
		}

		public void RemoveItemFromValues(DatatypeDefinitionEnumerationValueModel item)
		{
			_values.Remove(item);
		}
		readonly ViewModelCollection<DatatypeDefinitionEnumerationValueModel> _values = new ViewModelCollection<DatatypeDefinitionEnumerationValueModel>();
		public DatatypeDefinitionEnumerationModel()
		{
			// The wrapper is a live read-only view of _values, so later adds and removes show
			// through Values.
			Values = new ReadOnlyObservableCollection<DatatypeDefinitionEnumerationValueModel>(_values);
		}

		/// <summary>
		/// Runs the four per-member checks in a fixed order. Each setter calls this, so one change
		/// re-checks every member.
		/// </summary>
		protected override void Validate()
		{
			ValidateIdentifier();
			ValidateDescription();
			ValidateLongName();
			ValidateValues();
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

		void ValidateValues()
		{
			const string message = null;
			SetValidationError(nameof(Values), message);
		}
		protected override List<ViewModel> GetChildren()
		{
			var nodes = base.GetChildren();

			nodes.AddRange(_values.Cast<ViewModel>());

			return nodes;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(Values))
			{
				_values.Add((DatatypeDefinitionEnumerationValueModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Set after either branch, so every child gets this model as parent.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Assigning through the setters means each changed field triggers Validate and
		/// PropertyChanged. The scalar fields are set before the value list is copied.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (DatatypeDefinitionEnumerationData)viewData;

			Identifier = vd.Identifier;
			Description = vd.Description;
			LongName = vd.LongName;
			_values.CopyFromViewDataCollection(this, vd.Values);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (DatatypeDefinitionEnumerationData)viewData;

			vd.Identifier = Identifier;
			vd.Description = Description;
			vd.LongName = LongName;
			vd.Values = _values.GetViewDataCollection<DatatypeDefinitionEnumerationValueData>();
		}

		/// <summary>
		/// Yields this model's own EntityId when it has one; otherwise the sequence is empty.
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
