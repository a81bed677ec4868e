/*
 * Holds the name, entity id and context name of one context element in a hierarchical query, and
 * mirrors them to and from its view data. Each setter stores the value, runs every validator and
 * then raises a change notification, so listeners see the updated validation state. The view model
 * reports its own id and the element id as the entities it observes.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
	[ViewModel(typeof(HierarchicalQueryContextElementViewData))]
	public class HierarchicalQueryContextElementViewModel : ValidatingViewModel
	{
		private string _contextElementName;
		public string ContextElementName
		{
			get { return _contextElementName; }
			// Plain string comparison: assigning an equal value skips both validation and
			// notification.
			set { if (_contextElementName != value) { var _oldValue = _contextElementName; _contextElementName = value; Validate(); FirePropertyChanged(nameof(ContextElementName)); } }
		}

		private EntityId _contextElementId;
		public EntityId ContextElementId
		{
			get { return _contextElementId; }
			// Always stores and validates, but notifies only on a real change ignoring version:
			// null to an id fires, while the same id with a new version does not.
			set { var oldValue = _contextElementId; _contextElementId = value; Validate(); if (oldValue == null && _contextElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)) FirePropertyChanged(nameof(ContextElementId)); }
		}

		private string _contextName;
		public string ContextName
		{
			get { return _contextName; }
			set { if (_contextName != value) { var _oldValue = _contextName; _contextName = value; Validate(); FirePropertyChanged(nameof(ContextName)); } }
		}

		/// <summary>
		/// Standard constructor for HierarchicalQueryContextElementViewModel
		/// </summary>
		public HierarchicalQueryContextElementViewModel()
		{
		}

    /// <summary>
    /// Runs from every property setter.
    /// </summary>
    protected override void Validate()
    {
      ValidateContextElementName();
      ValidateContextElementId();
      ValidateContextName();
    }

    private void ValidateContextElementName()
    {
      string error = null;

      SetValidationError(nameof(ContextElementName), error);
    }

    private void ValidateContextElementId()
    {
      string error = null;

      SetValidationError(nameof(ContextElementId), error);
    }

    private void ValidateContextName()
    {
      string error = null;

      SetValidationError(nameof(ContextName), error);
    }

		/// <summary>
		/// Throws InvalidCastException for any other view data type; assigning through the
		/// properties validates and notifies per field.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (HierarchicalQueryContextElementViewData)viewData;
			ContextElementName = data.ContextElementName;
			ContextElementId = data.ContextElementId;
			ContextName = data.ContextName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (HierarchicalQueryContextElementViewData)viewData;
			data.ContextElementName = ContextElementName;
			data.ContextElementId = ContextElementId;
			data.ContextName = ContextName;
		}

    /// <summary>
    /// Yields the base id, then the element id, skipping whichever is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
            yield return EntityId;

        if (ContextElementId != null)
            yield return ContextElementId;
    }

		/// <summary>
		/// Each assignment goes through its setter, so this validates and may notify up to three
		/// times.
		/// </summary>
		internal void SetContextElement(EntityId contextEntityId, string contextEntityName, string contextName)
		{
			ContextElementId = contextEntityId;
			ContextElementName = contextEntityName;
			ContextName = contextName;
		}
	}
}
