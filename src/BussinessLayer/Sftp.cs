using System.Configuration;
using System.IO;
using Renci.SshNet;

namespace BusinessLayer.Utility
{
    /// <summary>
    /// Uploads to the SFTP server of the settings SftpHost, SftpPort, SftpUser, SftpKeyFile (a private key file) and SftpFolder
    /// (the folder on the server that paths are relative to).
    /// </summary>
    public static class Sftp
    {
        /// <summary>Writes the content to the path under SftpFolder (making its folders) and gives the full path on the server.</summary>
        public static string Upload(string path, byte[] content)
        {
            var settings = ConfigurationManager.AppSettings;
            string remote = settings["SftpFolder"].TrimEnd('/') + "/" + path.Replace('\\', '/').TrimStart('/');
            using (var key = new PrivateKeyFile(settings["SftpKeyFile"]))
            using (var client = new SftpClient(settings["SftpHost"], int.Parse(settings["SftpPort"]), settings["SftpUser"], key))
            {
                client.Connect();
                string folder = "";
                foreach (string part in remote.Substring(0, remote.LastIndexOf('/')).Split('/'))
                {
                    folder += part + "/";
                    if (part != "" && !client.Exists(folder)) client.CreateDirectory(folder);
                }
                using (var stream = new MemoryStream(content)) client.UploadFile(stream, remote, true);
            }
            return remote;
        }
    }
}
