/*
 * Holds one association dialog view model as the child of a link dialog, maps it to and from
 * ClassDiagramClassAssociationLinkDialogData, and adds a local IsReadOnly flag. The Association
 * setter makes the child's parent this instance, revalidates and raises a change event. AddChild
 * stores the child directly and only sets its parent. IsValid adds a structural check on top of
 * base validation. IsReadOnly lives only in this view model: neither view data conversion nor
 * BuildCopy carries it.
 */
#region Usings

using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;



#endregion


#region Erweitern: ClassDiagramClassAssociationLinkDialogModel

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassDiagramClassAssociationLinkDialogData))]
	public class ClassDiagramClassAssociationLinkDialogModel
		: ValidatingViewModel
	{
		#region Felder

		private ClassDiagramClassAssociationDialogModel _association;
		private bool _isReadOnly = default(bool);

		#endregion

		#region Konstruktoren

		public ClassDiagramClassAssociationLinkDialogModel()
		{
		}

		#endregion

		#region Eigenschaften

		
		public ClassDiagramClassAssociationDialogModel Association
		{
			get
			{
				return _association;
			}
			set
			{
				// Reference comparison: only a different instance reparents, revalidates and
				// notifies; null is accepted and skips the parent link.
				if (!ReferenceEquals(_association, value))
				{
					_association = value;
					if (_association != null)
						_association.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("Association");
		
				}
			}
		}

		
		
		#endregion

		#region Validierung

		/// <summary>
		/// Both validators record a null error for their property; rejecting a missing or invalid
		/// association happens in IsValid instead.
		/// </summary>
		protected override void Validate()
		{

			ValidateAssociation();
			ValidateIsReadOnly();
		}

		private void ValidateAssociation()
		{
			string error = null;
			SetValidationError("Association", error);
		}
		#endregion

		#region Kind-Viewmodels

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_association);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Association":
					_association = (ClassDiagramClassAssociationDialogModel)childViewModel;
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		#endregion

		#region Konvertierung

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassDiagramClassAssociationLinkDialogData d = (ClassDiagramClassAssociationLinkDialogData)viewData;

			Association = d.Association == null ? null : ViewModelFactory.GetOrCreate<ClassDiagramClassAssociationDialogModel>(this, d.Association);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			((ClassDiagramClassAssociationLinkDialogData)viewData).Association = Association == null ? null : Association.GetViewData<ClassDiagramClassAssociationDialogData>();
		}

		#endregion

		#region Beobachtung

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

		}
		#endregion

		#region Weitere Methoden

		/// <summary>
		/// Association must be non-null, because its BuildCopy is called without a check;
		/// IsReadOnly is not copied, so the copy starts with false.
		/// </summary>
		public ClassDiagramClassAssociationLinkDialogModel BuildCopy()
		{
			return new ClassDiagramClassAssociationLinkDialogModel()
			{

          			Association = Association.BuildCopy(),
           				
			};
		}	
		#endregion

		#region IsValid

		/// <summary>
		/// False when base.IsValid is false, when Association is null, or when the association
		/// reports that it or a child is invalid. For example, a link with a null Association is
		/// invalid even when base.IsValid is true.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				if (base.IsValid == false || Association == null || Association.SelfAndChildrenAreValid == false)
					return false;

				return true;
			}
		}

		#endregion

		#region PMCode

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		/// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				// Only a real change raises IsReadOnly; the setter does not call Validate, so
				// toggling the flag leaves validation state as it was.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		#endregion

		#region Validierung

		private void ValidateIsReadOnly()
		{
			string error = null;
			SetValidationError("IsReadOnly", error);
		}

		#endregion
	}
}

#endregion
