using System;
using System.Runtime.InteropServices;

namespace Media {
	/// <summary>
	/// Odtwarzanie PCM przez waveOut: otwiera urządzenie w podanym formacie i pisze do niego bufory.
	/// </summary>
	public class AudioOut {
		private IntPtr handle;
		private int volume = 100;

		public AudioOut(AudioOutDevice device, int rate, int bitsPerSample, int channels) {
			var format = new NativeWaveMeth.WAVEFORMATEX();
			format.wFormatTag = NativeWaveMeth.WAVE_FORMAT_PCM;
			format.nChannels = (short)channels;
			format.nSamplesPerSec = rate;
			format.wBitsPerSample = (short)bitsPerSample;
			format.nBlockAlign = (short)(channels * bitsPerSample / 8);
			format.nAvgBytesPerSec = rate * format.nBlockAlign;
			int res = NativeWaveMeth.waveOutOpen(out handle, device.DeviceID, ref format, IntPtr.Zero, IntPtr.Zero, 0);
			if (res != NativeWaveMeth.MMSYSERR_NOERROR)
				throw new InvalidOperationException(String.Format("waveOutOpen {0}: {1}", device.Name, res));
		}

		/// <summary>
		/// Głośność 0-100, ta sama na obu kanałach.
		/// </summary>
		public int Volume {
			get { return volume; }
			set {
				volume = Math.Max(0, Math.Min(100, value));
				int level = volume * 0xFFFF / 100;
				NativeWaveMeth.waveOutSetVolume(handle, level | (level << 16));
			}
		}

		public void Write(byte[] buf, int offset, int count) {
			GCHandle pin = GCHandle.Alloc(buf, GCHandleType.Pinned);
			try {
				var hdr = new NativeWaveMeth.WAVEHDR();
				hdr.lpData = Marshal.UnsafeAddrOfPinnedArrayElement(buf, offset);
				hdr.dwBufferLength = count;
				NativeWaveMeth.waveOutWrite(handle, ref hdr, Marshal.SizeOf(hdr));
			} finally {
				pin.Free();
			}
		}

		public void Close() {
			if (handle != IntPtr.Zero) {
				NativeWaveMeth.waveOutClose(handle);
				handle = IntPtr.Zero;
			}
		}
	}
}
