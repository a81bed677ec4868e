/*
 * Event arguments that carry the SessionInfo given to the constructor; the public setter lets a
 * handler replace it afterwards.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public class AuthenticatedEventArgs : EventArgs
    {
        public SessionInfo SessionInfo { get; set; }

        public AuthenticatedEventArgs(SessionInfo sessionInfo)
        {
            SessionInfo = sessionInfo;
        }
    }
}
