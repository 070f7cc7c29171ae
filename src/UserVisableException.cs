using System;

/// <summary>
/// This file contains the definition of a generic exception type
/// used by the forms client
/// </summary>

namespace IxriTix
{
    /// <summary> A generic exception thrown by specific code in the client
    /// that is visible to the end user
    /// </summary>
    [Serializable]
    public abstract class UserVisableException : Exception
    {
        /// <summary>The default constructor</summary>
        public UserVisableException() { }
        /// <summary>A constructor with a message</summary>
        public UserVisableException(string message) : base(message) { }
        /// <summary>A contructor with a message and a nested exception</summary>
        public UserVisableException(string message, Exception innerException) : base(message, innerException) { }
    }
}
