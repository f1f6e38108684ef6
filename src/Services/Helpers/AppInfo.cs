/*
 * Facts about the running program that requests send along.
 */
using System.Reflection;

namespace TextExp.Services.Helpers
{
    public static class AppInfo
    {
        /// <summary>
        /// The assembly's version, such as 1.0.0.0.
        /// </summary>
        public static string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
}
