/*
 * Exception carrying the username whose credentials were rejected; ToString is overridden to
 * return only that username in a fixed sentence, without the stack trace.
 */
using System;
namespace DormeVik.OMR.Analysis
{
    /// <summary>
    /// Summary description for InvalidCredentialsException.
    /// </summary>
    public class InvalidCredentialsException : Exception
    {
        public InvalidCredentialsException(string username)
        {
            Username = username;
        }

        public override string ToString()
        {
            return string.Format("Invalid Credentials for {0}", Username);
        }

        public string Username { get; set; }
    }
}
