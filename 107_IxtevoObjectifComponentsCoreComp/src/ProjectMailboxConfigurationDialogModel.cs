/*
 * Backs a dialog that edits a project's mailbox connection and the folder that receives mail
 * attachments. The connection fields are client kind, server address, port, user name, SSL flag
 * and password. They have no separate view data fields: CopyFromViewData parses them out of the
 * serialized MailboxConfiguration string, and CopyToViewData rebuilds that string from them. Every
 * editable setter runs Validate, which walks all fourteen per-property checks. Only the server
 * address and user name checks can produce an error, and only while a client kind other than None
 * is chosen. Changing the client kind clears the test result flags and the address, port and
 * password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using ViewData = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ProjectMailboxConfigurationDialogData;
using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// ProjectMailboxConfigurationDialogDataに関連する検証情報を保持するクラスです。
    /// </summary>
    [ViewModel(typeof(ViewData))]
    public class ProjectMailboxConfigurationDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// MailboxConfigurationの初期値
        /// </summary>
        private string _mailboxConfiguration;

        /// <summary>メールボックス設定</summary>
        public string MailboxConfiguration
        {
            get
            {
                return this._mailboxConfiguration;
            }
            set
            {
                // Strings compare by value, so an equal assignment skips validation and
                // notification.
                if (_mailboxConfiguration != value)
                {
                    var oldValue = this._mailboxConfiguration;
                    this._mailboxConfiguration = value;
                    Validate();
                    FirePropertyChanged(nameof(MailboxConfiguration));
                }
            }
        }

        //===========================================================================
        // 入力検証（ValidatingViewModel）
        //===========================================================================

        /// <summary>
        /// 入力検証を行います。
        /// </summary>
        protected override void Validate()
        {
            // Every check runs whichever property changed, because the ServerAddress and UserName
            // errors depend on ClientKind as well as on their own values.
            this.ValidateMailboxConfiguration();
            this.ValidateServerAddress();
            this.ValidateServerPort();
            this.ValidateUserName();
            this.ValidateUseSsl();
            this.ValidateClientKind();
            this.ValidateSecurePassword();
            this.ValidateMailAttachmentInboxName();
            this.ValidateMailAttachmentInboxId();
            this.ValidateIsConfigurationValid();
            this.ValidateConnectionStatus();
            this.ValidateIsCurrentlyTestingConfiguration();
            this.ValidateHasValidatedConfiguration();
            this.ValidateIsReadOnly();
        }

        /// <summary>
        /// このプロパティの入力検証を行います。
        /// </summary>
        private void ValidateMailboxConfiguration()
        {
            // No rule applies to the serialized string itself; the checks are made on the fields
            // parsed from it.
            string errorMessage = null;


            this.SetValidationError(nameof(MailboxConfiguration), errorMessage);
        }

        /// <summary>
        /// ViewDataからpropertyの値を検査しながらmaodleにセットします。
        /// </summary>
        /// <param name="viewData">入力値</param>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ViewData castedViewData = (ViewData)viewData;


            // The raw string is copied first, because the parse below reads it back from
            // this.MailboxConfiguration.
            this.MailboxConfiguration = castedViewData.MailboxConfiguration;
            this.MailAttachmentInboxName = castedViewData.MailAttachmentInboxName;
            this.MailAttachmentInboxId = castedViewData.MailAttachmentInboxId;

            // The settings count as empty when the parse yields null or a client kind of None.
            var settings = MailboxConfigurationSettings.CreateFromSerializedString(this.MailboxConfiguration);
            if (settings != null && settings.EmailReceiveClientKind != EmailReceiveClientKind.None)
            {
                // ClientKind must be assigned before the other fields. Its setter resets
                // ServerAddress, ServerPort and SecurePassword, which would otherwise wipe the
                // values loaded below. Example: if the stored kind differs from the current one,
                // the setter empties the address, and the next line then refills it from the
                // settings.
                this.ClientKind = settings.EmailReceiveClientKind;
                // A null address or user name is turned into an empty string. Either one still
                // fails validation while a client kind is chosen.
                this.ServerAddress = settings.ServerAddress ?? string.Empty;
                this.ServerPort = settings.ServerPort;
                this.UserName = settings.UserName ?? string.Empty;
                this.UseSsl = settings.UseSsl;
                // The stored password is loaded back into the form, so saving without typing it
                // again keeps the existing password.
                var securePassword = new SecureString();
                // SecureString has no constructor that takes a managed string, so each character
                // is appended in turn. A null stored password gives an empty SecureString.
                foreach (var c in settings.Password ?? string.Empty)
                {
                    securePassword.AppendChar(c);
                }
                // A new instance always differs by reference from the old one, so this assignment
                // always raises PropertyChanged.
                this.SecurePassword = securePassword;
            }
            else
            {
                // These are the defaults for an empty or None configuration: blank address and
                // user name, port 0, SSL on and an empty password. ClientKind is not assigned in
                // this branch.
                this.ServerAddress = string.Empty;
                this.ServerPort = 0;
                this.UserName = string.Empty;
                this.UseSsl = true;
                this.SecurePassword = new SecureString();
            }
            // The setters above validated partial states one by one. This last pass makes the
            // errors reflect the fully loaded values, and it also runs when no setter saw a
            // change.
            this.Validate();
        }

        //===========================================================================
        // ViewModelとして作成したdataからViewDataにセットする
        //===========================================================================

        /// <summary>
        /// ViewDataにpropertyの値をセットします。
        /// </summary>
        /// <param name="viewData">レシーバ</param>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ViewData castedViewData = (ViewData)viewData;

            castedViewData.MailboxConfiguration = this.MailboxConfiguration;
            castedViewData.MailAttachmentInboxName = this.MailAttachmentInboxName;
            castedViewData.MailAttachmentInboxId = this.MailAttachmentInboxId;

            // With kind None, the configuration becomes an empty string. Otherwise the current
            // fields, including the password turned into plain text by PasswordService, are
            // serialized into MailboxConfiguration.
            if (this.ClientKind != EmailReceiveClientKind.None)
            {
                var settings = new MailboxConfigurationSettings
                {
                    EmailReceiveClientKind = this.ClientKind,
                    ServerAddress = this.ServerAddress,
                    ServerPort = this.ServerPort,
                    UserName = this.UserName,
                    UseSsl = this.UseSsl,
                    Password = this.SecurePassword != null
                        ? PasswordService.ConvertToUnsecureString(this.SecurePassword)
                        : string.Empty
                };
                castedViewData.MailboxConfiguration = settings.Serialize();
            }
            else
            {
                castedViewData.MailboxConfiguration = string.Empty;
            }
        }

        /// <summary>
        /// フレームワークからこのViewModelが値変更の通知を受け取ることができるEntityIdを返します。
        /// </summary>
        /// <returns>EntityIdの一覧</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so at most two ids are observed: this model's own and the
            // attachment inbox's.
            if (this.EntityId != null) {
                yield return this.EntityId;
            }
            if (this.MailAttachmentInboxId != null) {
                yield return this.MailAttachmentInboxId;
            }
        }

        //===========================================================================
        // ViewData属性
        //===========================================================================

        /// <summary>
        /// ServerAddressの初期値
        /// </summary>
        private string _serverAddress;

        /// <summary>サーバーアドレス</summary>
        public string ServerAddress
        {
            get
            {
                return this._serverAddress;
            }
            set
            {
                // Any real change re-runs Validate, which checks the address against the current
                // client kind.
                if (_serverAddress != value)
                {
                    var oldValue = this._serverAddress;
                    this._serverAddress = value;
                    Validate();
                    FirePropertyChanged(nameof(ServerAddress));
                }
            }
        }

        /// <summary>
        /// ServerPortの初期値
        /// </summary>
        private int _serverPort;

        /// <summary>ポート番号</summary>
        public int ServerPort
        {
            get
            {
                return this._serverPort;
            }
            set
            {
                // Port 0 is the value set for an empty configuration and whenever ClientKind
                // changes. No range check is applied to the port.
                if (_serverPort != value)
                {
                    int oldValue = this._serverPort;

                    this._serverPort = value;
                    Validate();
                    FirePropertyChanged(nameof(ServerPort));
                }
            }
        }

        /// <summary>
        /// UserNameの初期値
        /// </summary>
        private string _userName;

        /// <summary>ユーザー名</summary>
        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                if (_userName != value)
                {
                    var oldValue = this._userName;
                    this._userName = value;
                    Validate();
                    FirePropertyChanged(nameof(UserName));
                }
            }
        }

        /// <summary>
        /// UseSslの初期値
        /// </summary>
        private bool _useSsl;

        /// <summary>SSL接続使用フラグ</summary>
        public bool UseSsl
        {
            get
            {
                return this._useSsl;
            }
            set
            {
                // The SSL flag has no rule, but a change still re-runs all checks before
                // notifying.
                if (_useSsl != value)
                {
                    bool oldValue = this._useSsl;
                    this._useSsl = value;
                    Validate();
                    FirePropertyChanged(nameof(UseSsl));
                }
            }
        }

        /// <summary>
        /// ServerAddressの入力検証を行います。
        /// </summary>
        private void ValidateServerAddress()
        {
            string errorMessage = null;

            // An address is required only while a client kind other than None is selected.
            // Example: kind None with a blank address gives no error, while any other kind with "
            // " gives the localized message. The check reads the fields directly, so it sees the
            // new kind even while the ClientKind setter is still running.
            if (string.IsNullOrWhiteSpace(this._serverAddress) && this._clientKind != EmailReceiveClientKind.None)
            {
                // When Localize returns null, the literal English message is used instead.
                errorMessage = LocalizationService.Localize("ProjectMailboxConfigurationDialog_Exception_ServerAddress") ??
                    "<ServerAddress> must not be null.";
            }

            this.SetValidationError(nameof(ServerAddress), errorMessage);
        }

        /// <summary>
        /// ServerPortの入力検証を行います。
        /// </summary>
        private void ValidateServerPort()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(ServerPort), errorMessage);
        }

        /// <summary>
        /// UserNameの入力検証を行います。
        /// </summary>
        private void ValidateUserName()
        {
            string errorMessage = null;

            // Same rule as for the server address: a blank or whitespace user name is an error
            // only when a client kind is chosen.
            if (string.IsNullOrWhiteSpace (this._userName) && this._clientKind != EmailReceiveClientKind.None)
            {
                errorMessage = LocalizationService.Localize("ProjectMailboxConfigurationDialog_Exception_UserName") ??
                    "<UserName> must not be null.";
            }
            this.SetValidationError(nameof(UserName), errorMessage);
        }

        /// <summary>
        /// UseSslの入力検証を行います。
        /// </summary>
        private void ValidateUseSsl()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(UseSsl), errorMessage);
        }

        /// <summary>
        /// ClientKindの初期値
        /// </summary>
        private EmailReceiveClientKind _clientKind;

        /// <summary>クライアント種別</summary>
        public EmailReceiveClientKind ClientKind
        {
            get
            {
                return this._clientKind;
            }
            set
            {
                // Changing the kind discards the earlier connection test result, the server
                // address, the port and the password. The user name and SSL flag are kept.
                if (_clientKind != value)
                {
                    var oldValue = this._clientKind;
                    // The new kind is stored before the resets, so the validations those resets
                    // trigger already judge the fields against it.
                    this._clientKind = value;
                    this.HasValidatedConfiguration = false;
                    this.IsConfigurationValid = false;
                    this.ServerAddress = string.Empty;
                    this.ServerPort = 0;
                    // A fresh SecureString always differs by reference, so the password always
                    // notifies here.
                    this.SecurePassword = new SecureString();
                    FirePropertyChanged(nameof(ClientKind));
                    // Here Validate runs after the notification, unlike in the other setters. The
                    // resets above have already validated each field under the new kind.
                    this.Validate();
                }
            }
        }

        /// <summary>
        /// 列挙 型 EmailReceiveClientKindの値の一覧を返します。
        /// </summary>
        /// <returns>型 EmailReceiveClientKindの値の一覧</returns>
        public IEnumerable<EmailReceiveClientKind> ClientKinds
        {
            get
            {
                // The list comes from the enum itself, so it includes None.
                return Enum.GetValues(typeof(EmailReceiveClientKind)).Cast<EmailReceiveClientKind>();
            }
        }

        /// <summary>
        /// SecurePasswordの初期値
        /// </summary>
        private SecureString _securePassword;

        /// <summary>セキュアパスワード</summary>
        public SecureString SecurePassword
        {
            get
            {
                return this._securePassword;
            }
            set
            {
                // The comparison is by reference: two SecureString instances with the same
                // characters still count as a change.
                if (_securePassword != value)
                {
                    this._securePassword = value;
                    Validate();
                    FirePropertyChanged(nameof(SecurePassword));
                }
            }
        }

        /// <summary>
        /// SecurePasswordの入力検証を行います。
        /// </summary>
        private void ValidateSecurePassword()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(SecurePassword), errorMessage);
        }

        /// <summary>
        /// MailAttachmentInboxNameの初期値
        /// </summary>
        private string _mailAttachmentInboxName;

        /// <summary>メール添付ファイル格納先のフォルダの名前</summary>
        public string MailAttachmentInboxName
        {
            get
            {
                return this._mailAttachmentInboxName;
            }
            set
            {
                if (_mailAttachmentInboxName != value)
                {
                    var oldValue = this._mailAttachmentInboxName;
                    this._mailAttachmentInboxName = value;
                    Validate();
                    FirePropertyChanged(nameof(MailAttachmentInboxName));
                }
            }
        }

        /// <summary>
        /// MailAttachmentInboxIdの初期値
        /// </summary>
        private EntityId _mailAttachmentInboxId;

        /// <summary>メール添付ファイル格納先のフォルダのId</summary>
        public EntityId MailAttachmentInboxId
        {
            get
            {
                return this._mailAttachmentInboxId;
            }
            set
            {
                // This setter always stores the value and validates. It notifies only when the id
                // changes apart from its version, as the other EntityId setters here do.
                EntityId oldValue = this._mailAttachmentInboxId;
                this._mailAttachmentInboxId = value;
                Validate();
                // Example: an id moving from null to set, or to another entity, fires
                // PropertyChanged; the same entity at a new version does not.
                var entityIsChanged = (oldValue == null && this._mailAttachmentInboxId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._mailAttachmentInboxId));
                if (entityIsChanged)
                {
                    FirePropertyChanged(nameof(MailAttachmentInboxId));
                }
            }
        }

        /// <summary>
        /// ClientKindの入力検証を行います。
        /// </summary>
        private void ValidateClientKind()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(ClientKind), errorMessage);
        }

        /// <summary>
        /// MailAttachmentInboxNameの入力検証を行います。
        /// </summary>
        private void ValidateMailAttachmentInboxName()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(MailAttachmentInboxName), errorMessage);
        }

        /// <summary>
        /// MailAttachmentInboxIdの入力検証を行います。
        /// </summary>
        private void ValidateMailAttachmentInboxId()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(MailAttachmentInboxId), errorMessage);
        }

        //===========================================================================
        // 検証情報属性
        //===========================================================================

        /// <summary>
        /// IsConfigurationValidの初期値
        /// </summary>
        private bool _isConfigurationValid;

        /// <summary>設定の有効性</summary>
        public bool IsConfigurationValid
        {
            get
            {
                return this._isConfigurationValid;
            }
            internal set
            {
                // The setter is internal, so the view cannot set this value. The ClientKind setter
                // resets it to false.
                if (_isConfigurationValid != value)
                {
                    this._isConfigurationValid = value;
                    FirePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        /// <summary>
        /// ConnectionStatusの初期値
        /// </summary>
        private string _connectionStatus;

        /// <summary>接続ステータス</summary>
        public string ConnectionStatus
        {
            get
            {
                return this._connectionStatus;
            }
            internal set
            {
                // The connection status text is set only from inside the assembly and has no
                // validation rule.
                if (_connectionStatus != value)
                {
                    this._connectionStatus = value;
                    FirePropertyChanged(nameof(ConnectionStatus));
                }
            }
        }

        /// <summary>
        /// IsCurrentlyTestingConfigurationの初期値
        /// </summary>
        private bool _isCurrentlyTestingConfiguration;

        /// <summary>接続テスト実施旗</summary>
        public bool IsCurrentlyTestingConfiguration
        {
            get
            {
                return this._isCurrentlyTestingConfiguration;
            }
            internal set
            {
                // This flag is set from inside the assembly and raises PropertyChanged only on an
                // actual change.
                if (_isCurrentlyTestingConfiguration != value)
                {
                    this._isCurrentlyTestingConfiguration = value;
                    FirePropertyChanged(nameof(IsCurrentlyTestingConfiguration));
                }
            }
        }

        /// <summary>
        /// HasValidatedConfigurationの初期値
        /// </summary>
        private bool _hasValidatedConfiguration;

        /// <summary>接続テスト済み旗</summary>
        public bool HasValidatedConfiguration
        {
            get
            {
                return this._hasValidatedConfiguration;
            }
            internal set
            {
                // The ClientKind setter resets this to false, so a kind change marks the
                // configuration as untested.
                if (_hasValidatedConfiguration != value)
                {
                    this._hasValidatedConfiguration = value;
                    FirePropertyChanged(nameof(HasValidatedConfiguration));
                }
            }
        }

        /// <summary>
        /// IsConfigurationValidの入力検証を行います。
        /// </summary>
        private void ValidateIsConfigurationValid()
        {
            // The test-state properties have no rules; these checks only report null errors for
            // them.
            string errorMessage = null;

            this.SetValidationError(nameof(IsConfigurationValid), errorMessage);
        }

        /// <summary>
        /// ConnectionStatusの入力検証を行います。
        /// </summary>
        private void ValidateConnectionStatus()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(ConnectionStatus), errorMessage);
        }

        /// <summary>
        /// IsCurrentlyTestingConfigurationの入力検証を行います。
        /// </summary>
        private void ValidateIsCurrentlyTestingConfiguration()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(IsCurrentlyTestingConfiguration), errorMessage);
        }

        /// <summary>
        /// HasValidatedConfigurationの入力検証を行います。
        /// </summary>
        private void ValidateHasValidatedConfiguration()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(HasValidatedConfiguration), errorMessage);
        }

        /// <summary>
        /// IsReadOnlyの初期値
        /// </summary>
        private bool _isReadOnly;

        /// <summary>読み取り専用旗</summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            set
            {
                // Unlike the editable fields, IsReadOnly runs no validation and is not copied to
                // or from view data.
                if (_isReadOnly != value)
                {
                    this._isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        /// <summary>
        /// IsReadOnlyの入力検証を行います。
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(IsReadOnly), errorMessage);
        }
    }
}
