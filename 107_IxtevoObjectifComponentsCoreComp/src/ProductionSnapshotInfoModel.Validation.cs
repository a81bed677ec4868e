/*
 * Holds the validation and view-data mapping half of ProductionSnapshotInfoModel. Validate runs
 * one private check per property, and each check reports a null message under that property's name
 * through SetValidationError. CopyFromViewData fills the model from a ProductionSnapshotInfoData
 * by going through the public setters in the other half of the class, so every assignment there
 * can trigger Validate and change notifications. CopyToViewData walks the same properties in
 * reverse and unwraps each child model into its view data. GetObservedEntityIds supplies the
 * entity ids the base class should watch.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class ProductionSnapshotInfoModel : ValidatingViewModel 
    {
		#region Validation
        /// <summary>
        /// Runs fourteen property checks in a fixed order, one per backing field of the class; each
        /// property setter calls this whole method rather than only its own check, so a change to
        /// any property re-reports every key.
        /// </summary>
        protected override void Validate() 
        {
            ValidateWixServerInstallerFile();
            ValidateWixClientInstallerFile();

            ValidateWixServerOutputFile();
            ValidateWixClientOutputFile();

            ValidateSnapshotEntityId();

            ValidateWixServerPatchFile();
            ValidateWixClientPatchFile();

            ValidateProductImage();

            ValidateProductVersion();
            ValidateComponentsPaths();
            ValidateWixWebClientOutputFile();
            ValidateWixWebClientInstallerFile();
            ValidateWixWebClientPatchFile();
            ValidateProductionSnapshotBinaryInfo();
        }

        /// <summary>
        /// The key passed to SetValidationError is the literal property name, the same string the
        /// setter uses for FirePropertyChanged; renaming the property means changing both strings.
        /// </summary>
        private void ValidateWixServerOutputFile()
        {
            string error = null;

            SetValidationError("WixServerOutputFile", error);
        }

		#endregion

        #region CopyToViewModel/CopyFromViewModel
        /// <summary> Performs copying properties from ViewData to ViewModel </summary>
        /// <param name="viewData"> The ViewData, the ViewModel is copied from. </param>
        protected override void CopyFromViewData(ViewData viewData) 
        { 
			// A direct cast, so passing any other ViewData type throws InvalidCastException
			// instead of being ignored.
			var productionSnapshotInfoData = (ProductionSnapshotInfoData)viewData; 
			 // Assigning through the property rather than the field runs the SnapshotEntityId
			 // setter, which calls Validate every time and raises a change event only when the id
			 // differs ignoring version.
			 SnapshotEntityId = productionSnapshotInfoData.SnapshotEntityId; 

			 ProductVersion = productionSnapshotInfoData.ProductVersion; 
			 // The list is assigned as given, with no per-element conversion; the setter skips all
			 // work if it is the same reference already held.
			 ComponentsPaths = productionSnapshotInfoData.ComponentsPaths; 
			 // Each child view data is wrapped by ViewModelFactory.GetOrCreate with this model as
			 // the owner, while a null view data yields a null child so the property can be
			 // cleared. Text-based files map to TextFileInfoModel and binary outputs to
			 // BinaryFileInfoModel.
			 WixClientInstallerFile = (productionSnapshotInfoData.WixClientInstallerFile != null) ? ViewModelFactory.GetOrCreate<TextFileInfoModel>(this, productionSnapshotInfoData.WixClientInstallerFile) : null;
			 WixServerInstallerFile = (productionSnapshotInfoData.WixServerInstallerFile != null) ? ViewModelFactory.GetOrCreate<TextFileInfoModel>(this, productionSnapshotInfoData.WixServerInstallerFile) : null;
			 WixServerOutputFile = (productionSnapshotInfoData.WixServerOutputFile != null) ? ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, productionSnapshotInfoData.WixServerOutputFile) : null;
			 WixClientOutputFile = (productionSnapshotInfoData.WixClientOutputFile != null) ? ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, productionSnapshotInfoData.WixClientOutputFile) : null;
			 WixServerPatchFile = (productionSnapshotInfoData.WixServerPatchFile != null) ? ViewModelFactory.GetOrCreate<TextFileInfoModel>(this, productionSnapshotInfoData.WixServerPatchFile) : null;
			 WixClientPatchFile = (productionSnapshotInfoData.WixClientPatchFile != null) ? ViewModelFactory.GetOrCreate<TextFileInfoModel>(this, productionSnapshotInfoData.WixClientPatchFile) : null;
			 ProductImage = (productionSnapshotInfoData.ProductImage != null) ? ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, productionSnapshotInfoData.ProductImage) : null;
			 WixWebClientOutputFile = (productionSnapshotInfoData.WixWebClientOutputFile != null) ? ViewModelFactory.GetOrCreate<BinaryFileInfoModel>(this, productionSnapshotInfoData.WixWebClientOutputFile) : null;
			 WixWebClientInstallerFile = (productionSnapshotInfoData.WixWebClientInstallerFile != null) ? ViewModelFactory.GetOrCreate<TextFileInfoModel>(this, productionSnapshotInfoData.WixWebClientInstallerFile) : null;
			 WixWebClientPatchFile = (productionSnapshotInfoData.WixWebClientPatchFile != null) ? ViewModelFactory.GetOrCreate<TextFileInfoModel>(this, productionSnapshotInfoData.WixWebClientPatchFile) : null;
			 // The nested binary info uses its own model type; as with the file children, null on
			 // the data side becomes null here.
			 ProductionSnapshotBinaryInfo = (productionSnapshotInfoData.ProductionSnapshotBinaryInfo != null) ? ViewModelFactory.GetOrCreate<ProductionSnapshotBinaryInfoModel>(this, productionSnapshotInfoData.ProductionSnapshotBinaryInfo) : null;
		} 

        /// <summary> Performs copying properties from ViewModel to ViewData </summary>
        /// <param name="viewData"> The ViewData, the ViewModel is copied to. </param>
        protected override void CopyToViewData(ViewData viewData) 
        { 
			// Same cast rule as CopyFromViewData: the target must be a ProductionSnapshotInfoData.
			var productionSnapshotInfoData = (ProductionSnapshotInfoData)viewData; 
			productionSnapshotInfoData.SnapshotEntityId = SnapshotEntityId; 

			productionSnapshotInfoData.ProductVersion = ProductVersion; 
			productionSnapshotInfoData.ComponentsPaths = ComponentsPaths; 
			// GetViewData<T> converts each child model back to the view data type that
			// CopyFromViewData accepted for that property, and a null child writes null, so a
			// round trip keeps empty slots empty.
			productionSnapshotInfoData.WixClientInstallerFile = (WixClientInstallerFile != null) ? WixClientInstallerFile.GetViewData<TextFileInfoData>() : null; 
			productionSnapshotInfoData.WixServerInstallerFile = (WixServerInstallerFile != null) ? WixServerInstallerFile.GetViewData<TextFileInfoData>() : null; 
			productionSnapshotInfoData.WixServerOutputFile = (WixServerOutputFile != null) ? WixServerOutputFile.GetViewData<BinaryFileInfoData>() : null; 
			productionSnapshotInfoData.WixClientOutputFile = (WixClientOutputFile != null) ? WixClientOutputFile.GetViewData<BinaryFileInfoData>() : null; 
			productionSnapshotInfoData.WixServerPatchFile = (WixServerPatchFile != null) ? WixServerPatchFile.GetViewData<TextFileInfoData>() : null; 
			productionSnapshotInfoData.WixClientPatchFile = (WixClientPatchFile != null) ? WixClientPatchFile.GetViewData<TextFileInfoData>() : null; 
			productionSnapshotInfoData.ProductImage = (ProductImage != null) ? ProductImage.GetViewData<BinaryFileInfoData>() : null; 
			productionSnapshotInfoData.WixWebClientOutputFile = (WixWebClientOutputFile != null) ? WixWebClientOutputFile.GetViewData<BinaryFileInfoData>() : null; 
			productionSnapshotInfoData.WixWebClientInstallerFile = (WixWebClientInstallerFile != null) ? WixWebClientInstallerFile.GetViewData<TextFileInfoData>() : null; 
			productionSnapshotInfoData.WixWebClientPatchFile = (WixWebClientPatchFile != null) ? WixWebClientPatchFile.GetViewData<TextFileInfoData>() : null; 
			productionSnapshotInfoData.ProductionSnapshotBinaryInfo = (ProductionSnapshotBinaryInfo != null) ? ProductionSnapshotBinaryInfo.GetViewData<ProductionSnapshotBinaryInfoData>() : null; 
		} 

        /// <summary> Called from base constructor to find out what should be observed. </summary>
        /// <returns> A set of entity ids to observe. </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds() 
        { 
			 // Yields between zero and two ids, skipping nulls: the model's own EntityId first,
			 // then SnapshotEntityId, so both entities are observed when both are set.
			 if (EntityId != null) 
				yield return EntityId; 
			 if (SnapshotEntityId != null) 
				yield return SnapshotEntityId; 
		} 
		#endregion

        #region WIX - Menentikan Output File
        /// <summary>
        /// Reports under the key "WixClientOutputFile" with a null message.
        /// </summary>
        private void ValidateWixClientOutputFile()
        {
            string error = null;

            SetValidationError("WixClientOutputFile", error);
        }
        #endregion
        #region WIX - Snapshot Entity Id
        /// <summary>
        /// Reports under "SnapshotEntityId"; Validate calls it fifth, after the four installer and
        /// output checks.
        /// </summary>
        private void ValidateSnapshotEntityId()
        {
            string error = null;

            SetValidationError("SnapshotEntityId", error);
        }
        #endregion

        #region WIX - Server
        /// <summary>
        /// Reports a null message for the server patch file key.
        /// </summary>
        private void ValidateWixServerPatchFile()
        {
            string error = null;

            SetValidationError("WixServerPatchFile", error);
        }
        /// <summary>
        /// Called first by Validate; reports a null message under "WixServerInstallerFile".
        /// </summary>
        private void ValidateWixServerInstallerFile()
        {
            string error = null;

            SetValidationError("WixServerInstallerFile", error);
        }
        #endregion

        #region WIX - Windows Client
        /// <summary>
        /// Reports a null message for the Windows client patch file key.
        /// </summary>
        private void ValidateWixClientPatchFile()
        {
            string error = null;

            SetValidationError("WixClientPatchFile", error);
        }
        /// <summary>
        /// Called second by Validate; reports under "WixClientInstallerFile".
        /// </summary>
        private void ValidateWixClientInstallerFile()
        {
            string error = null;

            SetValidationError("WixClientInstallerFile", error);
        }
        #endregion

        #region ProductVersion
        /// <summary>
        /// Grouped with the version checks; reports a null message under "ProductImage".
        /// </summary>
        private void ValidateProductImage()
        {
            string error = null;

            SetValidationError("ProductImage", error);
        }
        /// <summary>
        /// Reports a null message under "ProductVersion", the only plain string property checked.
        /// </summary>
        private void ValidateProductVersion()
        {
            string error = null;

            SetValidationError("ProductVersion", error);
        }
        #endregion

        #region ComponentsPaths
        /// <summary>
        /// Reports a null message for the list of component paths, keyed "ComponentsPaths".
        /// </summary>
        private void ValidateComponentsPaths()
        {
            string error = null;

            SetValidationError("ComponentsPaths", error);
        }
        #endregion

        #region WIX - Web Client
        /// <summary>
        /// First of the three web client checks, which Validate runs after ComponentsPaths.
        /// </summary>
        private void ValidateWixWebClientOutputFile()
        {
            string error = null;

            SetValidationError("WixWebClientOutputFile", error);
        }
        /// <summary>
        /// Reports a null message under "WixWebClientInstallerFile".
        /// </summary>
        private void ValidateWixWebClientInstallerFile()
        {
            string error = null;

            SetValidationError("WixWebClientInstallerFile", error);
        }
        /// <summary>
        /// Reports a null message under "WixWebClientPatchFile".
        /// </summary>
        private void ValidateWixWebClientPatchFile()
        {
            string error = null;

            SetValidationError("WixWebClientPatchFile", error);
        }
        #endregion

        #region ProductionSnapshotBinaryInfo
        /// <summary>
        /// Called last by Validate; reports a null message for the nested binary info child.
        /// </summary>
        private void ValidateProductionSnapshotBinaryInfo()
        {
            string error = null;

            SetValidationError("ProductionSnapshotBinaryInfo", error);
        }
        #endregion
    }
}
