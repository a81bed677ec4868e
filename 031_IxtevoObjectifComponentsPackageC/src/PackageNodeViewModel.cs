/*
 * Hand-written half of the package node model: it adds the Package child property, the stereotype
 * name and intermediary id overrides, a custom stereotype color, and composite collections
 * exposing the package's diagrams and elements. A node created from its dialog is set up by
 * InitSemanticElementAndAttachTmpNodeToPropertyChanged, which creates a package child and then
 * mirrors name and stereotype edits made in the dialog into it. Several validators here are called
 * from Validate in the other half; every validator here sets a null message.
 */
using System.Collections.Generic;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	public partial class PackageNodeViewModel
	{
		/// <summary>
		/// Accepts every entity type for every diagram; neither argument is read.
		/// </summary>
		public static bool CanBeAddedToDiagram(PackageDiagramWindowModel diagramModel, string entityTypeId)
		{
			return true;
		}

		private void ValidateParentDiagramViewDataType()
		{
			string message = null;
			SetValidationError("ParentDiagramViewDataType", message);
		}

		private void ValidateStereoTypeName()
		{
			string message = null;
			SetValidationError("StereoTypeName", message);
		}

		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string message = null;
			SetValidationError("RelativeCompartmentHeightsAsString", message);
		}

		private void ValidateSemanticElement_Id()
		{
			string message = null;
			SetValidationError("SemanticElement_Id", message);
		}

		private void ValidateSemanticStereoType_Id()
		{
			string message = null;
			SetValidationError("SemanticStereoType_Id", message);
		}

		private void ValidateSemanticStereoTypeId()
		{
			string message = null;
			SetValidationError("SemanticStereoTypeId", message);
		}

		/// <summary>
		/// Builds a new CompositeCollection on every read, holding the package's own diagrams
		/// followed by its additional diagrams. Package must be set first, since it is dereferenced
		/// without a check.
		/// </summary>
		public CompositeCollection Diagrams
		{
			get
			{
				var list = new CompositeCollection();

				var subDiagrams = new CollectionContainer()
				{
					Collection = Package.PackageDiagrams
				};
				list.Add(subDiagrams);

				var additionalDiagrams = new CollectionContainer()
				{
					Collection = Package.AdditionalDiagrams
				};
				list.Add(additionalDiagrams);

				return list;
			}
		}

		/// <summary>
		/// Override with a protected setter; CopyFromViewData in the other half assigns through it.
		/// </summary>
		public override string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			protected set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public PackageNodePackageViewModel Package
		{
			get
			{
				return _package;
			}
			set
			{
				// Reference comparison, so a new instance always replaces the old one, is parented
				// to this node and triggers validation.
				if (!ReferenceEquals(_package, value))
				{
					_package = value;
					if (_package != null)
					{
						_package.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Package");
				}
			}
		}

		private void ValidatePackage()
		{
			string message = null;
			SetValidationError("Package", message);
		}

		public override string IntermediaryId
		{
			get
			{
				return _intermediaryId;
			}
			set
			{
				if (_intermediaryId != value)
				{
					var oldValue = _intermediaryId;
					_intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}

		private void ValidateIntermediaryId()
		{
			string message = null;
			SetValidationError("IntermediaryId", message);
		}

		/// <summary>
		/// Same pattern as Diagrams with a single container for the package's additional elements,
		/// and it also needs Package to be set.
		/// </summary>
		public CompositeCollection Elements
		{
			get
			{
				var list = new CompositeCollection();

				var additionalElements = new CollectionContainer()
				{
					Collection = Package.AdditionalElements
				};
				list.Add(additionalElements);

				return list;
			}
		}

		private void InitializeNodeElements()
		{
			
		}

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// Yields nothing when no Package is set.
			if (Package != null)
				yield return Package.EntityId;
		}

		public long? StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}
			set
			{
				// Lifted comparison: null to a value or a value to null counts as a change, null
				// to null does not.
				if (_stereoTypeCustomColor != value)
				{
					var oldValue = _stereoTypeCustomColor;
					_stereoTypeCustomColor = value;
					Validate();
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}

		private void ValidateStereoTypeCustomColor()
		{
			string message = null;
			SetValidationError("StereoTypeCustomColor", message);
		}

		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, PackageNodeDialogModel dialogModel)
		{
			// The package is created first because InitNew receives this node, and the dialog
			// handlers attached next write into whatever Package holds when an event fires.
			Package = new PackageNodePackageViewModel();
			Package.InitNew(semanticElementOwnerId, this);
			AttachTmpNodeToPropertyChanged(dialogModel);
		}

		public void AttachTmpNodeToPropertyChanged(PackageNodeDialogModel dialogModel)
		{
			// The handlers are anonymous and never removed here, so each call adds another pair,
			// and the dialog's objects keep this node reachable. They read Package when the event
			// fires, so a later replacement package receives the updates.
			dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Name")
				{
					Package.Name = dialogModel.SemanticElement.Name;
				}
			};
			dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "StereoTypeId")
				{
					Package.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
				}
			};
		}
	}
}
