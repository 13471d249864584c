using System.IO;

using Common;
using FileManager.CmdTxRx;

namespace FileManager.CmndFileMngr
{
	class MKDirectory
	{
		public void Make( SenderSRV srv, byte[] buf, bool root )
		{
			string dir = System.Text.Encoding.UTF8.GetString( buf, 0, buf.Length );

			if( !ConstFileCmpr.MkDir( dir, root ) )
			{
				srv.SendBuf( new SendCmdNoRights().Do( CMD_FILE_MNGR.MK_DIRECTORY ) );
				return;
			}
			
			if( Directory.Exists( dir ) )
				srv.SendBuf( new SendCmdError().Do( CMD_FILE_MNGR.MK_DIRECTORY ) );
			else
			{
				DirectoryTELDEVIA.CreateDirectory( dir );
				srv.SendBuf( new SendCmdEndProcess().Do( CMD_FILE_MNGR.MK_DIRECTORY ) );
			}
		}
	}
}
