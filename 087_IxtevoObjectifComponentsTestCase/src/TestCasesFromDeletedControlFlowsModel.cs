/*
 * Carries the name and id of one test case with a predecessor flag, copied in both directions
 * between view model and view data. Each setter revalidates all three properties before notifying,
 * and both this item's entity and the referenced test case are reported as observed ids.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	[ViewModel(typeof(TestCasesFromDeletedControlFlowsData))]
	public class TestCasesFromDeletedControlFlowsModel : ValidatingViewModel
	{
		string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name == value) return;
				var oldValue = _name;
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}

		EntityId _testCaseId;
		public EntityId TestCaseId
		{
			get
			{
				return _testCaseId;
			}
			set
			{
				var oldValue = _testCaseId;
				_testCaseId = value;
				Validate();
				// Validate runs on every assignment, even an unchanged id; the notification fires
				// only for a new id or one differing ignoring version.
				if (
					(oldValue == null && _testCaseId != null)
					||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_testCaseId))
                )
				{
					FirePropertyChanged("TestCaseId");
				}
			}
		}

		bool _isPredecessorTestCase;
		public bool IsPredecessorTestCase
		{
			get
			{
				return _isPredecessorTestCase;
			}
			set
			{
				if (_isPredecessorTestCase == value) return;
				var oldValue = _isPredecessorTestCase;
				_isPredecessorTestCase = value;
				Validate();
				FirePropertyChanged("IsPredecessorTestCase");
			}
		}


		/// <summary>
		/// Each of the three validators passes a null error text under its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateTestCaseId();
			ValidateIsPredecessorTestCase();
		}


		private void ValidateName()
		{
			string errorText = null;
			SetValidationError("Name", errorText);
		}

		private void ValidateTestCaseId()
		{
			string errorText = null;
			SetValidationError("TestCaseId", errorText);
		}

		private void ValidateIsPredecessorTestCase()
		{
			string errorText = null;
			SetValidationError("IsPredecessorTestCase", errorText);
		}

		/// <summary>
		/// The cast throws for other view data types; assignments go through the setters, so each
		/// changed value revalidates.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (TestCasesFromDeletedControlFlowsData)viewData;
			Name = data.Name;
			TestCaseId = data.TestCaseId;
			IsPredecessorTestCase = data.IsPredecessorTestCase;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (TestCasesFromDeletedControlFlowsData)viewData;
			data.Name = Name;
			data.TestCaseId = TestCaseId;
			data.IsPredecessorTestCase = IsPredecessorTestCase;
		}

		/// <summary>
		/// Yields up to two ids, this entity and the referenced test case, skipping nulls.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (TestCaseId != null)
			{
				yield return TestCaseId;
			}
		}

	}
}
