namespace Media {
	/// <summary>
	/// Urządzenie wyjścia dźwięku: numer dla waveOutOpen, nazwa i liczba kanałów.
	/// </summary>
	public class AudioOutDevice {
		public readonly int DeviceID;
		public readonly string Name;
		public readonly int Channels;

		public AudioOutDevice(int deviceID, string name, int channels) {
			DeviceID = deviceID;
			Name = name;
			Channels = channels;
		}
	}
}
