using System.IO;

using FileManager.CmdTxRx;

namespace FileManager.CmndFileMngr
{
	class DelFile
	{
		public void Del( SenderSRV srv, byte[] buf, bool root )
		{
			string file = System.Text.Encoding.UTF8.GetString( buf, 0, buf.Length );

			if( !ConstFileCmpr.DelFile( file, root ) )
			{
				srv.SendBuf( new SendCmdNoRights().Do( CMD_FILE_MNGR.DEL_FILE ) );
				return;
			}
			
			if( !File.Exists( file ) )
			{
				srv.SendBuf( new SendCmdError().Do( CMD_FILE_MNGR.DEL_FILE ) );
			}
			else
			{
				File.Delete( file );
				srv.SendBuf( new SendCmdEndProcess().Do( CMD_FILE_MNGR.DEL_FILE ) );
			}
		}
	}
}
