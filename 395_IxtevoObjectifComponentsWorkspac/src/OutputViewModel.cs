/*
 * Holds no data of its own: validation is empty and the copy methods only cast the ViewData to
 * OutputViewData. Name gives a localized display name built from the class's full type name. As an
 * IExtendedInitializingView it returns itself from InitializeViewModel and supplies no extra XML.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    #endregion Using

    [ViewModel(typeof(OutputViewData))]
    public class OutputViewModel : ValidatingViewModel, IExtendedInitializingView
    {
        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputViewModel" /> class.
        /// </summary>
        public OutputViewModel()
            : base()
        {
        }

        #endregion Construction and Destruction

        protected override void Validate()
        {
        }

        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast is the only work done here, so a ViewData of another type throws
            // InvalidCastException.
            var localViewData = (OutputViewData)viewData;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (OutputViewData)viewData;
        }

        /// <summary>
        /// Yields its own EntityId if set, so the sequence is empty or has one id.
        /// </summary>
        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        public string Name { get {
                // The lookup key is the full type name, and any result starting with "@" is turned
                // into an empty string.
                var name = LocalizationService.Localize(this.GetType().FullName);
                return name.StartsWith("@") ? string.Empty : name;
            } }

       

        /// <summary>
        /// The XML argument is not read, and the same instance is returned.
        /// </summary>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            return this;
        }

       public XElement GetAdditionalSerializationInfo()
        {
            // Returning null means this view model adds no extra serialization XML.
            return null;
        }
    }
}
