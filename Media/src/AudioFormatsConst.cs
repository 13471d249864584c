/*
 * Shared audio format constants: 16000 samples per second, 16-bit, one channel, DeviceNo 0.
 */
namespace Media {
	public static class AudioFormatsConst {
		public const int DeviceNo = 0;
		public const int Rate = 16*1000;
		public const int BiPerSamples = 16;
		public const int Chanels = 1;
	}
}
