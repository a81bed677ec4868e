/*
 * Serializable contracts for access tokens. Dialog data holds a name, an optional expiry and the
 * token text. A per-token item holds a name, an expiry, and an access kind and id for an element
 * hierarchy, and a list wrapper holds those items.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DatabaseUserAccessTokenDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Nullable, so the contract can carry a token with no expiry value at all.
        /// </summary>
        [DataMember]
        public DateTime? ExpirationDateTime { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Token { get; set; }
        #endregion Properties
    }

    /// <summary>
    /// Unlike the dialog data, this item has no Token member, so a token list built from it carries
    /// names and expiries but never the token text.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AccessTokenViewData : ViewData
    {
        #region Properties

        [DataMember]
        public DateTime? ExpirationDateTime { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public AccessKind ElementHierarchyAccessElementHierarchyAccessKind { get; set; }

        [DataMember]
        public EntityId ElementHierarchyAccessId { get; set; }
        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DatabaseUserAccessTokensViewData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AccessTokenViewData> PersonalAccessTokens { get; set; }
        #endregion Properties
    }
}
