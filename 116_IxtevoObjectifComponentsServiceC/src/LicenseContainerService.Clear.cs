using CodeMeter;
using System.Linq;

namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices
{
    public static partial class LicenseContainerService
    {
        /// <summary>
        /// Called after a failed import, before the one retry: looks for the container the runtime
        /// reported (or, with null, every container) and releases any access still open on it, so the
        /// retry meets no handle of the failed attempt. Failures are logged, never thrown: the retry
        /// reports the final outcome.
        /// </summary>
        private static void TryClearInvalidAndBrokenCmActContainer(CmContainerInfo cmContainerInfo)
        {
            try
            {
                var guardHandle = _codeMeterApi.CmAccess2(0, new CmAccess2 { Ctrl = (CmAccess.Option)524288 }); //Classic Mechanism
                var boxes = _codeMeterApi.CmGetBoxes(guardHandle, 0)
                    .Where(b => cmContainerInfo == null || (b.BoxMask == cmContainerInfo.Mask && b.SerialNumber == cmContainerInfo.Serial));
                foreach (var box in boxes)
                {
                    var containerHandle = _codeMeterApi.CmAccess(0, new CmAccess { Ctrl = (CmAccess.Option)65536, BoxInfo = box }); //To open a single CmContainer
                    if (containerHandle == null)
                    {
                        _logger.WarnFormat("CmContainer {0}-{1} is invalid or broken: {2}", box.BoxMask, box.SerialNumber, _codeMeterApi.CmGetLastErrorText());
                        continue;
                    }
                    _codeMeterApi.CmRelease(containerHandle);
                }
                if (guardHandle != null)
                {
                    _codeMeterApi.CmRelease(guardHandle);
                }
            }
            catch (System.Exception e)
            {
                _logger.WarnFormat("Clearing invalid CmContainer failed. {0}", e.Message);
            }
        }
    }
}
