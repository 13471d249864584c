using System.Text;
using System.IO;
using System.Threading;

using FileManager.FileMngrCli;
using FileManager.CmdTxRx;
using FileManager.CmndFileMngr.GetRemoteFile;

namespace FileManager.CmndFileMngr.SendFileAndDirName
{
	class SendDirAndFileName
	{
		private SenderSRV srv;
		private string dir;

		public ReciveCmdOKDelegate ReciveCmdOK_Proc;
		readonly private SendDirList SendDirList;
		readonly private SendFileList SendFileList;
		readonly private SendFileSystemInfosList SendFileSystemInfosList;
		public EndInnerClassDelegate EndInnerClass_Proc;

		public SendDirAndFileName()
		{
			SendDirList = new SendDirList( CMD_FILE_MNGR.SEND_DIR_NAME );
			SendFileList = new SendFileList( CMD_FILE_MNGR.SEND_FILE_NAME );
			SendFileSystemInfosList = new SendFileSystemInfosList();

			ReciveCmdOK_Proc += SendDirList.RcvSndOK;
			ReciveCmdOK_Proc += SendFileList.RcvSndOK;
		}

		internal void Send(SenderSRV _srv, byte[] _bufDir )
		{
			srv = _srv;
			dir = Encoding.UTF8.GetString( _bufDir, 0, _bufDir.Length );
			
			var ThrSS = new Thread( ThrSendDir_File_Name );
			ThrSS.Name = "ThrSendDir_File_Name";
			ThrSS.Start();
		}

		internal void SendFilesSysInfo( SenderSRV _srv, byte[] _bufDir )
		{
			srv = _srv;
			dir = Encoding.UTF8.GetString( _bufDir, 0, _bufDir.Length );

			var ThrSS = new Thread( ThrSendFileSystemInfosList );
			ThrSS.Name = "ThrSendFileSystemInfosList";
			ThrSS.Start();
		}

		internal void CheckFileSystemInfo( SenderSRV _srv, byte[] _bufDir )
		{
			dir = Encoding.UTF8.GetString( _bufDir, 0, _bufDir.Length );
			CheckFileSystemInfoByFile( _srv, Encoding.UTF8.GetString(_bufDir, 0, _bufDir.Length ));
		}

		void CheckFileSystemInfoByFile(SenderSRV _srv, string mfile )
		{
			srv = _srv;
			dir = mfile;

			var ThrSS = new Thread( ThrCheckAndSendkFileSystemInfo );
			ThrSS.Name = "ThrCheckAndSendkFileSystemInfo";
			ThrSS.Start();
		}

		private void ThrSendDir_File_Name()
		{
			DirectoryInfo[] ldif = new GetDirectoryList().GetList( dir );
			if( ldif != null )
			{
				SendDirList.Send( srv, ldif );
				
				if(ReciveCmdOK_Proc!=null) ReciveCmdOK_Proc -= SendDirList.RcvSndOK;
			}

			FileInfo[] lfif = new GetFilesList().GetList( dir );
			if( lfif == null )
			{
				srv.SendBuf( new SendCmdError().Do( CMD_FILE_MNGR.GET_DIR_LIST ) );
				KoniecProcesu();
				return;
			}
			
			SendFileList.Send( srv, lfif );
			
			if(ReciveCmdOK_Proc!=null) ReciveCmdOK_Proc -= SendFileList.RcvSndOK;
			ReciveCmdOK_Proc = null;
			
			KoniecProcesu();
		}
		
		private void ThrSendFileSystemInfosList()
		{

			try
			{
				FileSystemInfo[] lfsinfo = new GetFileSystemInfosList().GetList( dir );
				this.SendFileSystemInfosList.SendList( srv, lfsinfo );
			}
			finally
			{
				KoniecProcesu();
			}
		}

		private void ThrCheckAndSendkFileSystemInfo()
		{

			try
			{
				FileSystemInfo fsinfo = new GetFileSystemInfosList().Check( dir );

				SendFileSystemInfosList.SendInfo( srv, fsinfo );
			}
			finally
			{
				KoniecProcesu();
			}
		}

		private void KoniecProcesu()
		{
			if(EndInnerClass_Proc != null)
				EndInnerClass_Proc.Invoke();
		}
	}
}
