// Stand-in for the WinSCP .NET assembly (WinSCPnet), which is not served here.
// It holds only the members that the template download calls, and does the work
// itself over FTP or explicit FTPS with System.Net.FtpWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Enumeration;
using System.Linq;
using System.Net;

namespace WinSCP
{
    /// <summary>
    /// Only FTP is offered here, while WinSCP's Protocol also lists Sftp, Scp, Webdav and S3.
    /// </summary>
    public enum Protocol { Ftp }

    public enum FtpSecure { None, ExplicitTls }

    public enum FtpMode { Passive, Active }

    /// <summary>
    /// WinSCP's EnumerationOptions also has MatchDirectories and EnumerateDirectories, which this
    /// stub leaves out.
    /// </summary>
    [Flags]
    public enum EnumerationOptions { None = 0, AllDirectories = 1 }

    public class SessionOptions
    {
        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public FtpSecure FtpSecure { get; set; }
        public FtpMode FtpMode { get; set; }
    }

    public class RemoteFileInfo
    {
        public string Name { get; internal set; }
        public string FullName { get; internal set; }
        public bool IsDirectory { get; internal set; }
    }

    // A transfer failure is kept here and thrown by Check, not by GetFiles.
    public class TransferOperationResult
    {
        internal Exception Failure { get; set; }

        /// <summary>
        /// Throws the WebException or IOException caught by GetFiles, not the
        /// SessionRemoteException that WinSCP's Check throws.
        /// </summary>
        public void Check()
        {
            if (Failure != null)
                throw Failure;
        }
    }

    public class Session : IDisposable
    {
        private SessionOptions m_Options;

        public void Open(SessionOptions sessionOptions)
        {
            m_Options = sessionOptions;
            using (Request("/", WebRequestMethods.Ftp.PrintWorkingDirectory).GetResponse()) { }
        }

        public bool FileExists(string path)
        {
            string strPath = path.TrimEnd('/');
            int nSlash = strPath.LastIndexOf('/');
            string strParent = nSlash > 0 ? strPath.Substring(0, nSlash) : "/";
            string strName = strPath.Substring(nSlash + 1);
            return List(strParent).Any(fi => fi.Name == strName);
        }

        public IEnumerable<RemoteFileInfo> EnumerateRemoteFiles(string path, string mask, EnumerationOptions options)
        {
            foreach (RemoteFileInfo fi in List(path))
            {
                if (fi.IsDirectory)
                {
                    if (options.HasFlag(EnumerationOptions.AllDirectories))
                        foreach (RemoteFileInfo sub in EnumerateRemoteFiles(fi.FullName, mask, options))
                            yield return sub;
                }
                else if (string.IsNullOrEmpty(mask) || FileSystemName.MatchesSimpleExpression(mask, fi.Name))
                    yield return fi;
            }
        }

        /// <summary>
        /// Downloads one file over FtpWebRequest to exactly localPath, with no handling of
        /// wildcards in remotePath.
        /// </summary>
        public TransferOperationResult GetFiles(string remotePath, string localPath)
        {
            TransferOperationResult result = new TransferOperationResult();
            try
            {
                string strFolder = Path.GetDirectoryName(localPath);
                if (!string.IsNullOrEmpty(strFolder))
                    Directory.CreateDirectory(strFolder);

                using (WebResponse response = Request(remotePath, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (Stream source = response.GetResponseStream())
                using (FileStream target = File.Create(localPath))
                    source.CopyTo(target);
            }
            catch (Exception ex) when (ex is WebException || ex is IOException)
            {
                result.Failure = ex;
            }
            return result;
        }

        public void Close()
        {
            m_Options = null;
        }

        public void Dispose()
        {
            Close();
        }

        private FtpWebRequest Request(string path, string method)
        {
            if (m_Options == null)
                throw new InvalidOperationException("Session is not opened");

#pragma warning disable SYSLIB0014
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + m_Options.HostName + "/" + path.TrimStart('/'));
#pragma warning restore SYSLIB0014
            request.Method = method;
            request.Credentials = new NetworkCredential(m_Options.UserName, m_Options.Password);
            request.EnableSsl = m_Options.FtpSecure == FtpSecure.ExplicitTls;
            request.UsePassive = m_Options.FtpMode == FtpMode.Passive;
            return request;
        }

        // One listing line each, in the Unix form ("drwxr-xr-x 1 u g 0 Jan 1 10:00 name")
        // or the Windows/IIS form ("01-01-20  10:00AM  <DIR>  name").
        private List<RemoteFileInfo> List(string path)
        {
            List<RemoteFileInfo> list = new List<RemoteFileInfo>();
            string strFolder = path.TrimEnd('/');

            using (WebResponse response = Request(strFolder + "/", WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string strLine;
                while ((strLine = reader.ReadLine()) != null)
                {
                    string[] fields = strLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    bool bUnix = fields.Length >= 9 && strLine.Length > 0 && "d-l".IndexOf(strLine[0]) >= 0;
                    if (!bUnix && fields.Length < 4)
                        continue;

                    string strName = string.Join(" ", fields.Skip(bUnix ? 8 : 3));
                    if (strName == "." || strName == "..")
                        continue;

                    list.Add(new RemoteFileInfo
                    {
                        Name = strName,
                        FullName = strFolder + "/" + strName,
                        IsDirectory = bUnix ? strLine[0] == 'd' : fields[2] == "<DIR>"
                    });
                }
            }
            return list;
        }
    }
}
