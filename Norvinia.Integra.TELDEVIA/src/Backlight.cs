/*
 * Drives the screen backlight through the BKL1: device driver with DeviceIoControl. Each public
 * method opens the driver into one shared handle on first use, copies a settings structure into
 * unmanaged memory, sends it, and frees the memory. The mains level is read back from the driver,
 * while the battery level is kept in a static field. TurnOff saves both levels before writing zero
 * and TurnOn writes them back, so TurnOn has an effect only after a TurnOff.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

namespace Norvinia.Integra.TELDEVIA
{
	public static class Backlight
	{
		private const string AcBacklightLevel = "ACBacklightLevel";
		private const string BattBacklightLevel = "BattBacklightLevel";
        private const string ExtPowerOn = "ExtPowerOn";
        private const string BatPowerOn = "BatPowerOn";
                                   
		/// <summary>
		/// Floor used by both setters, so a caller can dim but never blank the screen; only TurnOff
		/// writes zero. For example, SetOnAc(10) sends 15 and SetOnAc(200) sends 200.
		/// </summary>
		private const byte defaultLowestLevel = 15;

		/// <summary>
		/// Levels saved by TurnOff and sent again by TurnOn; BattLevel stays 255 until SetOnBattery
		/// runs.
		/// </summary>
		private static byte AcLevel = 255;
		private static byte BattLevel = 255;

		/// <summary>
		/// Driver handle shared by all methods: zero means not yet opened and -1 means CreateFile
		/// failed. After a failure it stays -1, so every later call throws without trying to open
		/// the driver again.
		/// </summary>
		private static IntPtr fileHandle = IntPtr.Zero;
		/// <summary>
		/// Set by TurnOff and cleared by TurnOn, so only the first TurnOn after a TurnOff restores
		/// the saved levels.
		/// </summary>
		private static bool hasBeenTurnedOff = false;

		public static void SetOnAc(byte value)
		{
			uint dwBytesReturned = 0;
			
			// The input is at most 255 because it comes from a byte, so the result is always in
			// 15..255.
			uint NewSetting = Math.Max( defaultLowestLevel, value );

			if ( fileHandle == IntPtr.Zero )
			{
				// 0xC0000000 requests read and write access; OpenExisting makes the call fail
				// instead of creating anything when the driver is absent.
				fileHandle = NativeMethods.CreateFile ("BKL1:", 0xC0000000,0,IntPtr.Zero, (uint) ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            }
			
			if ( fileHandle.ToInt32() == -1 )
             	throw new MarshalDirectiveException( String.Format("Can't open backlight Driver. Is backlight available on your device? LastError: {0}", Marshal.GetLastWin32Error()));

			// The battery field gets the level SetOnBattery cached, so this call leaves battery
			// brightness as GetOnBattery and TurnOn know it.
			NativeMethods.BKL_SETTINGS_INFO info = new NativeMethods.BKL_SETTINGS_INFO(){ dwBrightness_ExPower=NewSetting, dwBrightness_Battery=BattLevel,
																						fEnable_ExPower=true, fEnable_Battery=true };
			
			// DeviceIoControl takes a raw pointer, so the structure is copied into unmanaged
			// memory, and the finally block frees it even if the call throws.
			IntPtr p = Marshal.AllocHGlobal( Marshal.SizeOf( info ));
			 
			try{
				Marshal.StructureToPtr( info, p, true );
				
				/* Call settings function to change the Backlight setting now! */
				NativeMethods.DeviceIoControl( fileHandle,
            			NativeMethods.IOCTL_BKL_SET_SETTINGS,
            			p,
            			Marshal.SizeOf ( info ),
            			IntPtr.Zero,
            			0,
            			ref dwBytesReturned,
            			IntPtr.Zero);

			}finally{
				Marshal.FreeHGlobal( p );
			}
		}

		public static void SetOnBattery(byte value)
		{
			uint dwBytesReturned = 0;
			
			uint NewSetting = Math.Max( defaultLowestLevel, value );


            // This never overflows because NewSetting is within 15..255; GetOnBattery and TurnOff
            // report this cached value.
            BattLevel = Convert.ToByte(NewSetting);

			if ( fileHandle == IntPtr.Zero )
			{
				fileHandle = NativeMethods.CreateFile ("BKL1:", 0xC0000000,0,IntPtr.Zero, (uint) ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            }
			
			if ( fileHandle.ToInt32() == -1 )
             	throw new MarshalDirectiveException( String.Format("Can't open backlight Driver. Is backlight available on your device? LastError: {0}", Marshal.GetLastWin32Error()));

			NativeMethods.BKL_SETTINGS_INFO info = new NativeMethods.BKL_SETTINGS_INFO(){ dwBrightness_Battery=NewSetting, dwBrightness_ExPower=NewSetting,
																						fEnable_ExPower=true, fEnable_Battery=true };
			
			IntPtr p = Marshal.AllocHGlobal( Marshal.SizeOf( info ));
			 
			try{
				Marshal.StructureToPtr( info, p, true );
				
				/* Call settings function to change the Backlight setting now! */
				NativeMethods.DeviceIoControl( fileHandle,
            			NativeMethods.IOCTL_BKL_SET_SETTINGS,
            			p,
            			Marshal.SizeOf ( info ),
            			IntPtr.Zero,
            			0,
            			ref dwBytesReturned,
            			IntPtr.Zero);

			}finally{
				Marshal.FreeHGlobal( p );
			}
		}

		public static byte GetOnAc()
		{
			// Four bytes is the size the driver is asked to fill, but only the first byte is
			// returned, which matches the byte range the setters write.
			IntPtr p = Marshal.AllocHGlobal( 4 );

			uint dwBytesReturned = 0;

			if ( fileHandle == IntPtr.Zero )
			{
				fileHandle = NativeMethods.CreateFile ("BKL1:", 0xC0000000,0,IntPtr.Zero, (uint) ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            }
			
			if ( fileHandle.ToInt32() == -1 )
             	throw new MarshalDirectiveException( String.Format("Can't open backlight Driver. Is backlight available on your device? LastError: {0}", Marshal.GetLastWin32Error()));

			try{
				
				NativeMethods.DeviceIoControl( fileHandle,
					 NativeMethods.IOCTL_BKL_GET_BRIGHTNESS,
					 IntPtr.Zero,
					 0,
					 p,
					 4,
					 ref dwBytesReturned,
					 IntPtr.Zero);

				return Marshal.ReadByte ( p );

			}finally{
				Marshal.FreeHGlobal( p );
			}
		}

		public static byte GetOnBattery()
		{
            // Returns the level cached by SetOnBattery, or 255 if SetOnBattery never ran, instead
            // of querying the driver.
            return Backlight.BattLevel;
		}

		public static void TurnOff()
		{
			uint dwBytesReturned = 0;
			
			if ( fileHandle == IntPtr.Zero )
			{
				fileHandle = NativeMethods.CreateFile ("BKL1:", 0xC0000000,0,IntPtr.Zero, (uint) ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            }
			
			if ( fileHandle.ToInt32() == -1 )
             	throw new MarshalDirectiveException( String.Format("Can't open backlight Driver. Is backlight available on your device? LastError: {0}", Marshal.GetLastWin32Error()));
	
			// The levels must be saved before zero is written; otherwise GetOnAc would read back
			// zero and TurnOn would restore a dark screen.
			AcLevel = Backlight.GetOnAc();
			BattLevel = Backlight.GetOnBattery();

			NativeMethods.BKL_SETTINGS_INFO info = new NativeMethods.BKL_SETTINGS_INFO() { 
				dwBrightness_ExPower= 0,
				dwBrightness_Battery= 0,
				fEnable_ExPower = true,
				fEnable_Battery = true 
			};
			
			IntPtr p = Marshal.AllocHGlobal( Marshal.SizeOf( info ));
			 
			try{
				Marshal.StructureToPtr( info, p, true );
				
				/* Call settings function to change the Backlight setting now! */
				NativeMethods.DeviceIoControl( fileHandle,
            			NativeMethods.IOCTL_BKL_SET_SETTINGS,
            			p,
            			Marshal.SizeOf ( info ),
            			IntPtr.Zero,
            			0,
            			ref dwBytesReturned,
            			IntPtr.Zero);

			}finally{
				Marshal.FreeHGlobal( p );
			}

			// Set last, so a failed open above leaves the flag unchanged and TurnOn still does
			// nothing.
			hasBeenTurnedOff = true;
		}

		public static void TurnOn()
		{
			uint dwBytesReturned = 0;

			// Without a prior TurnOff, AcLevel may still hold its initial 255, so nothing is sent.
			if ( !hasBeenTurnedOff )
				return;
			
			if ( fileHandle == IntPtr.Zero )
			{
				fileHandle = NativeMethods.CreateFile ("BKL1:", 0xC0000000,0,IntPtr.Zero, (uint) ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            }
			
			if ( fileHandle.ToInt32() == -1 )
             	throw new MarshalDirectiveException( String.Format("Can't open backlight Driver. Is backlight available on your device? LastError: {0}", Marshal.GetLastWin32Error()));

			NativeMethods.BKL_SETTINGS_INFO info = new NativeMethods.BKL_SETTINGS_INFO(){ 
				fEnable_Battery = true, 
				fEnable_ExPower = true, 
				dwBrightness_ExPower = AcLevel, 
				dwBrightness_Battery = BattLevel};
			
			IntPtr p = Marshal.AllocHGlobal( Marshal.SizeOf( info ));
			 
			try{
				Marshal.StructureToPtr( info, p, true );
				
				/* Call settings function to change the Backlight setting now! */
				NativeMethods.DeviceIoControl( fileHandle,
            			NativeMethods.IOCTL_BKL_SET_SETTINGS,
            			p,
            			Marshal.SizeOf ( info ),
            			IntPtr.Zero,
            			0,
            			ref dwBytesReturned,
            			IntPtr.Zero);

			}finally{
				Marshal.FreeHGlobal( p );
			}
			hasBeenTurnedOff = false;
		}

		#region Private methods
	
		/// <summary>
		/// Returns the writable ControlPanel\BackLight key under the current user, or null when the
		/// key is missing or one of the listed exceptions occurs; any other exception propagates.
		/// </summary>
		private static RegistryKey OpenBacklightRegistry()
		{
			try
			{
				return Registry.CurrentUser.OpenSubKey( @"ControlPanel\BackLight", true );
			}
			catch(Exception e) when (e is ArgumentNullException || e is System.Security.SecurityException
										|| e is ObjectDisposedException || e is ArgumentException )
			{
				return null;
			}
		}

		private static void SignalChangeBacklight()
		{
			if ( fileHandle == IntPtr.Zero )
			{
				fileHandle = NativeMethods.CreateFile ("BKL1:", 0xC0000000,0,IntPtr.Zero, (uint) ECreationDisposition.OpenExisting, 0, IntPtr.Zero);
            }
			
			if ( fileHandle.ToInt32() == -1 )
             	throw new MarshalDirectiveException( String.Format("Can't open backlight Driver. Is backlight available on your device? LastError: {0}", Marshal.GetLastWin32Error()));

			/* Change Backlight setup ! */	
			NativeMethods.BKL_SETTINGS_INFO info = new NativeMethods.BKL_SETTINGS_INFO(){ dwBrightness_ExPower=GetOnAc(), dwBrightness_Battery=GetOnBattery(), fEnable_Battery=true, fEnable_ExPower=true };

			IntPtr p = Marshal.AllocHGlobal( Marshal.SizeOf( info ));
			 
			try{
				Marshal.StructureToPtr( info, p, true );
				
				/* Call settings function to change the Backlight setting now! */
				uint dwBytesReturned = 0;
				NativeMethods.DeviceIoControl( fileHandle,
            			NativeMethods.IOCTL_BKL_SET_SETTINGS,
            			p,
            			Marshal.SizeOf ( info ),
            			IntPtr.Zero,
            			0,
            			ref dwBytesReturned,
            			IntPtr.Zero);

			}finally{
				Marshal.FreeHGlobal( p );
			}

			/* Send event notification here */
			IntPtr pEventHandle = NativeMethods.CreateEvent( IntPtr.Zero, false, false, "BackLightLevelChangeEvent" );

			// If the event cannot be created, no notification is sent and there is no handle to
			// close.
			if ( IntPtr.Zero == pEventHandle )
			{
				return;
			}
			
			NativeMethods.SetEvent( pEventHandle );
			NativeMethods.CloseHandle( pEventHandle );

			GC.Collect();
		}
		#endregion
	}
}
