/*
 * Generated half of a diagram node model for a package: it stores the node's position, size,
 * stacking order, expansion state and stereotype data, and links to the package it shows. Most
 * setters compare with the current value, rerun Validate and raise a change event. Validate
 * refreshes twelve validation entries whose validators, here and in the other half of the class,
 * all set a null message. CopyFromViewData loads every field and the Package child through the
 * setters; CopyToViewData writes back layout and expansion state, the package and the intermediary
 * id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	[ViewModel(typeof(PackageNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public partial class PackageNodeViewModel : GraphNodeViewModel
	{
		/// <summary>
		/// Backing fields for the GraphNodeViewModel overrides and for the stereotype, package and
		/// color data read from PackageNodeViewData.
		/// </summary>
		private long _zIndex;
		private bool _isExpanded;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private EntityId _stereoTypeId;
		private string _stereoTypeName;
		private PackageNodePackageViewModel _package;
		private string _intermediaryId;
		private long? _stereoTypeCustomColor;

		public PackageNodeViewModel()
		{
			// InitializeNodeElements, in the other half of the class, has an empty body, so a new
			// node keeps every field at its default.
			InitializeNodeElements();
		}

		public override long ZIndex
		{
			get { return _zIndex; }
			set
			{
				// Assigning the same stacking order does nothing; any other value validates and
				// notifies.
				if (_zIndex != value)
				{
					var oldValue = _zIndex;
					_zIndex = value;
					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}

		public override bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded != value)
				{
					var oldValue = _isExpanded;
					_isExpanded = value;
					Validate();
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		public override string RelativeCompartmentHeightsAsString
		{
			get { return _relativeCompartmentHeightsAsString; }
			set
			{
				if (_relativeCompartmentHeightsAsString != value)
				{
					var oldValue = _relativeCompartmentHeightsAsString;
					_relativeCompartmentHeightsAsString = value;
					Validate();
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}

		public override double Width
		{
			get { return _width; }
			set
			{
				// Doubles compare exactly, so any difference, however small, counts as a change;
				// since NaN never equals itself, assigning NaN always validates and notifies.
				if (_width != value)
				{
					var oldValue = _width;
					_width = value;
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}

		public override double X
		{
			get { return _x; }
			set
			{
				if (_x != value)
				{
					var oldValue = _x;
					_x = value;
					Validate();
					FirePropertyChanged("X");
				}
			}
		}

		public override double Y
		{
			get { return _y; }
			set
			{
				if (_y != value)
				{
					var oldValue = _y;
					_y = value;
					Validate();
					FirePropertyChanged("Y");
				}
			}
		}

		public override double Height
		{
			get { return _height; }
			set
			{
				if (_height != value)
				{
					var oldValue = _height;
					_height = value;
					Validate();
					FirePropertyChanged("Height");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;

				// Null to an id fires, null to null stays silent, and between two ids only an
				// EqualsIgnoreVersion difference fires; unlike the layout setters this one does
				// not validate.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Derived from the package child's entity and null until Package is set; the Package
		/// setter announces only Package, not this property.
		/// </summary>
		public override EntityId SemanticElementId
		{
			get 
			{
				if (_package == null)
					return null;
				return _package.EntityId; 
			}
		}

		/// <summary>
		/// Runs the twelve validators in a fixed order; each clears its own entry, so the node
		/// never carries a validation error from this method.
		/// </summary>
		protected override void Validate()
		{
			ValidateZIndex();
			ValidateIsExpanded();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateStereoTypeId();
			ValidateStereoTypeName();
			ValidatePackage();
			ValidateIntermediaryId();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
		{
			string message = null;
			SetValidationError("ZIndex", message);
		}

		private void ValidateIsExpanded()
		{
			string message = null;
			SetValidationError("IsExpanded", message);
		}

		private void ValidateShape()
		{
			string message = null;
			SetValidationError("Shape", message);
		}

		private void ValidateCompartmentHeightsAsString()
		{
			string message = null;
			SetValidationError("CompartmentHeightsAsString", message);
		}

		private void ValidateWidth()
		{
			string message = null;
			SetValidationError("Width", message);
		}

		private void ValidateX()
		{
			string message = null;
			SetValidationError("X", message);
		}

		private void ValidateY()
		{
			string message = null;
			SetValidationError("Y", message);
		}

		private void ValidateHeight()
		{
			string message = null;
			SetValidationError("Height", message);
		}

		private void ValidateStereoTypeId()
		{
			string message = null;
			SetValidationError("StereoTypeId", message);
		}

		/// <summary>
		/// Adds the package child, which may be null, to the base children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_package);
			return children;
		}

		/// <summary>
		/// Stores a child arriving under the name Package directly, bypassing the setter's
		/// validation and event; any other name goes to the base class. Each child is then parented
		/// to this node.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Package")
			{
				_package = (PackageNodePackageViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Loads through the setters, so each differing field reruns Validate. Package is resolved
		/// last via ViewModelFactory with this node as owner, and a null package in the data clears
		/// it.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PackageNodeViewData) viewData;
			IsExpanded = data.IsExpanded;
			ZIndex = data.ZIndex;
			RelativeCompartmentHeightsAsString = data.RelativeCompartmentHeightsAsString;
			Height = data.Height;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			StereoTypeId = data.StereoTypeId;
			StereoTypeName = data.StereoTypeName;
			IntermediaryId = data.IntermediaryId;
			StereoTypeCustomColor = data.StereoTypeCustomColor;
			Package = data.Package != null ? ViewModelFactory.GetOrCreate<PackageNodePackageViewModel>(this, data.Package) : null;
		}

		/// <summary>
		/// Converts the package child back to its view data, writing null when there is none.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PackageNodeViewData) viewData;
			data.IsExpanded = IsExpanded;
			data.ZIndex = ZIndex;
			data.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			data.Height = Height;
			data.Width = Width;
			data.X = X;
			data.Y = Y;
			data.Package = Package != null ? Package.GetViewData<PackageNodePackageViewData>() : null;
			data.IntermediaryId = IntermediaryId;
		}

		/// <summary>
		/// Yields the node's own EntityId, then StereoTypeId, skipping either when null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}
}
