/*
 * Exceptions for model-variable lookups and setup errors, each building its message from fixed
 * text plus an optional detail.
 */
using UnityEngine;

namespace DranoNo.Utils.Exceptions
{
    public class WrongVariableTypeException : System.Exception
    {
        /// <summary>
        /// Used by the parameterless constructor; slot controllers throw this when asked for an
        /// event type they do not provide.
        /// </summary>
        static string DEFAULT_MSG = "This ModelVariable implementation does not contain required type of value";

        public WrongVariableTypeException() : base(DEFAULT_MSG) { }
        public WrongVariableTypeException(string msg) : base(msg) { }
    }

    public class VariableNotFoundException : System.Exception
    {
        static string DEFAULT_MSG = "Requested ModelVariable named {0} was not found in the dictionary.";

        /// <summary>
        /// The name fills {0}, so "speed" gives "Requested ModelVariable named speed was not found
        /// in the dictionary."
        /// </summary>
        public VariableNotFoundException(string varName) : base(string.Format(DEFAULT_MSG, varName)) { }
    }

    // The content hasModel field is enabled, but somehow the ModelVariableProvider does not exist
    public class VariableProviderNotAttachedException : System.Exception
    {
        static string DEFAULT_MSG = "Content controler 'hasModel' property is enabled, but no ModelVariableProvider component was found in this gameObject: ";

        /// <summary>
        /// The object's name is appended after the colon; a null source fails while building the
        /// message.
        /// </summary>
        public VariableProviderNotAttachedException(GameObject source) : base(DEFAULT_MSG + source.name) { }
    }
}
