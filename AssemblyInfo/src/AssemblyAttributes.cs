/*
 * Reads an assembly's version and its title, description and other attribute text, and reads the
 * fixed version of a native file through version-info functions imported from coredll.
 * Constructing an AssemblyAttributes stores the calling assembly in a static field that every
 * instance and static getter shares, so one must be constructed before ReadVersions or any
 * property runs, and a later construction switches all of them to a new assembly. ReadVersions
 * then copies values into the public static strings. GetVersionFromNative does not use that state
 * and logs each outcome.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
namespace AssemblyInfo
{
    public class AssemblyAttributes
    {
        public const string AppDateTime = "2018-06-26";
        /// <summary>
        /// These four stay null until ReadVersions assigns them.
        /// </summary>
        public static string NUM_VERSION_FULL;
        public static string NUM_VERSION_SHORT;
        public static string DATE_TIME_VERSION;
        public static string APP_NAME;
        private static Assembly _assembly;
        /// <summary>
        /// GetCallingAssembly yields the assembly whose code called this constructor, so the
        /// attributes read are the caller's, not this library's.
        /// </summary>
        public AssemblyAttributes() : this(Assembly.GetCallingAssembly())
        {
        }

        private AssemblyAttributes(Assembly assembly)
        {
            _assembly = assembly;
        }
        private static String Title
        {
            get
            {
                return GetValue<AssemblyTitleAttribute>(a => a.Title);
            }
        }
        public String Product
        {
            get
            {
                return GetValue<AssemblyProductAttribute>(a => a.Product);
            }
        }
        public String Copyright
        {
            get
            {
                return GetValue<AssemblyCopyrightAttribute>(a => a.Copyright);
            }
        }
        public String Company
        {
            get
            {
                return GetValue<AssemblyCompanyAttribute>(a => a.Company);
            }
        }
        private static String Description
        {
            get
            {
                return GetValue<AssemblyDescriptionAttribute>(a => a.Description);
            }
        }
        public String Trademark
        {
            get
            {
                return GetValue<AssemblyTrademarkAttribute>(a => a.Trademark);
            }
        }
        public String Configuration
        {
            get
            {
                return GetValue<AssemblyConfigurationAttribute>(a => a.Configuration);
            }
        }
        private static String Version
        {
            get
            {
                return _assembly.GetName().Version.ToString();
            }
        }
        public String InformationalVersion
        {
            get
            {
                return GetValue<AssemblyInformationalVersionAttribute>(a => a.InformationalVersion);
            }
        }

        /// <summary>
        /// Returns null when the file is missing, has no version resource, or the root block cannot
        /// be read; otherwise returns the four-part file version.
        /// </summary>
        public static System.Version GetVersionFromNative(String filename)
        {
            Loger.ManiLoger.LogFile.WriteToFile(String.Format("Get version from {0}", filename));
            if (!File.Exists(filename))
            {
                Loger.ManiLoger.LogFile.WriteToFile(String.Format("File no found {0}", filename));
                return null;
            }
            // Receives the handle from GetFileVersionInfoSize, which is then passed on to
            // GetFileVersionInfo.
            int dummy = 0;
            int size = NativeMethods.GetFileVersionInfoSize(filename, ref dummy);
            if (size <= 0)
            {
                Loger.ManiLoger.LogFile.WriteToFile(String.Format("No version info {0}", filename));
                return null;
            }
            System.Version res = null;
            IntPtr ptrInfo = IntPtr.Zero;
            try
            {
                ptrInfo = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                if (NativeMethods.GetFileVersionInfo(filename, dummy, size, ptrInfo))
                {
                    IntPtr ptrBlock = IntPtr.Zero;
                    int blockLength = 0;
                    // The "\\" subblock is the root block, the fixed file info structure, whose
                    // version words are unpacked below.
                    if (NativeMethods.VerQueryValue(ptrInfo, "\\", ref ptrBlock, ref blockLength))
                    {
                        byte[] block = new byte[blockLength];
                        Marshal.Copy(ptrBlock, block, 0, blockLength);
                        // The structure holds the most significant version word at offset 8 and
                        // the least significant at 12; on little-endian data the high halves sit
                        // at 10 and 14, giving major 10, minor 8, build 14, revision 12.
                        res = new System.Version(BitConverter.ToInt16(block, 10),
                                                 BitConverter.ToInt16(block, 8),
                                                 BitConverter.ToInt16(block, 14),
                                                 BitConverter.ToInt16(block, 12));
                    }
                }
            }
            finally
            {
                // Frees the buffer on every path once allocated, including when the queries fail.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrInfo);
            }
            Loger.ManiLoger.LogFile.WriteToFile(String.Format("Version {0}", res));
            return res;
        }
        private string PrepVersion(string txVer)
        {
            if (String.IsNullOrEmpty(txVer))
                return "0.00.00";

            int txLen = txVer.Length-1;
            int chCtrl = 0;
            string res = String.Empty;
            for (int i = 0; i < txLen; i++)
            {
                Char ch = txVer[i];
                if (ch == '.')
                {
                    chCtrl++;
                    if (chCtrl == 3) return res;
                }
                res = res + ch; 
            }
            return "0.00.00";
        }
        public void ReadVersions()
        {
            NUM_VERSION_FULL = Version;
            NUM_VERSION_SHORT = PrepVersion(Version);
            // The description and title attributes supply the date text and the application name.
            DATE_TIME_VERSION = Description;
            APP_NAME = Title;

        } 
        /// <summary>
        /// Reads one attribute of type T from the stored assembly and projects a string from it,
        /// returning an empty string when the attribute is absent.
        /// </summary>
        static private string GetValue<T>(Func<T, string> getValue)
            where T : Attribute
        {
            T attribute = (T)Attribute.GetCustomAttribute(_assembly, typeof(T));
            if (attribute != null)
            {
                return getValue(attribute);
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Platform-invoke declarations; the overloads differ only in how the buffer and result are
    /// passed, and the file version code uses the IntPtr forms together with
    /// GetFileVersionInfoSize.
    /// </summary>
    class NativeMethods
    {
        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool GetFileVersionInfo(
            string sFileName,
            int handle,
            int size,
            byte[] infoBuffer
            );

        [DllImport("coredll", SetLastError = true)]
        internal static extern bool GetFileVersionInfo(String filename, int handle, int len, IntPtr buffer);

        [DllImport("coredll", SetLastError = true)]
        internal static extern int GetFileVersionInfoSize(String filename, ref int handle);

        [DllImport("coredll", SetLastError = true)]
        internal static extern bool VerQueryValue(IntPtr buffer, String subblock, ref IntPtr blockbuffer, ref int len);

        [DllImport("coredll.dll")]
        internal static extern bool VerQueryValue(
        Byte[] buffer,
        String subblock,
        out IntPtr blockbuffer,
        out uint len);

        [DllImport("coredll.dll")]
        internal static extern bool VerQueryValue(
         Byte[] pBlock,
         String pSubBlock,
         out string pValue,
         out uint len);
    }
}
