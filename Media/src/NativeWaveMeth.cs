using System;
using System.Runtime.InteropServices;

namespace Media {
	/// <summary>
	/// Wyjście dźwięku coredll (waveOut*).
	/// </summary>
	public static class NativeWaveMeth {
		public const int MMSYSERR_NOERROR = 0;
		public const short WAVE_FORMAT_PCM = 1;

		[StructLayout(LayoutKind.Sequential)]
		public struct WAVEFORMATEX {
			public short wFormatTag;
			public short nChannels;
			public int nSamplesPerSec;
			public int nAvgBytesPerSec;
			public short nBlockAlign;
			public short wBitsPerSample;
			public short cbSize;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct WAVEHDR {
			public IntPtr lpData;
			public int dwBufferLength;
			public int dwBytesRecorded;
			public IntPtr dwUser;
			public int dwFlags;
			public int dwLoops;
			public IntPtr lpNext;
			public IntPtr reserved;
		}

		[DllImport("coredll.dll")]
		public static extern int waveOutOpen(out IntPtr phwo, int uDeviceID, ref WAVEFORMATEX pwfx, IntPtr dwCallback, IntPtr dwInstance, int fdwOpen);

		[DllImport("coredll.dll")]
		public static extern int waveOutWrite(IntPtr hwo, ref WAVEHDR pwh, int cbwh);

		[DllImport("coredll.dll")]
		public static extern int waveOutClose(IntPtr hwo);

		/// <summary>
		/// Głośność: młodsze słowo lewy kanał, starsze prawy; IntPtr.Zero ustawia całe urządzenie.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern int waveOutSetVolume(IntPtr hwo, int dwVolume);
	}
}
