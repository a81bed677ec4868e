/*
 * Connects to an office service over a WCF named pipe and forwards document saves, locks, lookups
 * and localization to it for one document. Init must run first: it stores the document info,
 * builds the endpoint that every later channel reuses, probes the service and starts a five-minute
 * timer that keeps probing until a probe fails. Save calls go straight through the typed channel
 * and pass failures to HandleSaveException, which may ask the user to insert or overwrite and
 * otherwise throws OfficeClientException. The other calls go by method name through Invoke, which
 * rebuilds a broken channel once and returns null on the failures it handles. Subscribers to
 * OnCommuicationFaulted hear when the service cannot be reached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Windows.Forms;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.RiaFramework.RiaServiceFaults;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeClient
{
    public class OfficeServiceClient
    {
        public delegate void CommuicationFaultedEventHandler();
        /// <summary>
        /// Raised from Invoke on a missing endpoint or a failed retry, and from HandleSaveException
        /// for exceptions that are not one of its known fault types.
        /// </summary>
        public event CommuicationFaultedEventHandler OnCommuicationFaulted = null;

        /// <summary>
        /// Typed channel shared by every call; Invoke and the save methods replace it with a fresh
        /// one when it breaks, and the timer callback probes it from a thread-pool thread.
        /// </summary>
        private IOfficeService _officeChannel;
        /// <summary>
        /// Set by Init and sent with save, insert and SelectElement calls; saves and inserts write
        /// the returned EntityId, and inserts also ParentId, back into this same object, so the
        /// next save sends those ids.
        /// </summary>
        private OfficeDocumentInfo _documentInfo;
        /// <summary>
        /// Built once in Init from the service URI and the document's pipe name; every rebuilt
        /// channel reuses it, so Init has to run before any other call.
        /// </summary>
        private EndpointAddress _endpoint;
        /// <summary>
        /// Created in Init or lazily in Invoke; its own callback stops it after a failed probe, and
        /// Invoke starts it again whenever it builds a new channel.
        /// </summary>
        private System.Threading.Timer _checkForServiceTimer = null;

        /// <summary>
        /// Probe interval in milliseconds as Timer.Change reads it: 300000 ms is five minutes, used
        /// both as the first delay and as the period.
        /// </summary>
        private const long CHECK_FOR_SERVICE_TIMER = 300000;
        /// <summary>
        /// Largest reply the binding accepts, in bytes: 1073741824 is 2^30, so 1 GiB; every channel
        /// built here sets the same value.
        /// </summary>
        private const long MAX_RECEIVED_MESSAGE_SIZE = 1073741824;

        /// <summary>
        /// Returns false only when the endpoint is not found on the first probe; any other
        /// exception from building or probing the channel is not caught here. The timer starts only
        /// after a successful probe.
        /// </summary>
        public bool Init(OfficeDocumentInfo documentInfo)
        {
            try
            {
                _documentInfo = documentInfo;

                // The address is the service URI joined to the pipe name with a slash; for
                // example, URI U and pipe name P give U/P.
                _endpoint = new EndpointAddress(string.Format("{0}/{1}", OfficeService.URI, _documentInfo.OFPipeName));
                NetNamedPipeBinding binding = new NetNamedPipeBinding();
                binding.MaxReceivedMessageSize = MAX_RECEIVED_MESSAGE_SIZE;

                _officeChannel = ChannelFactory<IOfficeService>.CreateChannel(binding, _endpoint);

                // If no service listens on the pipe, WCF throws EndpointNotFoundException here and
                // the method returns false before any timer is created.
                _officeChannel.CheckConnection();

                _checkForServiceTimer = new System.Threading.Timer(new TimerCallback(OnCheckForServiceTimer));
                _checkForServiceTimer.Change(CHECK_FOR_SERVICE_TIMER, CHECK_FOR_SERVICE_TIMER);

            }
            catch (EndpointNotFoundException)
            {  
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs on a thread-pool thread every five minutes; it only probes the current channel and
        /// never rebuilds it.
        /// </summary>
        private void OnCheckForServiceTimer(object state)
        {
            try
            {
                _officeChannel.CheckConnection();
            }
            catch
            {
                // Any failure stops further ticks; the timer runs again only when Invoke builds a
                // new channel.
                _checkForServiceTimer?.Change(Timeout.Infinite, Timeout.Infinite);                
            }
        }

        /// <summary>
        /// Saves a template through the current channel and keeps the EntityId the service returns.
        /// </summary>
        public void SaveDocumentTemplate(string documentPath)
        {
            try
            {
                // The false flag is the plain save; HandleSaveException sends the same call with
                // true only after the user agrees to overwrite on a version conflict.
                OfficeDocumentInfo updatedDocumentInfo = _officeChannel.SaveDocumentTemplate(documentPath, _documentInfo, false);
                _documentInfo.EntityId = updatedDocumentInfo.EntityId;
            }
            catch (CommunicationObjectFaultedException)
            {
                // A faulted channel cannot be reused, so a new one is built and the save tried
                // once more; the EntityId from this retry is copied back as well.
                try
                {
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    binding.MaxReceivedMessageSize = MAX_RECEIVED_MESSAGE_SIZE;
                    _officeChannel = ChannelFactory<IOfficeService>.CreateChannel(binding, _endpoint);
                    OfficeDocumentInfo retriedDocumentInfo = _officeChannel.SaveDocumentTemplate(documentPath, _documentInfo, false);
                    _documentInfo.EntityId = retriedDocumentInfo.EntityId;
                }
                catch (Exception ex)
                {
                    HandleSaveException(ex, documentPath);
                }
            }
            catch (Exception ex)
            {
                // Service faults such as multi-user conflicts land here; HandleSaveException
                // either settles them with the user or throws.
                HandleSaveException(ex, documentPath);
            }
        }

        /// <summary>
        /// Same flow as SaveDocumentTemplate but for ordinary documents: one retry on a faulted
        /// channel, then HandleSaveException.
        /// </summary>
        public void SaveDocument(string documentPath)
        {
            try
            {
                OfficeDocumentInfo updatedDocumentInfo = _officeChannel.SaveDocument(documentPath, _documentInfo, false);
                _documentInfo.EntityId = updatedDocumentInfo.EntityId;
            }
            catch (CommunicationObjectFaultedException)
            {
                // The rebuilt channel replaces the field for all later calls; unlike Invoke, this
                // path does not restart the probe timer.
                try
                {
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    binding.MaxReceivedMessageSize = MAX_RECEIVED_MESSAGE_SIZE;
                    _officeChannel = ChannelFactory<IOfficeService>.CreateChannel(binding, _endpoint);

                    OfficeDocumentInfo retriedDocumentInfo = _officeChannel.SaveDocument(documentPath, _documentInfo, false);
                    _documentInfo.EntityId = retriedDocumentInfo.EntityId;
                }
                catch (Exception ex)
                {
                    HandleSaveException(ex, documentPath);
                }
            }
            catch (Exception ex)
            {
                HandleSaveException(ex, documentPath);
            }
        }

        /// <summary>
        /// Chooses by fault type what to tell the user. Only the multi-user branches can recover,
        /// when the user confirms an insert or an overwrite; every other path, and every No answer,
        /// ends in OfficeClientException with the original exception inside. Exceptions thrown by
        /// the insert or overwrite calls themselves leave this method unwrapped.
        /// </summary>
        private void HandleSaveException(Exception ex, string documentPath)
        {
            // Localize is itself a service call through Invoke, so this text can be null when that
            // call fails.
            string exceptionMessage = Localize("Document_Save_Exception_Message");
            bool saveFaulted = true;

            // The warning names the system taken from the stored document info.
            if (ex is FaultException<SystemChangedFault> systemChangedFaultEx)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Localize("Connection_Change_System_Request"), _documentInfo.SystemName),
                                                     Localize("Connection_Change_System_Request_Header"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (ex is FaultException<GeneralFault> generalFaultEx)
            {
                GeneralFault generalFault = generalFaultEx.Detail;                
                // A fault without detail shows no message, but the method still throws below.
                if (generalFault != null)
                {
                    System.Windows.Forms.MessageBox.Show(Localize(generalFault.Message), exceptionMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else if (ex is FaultException<MultiUserFault>)
            {
                FaultException<MultiUserFault> multiUserFaultEx = (FaultException<MultiUserFault>)ex;
                OfficeDocumentInfo updatedDocumentInfo = new OfficeDocumentInfo();
                MultiUserFaultType faultType = multiUserFaultEx.Detail.FaultType;

                // The check relies on the enum order: values from zero up to, but not including,
                // EntityVersionConflict lead to an insert offer; a negative value or one above
                // EntityVersionConflict matches neither branch and ends in the throw.
                if (faultType >= 0 && faultType < MultiUserFaultType.EntityVersionConflict)
                {
                    if (_documentInfo.DocumentKind.Equals(OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE))
                    {
                        if (System.Windows.Forms.MessageBox.Show(Localize("InsertDocumentTemplate_Confirm_Question"), 
                                                                 Localize("InsertDocumentTemplate_Confirm_Header"), 
                                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // Insert replies go through UpdateDocumentInfo, which also takes a new
                            // ParentId and ignores empty ids.
                            updatedDocumentInfo = _officeChannel.InsertDocumentTemplate(documentPath, _documentInfo);
                            UpdateDocumentInfo(updatedDocumentInfo);
                            saveFaulted = false;
                        }
                    }
                    else
                    {
                        if (System.Windows.Forms.MessageBox.Show(Localize("InsertDocument_Confirm_Question"), 
                                                                 Localize("InsertDocument_Confirm_Header"),
                                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            updatedDocumentInfo = _officeChannel.InsertDocument(documentPath, _documentInfo);
                            UpdateDocumentInfo(updatedDocumentInfo);
                            saveFaulted = false;
                        }
                    }
                }
                else if (faultType == MultiUserFaultType.EntityVersionConflict)
                {
                    // On a version conflict the user may overwrite: the same save is sent again
                    // with the flag true, and the returned EntityId is copied even when empty.
                    if (_documentInfo.DocumentKind.Equals(OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE))
                    {
                        if (System.Windows.Forms.MessageBox.Show(Localize("OverwriteDocumentTemplate_Confirm_Question"),
                                                                 Localize("OverwriteDocumentTemplate_Confirm_Header"),
                                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            updatedDocumentInfo = _officeChannel.SaveDocumentTemplate(documentPath, _documentInfo, true);
                            _documentInfo.EntityId = updatedDocumentInfo.EntityId;
                            saveFaulted = false;
                        }
                    }
                    else
                    {
                        if (System.Windows.Forms.MessageBox.Show(Localize("OverwriteDocument_Confirm_Question"),
                                                                 Localize("OverwriteDocument_Confirm_Header"),
                                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            updatedDocumentInfo = _officeChannel.SaveDocument(documentPath, _documentInfo, true);
                            _documentInfo.EntityId = updatedDocumentInfo.EntityId;
                            saveFaulted = false;
                        }
                    }
                }
            }
            else if (ex is FaultException<AggregateFault>)
            {
                AggregateFault aggregateFault = ((FaultException<AggregateFault>)ex).Detail;
                if (aggregateFault != null)
                {
                    System.Windows.Forms.MessageBox.Show(Localize(aggregateFault.Message), exceptionMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                // Any other exception, such as a transport failure on the save retry, tells
                // subscribers that communication failed before the throw below.
                RaiseOnCommunicationFaulted();
            }

            // Example: a GeneralFault shows its message and is then thrown wrapped; a
            // MultiUserFault answered with Yes returns normally.
            if (saveFaulted)
            {
                throw new OfficeClientException(exceptionMessage, ex);
            }
        }
        /// <summary>
        /// Empty or null ids in the reply leave the stored values unchanged, so a partial reply
        /// cannot erase them.
        /// </summary>
        private void UpdateDocumentInfo(OfficeDocumentInfo updatedDocumentInfo)
        {
            if(!string.IsNullOrEmpty(updatedDocumentInfo.EntityId))
            {
                _documentInfo.EntityId = updatedDocumentInfo.EntityId;
            }
            if(!string.IsNullOrEmpty(updatedDocumentInfo.ParentId))
            {
                _documentInfo.ParentId = updatedDocumentInfo.ParentId;
            }
        }

        /// <summary>
        /// These wrappers call by method name through Invoke&lt;T&gt;; a failure Invoke handles, or
        /// a result of another type, comes back as null rather than as an exception.
        /// </summary>
        public EntityReference SelectElement(string entityId)
        {
            return Invoke<EntityReference>("SelectElement", new object[] { entityId, _documentInfo});
        }

        public List<string> GetDiagramViewDataTypeNames()
        {
            return Invoke<List<string>>("GetDiagramViewDataTypeNames");
        }

        /// <summary>
        /// Starts the application with the pipe name as its only argument and its base directory as
        /// working directory; true means the start was requested, not that the service answers
        /// again.
        /// </summary>
        public bool RestartClient()
        {
            if (File.Exists(_documentInfo.AppFullName))
            {
                var processInfo = new ProcessStartInfo(_documentInfo.AppFullName, _documentInfo.OFPipeName)
                {
                    WorkingDirectory = _documentInfo.AppBaseDirectory
                };
                Process.Start(processInfo);
                return true;
            }
            else
            {
                MessageBox.Show(string.Format("Couldn't find {0}.", _documentInfo.AppFriendlyName), _documentInfo.AppFriendlyName, MessageBoxButtons.OK);
                return false;
            }
        }

        public DocumentContextInfo GetDocumentContextInfo(string entityId, string contextStereotypeName)
        {
            return Invoke<DocumentContextInfo>("GetDocumentContextInfo", new object[] { entityId, contextStereotypeName });
        }

        public ElementContextInfo GetContextElementInfo(string contextElementFullName)
        {
            return Invoke<ElementContextInfo>("GetContextElementInfo", new object[] { contextElementFullName});
        }

        public string Localize(string value)
        {
            return Invoke<string>("Localize", new object[] { value });
        }

        /// <summary>
        /// Example: a reply of true gives client and server connected; false gives client connected
        /// but server not; null or a thrown exception gives neither.
        /// </summary>
        public void CheckConnection(out bool isConnectedToClient, out bool isConnectedToServer)
        {
            try
            {
                object rslt = this.Invoke("CheckConnection", true);
                isConnectedToClient = rslt is bool;
                isConnectedToServer = isConnectedToClient && (bool)rslt;
            }
            catch
            {
                isConnectedToClient = false;
                isConnectedToServer = false;
            }
        }
        /// <summary>
        /// Only a bool reply of true counts as locked.
        /// </summary>
        public bool LockDocument(string documentId)
        {
            return Invoke("LockDocument", true, documentId) is bool locked && locked;
        }
        public bool LockDocumentTemplate(string documentTemplateId)
        {
            return Invoke("LockDocumentTemplate", true, documentTemplateId) is bool locked && locked;
        }
        /// <summary>
        /// The unlock result is ignored; a failure shows only through the event or an exception
        /// that Invoke does not catch.
        /// </summary>
        public void UnlockDocument(string documentId)
        {
            Invoke("UnlockDocument", true, documentId);
        }
        public void UnlockDocumentTemplate(string documentTemplateId)
        {
            Invoke("UnlockDocumentTemplate", true, documentTemplateId);
        }
        public void EnsureSystemIsOpen(string systemId)
        {
            Invoke("EnsureSystemIsOpen", true, systemId);
        }
        /// <summary>
        /// Always allows one retry; the class constraint lets the as cast turn a missing or
        /// mismatched result into null.
        /// </summary>
        private T Invoke<T>(string methodName, params object[] parameter) where T : class
        {
            return Invoke(methodName, true, parameter) as T;
        }
        /// <summary>
        /// Calls the named channel method by reflection, building the channel first if there is
        /// none. Errors raised by the call arrive wrapped in TargetInvocationException and are
        /// sorted by the exact type of the inner exception, so derived types not listed, such as
        /// typed service faults, fall through to null. Exceptions of other kinds are not caught.
        /// </summary>
        private object Invoke(string methodName, bool retry, params object[] parameter)
        {
            try
            {
                if (_officeChannel == null)
                {
                    NetNamedPipeBinding binding = new NetNamedPipeBinding();
                    binding.MaxReceivedMessageSize = MAX_RECEIVED_MESSAGE_SIZE;
                    _officeChannel = ChannelFactory<IOfficeService>.CreateChannel(binding, _endpoint);

                    if (_checkForServiceTimer == null)
                    {
                        _checkForServiceTimer = new System.Threading.Timer(new TimerCallback(OnCheckForServiceTimer));
                    }
                    _checkForServiceTimer.Change(CHECK_FOR_SERVICE_TIMER, CHECK_FOR_SERVICE_TIMER);
                }
                // Binding is by name at run time, so a wrong method name or argument list only
                // fails here, when the call runs.
                return _officeChannel.GetType()?.InvokeMember(methodName, BindingFlags.InvokeMethod, null, _officeChannel, parameter);
            }
            catch (TargetInvocationException targetInvocationEx)
            {
                Type innerExceptionType = targetInvocationEx.InnerException?.GetType();

                // A wrapper with no inner exception yields null and raises no event.
                if (innerExceptionType == null)
                {
                    return null;
                }
                // A missing endpoint is not retried; subscribers are told and null is returned.
                if (innerExceptionType == typeof(EndpointNotFoundException))
                {
                    RaiseOnCommunicationFaulted();
                }
                else if (innerExceptionType == typeof(CommunicationException) || innerExceptionType == typeof(CommunicationObjectFaultedException) || innerExceptionType == typeof(PipeException))
                {
                    // retry is true only on the first attempt; the recursive call passes false, so
                    // a second transport failure raises the event instead of looping.
                    if (retry)
                    {
                        NetNamedPipeBinding binding = new NetNamedPipeBinding();
                        binding.MaxReceivedMessageSize = MAX_RECEIVED_MESSAGE_SIZE;
                        _officeChannel = ChannelFactory<IOfficeService>.CreateChannel(binding, _endpoint);

                        if (_checkForServiceTimer == null)
                        {
                            _checkForServiceTimer = new System.Threading.Timer(new TimerCallback(OnCheckForServiceTimer));
                        }
                        _checkForServiceTimer.Change(CHECK_FOR_SERVICE_TIMER, CHECK_FOR_SERVICE_TIMER);
                        return Invoke(methodName, false, parameter);
                    }
                    else
                    {
                        RaiseOnCommunicationFaulted();
                    }
                }
            }
            // Null means the call failed or returned nothing; LockDocument and
            // LockDocumentTemplate report it as false.
            return null;
        }
        /// <summary>
        /// Calls subscribers synchronously on the current thread; with none attached nothing
        /// happens.
        /// </summary>
        private void RaiseOnCommunicationFaulted()
        {
            if (OnCommuicationFaulted != null)
            {
                OnCommuicationFaulted();
            }
        }
    }
}
