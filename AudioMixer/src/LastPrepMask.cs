/*
 * Lists last-prep mask modes, with Non as the zero default.
 */
namespace AudioMixer.Sound
{
	public enum LastPrepMask
	{
		Non, MaskLooping, MaskOnce, PWMLooping, Test
	}
}
