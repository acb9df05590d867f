using System;

namespace HangzhouBus.Common
{
    /// <summary>
    /// The message is kept in the public field exitMessage, so the base Exception.Message holds
    /// the default text rather than the message passed in.
    /// </summary>
    public class ForceExitException : Exception
    {
        public string exitMessage = "强制退出";

        public ForceExitException()
        {

        }
        /// <summary>
        /// The message is not passed to the base constructor; only exitMessage holds it.
        /// </summary>
        public ForceExitException(string message)
        {
            exitMessage = message;
        }

    }
}
