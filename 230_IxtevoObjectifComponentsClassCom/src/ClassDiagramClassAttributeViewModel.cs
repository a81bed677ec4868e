/*
 * Represents one class attribute as a validating view model. It holds a name, a technical name, a
 * type reference, four ids of implemented aggregations or associations, and a string
 * IntermediaryId. CopyFromViewData pushes each view data value through its property setter, so
 * every assignment revalidates and may raise a change event. CopyToViewData writes back everything
 * except TypeName. The EntityId properties decide on notification through EqualsIgnoreVersion
 * rather than plain inequality. GetObservedEntityIds reports every non-null id so the model
 * follows the entities it references.
 */
#region Usings

using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


#endregion


#region Erweitern: ClassDiagramClassAttributeViewModel

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassDiagramClassAttributeViewData))]
	public class ClassDiagramClassAttributeViewModel
		: ValidatingViewModel
	{
		#region Felder

		private string _typeName;
		private string _name;
		private EntityId _typeId;
		private string _technicalName;
		/// <summary>
		/// Starts as a fresh GUID string from the constructor and is replaced whenever view data or
		/// BuildCopy supplies a value.
		/// </summary>
		private string _intermediaryId;
		private EntityId _implementedPartAggregationId;
		private EntityId _implementedContainerAggregationId;
		private EntityId _implementedSecondAssociationId;
		private EntityId _implementedFirstAssociationId;

		#endregion

		#region Konstruktoren

		public ClassDiagramClassAttributeViewModel()
		{
			// Goes through the setter, so a new instance already runs Validate and raises
			// IntermediaryId once during construction.
			IntermediaryId = System.Guid.NewGuid().ToString();
		}
		#endregion

		#region Eigenschaften


		public string TypeName
		{
			get
			{
				return _typeName;
			}
			// Internal setter that skips Validate; the value comes from view data or a copy, and
			// CopyToViewData does not write it back.
			internal set
			{
				if (_typeName != value)
				{
					_typeName = value;
					FirePropertyChanged("TypeName");
				}
			}
		}

		
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		
		public EntityId TypeId
		{
			get
			{
				return _typeId;
			}
			// Unlike the string setters, this one overwrites the field and runs Validate on every
			// assignment, even of the same value; only the notification is conditional.
			set
			{
				EntityId oldValue = _typeId;
				_typeId = value;
				Validate();
				// with version comparison FirePropertyChanged will be fired also if only version of target association was increased 
				if ((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
				{
					// Reached when null becomes non-null, or when a non-null old id is not
					// EqualsIgnoreVersion to the new one; assigning null over null never notifies.
					FirePropertyChanged("TypeId");
				}
			}
		}

		#endregion

		#region Validierung

		/// <summary>
		/// Runs all nine validators in turn, and each records a null error under its own property
		/// name.
		/// </summary>
		protected override void Validate()
		{
			ValidateTypeName();
			ValidateName();
			ValidateTypeId();
			ValidateTechnicalName();
			ValidateIntermediaryId();
			ValidateImplementedPartAggregationId();
			ValidateImplementedContainerAggregationId();
			ValidateImplementedSecondAssociationId();
			ValidateImplementedFirstAssociationId();
		}

		/// <summary>
		/// Validates the type name.
		/// </summary>
		private void ValidateTypeName()
		{
			string error = null;
			SetValidationError("TypeName", error);
		}

		/// <summary>
		/// Validates the name.
		/// </summary>
		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		/// <summary>
		/// Validates the type id.
		/// </summary>
		private void ValidateTypeId()
		{
			string error = null;
			SetValidationError("TypeId", error);
		}
		#endregion

		#region Konvertierung

		/// <summary>
		/// Name and TypeId are assigned before TypeName, so handlers of their change events still
		/// see the previous TypeName during this load.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassDiagramClassAttributeViewData d = (ClassDiagramClassAttributeViewData)viewData;

			Name = d.Name;


			TypeId = d.TypeId;

			TypeName = d.TypeName;

			TechnicalName = d.TechnicalName;

			// Replaces the constructor's GUID with the stored id, so a load and a later write-back
			// keep the same IntermediaryId.
			IntermediaryId = d.IntermediaryId;

			ImplementedPartAggregationId = d.ImplementedPartAggregationId;

			ImplementedContainerAggregationId = d.ImplementedContainerAggregationId;

			ImplementedSecondAssociationId = d.ImplementedSecondAssociationId;

			ImplementedFirstAssociationId = d.ImplementedFirstAssociationId;

		}

		/// <summary>
		/// TypeName is left out here; every other property, including IntermediaryId and the four
		/// implemented ids, is written back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ClassDiagramClassAttributeViewData d = (ClassDiagramClassAttributeViewData)viewData;
			d.Name = Name;
			d.TypeId = TypeId;
			d.TechnicalName = TechnicalName;
			d.ImplementedPartAggregationId = ImplementedPartAggregationId;
			d.ImplementedContainerAggregationId = ImplementedContainerAggregationId;
			d.ImplementedSecondAssociationId = ImplementedSecondAssociationId;
			d.ImplementedFirstAssociationId = ImplementedFirstAssociationId;
			d.IntermediaryId = IntermediaryId;
		}

		#endregion

		#region Beobachtung

		/// <summary>
		/// Yields up to six ids in a fixed order, skipping nulls: EntityId, TypeId, then part
		/// aggregation, container aggregation, second association and first association. With only
		/// EntityId and TypeId set, two ids come back.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}


			if (TypeId != null)
			{
				yield return TypeId;
			}

			if (ImplementedPartAggregationId != null)
			{
				yield return ImplementedPartAggregationId;
			}

			if (ImplementedContainerAggregationId != null)
			{
				yield return ImplementedContainerAggregationId;
			}

			if (ImplementedSecondAssociationId != null)
			{
				yield return ImplementedSecondAssociationId;
			}

			if (ImplementedFirstAssociationId != null)
			{
				yield return ImplementedFirstAssociationId;
			}

		}
		#endregion
		#region Eigenschaften


		public string TechnicalName
		{
			get
			{
				return _technicalName;
			}
			set
			{
				if (_technicalName != value)
				{
					_technicalName = value;
					Validate();
					FirePropertyChanged("TechnicalName");
				}
			}
		}

		#endregion
		#region Validierung

		/// <summary>
		/// Validates the technical name.
		/// </summary>
		private void ValidateTechnicalName()
		{
			string error = null;
			SetValidationError("TechnicalName", error);
		}
		#endregion
		#region Eigenschaften


		public string IntermediaryId
		{
			get
			{
				return _intermediaryId;
			}
			set
			{
				if (_intermediaryId != value)
				{
					_intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}

		#endregion
		#region Validierung

		/// <summary>
		/// Validates the IntermediaryId.
		/// </summary>
		private void ValidateIntermediaryId()
		{
			string error = null;
			SetValidationError("IntermediaryId", error);
		}
		#endregion

		#region Weitere Methoden

		/// <summary>
		/// Init gives the copy the same EntityId and OwnerEntityId; the four implemented ids are
		/// not copied and stay null on the copy.
		/// </summary>
		public ClassDiagramClassAttributeViewModel BuildCopy()
		{
			var copy = new ClassDiagramClassAttributeViewModel();
			copy.Init(base.EntityId, base.OwnerEntityId);

			// Overwrites the copy's own GUID, so source and copy share one IntermediaryId.
			copy.IntermediaryId = IntermediaryId;

			copy.Name = Name;

			copy.TechnicalName = TechnicalName;

			copy.TypeName = TypeName;
            copy.TypeId = TypeId;
			
			return copy;
		}	
		#endregion




		#region Eigenschaften


		public EntityId ImplementedPartAggregationId
		{
			get
			{
				return _implementedPartAggregationId;
			}
			// Same pattern as TypeId: store and validate on every assignment, and notify only when
			// the change passes the EqualsIgnoreVersion test.
			set
			{
				EntityId oldValue = _implementedPartAggregationId;
				_implementedPartAggregationId = value;
				Validate();
				// with version comparison FirePropertyChanged will be fired also if only version of target association was increased 
				if ((oldValue == null && _implementedPartAggregationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_implementedPartAggregationId)))
				{
					FirePropertyChanged("ImplementedPartAggregationId");
				}
			}
		}



		private void ValidateImplementedPartAggregationId()
		{
			string error = null;
			SetValidationError("ImplementedPartAggregationId", error);
		}
		#endregion
		#region Validierung

		/// <summary>
		/// Validates the implemented container aggregation id.
		/// </summary>
		private void ValidateImplementedContainerAggregationId()
		{
			string error = null;
			SetValidationError("ImplementedContainerAggregationId", error);
		}
		#endregion
		#region Eigenschaften


		public EntityId ImplementedContainerAggregationId
		{
			get
			{
				return _implementedContainerAggregationId;
			}
			// Store and validate unconditionally; the container aggregation change event follows
			// the same null and EqualsIgnoreVersion rule as TypeId.
			set
			{
				EntityId oldValue = _implementedContainerAggregationId;
				_implementedContainerAggregationId = value;
				Validate();
				// with version comparison FirePropertyChanged will be fired also if only version of target association was increased 
				if ((oldValue == null && _implementedContainerAggregationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_implementedContainerAggregationId)))
				{
					FirePropertyChanged("ImplementedContainerAggregationId");
				}
			}
		}



		private void ValidateImplementedSecondAssociationId()
		{
			string error = null;
			SetValidationError("ImplementedSecondAssociationId", error);
		}
		#endregion
		#region Eigenschaften


		public EntityId ImplementedSecondAssociationId
		{
			get
			{
				return _implementedSecondAssociationId;
			}
			// Store and validate unconditionally; the second association change event follows the
			// same null and EqualsIgnoreVersion rule as TypeId.
			set
			{
				EntityId oldValue = _implementedSecondAssociationId;
				_implementedSecondAssociationId = value;
				Validate();
				// with version comparison FirePropertyChanged will be fired also if only version of target association was increased 
				if ((oldValue == null && _implementedSecondAssociationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_implementedSecondAssociationId)))
				{
					FirePropertyChanged("ImplementedSecondAssociationId");
				}
			}
		}


		#endregion
		#region Validierung

		private void ValidateImplementedFirstAssociationId()
		{
			string error = null;
			SetValidationError("ImplementedFirstAssociationId", error);
		}


		#endregion
		#region Eigenschaften


		public EntityId ImplementedFirstAssociationId
		{
			get
			{
				return _implementedFirstAssociationId;
			}
			// Store and validate unconditionally; the first association change event follows the
			// same null and EqualsIgnoreVersion rule as TypeId.
			set
			{
				EntityId oldValue = _implementedFirstAssociationId;
				_implementedFirstAssociationId = value;
				Validate();
				// with version comparison FirePropertyChanged will be fired also if only version of target association was increased 
				if ((oldValue == null && _implementedFirstAssociationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_implementedFirstAssociationId)))
				{
					FirePropertyChanged("ImplementedFirstAssociationId");
				}
			}
		}
		#endregion
	}
}

#endregion
