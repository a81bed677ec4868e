/*
 * Serializable server message with a severity, text, optional detail and display flags, stamped
 * with the local time when it is constructed.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;

    [Serializable]
    public class ServerMessageInfo
    {
        #region Public constructors

        public ServerMessageInfo()
        {
            // TimeStamp has a private setter, so callers cannot change the creation time set here.
            this.TimeStamp = DateTime.Now;
            // Matches the optional parameter default, so both constructors print by default;
            // AddStatusBarMessage stays false in both.
            this.PrintInOutputprovider = true;
        }

        public ServerMessageInfo(MessageType type, string message, string detail = null, bool printInOutputprovider = true)
        {
            this.TimeStamp = DateTime.Now;
            this.Type = type;
            this.Message = message;
            this.Detail = detail;
            this.PrintInOutputprovider = printInOutputprovider;
        }

        #endregion

        #region Public properties

        public MessageType Type { get; set; }

        public string Message { get; set; }

        public string Detail { get; set; }

        public bool PrintInOutputprovider { get; set; }

        public bool AddStatusBarMessage { get; set; }

        public DateTime TimeStamp { get; private set; }

        #endregion
    }
}
