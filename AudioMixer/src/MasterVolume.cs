/*
 * Master-volume logic function that selects its device when constructed.
 */
using AudioMixer.Sound.Functions;

namespace AudioMixer.Sound
{
	/// <summary>
	/// Функция управляет мастер-громкостью  
	/// </summary>
	public class MasterVolume : LogicFunctions
	{
		internal MasterVolume( SelectedEnumDeviceDelegate deviceDelegate )
			: base( deviceDelegate )
		{
			this.EnumDevice = VirtualEnumDevice.MasterVolume;
		}

		/// <summary>
		/// Empty override, so a volume test changes nothing here.
		/// </summary>
		public override void VolumeTest( int volume )
		{
		}
	}
}
