using System;
using ML.CommonLibrary.Model.Bridge;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    /// <summary>
    /// The exception that is thrown when a request to the desktop bridge fails
    /// </summary>
    public class DesktopBridgeRequestException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopBridgeRequestException"/> class.
        /// </summary>
        /// <param name="request">The request that triggered the exception.</param>
        /// <param name="status">The status of the request</param>
        public DesktopBridgeRequestException(DesktopBridgeRequest request, AppServiceResponseStatus status)
            : base(string.Format("Request {0} failed with status {1}", request != null ? request.Command : default(BridgeCommand), status))
        {
            // Request stays null when the message-only constructors are used, so handlers must
            // check it before reading Command.
            this.Request = request;
            // Status keeps its default value for the other constructors, which does not mean the
            // bridge reported that status.
            this.Status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopBridgeRequestException"/> class.
        /// </summary>
        public DesktopBridgeRequestException()
            : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopBridgeRequestException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public DesktopBridgeRequestException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopBridgeRequestException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public DesktopBridgeRequestException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Gets the request object that triggered this exception.
        /// </summary>
        public DesktopBridgeRequest Request { get; }

        /// <summary>
        /// Gets the status of the request
        /// </summary>
        public AppServiceResponseStatus Status { get; }
    }
}
