using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices
{
    /// <summary>
    /// Static facade that hands each call to the view-model layer's link creator service with the
    /// same arguments.
    /// </summary>
    public static class LinkCreatorService
	{		
		/// <summary>
		/// Creates an mailto Link for an ArtefactLink and then starts an email client with the new mailto Link as attachment.
		/// </summary>
        public static bool TryCreateLinkMail(ViewModel contextViewModel, RiaFramework.RiaViewData.EntityId devianceContextEntityId, IGeographicalRegion geographicalRegion = null)
        {
            return LinkConnectorViewModels.Services.LinkCreatorService.TryCreateLinkMail(contextViewModel, devianceContextEntityId, geographicalRegion);
        }

		/// <summary>
		/// Creates the mail body text for an Objectif email.
		/// </summary>
		public static string CreateMailBody(string artefactName, ProductlineLink productlineLink, string hyperlink)
        {
            return LinkConnectorViewModels.Services.LinkCreatorService.CreateMailBody(artefactName, productlineLink, hyperlink);
        }

        /// <summary>
		/// Saves the given value as a link to an information item / document to the clipboard.
        /// Saves the given value as a link to an information item / document using the hyperlink saving mode.
		/// </summary>
        public static bool TrySaveArtefactAsHyperlink(ViewModel contextViewModel, RiaFramework.RiaViewData.EntityId devianceContextEntityId, IGeographicalRegion geographicalRegion = null)
        {
            return LinkConnectorViewModels.Services.LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, devianceContextEntityId, geographicalRegion);
        }

        /// <summary>
        /// Creates and saves a Link for the given Service Model Entity to the specified Path.
        /// </summary>
        public static bool TrySaveArtefactAsLinkFile(ViewModel contextViewModel, RiaFramework.RiaViewData.EntityId devianceContextEntityId, IGeographicalRegion geographicalRegion = null)
        {
            return LinkConnectorViewModels.Services.LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, devianceContextEntityId, geographicalRegion);
        }
        
		/// <summary>
		/// Creates a ProductlineLink for the given ViewModel.
		/// </summary>
        public static bool TryCreateProductlineLink(ViewModel contextViewModel, RiaFramework.RiaViewData.EntityId devianceContextEntityId, out ProductlineLink productlineLink)
        {
            // The geographical region is always passed as null here.
            return LinkConnectorViewModels.Services.LinkCreatorService.TryCreateProductlineLink(contextViewModel, devianceContextEntityId, out productlineLink, null);
        }

        /// <summary>
        /// Gets the productline links for the viewModels
        /// </summary>
        public static IEnumerable<ProductlineLink> GetProductlineLinks(IEnumerable<ViewModel> viewModels)
        {
            return LinkConnectorViewModels.Services.LinkCreatorService.GetProductlineLinks(viewModels);
        }

        public static bool TryCreateAndSaveLinkFile(ProductlineLink productlineLink, string filePath)
        {
            return LinkConnectorViewModels.Services.LinkCreatorService.TryCreateAndSaveLinkFile(productlineLink, filePath);
        }

        /// <summary>
        /// Tries to create a Link file that references a laptop instance of Objectif using a Link Connector byte array.
        /// </summary>
        public static bool TryCreateLinkFileAsByteArray(ProductlineLink productlineLink, out byte[] linkFileBytes)
        { 
            return LinkConnectorViewModels.Services.LinkCreatorService.TryCreateLinkFileAsByteArray(productlineLink, out linkFileBytes);
        }
	}
}
