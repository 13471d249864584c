/*
 * Names the virtual sound devices; MasterVolume is zero, the rest count up.
 */
namespace AudioMixer.Sound.Functions
{
	public enum VirtualEnumDevice
	{
		MasterVolume = 0,
		Alarm,
		CA,
		FireAlarm,
		Gong,
		IntercomRing,
		IntercomVoice,
		KeyClick,
		PowerTest,
		TWe,
		TWy
	}
}
