using System;

namespace HangzhouBus.Common
{
    /// <summary>
    /// The message is kept in the public field s, so the base Exception.Message holds the default
    /// text rather than the message passed in.
    /// </summary>
    public class ForceExitException : Exception
    {
        public string s = "强制退出";

        public ForceExitException()
        {

        }
        /// <summary>
        /// The message is not passed to the base constructor; only s holds it.
        /// </summary>
        public ForceExitException(string message)
        {
            s = message;
        }

    }
}
