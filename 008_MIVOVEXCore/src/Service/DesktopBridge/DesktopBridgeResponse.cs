using System;

namespace MIVOVEX.Core.Service.DesktopBridge
{
    /// <summary>
    /// A DesktopBridgeResponse is the object returned from the desktop bridge service in response
    /// to an request
    /// </summary>
    public class DesktopBridgeResponse<T> where T : new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesktopBridgeResponse{T}"/> class.
        /// </summary>
        /// <param name="request">The request that this response belongs to</param>
        /// <param name="responsePayload">The response data</param>
        /// <param name="success">if set to <c>true</c> if the request was successful</param>
        /// <param name="cause">The failure exception if not successful</param>
        public DesktopBridgeResponse(DesktopBridgeRequest request, T responsePayload, bool success = true, Exception cause = null)
        {
            // The new() constraint on T lets callers such as StringResponse be deserialized into a
            // fresh instance; it is not used directly here.
            this.Request = request;
            this.Payload = responsePayload;
            this.IsSuccess = success;
            this.FailedCause = cause;
        }

        /// <summary>
        /// The request that this response belongs to
        /// </summary>
        public DesktopBridgeRequest Request { get; private set; }

        /// <summary>
        /// The response data
        /// </summary>
        public T Payload { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains a data payload.
        /// </summary>
        public bool HasPayload
        {
            get
            {
                // For a value type T this is always true, even on failure; check IsSuccess rather
                // than HasPayload to detect errors.
                return this.Payload != null;
            }
        }

        /// <summary>
        /// Gets a value indicating if the desktop bridge request succeeded
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// Gets a value containing the exception that caused the desktop bridge request to fail
        /// </summary>
        public Exception FailedCause { get; }

        /// <summary>
        /// Creates a failed attempt response
        /// </summary>
        public static DesktopBridgeResponse<T> CreateFailedResponse(DesktopBridgeRequest request, Exception cause = null)
        {
            // Payload is default(T), which is null for reference types, so HasPayload is false on
            // every failed response built here.
            return new DesktopBridgeResponse<T>(request, default(T), false, cause);
        }
    }
}
