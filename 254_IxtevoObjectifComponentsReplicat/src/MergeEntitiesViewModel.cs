/*
 * Holds one pair of entities to merge, a source and a target, along with the merge kind, an
 * identifier for the merge and two settings about the entities still left to merge. The pair is
 * read from a MergeEntitiesViewData, where each present entity is turned into a
 * MergeEntityViewModel through the view model factory and adopted as a child through its setter.
 * Each guarded setter reruns the full set of per-property validators before raising its change
 * event, so one change refreshes the error state of every property.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	[ViewModel(typeof(MergeEntitiesViewData))]
	public class MergeEntitiesViewModel : ValidatingViewModel
	{
		private MergeKind _mergeKind;
		private Guid _mergeInfoUuid;
		private MergeEntityViewModel _sourceEntity;
		private MergeEntityViewModel _targetEntity;

		public MergeEntitiesViewModel()
		{
		}

		public MergeKind MergeKind
		{
			get
			{
				return _mergeKind;
			}
			set
			{
				if (_mergeKind != value)
				{
					MergeKind oldValue = _mergeKind;
					_mergeKind = value;
					Validate();
					FirePropertyChanged("MergeKind");
				}
			}
		}

		public Guid MergeInfoUuid
		{
			get
			{
				return _mergeInfoUuid;
			}
			set
			{
				if (_mergeInfoUuid != value)
				{
					Guid oldValue = _mergeInfoUuid;
					_mergeInfoUuid = value;
					Validate();
					FirePropertyChanged("MergeInfoUuid");
				}
			}
		}

		public MergeEntityViewModel SourceEntity
		{
			get
			{
				return _sourceEntity;
			}
			set
			{
				// Reference comparison: assigning a different instance with equal content still
				// counts as a change. A non-null new entity gets this as its parent before
				// validation runs.
				if (!ReferenceEquals(_sourceEntity, value))
				{
					MergeEntityViewModel oldValue = _sourceEntity;
					_sourceEntity = value;
					if (_sourceEntity != null)
					{
						_sourceEntity.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SourceEntity");
				}
			}
		}

		public MergeEntityViewModel TargetEntity
		{
			get
			{
				return _targetEntity;
			}
			set
			{
				// Same rules as SourceEntity: reference comparison, parent link for a non-null
				// value, then validation and the change event.
				if (!ReferenceEquals(_targetEntity, value))
				{
					MergeEntityViewModel oldValue = _targetEntity;
					_targetEntity = value;
					if (_targetEntity != null)
					{
						_targetEntity.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("TargetEntity");
				}
			}
		}

		protected override void Validate()
		{
			// The validators run in a fixed order, each writing the error slot for one property
			// name.
			ValidateMergeKind();
			ValidateMergeInfoUuid();
			ValidateSourceEntity();
			ValidateTargetEntity();
			ValidateApplyToRemainingEntities();
			ValidateRemainingEntitiesToMerge();
		}

		private void ValidateMergeKind()
		{
			string errorMessage = null;
			SetValidationError("MergeKind", errorMessage);
		}

		private void ValidateMergeInfoUuid()
		{
			string errorMessage = null;
			SetValidationError("MergeInfoUuid", errorMessage);
		}

		private void ValidateSourceEntity()
		{
			string errorMessage = null;
			SetValidationError("SourceEntity", errorMessage);
		}

		private void ValidateTargetEntity()
		{
			string errorMessage = null;
			SetValidationError("TargetEntity", errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// Source comes before target in the returned list, after whatever the base class
			// supplies.
			children.Add(_sourceEntity);
			children.Add(_targetEntity);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// These cases write the fields directly, so unlike the setters they run no validation
			// and raise no change event. The parent link is set after the switch for every case.
			switch (propertyName)
			{
				case "SourceEntity":
					_sourceEntity = (MergeEntityViewModel)childViewModel;
					break;
				case "TargetEntity":
					_targetEntity = (MergeEntityViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			MergeEntitiesViewData ed = (MergeEntitiesViewData)viewData;
			MergeKind = ed.MergeKind;
			MergeInfoUuid = ed.MergeInfoUuid;
			// A null entity in the view data maps to null; otherwise the factory supplies the view
			// model for that view data with this as owner.
			SourceEntity = ed.SourceEntity != null ? ViewModelFactory.GetOrCreate<MergeEntityViewModel>(this, ed.SourceEntity) : null;
			TargetEntity = ed.TargetEntity != null ? ViewModelFactory.GetOrCreate<MergeEntityViewModel>(this, ed.TargetEntity) : null;
			ApplyToRemainingEntities = false;
			MergeKind = MergeKind.ApplyToRemaining;
			RemainingEntitiesToMerge = 1;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			MergeEntitiesViewData sd = (MergeEntitiesViewData)viewData;
			// Only these two values are written back to the view data.
			sd.MergeKind = MergeKind;
			sd.MergeInfoUuid = MergeInfoUuid;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;

		}
		private Boolean _applyToRemainingEntities;

		public Boolean ApplyToRemainingEntities
		{
			get
			{
				return _applyToRemainingEntities;
			}
			// No equality check and no validation here: every assignment raises a change event,
			// even with an unchanged value.
			set
			{
				_applyToRemainingEntities = value;
				FirePropertyChanged("ApplyToRemainingEntities");
			}
		}

		private Int32 _remainingEntitiesToMerge;

		public Int32 RemainingEntitiesToMerge
		{
			get
			{
				return _remainingEntitiesToMerge;
			}
			// Like ApplyToRemainingEntities, this setter raises its event on every assignment and
			// does not validate.
			set
			{
				_remainingEntitiesToMerge = value;
				FirePropertyChanged("RemainingEntitiesToMerge");
			}
		}

		private void ValidateApplyToRemainingEntities()
		{
			string errorMessage = null;
			SetValidationError("ApplyToRemainingEntities", errorMessage);
		}

		private void ValidateRemainingEntitiesToMerge()
		{
			string errorMessage = null;
			SetValidationError("RemainingEntitiesToMerge", errorMessage);
		}
	}
}
