namespace Melsatix
{
    using System;

    /// <summary>
    /// Occurs when IContextMenu2 or IContextMenu3 could not be instantiatied using the items IShellFolder interface
    /// </summary>
    public class ShellContextMenuException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShellContextMenuException"/> class
        /// </summary>
        public ShellContextMenuException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellContextMenuException"/> class
        /// with the specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        public ShellContextMenuException(string message) : base(message)
        {
        }
    }
}
