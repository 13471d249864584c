/*
 * Base for virtual sound devices whose current device selection can be vetoed by a callback
 * supplied at construction.
 */
namespace AudioMixer.Sound.Functions
{
	public class VirtualSoundDevice
	{
		private readonly SelectedEnumDeviceDelegate SelectedEnumDevice;

		public delegate bool SelectedEnumDeviceDelegate( VirtualEnumDevice enumDevice );

		private VirtualEnumDevice enumDevice;

		protected VirtualEnumDevice EnumDevice
		{
			get { return this.enumDevice; }
			set
			{
				// A null callback accepts every value; a false return keeps the previous device
				// without any error.
				if( this.SelectedEnumDevice != null && !this.SelectedEnumDevice.Invoke( value ) )
				{
					return;
				}
				this.enumDevice = value;
			}
		}

		protected VirtualSoundDevice( SelectedEnumDeviceDelegate deviceDelegate )
		{
			this.SelectedEnumDevice = deviceDelegate;
		}
	}
}
