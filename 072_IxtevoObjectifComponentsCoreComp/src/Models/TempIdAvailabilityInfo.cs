/*
 * Immutable flags saying whether a temporary id and a temporary reference id are available, plus
 * an optional subset collection name; the shorter constructors chain down with false, false and
 * null as defaults.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Models
{
    internal class TempIdAvailabilityInfo
    {
        public TempIdAvailabilityInfo()
            : this(false, false)
        {
        }

        public TempIdAvailabilityInfo(bool isTempIdAvailable, bool isTempRefIdAvailable)
            : this(isTempIdAvailable, isTempRefIdAvailable, null)
        {
        }

        public TempIdAvailabilityInfo(bool isTempIdAvailable, bool isTempRefIdAvailable, string subsetCollectionName)
        {
            IsTempIdAvailable = isTempIdAvailable;
            IsTempRefIdAvailable = isTempRefIdAvailable;
            SubsetCollectionName = subsetCollectionName;
        }

        public bool IsTempIdAvailable { get; }
        public bool IsTempRefIdAvailable { get; }
        public string SubsetCollectionName { get; }
    }
}
