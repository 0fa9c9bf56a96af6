/*
 * Carries the state of one FTP operation between the code that starts it and the code that
 * finishes it. It holds the request, the file name, any caught exception and a status text. It
 * also holds a wait handle that starts unsignaled and stays so until something sets it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Designer
{
    public class FtpState : IDisposable
    {
        private ManualResetEvent wait;
        private FtpWebRequest request;
        private string fileName;
        private Exception operationException = null;
        private string status;

        public FtpState()
        {
            wait = new ManualResetEvent(false);
        }

        public ManualResetEvent OperationComplete
        {
            get { return wait; }
        }

        public FtpWebRequest Request
        {
            get { return request; }
            set { request = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        public Exception OperationException
        {
            get { return operationException; }
            set { operationException = value; }
        }
        public string StatusDescription
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// OperationComplete returns the same handle as wait, so both calls close one object;
        /// closing an already closed handle has no further effect.
        /// </summary>
        public void Dispose()
        {
            OperationComplete.Close();
            wait.Close();
        }
    }
}
