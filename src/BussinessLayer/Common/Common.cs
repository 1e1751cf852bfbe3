using System;
using System.Linq;

namespace BussinessLayer
{
    /// <summary>
    /// Shared helpers of the business layer. The mail and document builders (ConvertHTML_*) stand in the files beside
    /// this one, one a group of callers.
    /// </summary>
    public static partial class Common
    {
        private static readonly Random random = new Random();
        private const string Characters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";

        /// <summary>A random string of letters and digits, as used for passwords and file names.</summary>
        public static string RandomString(int length)
        {
            lock (random) return new string(Enumerable.Range(0, length).Select(i => Characters[random.Next(Characters.Length)]).ToArray());
        }
    }
}
