using System.IO;
using System.Threading;

using FileManager.CmdTxRx;
using DataParser;
using FileManager.CmndFileMngr.GetRemoteFile;
using FileManager.ToolsCmd;

namespace FileManager.CmndFileMngr.SendFileAndDirName
{
	class SendFileList : FileWaitEvent< FileInfo >
	{
		public SendFileList( CMD_FILE_MNGR cmd  )
			: base(cmd, FileAttributes.Archive )
		{
		}
	}

	class SendFileSystemInfosList
	{
		private CMD_FILE_MNGR typSndCmd;

		private SenderSRV srv;
		private FileSystemInfo[] mSysFileInfo;
		private bool stop;

		internal void SendList( SenderSRV _srv, FileSystemInfo[] _mSysFilesInfo )
		{
			typSndCmd = CMD_FILE_MNGR.GET_SYS_FILES_INFOS;
			srv = _srv;

			if( _mSysFilesInfo == null )
			{
				srv.SendBuf( new SendCmdError().Do( typSndCmd ) );
				return;
			}

			mSysFileInfo = _mSysFilesInfo;
			ThrSendFile();
		}

		internal void SendInfo(SenderSRV _srv, FileSystemInfo _mSysFileInfo)
		{
			typSndCmd = CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE;
			srv = _srv;

			if( _mSysFileInfo == null)
			{
				srv.SendBuf( new SendCmdError().Do( typSndCmd ) );
				return;
			}

			MFileInfo minfo = FileSysInfo2Class(_mSysFileInfo);
			byte[] bodata = new Class2Bin<MFileInfo>().Convert( minfo );

			byte[] senddata = new Class2Bin<FrameFileMngr>().Convert( new DoCmdSnd().Do( typSndCmd, bodata ,bodata.Length ));

			if( srv.SendBuf( senddata ) < 0 ) 
			{
				srv.SendBuf( new SendCmdError().Do( typSndCmd ) );
				return;
			}

			Thread.Sleep(1);

			srv.SendBuf( new SendCmdEndProcess().Do( typSndCmd ) );
		}

		internal void Stop()
		{
			stop = true;
		}

		private void ThrSendFile()
		{
			for( int i=0;i < mSysFileInfo.Length; i++ )
			{
				if(stop) break;
				
				MFileInfo minfo = FileSysInfo2Class(mSysFileInfo[i]);

				if(minfo!=null)
				{
					byte[] bodata = new Class2Bin<MFileInfo>().Convert( minfo );

					byte[] senddata = new Class2Bin<FrameFileMngr>().Convert( new DoCmdSnd().Do( typSndCmd, bodata ) );

					if( srv.SendBuf( senddata ) < 0 ) 
					{
						srv.SendBuf( new SendCmdError().Do( typSndCmd ) );
						return;
					}
					Thread.Sleep(10);
				}
			}

			srv.SendBuf( new SendCmdEndProcess().Do( typSndCmd ) );
		}

		internal MFileInfo FileSysInfo2Class( FileSystemInfo fileSysInfo)
		{
			if(fileSysInfo == null)
				return null;

			MFileInfo retLst = new MFileInfo();

			retLst.fileName = fileSysInfo.Name;
			retLst.Attributes = ( int )fileSysInfo.Attributes;
			retLst.fileFullName = fileSysInfo.FullName;
			retLst.CreationTime = fileSysInfo.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
			retLst.ModifedTime = fileSysInfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
			retLst.Size = 0;
			
			if( ( fileSysInfo.Attributes & FileAttributes.Directory ) == FileAttributes.Directory )
				return retLst;

			retLst.Size = ( fileSysInfo as FileInfo ).Length;

			return retLst;
		}



	}
}
