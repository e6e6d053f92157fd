using System;

namespace Bill_Record_v2
{    
    public class regKeyException : ApplicationException
    {
        /// <summary>
        /// The parameterless form always reports the fixed message "Illegal Reg Key".
        /// </summary>
        public regKeyException()
            : base("Illegal Reg Key")
        {
            // no extra implementation details needed here.
        }

        public regKeyException(string message)
            : base(message)
        {
            // no extra implementation details needed here.
        }

        /// <summary>
        /// The underlying cause stays available through InnerException.
        /// </summary>
        public regKeyException(string message, Exception inner)
            : base(message, inner)
        {
            // no extra implementation details needed here.
        }
    }
}
