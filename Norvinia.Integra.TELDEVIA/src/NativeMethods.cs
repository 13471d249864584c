/*
 * Declares Platform Invoke signatures for coredll and plain structures whose field order mirrors
 * the native IP Helper address records, so they can be marshalled to and from unmanaged memory.
 * The enumeration supplies the creation-disposition codes passed to CreateFile.
 */
using System;
using System.Runtime.InteropServices;

namespace Norvinia.Integra.TELDEVIA
{
    /// <summary>
    /// Values follow the Win32 CreateFile creation dispositions and start at 1.
    /// </summary>
    enum ECreationDisposition : uint
    {
        New = 1,
        CreateAlways = 2,
        OpenExisting = 3,
        OpenAlways = 4,
        TruncateExisting = 5
    }

	/// <summary>
	/// coredll calls Backlight makes: the BKL1: driver through CreateFile and DeviceIoControl, and
	/// the named event that tells of a level change.
	/// </summary>
	static class NativeMethods
	{
		/// <summary>
		/// Driver control codes, CTL_CODE(FILE_DEVICE_UNKNOWN, 0x801 / 0x802, METHOD_BUFFERED, FILE_ANY_ACCESS).
		/// </summary>
		public const uint IOCTL_BKL_SET_SETTINGS = 0x00222004;
		public const uint IOCTL_BKL_GET_BRIGHTNESS = 0x00222008;

		/// <summary>
		/// Levels for mains and battery power; a level is taken only when its flag is set.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BKL_SETTINGS_INFO
		{
			public uint dwBrightness_ExPower;
			public bool fEnable_ExPower;
			public uint dwBrightness_Battery;
			public bool fEnable_Battery;
		}

		[DllImport("coredll.dll", SetLastError = true)]
		public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
			IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize,
			IntPtr lpOutBuffer, int nOutBufferSize, ref uint lpBytesReturned, IntPtr lpOverlapped);

		[DllImport("coredll.dll", SetLastError = true)]
		public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool SetEvent(IntPtr hEvent);

		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);
	}

	static class NativeMethodsTest
	{

        /// <summary>
        /// Variant that marshals the buffers as Int32 arrays while the sizes stay in bytes;
        /// SetLastError lets Marshal.GetLastWin32Error report a failure.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "DeviceIoControl", SetLastError = true,
		CharSet = CharSet.Auto)]
        public static extern Boolean DeviceIoControl
                       (IntPtr hDevice, Int32 dwIoControlCode,
        [In] Int32[] inBuffer, Int32 nInBufferSize,
        [Out] Int32[] outBuffer, Int32 nOutBufferSize,
        ref Int32 pBytesReturned, IntPtr lpOverlapped);

		/// <summary>
		/// Takes the creation disposition as the enum itself, which is marshalled as its uint
		/// value.
		/// </summary>
		[DllImport("coredll.dll",EntryPoint="CreateFile")]
        public static extern IntPtr CreateFile(string filename, int desiredAccess,
          int shareMode, IntPtr securityAttributes, ECreationDisposition creationDisposition,
          int flags, IntPtr template);
	}

	#region First structure version

	/// <summary>
	/// Pointer to a socket address plus its length in bytes, as embedded in the adapter address
	/// records below.
	/// </summary>
	internal struct SOCKET_ADDRESS
	{
		public IntPtr lpSockAddr;
		public int iSockaddrLength;
	}

	internal struct SOCKADDR
	{
		public int sa_family;
		/// <summary>
		/// Marshalled inline as a fixed block of four bytes instead of as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		public byte[] sa_data;
	}

	/// <summary>
	/// Next points to the following record in a native linked list, and IntPtr.Zero ends the list.
	/// </summary>
	internal struct IP_ADAPTER_ANYCAST_ADDRESS
	{
		public uint Length;
		public uint Flags;
		public IntPtr Next;
		public SOCKET_ADDRESS Address;
	}

	internal struct IP_ADAPTER_UNICAST_ADDRESS
	{
		/// <summary>
		/// The leading ulong stands in for the native Length and Flags pair and keeps the record's
		/// eight-byte alignment.
		/// </summary>
		public ulong Alignment;
		public IntPtr Next;
		public SOCKET_ADDRESS Address;
		public IP_PREFIX_ORIGIN PrefixOrigin;
		public IP_SUFFIX_ORIGIN SuffixOrigin;
		public IP_DAD_STATE DadState;
		public uint ValidLifetime;
		public uint PreferredLifetime;
		public uint LeaseLifetime;
	}

	/// <summary>
	/// Members are numbered from zero in declaration order, matching the native values they are
	/// marshalled as.
	/// </summary>
	internal enum IP_PREFIX_ORIGIN
	{
		IpPrefixOriginOther,
		IpPrefixOriginManual,
		IpPrefixOriginWellKnown,
		IpPrefixOriginDhcp,
		IpPrefixOriginRouterAdvertisement,
		IpPrefixOriginUnchanged
	}

	internal enum IP_SUFFIX_ORIGIN
	{
		IpSuffixOriginOther,
		IpSuffixOriginManual,
		IpSuffixOriginWellKnown,
		IpSuffixOriginDhcp,
		IpSuffixOriginLinkLayerAddress,
		IpSuffixOriginRandom,
		IpSuffixOriginUnchanged
	}

	internal enum IP_DAD_STATE
	{
		IpDadStateInvalid,
		IpDadStateTentative,
		IpDadStateDuplicate,
		IpDadStateDeprecated,
		IpDadStatePreferred
	}
	#endregion
}
