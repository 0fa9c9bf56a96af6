using System;
using System.Net;
using System.Threading;

namespace Designer
{
    /// <summary>
    /// Carries the state of one asynchronous FTP operation between the caller and its callbacks.
    /// The caller waits on OperationComplete, then inspects OperationException and
    /// StatusDescription.
    /// </summary>
    public class FtpState : IDisposable
    {
        private ManualResetEvent wait;
        private FtpWebRequest request;
        private String fileName;
        private Exception operationException = null;
        string status;

        public FtpState()
        {
            // The event starts unsignalled, so a caller blocking on OperationComplete waits until
            // some code calls Set.
            wait = new ManualResetEvent(false);
        }

        /// <summary>
        /// The EventWaitHandle used to signal the completion of an
        /// asynchronous operation.
        /// </summary>
        public ManualResetEvent OperationComplete
        {
            get { return wait; }
        }

        /// <summary>
        /// The FTP request of the operation.
        /// </summary>
        public FtpWebRequest Request
        {
            get { return request; }
            set { request = value; }
        }

        /// <summary>
        /// The name of the file being transferred from the FTP
        /// server.
        /// </summary>
        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// The Exception that was raised during an asynchronous operation.
        /// </summary>
        public Exception OperationException
        {
            get { return operationException; }
            set { operationException = value; }
        }

        /// <summary>
        /// The StatusDescription property on an asynchronous operation.
        /// </summary>
        public String StatusDescription
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Releases all resources held by this object. The Dispose method 
        /// should be invoked by the object consumer when the object is no longer needed.
        /// </summary>
        public void Dispose()
        {
            // OperationComplete returns the same event as wait, so both calls close one handle.
            // After Dispose, waiting on or setting the event throws ObjectDisposedException.
            OperationComplete.Close();
            wait.Close();
        }
    }
}
