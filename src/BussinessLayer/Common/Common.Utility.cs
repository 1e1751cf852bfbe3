using System.Configuration;

namespace BussinessLayer
{
    public static partial class Common
    {
        /// <summary>The label folders: FTPUrl, the folder of the label FTP server as this machine reads it, and FolderLocation, the local one.</summary>
        public static class Utility
        {
            public static string FTPUrl => ConfigurationManager.AppSettings["FTPUrl"];
            public static string FolderLocation => ConfigurationManager.AppSettings["FolderLocation"];
        }
    }
}
