using System;
using System.IO;
using System.Text.RegularExpressions;

using FileManager.CmdTxRx;

namespace FileManager.CmndFileMngr
{
	class DelDirectory
	{
		private static string CorectPth( string pth )
		{
			return pth.Replace( '/', Path.DirectorySeparatorChar );
		}
		
		public void Del( SenderSRV srv, byte[] buf, bool root )
		{
			string dir = System.Text.Encoding.UTF8.GetString( buf, 0, buf.Length );
			dir = CorectPth( dir );

			if( !Directory.Exists( dir ) )
			{
				srv.SendBuf( new SendCmdError().Do( CMD_FILE_MNGR.DEL_DIRECTORY ) );
			}
			else
			{
				if( !root )
				{
					dir = Path.GetFullPath( dir );
					var afile = dir.IndexOf( string.Format( "{0}Storage Card{0}", Path.DirectorySeparatorChar ) );
					if( afile < 0 )
					{
						srv.SendBuf( new SendCmdNoRights().Do( CMD_FILE_MNGR.DEL_DIRECTORY ) );
						return;
					}
				}
				
				Directory.Delete(dir, true);
				srv.SendBuf( new SendCmdEndProcess().Do( CMD_FILE_MNGR.DEL_DIRECTORY ) );
			}
		}
	}
}
