using System;
using System.IO;
using System.Threading;

using FileManager.CmdTxRx;
using DataParser;
using FileManager.CmndFileMngr.GetRemoteFile;
using FileManager.ToolsCmd;

namespace FileManager.CmndFileMngr.SendFileAndDirName
{
	public class FileWaitEvent<T> where T : FileSystemInfo
	{
		internal T[] mListFileInfo;
		internal AutoResetEvent waitRcvCmdOK;
		internal readonly CMD_FILE_MNGR typSndCmd;
		internal SenderSRV srv;
		internal bool stop = false;

		private readonly FileAttributes atributes;

		protected FileWaitEvent( CMD_FILE_MNGR cmd, FileAttributes atributes )
		{
			this.typSndCmd = cmd;
			this.atributes = atributes;
		}

		internal void RcvSndOK( CMD_FILE_MNGR lcmd )
		{
			if( lcmd == typSndCmd )
			{
				ResetWaitEvent();
			}
		}

		private void ResetWaitEvent()
		{
			if( waitRcvCmdOK != null )
				waitRcvCmdOK.Set();
		}
		
		internal void Stop()
		{
			stop = true;
			ResetWaitEvent();
		}

		internal void Send( SenderSRV _srv, T[] _mfiles )
		{
			srv = _srv;
			mListFileInfo = _mfiles;

			ThrSendFilesList();
		}

		private void ThrSendFilesList()
		{
			waitRcvCmdOK = new AutoResetEvent( false );

			int i = 0;
			while( i < mListFileInfo.Length )
			{
				T fileInfo = mListFileInfo[i];

				MFileInfo minfo = new GetFilesInfo().Get( atributes, fileInfo );
				byte[] bodata = new Class2Bin<MFileInfo>().Convert( minfo );

				byte[] senddata = new Class2Bin<FrameFileMngr>().Convert( new DoCmdSnd().Do( typSndCmd, bodata ) );

				if( srv.SendBuf( senddata ) < 0 ) break;

				if( waitRcvCmdOK.WaitOne( 300, false ) )
				{
					if( stop ) break;
					i++;
				}
			}
			
			srv.SendBuf( new SendCmdEndProcess().Do( typSndCmd ) );
			waitRcvCmdOK.Close();
		}
	}
}
