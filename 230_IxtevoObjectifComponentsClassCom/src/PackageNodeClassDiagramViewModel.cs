/*
 * Wraps a package node on a class diagram, holding its name and stereotype, and maps it to and
 * from PackageNodeClassDiagramViewData. Loading goes through the setters, so Name, StereoTypeId
 * and StereoTypeHierarchy each revalidate the model and notify, while StereoTypeName only
 * notifies. Only Name and StereoTypeId are written back, and the observed IDs are the package's
 * own entity plus its stereotype.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// Binds this model to PackageNodeClassDiagramViewData and enables every extended command kind.
	/// </summary>
	[ViewModel(typeof(PackageNodeClassDiagramViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
	public class PackageNodeClassDiagramViewModel : ValidatingViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;

		public PackageNodeClassDiagramViewModel() : base()
		{

		}

		/// <summary>
		/// Editable: a real change revalidates all four properties before PropertyChanged is
		/// raised, while an equal string is ignored.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(this.Name));
				}
			}
		}


		/// <summary>
		/// Runs the four property checks in this order; each records a null error for its property.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
		}

		private void ValidateName()
		{
			string validationError = null;

			SetValidationError(nameof(this.Name), validationError);
		}

		/// <summary>
		/// Requires a PackageNodeClassDiagramViewData, otherwise the cast throws; every value
		/// passes through its setter.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			PackageNodeClassDiagramViewData mappedViewData = (PackageNodeClassDiagramViewData)viewData;
			Name = mappedViewData.Name;
			StereoTypeName = mappedViewData.StereoTypeName;
			StereoTypeId = mappedViewData.StereoTypeId;
			StereoTypeHierarchy = mappedViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// StereoTypeName and StereoTypeHierarchy stay one-way and are not copied back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			PackageNodeClassDiagramViewData mappedViewData = (PackageNodeClassDiagramViewData)viewData;
			mappedViewData.Name = Name;
			mappedViewData.StereoTypeId = StereoTypeId;
		}

		/// <summary>
		/// The sequence holds zero, one or two IDs, depending on which of EntityId and StereoTypeId
		/// are non-null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;

			if (StereoTypeId != null)
				yield return StereoTypeId;
		}



		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(this.StereoTypeName));
				}
			}
		}



		/// <summary>
		/// Always stores the value and revalidates; it notifies only when the ID changes, ignoring
		/// version, so null to null stays silent.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null)
					 || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
					 FirePropertyChanged(nameof(this.StereoTypeId));
			}
		}



		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(this.StereoTypeHierarchy));
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeName), validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeId), validationError);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeHierarchy), validationError);
		}
	}
}
