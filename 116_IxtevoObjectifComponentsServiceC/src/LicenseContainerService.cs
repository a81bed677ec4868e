/*
 * Imports CodeMeter license data into local containers and exports a container's remote context,
 * all through one shared Api instance and logger. The import methods take bytes, or read them from
 * a file, open a classic-mechanism handle, run CmExecuteRemoteUpdate and turn the first returned
 * CmFas into a CmContainerInfo of mask, serial and firm code. The export methods find a box by
 * that mask and serial, open it on its own, read its firm code and ask for the remote context,
 * either as a buffer or as a file. GetBoxesWithEntryInfos lists boxes, filters them by firm code
 * and collects each one's earliest expiration and shortest usage period. GetBoxes turns that
 * result into display text.
 */
using CodeMeter;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices
{
    public static partial class LicenseContainerService
    {
        /// <summary>
        /// Shared by every method; error paths log the full FirmCode, Mask and Serial before
        /// throwing a shorter message.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(LicenseContainerService));
        /// <summary>
        /// The one Api instance used by every call here; the last-error texts put into exceptions
        /// are read from it right after the failing call.
        /// </summary>
        private static readonly Api _codeMeterApi = new Api();

        /// <summary>
        /// On success cmContainerInfo holds the mask, serial and firm code of the first container
        /// that CodeMeter returned; a null result becomes an exception carrying the last CodeMeter
        /// error text.
        /// </summary>
        public static void ImportLicenseInformation(byte[] licenseInformation, out CmContainerInfo cmContainerInfo)
        {
            // The byte overload retries once after trying to clear a broken container, so a first
            // failed update does not reach this method.
            var cmContainer = CreateLicenseInformationContainer(licenseInformation);
            if (cmContainer == null)
                throw new Exception(string.Format("Importing License Information failed. {0}", _codeMeterApi.CmGetLastErrorText()));

            cmContainerInfo = new CmContainerInfo(cmContainer.Mask, cmContainer.Serial, cmContainer.FirmCode);
        }

        /// <summary>
        /// A file that cannot be read fails inside the helper with its own exception, before this
        /// null check is reached.
        /// </summary>
        public static void ImportLicenseInformationFile(string licenseInformationFileName, out CmContainerInfo cmContainerInfo)
        {
            // The file overload reads the bytes and hands them to CreateOrUpdateCmContainer, so
            // this path makes a single update attempt without the clearing retry.
            var cmContainer = CreateLicenseInformationContainer(licenseInformationFileName);
            if (cmContainer == null)
                throw new Exception(string.Format("Importing License Information File failed. {0}", _codeMeterApi.CmGetLastErrorText()));

            cmContainerInfo = new CmContainerInfo(cmContainer.Mask, cmContainer.Serial, cmContainer.FirmCode);
        }

        /// <summary>
        /// Applies an update in one attempt; a failed update throws inside the helper, so the null
        /// check here catches only an empty container array.
        /// </summary>
        public static void ImportLicenseUpdateFile(byte[] licUpdate, out CmContainerInfo cmContainerInfo)
        {
            CmFas cmContainer = CreateOrUpdateCmContainer(licUpdate);
            if (cmContainer == null)
                throw new Exception(string.Format("Importing License Update failed. {0}", _codeMeterApi.CmGetLastErrorText()));

            cmContainerInfo = new CmContainerInfo(cmContainer.Mask, cmContainer.Serial, cmContainer.FirmCode);
        }

        /// <summary>
        /// Same as the byte overload, after the file has been read.
        /// </summary>
        public static void ImportLicenseUpdateFile(string licUpdateFileName, out CmContainerInfo cmContainerInfo)
        {
            var cmContainer = CreateOrUpdateCmContainer(licUpdateFileName);
            if (cmContainer == null)
                throw new Exception(string.Format("Importing License Update File failed. {0}", _codeMeterApi.CmGetLastErrorText()));

            cmContainerInfo = new CmContainerInfo(cmContainer.Mask, cmContainer.Serial, cmContainer.FirmCode);
        }

        /// <summary>
        /// Returns the context as the bytes of its Base64 text, for callers that send it on instead
        /// of writing a file.
        /// </summary>
        public static byte[] GetContextInformation(CmContainerInfo cmContainerInfo)
        {

            return CreateContextInformation(cmContainerInfo);
        }

        /// <summary>
        /// Writes the context straight to the given path; nothing is returned.
        /// </summary>
        public static void ExportContextInformationFile(string targetWibuCmRaCFileName, CmContainerInfo cmContainerInfo)
        {
            CreateContextInformationFile(targetWibuCmRaCFileName, cmContainerInfo);
        }

        /// <summary>
        /// Steps run in a fixed order: open a classic-mechanism handle, find the box, open that box
        /// alone, read its firm code, fetch the context, then release both handles.
        /// </summary>
        private static byte[] CreateContextInformation(CmContainerInfo cmContainerInfo)
        {
            CmAccess2 cmAccess = new CmAccess2()
            {
                Ctrl = (CmAccess.Option)524288 //Classic Mechanism
            };
            // This handle is only used to list boxes; it stays open until the context has been
            // fetched.
            var classicMachanismGuardHandle = _codeMeterApi.CmAccess2(0, cmAccess);
            // Boxes are matched by mask and serial only. cmContainerInfo.FirmCode is not compared
            // and appears only in log text. No match yields null, which is handled next.
            var classicMachanismBox = _codeMeterApi.CmGetBoxes(classicMachanismGuardHandle, 0).FirstOrDefault(b => b.BoxMask == cmContainerInfo.Mask && b.SerialNumber == cmContainerInfo.Serial);
            if (classicMachanismBox == null)
            {
                _logger.ErrorFormat("CmContainer not found: FirmCode={0}, Mask={1}, Serial={2}", cmContainerInfo.FirmCode, cmContainerInfo.Mask, cmContainerInfo.Serial);
                throw new Exception(string.Format("CmContainer {0}-{1} not found.", cmContainerInfo.Mask, cmContainerInfo.Serial));
            }

            CmAccess cmAccessHandle = new CmAccess();
            cmAccessHandle.Ctrl = (CmAccess.Option)65536; //To open a single CmContainer
            cmAccessHandle.FirmCode = 0;
            cmAccessHandle.ProductCode = 0;
            cmAccessHandle.BoxInfo = classicMachanismBox;
            // FirmCode and ProductCode are 0 and BoxInfo is set, so the box alone selects what
            // gets opened.
            var actContainerHandle = _codeMeterApi.CmAccess(0, cmAccessHandle);
            // The firm code sent with the context request is read from the container itself, not
            // taken from cmContainerInfo.FirmCode.
            var firstCmActLicenceInfo = (CmActLicenseInfo)_codeMeterApi.CmGetInfo(actContainerHandle, (CmGetInfoOption)24); //We need FirmCode for the next method
            if (firstCmActLicenceInfo == null)
            {
                _logger.ErrorFormat("Failed to read firmCode from existing CmContainer: FirmCode={0}, Mask={1}, Serial={2}", cmContainerInfo.FirmCode, cmContainerInfo.Mask, cmContainerInfo.Serial);
                throw new Exception("Failed to read firmCode from existing CmContainer.");
            }

            // A one-element array limits the context to this container's firm code.
            uint[] firmCode = new uint[] { firstCmActLicenceInfo.FirmCode };
            string base64ContextData = "";
            // On success base64ContextData holds the context as Base64 text; on failure the last
            // error text is logged and thrown.
            if (!_codeMeterApi.CmGetRemoteContextBuffer(actContainerHandle, 0, firmCode, out base64ContextData))
            {
                _logger.ErrorFormat("Exporting context file failed: {0} (FirmCode={1}, Mask={2}, Serial={3})", _codeMeterApi.CmGetLastErrorText(), cmContainerInfo.FirmCode, cmContainerInfo.Mask, cmContainerInfo.Serial);
                throw new Exception(string.Format("Exporting context file failed. {0}",_codeMeterApi.CmGetLastErrorText()));
            }

            // The box handle is released before the classic-mechanism handle it was found through.
            _codeMeterApi.CmRelease(actContainerHandle);
            _codeMeterApi.CmRelease(classicMachanismGuardHandle);

            // Konvertierung: In ein Byte-Array umwandeln
            byte[] racContextBytes = new byte[base64ContextData.Length];
            // Base64 text is plain ASCII, so UTF-8 gives one byte per character and the string
            // length equals the byte count: for example "QUJD" gives 4 bytes.
            Array.Copy(Encoding.UTF8.GetBytes(base64ContextData), racContextBytes, base64ContextData.Length);

            return racContextBytes;
        }

        /// <summary>
        /// Follows the same lookup and firm-code steps as CreateContextInformation, but
        /// CmGetRemoteContext writes the context to the file path.
        /// </summary>
        private static void CreateContextInformationFile(string targetWibuCmRaCFileName, CmContainerInfo cmContainerInfo)
        {
            CmAccess2 cmAccess = new CmAccess2()
            {
                Ctrl = (CmAccess.Option)524288 //Classic Mechanism
            };
            var classicMachanismGuardHandle = _codeMeterApi.CmAccess2(0, cmAccess);
            // As in the buffer variant, only mask and serial select the box.
            var classicMachanismBox = _codeMeterApi.CmGetBoxes(classicMachanismGuardHandle, 0).First(b => b.BoxMask == cmContainerInfo.Mask && b.SerialNumber == cmContainerInfo.Serial);
            if (classicMachanismBox == null)
            {
                _logger.ErrorFormat("CmContainer not found: FirmCode={0}, Mask={1}, Serial={2}", cmContainerInfo.FirmCode, cmContainerInfo.Mask, cmContainerInfo.Serial);
                throw new Exception(string.Format("CmContainer {0}-{1} not found.", cmContainerInfo.Mask, cmContainerInfo.Serial));
            }

            CmAccess cmAccessHandle = new CmAccess();
            cmAccessHandle.Ctrl = (CmAccess.Option)65536; //To open a single CmContainer
            cmAccessHandle.FirmCode = 0;
            cmAccessHandle.ProductCode = 0;
            cmAccessHandle.BoxInfo = classicMachanismBox;
            var actContainerHandle = _codeMeterApi.CmAccess(0, cmAccessHandle);
            var firstCmActLicenceInfo = (CmActLicenseInfo)_codeMeterApi.CmGetInfo(actContainerHandle, (CmGetInfoOption)24); //We need FirmCode for the next method
            if (firstCmActLicenceInfo == null)
            {
                _logger.ErrorFormat("Failed to read firmCode from existing CmContainer: FirmCode={0}, Mask={1}, Serial={2}", cmContainerInfo.FirmCode, cmContainerInfo.Mask, cmContainerInfo.Serial);
                throw new Exception("Failed to read firmCode from existing CmContainer.");
            }

            uint[] firmCode = new uint[] { firstCmActLicenceInfo.FirmCode };
            // targetWibuCmRaCFileName is passed through unchanged as the destination path.
            if (!_codeMeterApi.CmGetRemoteContext(actContainerHandle, targetWibuCmRaCFileName, 0, firmCode))
            {
                _logger.ErrorFormat("Exporting context file failed: {0} (FirmCode={1}, Mask={2}, Serial={3})", _codeMeterApi.CmGetLastErrorText(), cmContainerInfo.FirmCode, cmContainerInfo.Mask, cmContainerInfo.Serial);
                throw new Exception(string.Format("Exporting context file failed. {0}", _codeMeterApi.CmGetLastErrorText()));
            }

            _codeMeterApi.CmRelease(actContainerHandle);
            _codeMeterApi.CmRelease(classicMachanismGuardHandle);
        }

        /// <summary>
        /// Read errors are logged with the file name and rethrown as a new Exception that carries
        /// only the message, so the original exception type is lost.
        /// </summary>
        private  static CmFas CreateOrUpdateCmContainer(string fileName)
        {
            byte[] cmContainerAsByteArray;
            try
            {
                cmContainerAsByteArray = File.ReadAllBytes(fileName);
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("Importing License Information File <{0}> failed. {1}", fileName, e.Message);
                throw new Exception(string.Format("Importing License Information File failed. {0}", e.Message));
            }
            return CreateOrUpdateCmContainer(cmContainerAsByteArray);
        }

        /// <summary>
        /// Makes one update attempt. Failure throws with both error code and text; success returns
        /// the first container, or null when CodeMeter returns none.
        /// </summary>
        private static CmFas CreateOrUpdateCmContainer(byte[] cmContainerAsByteArray)
        {
            CmFas[] cmContainers;
            CmAccess2 cmAccess = new CmAccess2()
            {
                Ctrl = (CmAccess.Option)524288 //Classic Mechanism
            };

            var classicMachanismGuardHandle = _codeMeterApi.CmAccess2(0, cmAccess);

            // cmContainers receives the containers that the update created or changed; the option
            // value 1 is the same one the license-information path uses.
            if (!_codeMeterApi.CmExecuteRemoteUpdate(classicMachanismGuardHandle, (CmExecuteRemoteUpdateOption)1, cmContainerAsByteArray, null, out cmContainers))
            {
                _logger.ErrorFormat("Create or Update CmContainer failed. LastErrorCode={0}, LastErrorText={1}", _codeMeterApi.CmGetLastErrorCode(), _codeMeterApi.CmGetLastErrorText());
                // The message joins code and text, e.g. code 5 and text T give "Create or Update
                // CmContainer failed. 5. T".
                throw new Exception(string.Format("Create or Update CmContainer failed. {0}", _codeMeterApi.CmGetLastErrorCode()+". "+_codeMeterApi.CmGetLastErrorText()));
            }
            try
            {
                // Only the release is guarded, so a throwing release never discards an update that
                // already succeeded.
                _codeMeterApi.CmRelease(classicMachanismGuardHandle);
            }
            catch
            {
                // damit wird verhindert, dass bei abstrakter Admin API der docking Service gestartet wird
            }

            // Erzeugte CmContainer zurückliefern
            return cmContainers.FirstOrDefault();
        }

        /// <summary>
        /// Read failures are logged and rethrown in the same way as in
        /// CreateOrUpdateCmContainer(string).
        /// </summary>
        private static CmFas CreateLicenseInformationContainer(string fileName)
        {
            byte[] cmContainerAsByteArray;
            try
            {
                cmContainerAsByteArray = File.ReadAllBytes(fileName);
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("Importing License Information File <{0}> failed. {1}", fileName, e.Message);
                throw new Exception(string.Format("Importing License Information File failed. {0}", e.Message));
            }
            return CreateOrUpdateCmContainer(cmContainerAsByteArray);
        }

        /// <summary>
        /// Unlike CreateOrUpdateCmContainer, a failed first attempt triggers
        /// TryClearInvalidAndBrokenCmActContainer and then one retry with the same handle and
        /// bytes. Only a second failure throws, and that message carries the error text without the
        /// code.
        /// </summary>
        private static CmFas CreateLicenseInformationContainer(byte[] cmContainerAsByteArray)
        {
            CmFas[] cmContainers;
            CmAccess2 cmAccess = new CmAccess2()
            {
                Ctrl = (CmAccess.Option)524288 //Classic Mechanism
            };

            var classicMachanismGuardHandle = _codeMeterApi.CmAccess2(0, cmAccess);
            if (!_codeMeterApi.CmExecuteRemoteUpdate(classicMachanismGuardHandle, (CmExecuteRemoteUpdateOption)1, cmContainerAsByteArray, null, out cmContainers))
            {
                // A container reported by the failed attempt tells the cleanup which mask, serial
                // and firm code to target; otherwise null is passed.
                var cmContainer = cmContainers.FirstOrDefault();
                if (cmContainer != null)
                {
                    TryClearInvalidAndBrokenCmActContainer(new CmContainerInfo(cmContainer.Mask, cmContainer.Serial, cmContainer.FirmCode));
                }
                else
                {
                    TryClearInvalidAndBrokenCmActContainer(null);
                }

                // The retry overwrites cmContainers, so the value returned below comes from the
                // second attempt.
                if (!_codeMeterApi.CmExecuteRemoteUpdate(classicMachanismGuardHandle, (CmExecuteRemoteUpdateOption)1, cmContainerAsByteArray, null, out cmContainers))
                {
                    _logger.ErrorFormat("Create or Update CmContainer failed. LastErrorCode={0}, LastErrorText={1}", _codeMeterApi.CmGetLastErrorCode(), _codeMeterApi.CmGetLastErrorText());
                    throw new Exception(string.Format("Create or Update CmContainer failed. {0}", _codeMeterApi.CmGetLastErrorText()));
                }
            }
            try
            {
                _codeMeterApi.CmRelease(classicMachanismGuardHandle);
            }
            catch
            {
                // damit wird verhindert, dass bei abstrakter Admin API der docking Service gestartet wird
            }

            // Erzeugte CmContainer zurückliefern
            return cmContainers.FirstOrDefault();
        }

        /// <summary>
        /// Keys are "mask-serial" and values "ProductName (mask-serial)", e.g. key "3-1234567" and
        /// value "Demo (3-1234567)".
        /// </summary>
        public static Dictionary<string, string> GetBoxes(params uint[] firmCodes)
        {
            return GetBoxesWithEntryInfos(firmCodes).ToDictionary(kvp => kvp.Key, kvp => string.Format("{0} ({1}-{2})",kvp.Value.ProductName,kvp.Value.Mask,kvp.Value.Serial));
        }

        /// <summary>
        /// Passing no firm codes disables the filter. Errors are caught and logged separately for
        /// the whole scan, each box and each product, so one bad box or entry does not stop the
        /// rest. The result may therefore be partial or empty.
        /// </summary>
        public static Dictionary<string, CmContainerInfo> GetBoxesWithEntryInfos(params uint[] firmCodes)
        {
            var list = new Dictionary<string, CmContainerInfo>();
            CmAccess cmAccess = new CmAccess();
            cmAccess.Ctrl = (CmAccess.Option)524288;
            HCMSysEntry generalInfoHandle = null;
            try
            {
                generalInfoHandle = _codeMeterApi.CmAccess(0, cmAccess);

                // Every box found through this handle is opened on its own in the loop below to
                // read its first license info.
                var boxes1 = _codeMeterApi.CmGetBoxes(generalInfoHandle, (CmGetBoxesOption)4);

                foreach (var cmBoxInfo in boxes1)
                {
                    HCMSysEntry containerInfoHandle = null;
                    try
                    {
                        CmAccess cmAccessHandle = new CmAccess();
                        cmAccessHandle.BoxInfo = cmBoxInfo;
                        cmAccessHandle.Ctrl = (CmAccess.Option)65536; //To open a single CmContainer
                        containerInfoHandle = _codeMeterApi.CmAccess(0, cmAccessHandle);
                        var firstcmActLicenceInfo = (CmActLicenseInfo)_codeMeterApi.CmGetInfo(containerInfoHandle, (CmGetInfoOption)24);
                        // Filter check, e.g. firmCodes {10}: a container with firm code 20 is
                        // skipped, while firm code 10 and firm code 0 are both kept.
                        if (firmCodes.Count() > 0 && !firmCodes.Contains(firstcmActLicenceInfo.FirmCode) && firstcmActLicenceInfo.FirmCode > 0)
                            continue;

                        // The key and the stored info both come from the box's mask and serial,
                        // combined with the firm code read from the container.
                        var cmContainerInfo = new CmContainerInfo(cmBoxInfo.BoxMask, cmBoxInfo.SerialNumber, firstcmActLicenceInfo.FirmCode);
                        cmContainerInfo.ProductName = firstcmActLicenceInfo.ProductName;
                        try
                        {
                            var boxEntries = new List<CmBoxEntry2>();
                            boxEntries.AddRange(_codeMeterApi.CmGetBoxContents2(containerInfoHandle, (CmGetBoxContentsOption)2, firstcmActLicenceInfo.FirmCode, cmBoxInfo));
                            // Year > 0 drops entries without a set expiration. The earliest of the
                            // rest, with its time of day cut off, becomes the starting
                            // FirstExpirationTime.
                            var expirationEntries = boxEntries.Where(boxEntry => boxEntry.FirmCode == firstcmActLicenceInfo.FirmCode && boxEntry.ExpirationTime != null && boxEntry.ExpirationTime.Year > 0).ToList();
                            if (expirationEntries.Any())
                                cmContainerInfo.FirstExpirationTime = expirationEntries.Select(boxEntry => new DateTime(boxEntry.ExpirationTime.Year, boxEntry.ExpirationTime.Month, boxEntry.ExpirationTime.Day)).Min();

                            // Each box entry opens its own product handle to read its entry data,
                            // which may hold a usage period.
                            foreach (var boxEntry in boxEntries)
                            {
                                HCMSysEntry productInfoHandle = null;
                                try
                                {
                                    CmAccess2 cmAccessHandle2 = new CmAccess2();
                                    cmAccessHandle2.Ctrl = (CmAccess.Option)65792;
                                    cmAccessHandle2.FirmCode = boxEntry.FirmCode;
                                    cmAccessHandle2.ProductCode = boxEntry.ProductCode;
                                    cmAccessHandle2.BoxMask = cmBoxInfo.BoxMask;
                                    cmAccessHandle2.SerialNumber = cmBoxInfo.SerialNumber;
                                    productInfoHandle = _codeMeterApi.CmAccess2(0, cmAccessHandle2);
                                    var infoList = (CmEntryData[])_codeMeterApi.CmGetInfo(productInfoHandle, (CmGetInfoOption)4);
                                    // Scanning stops at the first entry whose masked Ctrl equals
                                    // 2048; only that entry is read as a CmUsagePeriod.
                                    for (int i = 0; i < infoList.Length; i++)
                                    {
                                        if (CmConvert.ToGlobalEntryOption2(infoList[i].Ctrl & CmConvert.Cast((GlobalEntryOption2)262143)) == (GlobalEntryOption2)2048)
                                        {
                                            CmUsagePeriod usagePeriod = new CmUsagePeriod();
                                            usagePeriod.ReadFrom(infoList[i]);
                                            // UsagePeriod keeps the smallest period seen, with 0
                                            // meaning none yet, e.g. 3600 then 1800 leaves 1800.
                                            cmContainerInfo.UsagePeriod = (cmContainerInfo.UsagePeriod == 0) ? usagePeriod.Period : Math.Min(cmContainerInfo.UsagePeriod, usagePeriod.Period);
                                            // The period is already recorded above; only the
                                            // end-time check is skipped when the start is zero.
                                            if (Convert.ToInt32(usagePeriod.StartTime.SecondsSince01_01_2000) == 0) //Usage Period time interval has not yet started
                                                break;
                                            DateTime beginTime = new DateTime(usagePeriod.StartTime.Year, usagePeriod.StartTime.Month, usagePeriod.StartTime.Day, usagePeriod.StartTime.Hours, usagePeriod.StartTime.Minutes, usagePeriod.StartTime.Seconds);
                                            // End time is start plus the period in seconds, e.g. a
                                            // 10:00 start with period 7200 ends at 12:00 the same
                                            // day.
                                            var endTime = beginTime.AddSeconds(usagePeriod.Period);
                                            // An end time replaces FirstExpirationTime only when
                                            // it is earlier, including the date-only value taken
                                            // from the box entries.
                                            if (cmContainerInfo.FirstExpirationTime == null || cmContainerInfo.FirstExpirationTime > endTime)
                                            {
                                                cmContainerInfo.FirstExpirationTime = endTime;
                                            }
                                            break;
                                        }
                                    }
                                    _codeMeterApi.CmRelease(generalInfoHandle);
                                }
                                catch (Exception e)
                                {
                                    // A failing product is logged and the loop moves on to the
                                    // next entry of the same box.
                                    _logger.Error(e.Message);
                                }
                                finally
                                {
                                    try
                                    {
                                        if (productInfoHandle != null)
                                        {
                                            _codeMeterApi.CmRelease(productInfoHandle);
                                        }
                                    }
                                    catch (Exception) { }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while reading contents still lets the box be added with
                            // whatever was collected before the error.
                            _logger.Error(e.Message);
                        }
                        // A duplicate mask-serial key makes Add throw; the catch below logs it and
                        // the first entry stays in the list.
                        list.Add(string.Format("{0}-{1}", cmBoxInfo.BoxMask, cmBoxInfo.SerialNumber), cmContainerInfo);
                    }
                    catch (Exception e) { _logger.Error(e.Message); }
                    finally
                    {
                        try
                        {
                            if (containerInfoHandle != null)
                            {
                                // Each box handle is released in finally, and a failing release is
                                // ignored so the scan goes on.
                                _codeMeterApi.CmRelease(containerInfoHandle);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception e) { _logger.Error(e.Message); }
            finally
            {
                try
                {
                    if (generalInfoHandle != null)
                    {
                        _codeMeterApi.CmRelease(generalInfoHandle);
                    }
                }
                catch (Exception) { }
            }
            // Boxes that failed before being added are simply missing from the result; no error
            // reaches the caller.
            return list;
        }
        
    }
}
