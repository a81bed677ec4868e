// Stand-in for ImapX.Enums and ImapX.Authentication: the fetch mode, the importance of a message and
// the plain login credentials.
namespace ImapX.Enums
{
    /// <summary>How much of a message is fetched.</summary>
    public enum MessageFetchMode
    {
        Minimal,
        Headers,
        Full
    }

    /// <summary>A message's importance; Unknown when the message doesn't say.</summary>
    public enum MessageImportance
    {
        Unknown,
        Low,
        Normal,
        High
    }
}

namespace ImapX.Authentication
{
    /// <summary>User name and password for a plain login.</summary>
    public class PlainCredentials
    {
        public PlainCredentials(string login, string password)
        {
            Login = login;
            Password = password;
        }

        public string Login { get; }
        public string Password { get; }
    }
}
