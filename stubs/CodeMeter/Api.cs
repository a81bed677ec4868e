// Stand-in for the CodeMeter .NET API (WibuCmNET): the licence runtime is not on this machine and is
// not rebuilt. Every call refuses, as the runtime does when it finds no licence and no container:
// no handle, no boxes, no info, no update, no context, and a "no licence" last error. Nothing a
// caller passes, no setting and no date changes that.
namespace CodeMeter
{
    /// <summary>Entry point of the runtime's API; one instance keeps the error of its last call.</summary>
    public class Api
    {
        private CmError _lastError = CmError.Ok;

        private T Refuse<T>(CmError error, T result)
        {
            _lastError = error;
            return result;
        }

        /// <summary>Opens an access to a licence or container: refused, no handle.</summary>
        public HCMSysEntry CmAccess(CmAccessOption accessOption, CmAccess access)
        {
            return Refuse(CmError.NoLicense, (HCMSysEntry)null);
        }

        /// <summary>Opens an access to a licence or container: refused, no handle.</summary>
        public HCMSysEntry CmAccess2(CmAccessOption accessOption, CmAccess2 access)
        {
            return Refuse(CmError.NoLicense, (HCMSysEntry)null);
        }

        /// <summary>Reads information from an open handle: there is none.</summary>
        public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option)
        {
            return Refuse(entry == null ? CmError.InvalidHandle : CmError.NoLicense, (object)null);
        }

        /// <summary>Lists the containers the runtime sees: none.</summary>
        public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option)
        {
            return Refuse(CmError.NoContainer, new CmBoxInfo[0]);
        }

        /// <summary>Lists the entries of a container: none.</summary>
        public CmBoxEntry2[] CmGetBoxContents2(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
        {
            return Refuse(CmError.NoContainer, new CmBoxEntry2[0]);
        }

        /// <summary>Applies a licence update: refused, no container created.</summary>
        public bool CmExecuteRemoteUpdate(HCMSysEntry entry, CmExecuteRemoteUpdateOption option, byte[] update, string receiptFile, out CmFas[] containers)
        {
            containers = new CmFas[0];
            return Refuse(CmError.NoContainer, false);
        }

        /// <summary>Writes the remote activation context to a file: refused, nothing written.</summary>
        public bool CmGetRemoteContext(HCMSysEntry entry, string fileName, CmGetRemoteContextOption option, uint[] firmCodes)
        {
            return Refuse(CmError.NoContainer, false);
        }

        /// <summary>Returns the remote activation context: refused, empty.</summary>
        public bool CmGetRemoteContextBuffer(HCMSysEntry entry, CmGetRemoteContextOption option, uint[] firmCodes, out string base64Context)
        {
            base64Context = string.Empty;
            return Refuse(CmError.NoContainer, false);
        }

        /// <summary>Releases a handle; as none is ever handed out, there is nothing to release.</summary>
        public bool CmRelease(HCMSysEntry entry)
        {
            return Refuse(CmError.InvalidHandle, false);
        }

        public CmError CmGetLastErrorCode()
        {
            return _lastError;
        }

        public string CmGetLastErrorText()
        {
            switch (_lastError)
            {
                case CmError.Ok: return "No error.";
                case CmError.InvalidHandle: return "Invalid handle.";
                case CmError.NoContainer: return "No CmContainer found: the CodeMeter runtime is not available.";
                default: return "No licence found: the CodeMeter runtime is not available.";
            }
        }
    }
}
