/*
 * Exception whose only constructor requires both a message and the inner exception that caused it,
 * passed unchanged to Exception.
 */
using System;

namespace Velvotra.Common.WPF.Tools.Factory
{
    public class WindowFactoryException : Exception
    {
        #region Methods

        public WindowFactoryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
