using System;
using System.Collections.Generic;
using System.Text;
using System.Management;

namespace Telrevex.Util
{
    /// <summary>
    /// Maps paths that a 32-bit process sees under redirected folders or registry keys to their
    /// native 64-bit form, matching whole path segments without regard to case.
    /// </summary>
    public class Wow6432
    {
        #region Const

        /// <summary>
        /// Segment names are compared after lower-casing both sides, so their case here does not
        /// matter.
        /// </summary>
        private const string driver = "syswow64";
        private const string program = "program files (x86)";
        private const string registry = "wow6432node";

        private const string trimedDriver = "system32";
        private const string trimedProgram = "program files";
        /// <summary>
        /// Empty replacement, so the wow6432node segment drops out and leaves a doubled separator
        /// that registryRedirection collapses.
        /// </summary>
        private const string trimedRegistry = "";
        private const char splitter = '\\';

        #endregion

        /// <summary>
        /// To detect the computer system is 32bit system or 64bit System.
        /// </summary>
        /// <returns>32 or 64</returns>
        public static string detect3264()
        {
            // Queries WMI on the local machine for the processor address width, returned as text
            // such as "32" or "64".
            ConnectionOptions co = new ConnectionOptions();
            ManagementScope ms = new ManagementScope("\\\\localhost", co);
            ObjectQuery oquery = new ObjectQuery("select AddressWidth from Win32_Processor");
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(ms, oquery);
            ManagementObjectCollection moc = moSearcher.Get();

            string prefix = null;

            // When several processors are reported, the last one's width wins; with no results the
            // method returns null.
            foreach (ManagementObject mo in moc)
                prefix = mo["AddressWidth"].ToString();

            return prefix;
        }

        /// <summary>
        /// change file redirection path from syswow64 to system32.
        /// </summary>
        /// <param name="path">the file path need to be changed.</param>
        /// <returns>a string object contains the chaged path.</returns>
        public static string driverRedirection(string path)
        {
            string retPath = null;

            if (path == null)
                return null;

            // Normalising first lets segments padded with spaces, such as " Syswow64 ", match the
            // constant exactly.
            path = trimOldPath(path);

            // The path is rewritten only when the segment occurs exactly once; a path holding it
            // twice comes back normalised but otherwise unchanged.
            if (isUnique(path, driver))
                retPath = replace(path, driver, trimedDriver);
            else
                retPath = path;

            return retPath;
        }

        /// <summary>
        /// Change registry redirection path from wow6432node to itself.
        /// </summary>
        /// <param name="path">The registry path that need tobe changed.</param>
        /// <returns>a string object contain the changed path.</returns>
        public static string registryRedirection(string path)
        {
            string retPath = null;

            if (path == null)
                return null;

            path = trimOldPath(path);

            if (isUnique(path, registry))
                retPath = replace(path, registry, trimedRegistry);
            else
                retPath = path;

            // Removing the wow6432node segment leaves "software\\\\evritra" with an empty
            // segment; this folds it back to a single separator.
            return retPath.Replace("\\\\", "\\");
        }

        /// <summary>
        /// change program file redirection path from program file(x86) to program file.
        /// </summary>
        /// <param name="path">the path need to be changed.</param>
        /// <returns>a string object contains the changed path. if the original path can not be changed. the return path is the same as the parameter</returns>
        public static string programRedirection(string path)
        {
            string retPath = null;

            if (path == null)
                return null;

            path = trimOldPath(path);

            // The segment has to be "program files (x86)" as a whole after trimming, so "program
            // files (x86) extra" is not mapped.
            if (isUnique(path, program))
                retPath = replace(path, program, trimedProgram);
            else
                retPath = path;

            return retPath;
        }

        /// <summary>
        /// To forget the original path have redundant space and splitter and etc.
        /// </summary>
        /// <param name="oldPath">the original path</param>
        /// <returns>a string contains the optimized path</returns>
        private static string trimOldPath(string oldPath)
        {
            StringBuilder sb = new StringBuilder();

            if (oldPath == null)
                return null;

            string[] paths = oldPath.Trim().Split(splitter);

            for (int i = 0; i < paths.Length; i++)
                if (paths[i].Length != 0)
                {
                    sb.Append(paths[i].Trim());
                    if (i < paths.Length - 1)
                        sb.Append("\\");
                }

            return sb.ToString();
        }

        /// <summary>
        /// To confirm the separated word is unique
        /// </summary>
        /// <param name="path">contains separated word</param>
        /// <param name="wowPath">the word that find in the path</param>
        /// <returns>true for unique. false for not unique</returns>
        private static bool isUnique(string path, string wowPath)
        {
            int counter = 0;

            foreach (string piece in path.Split(splitter))
                if (piece.ToLower() == wowPath.ToLower())
                    counter++;

            if (counter == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replace specified string with another string.
        /// </summary>
        /// <param name="path">path that contains a specified part.</param>
        /// <param name="oldSub">the old specified part.</param>
        /// <param name="newSub">the new specified part.</param>
        /// <returns>a string contains the new path.</returns>
        private static string replace(string path, string oldSub, string newSub)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string piece in path.Split(splitter))
            {
                if (piece.ToLower() == oldSub.ToLower())
                    sb.Append(newSub.ToLower());
                else
                    sb.Append(piece);

                sb.Append("\\");
            }

            // Each segment was followed by a separator, so the last one is dropped to match the
            // input's shape.
            if (sb.Length > 0 && sb[sb.Length - 1] == splitter)
                sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Test case
        /// </summary>
        public static void Main()
        {
            string path = null;

            path = "c:\\Windows\\ Syswow64 \\ drivers \\ab c.sys";
            Console.WriteLine(driverRedirection(path));

            path = "c:\\windows\\sysWow64\\drivers\\syswow64 abc.sys";
            Console.WriteLine(driverRedirection(path));


            // The repeated syswow64 segment is not unique, so this path comes back without
            // redirection.
            path = "c:\\windows\\syswow64\\syswOW64\\drivers\\syswo w64abc.sys";
            Console.WriteLine(driverRedirection(path));

            path = "c:\\program files (x86)\\evritra\\abc.exe";
            Console.WriteLine(programRedirection(path));

            path = "HKEY_LOCAL_MACHINE\\software\\wow6432node\\evritra\\package builder";
            Console.WriteLine(registryRedirection(path));

            Console.ReadLine();
        }

    }
}
