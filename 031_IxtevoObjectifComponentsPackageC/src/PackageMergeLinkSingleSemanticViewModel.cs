/*
 * Holds the semantic data of a package merge link: a stereotype name and id, a name, a query-only
 * flag, and the ids of the receiving and merged packages. CopyFromViewData fills every field from
 * PackageMergeLinkSingleSemanticViewData through the property setters, so change notices and
 * revalidation run just as for an edit. CopyToViewData writes back only Name, the two package ids
 * and IsQueryOnly; the stereotype fields flow in one direction. GetObservedEntityIds reports each
 * id that is set, and Validate runs one validator per property, each of which records a null error
 * text for its property name.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(PackageViewDatas.PackageMergeLinkSingleSemanticViewData))]
    public class PackageMergeLinkSingleSemanticViewModel : ValidatingViewModel
    {
        #region Properties

        private string _stereoTypeName;
        /// <summary>
        /// Name of the STEREOTYPE to the UML model element.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Internal, so code outside the assembly cannot set the stereotype name; unlike Name,
            // this setter never calls Validate.
            internal set
            {
                // Ordinal string comparison, so null and the empty string count as different:
                // going from null to "" still raises the notice.
                if (_stereoTypeName != value)
                {
                    string oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }



        #endregion

        #region Properties

        private EntityId _stereoTypeId;
        /// <summary>
        /// Id of thie STEREOTYPE to the UML model element.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The field is always overwritten, but the notice fires only when the id goes from
                // null to non-null or when the old id differs from the new one ignoring version,
                // so a newer version of the same id is stored silently.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                        (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                  FirePropertyChanged("StereoTypeId");                }
            }
        }



        #endregion

        #region Properties

        private string _name;
        /// <summary>
        /// Distinct name of a model element.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Validate runs before FirePropertyChanged, so handlers of the event already see
                // the validation state for the new value.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }



        #endregion

        /// <summary>
        /// Revalidate all properties and sub properties.
        /// </summary>
        protected override void Validate()
        {
            // Runs every property validator in a fixed order; each writes its error text under the
            // property's name, so a validator that is added must also be called from here to take
            // effect.
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateName();
              ValidateIsQueryOnly();
            ValidateReceivingPackageId();
            ValidateMergedPackageId();
        }

        private void ValidateStereoTypeName()
        {
            string text = null;
            SetValidationError("StereoTypeName", text);
          }
        private void ValidateStereoTypeId()
        {
            string text = null;
            SetValidationError("StereoTypeId", text);
          }
        private void ValidateName()
        {
            string text = null;
            SetValidationError("Name", text);
          }
        /// <summary>
        /// Copies data from the view data to the view model.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of any other
            // type.
            PackageViewDatas.PackageMergeLinkSingleSemanticViewData packageMergeLinkSingleSemanticViewData = (PackageViewDatas.PackageMergeLinkSingleSemanticViewData)viewData;
            StereoTypeName = packageMergeLinkSingleSemanticViewData.StereoTypeName;
            StereoTypeId = packageMergeLinkSingleSemanticViewData.StereoTypeId;
            Name = packageMergeLinkSingleSemanticViewData.Name;
            // Each of these setters for Name, IsQueryOnly and the two package ids calls Validate,
            // so one load can revalidate the whole model several times.
            IsQueryOnly = packageMergeLinkSingleSemanticViewData.IsQueryOnly;
            ReceivingPackageId = packageMergeLinkSingleSemanticViewData.ReceivingPackageId;
            MergedPackageId = packageMergeLinkSingleSemanticViewData.MergedPackageId;
        }

        /// <summary>
        /// Copies data from the view model to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only four fields are written back; StereoTypeName and StereoTypeId are never copied
            // to the view data here.
            PackageViewDatas.PackageMergeLinkSingleSemanticViewData packageMergeLinkSingleSemanticViewData =(PackageViewDatas.PackageMergeLinkSingleSemanticViewData)viewData;
            packageMergeLinkSingleSemanticViewData.Name= Name;
            packageMergeLinkSingleSemanticViewData.ReceivingPackageId= ReceivingPackageId;
            packageMergeLinkSingleSemanticViewData.MergedPackageId= MergedPackageId;
            packageMergeLinkSingleSemanticViewData.IsQueryOnly= IsQueryOnly;
        }

        #region Properties

        private EntityId _receivingPackageId;
        /// <summary>
        /// Id of the model element where this element is in, e.g. Package or Class.
        /// </summary>
        public EntityId ReceivingPackageId
        {
            get
            {
                return _receivingPackageId;
            }
            set
            {
                // Unlike Name and IsQueryOnly, this setter has no equality guard, so Validate runs
                // on every assignment, even of the same id; only the notice is conditional.
                EntityId oldValue = _receivingPackageId;
                _receivingPackageId = value;
                Validate();
                if ((oldValue == null && _receivingPackageId != null) ||
                        (oldValue != null && !oldValue.EqualsIgnoreVersion(_receivingPackageId)))
                {
                  FirePropertyChanged("ReceivingPackageId");                }
            }
        }



        #endregion

        /// <summary>
        /// An iterator: the ids are read when the sequence is enumerated, not when the method is
        /// called. Order is EntityId, StereoTypeId, ReceivingPackageId, MergedPackageId, and an id
        /// shared by two properties is yielded twice.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
             if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
             if (ReceivingPackageId != null)
            {
                yield return ReceivingPackageId;
            }
             if (MergedPackageId != null)
            {
                yield return MergedPackageId;
            }
        }

        #region Properties

        private EntityId _mergedPackageId;
        public EntityId MergedPackageId
        {
            get
            {
                return _mergedPackageId;
            }
            // Same pattern as ReceivingPackageId: always stores and revalidates, notifies only on
            // a version-insensitive change.
            set
            {
                EntityId oldValue = _mergedPackageId;
                _mergedPackageId = value;
                Validate();
                if ((oldValue == null && _mergedPackageId != null) ||
                        (oldValue != null && !oldValue.EqualsIgnoreVersion(_mergedPackageId)))
                {
                  FirePropertyChanged("MergedPackageId");                }
            }
        }



        #endregion

        private void ValidateReceivingPackageId()
        {
            string text = null;
            SetValidationError("ReceivingPackageId", text);
          }
        #region Properties

        private bool _isQueryOnly;
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                // A plain bool comparison, so assigning the current value skips both Validate and
                // the notice.
                if (_isQueryOnly != value)
                {
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }



        #endregion

        private void ValidateMergedPackageId()
        {
            string text = null;
            SetValidationError("MergedPackageId", text);
          }
        private void ValidateIsQueryOnly()
        {
            string text = null;
            SetValidationError("IsQueryOnly", text);
          }
    }
}
