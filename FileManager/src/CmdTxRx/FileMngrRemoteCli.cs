using System;
using System.Text;

using ComNet;
using FileManager.CmndFileMngr;
using FileManager.CmndFileMngr.GetRemoteFile;
using FileManager.CmndFileMngr.SendFileAndDirName;
using FileManager.CmndFileMngr.WriteFile;

namespace FileManager.CmdTxRx
{
	/// <summary>
	/// sesja jednego klienta menedżera plików po stronie panelu (serwera):
	/// logowanie wyzwaniem, potem wykonanie poleceń klienta
	/// </summary>
	public class FileMngrRemoteCli
	{
		private const int LOGIN_TIMEOUT = 10000; // ms na odpowiedź klienta na wyzwanie
		private const string REMOTE_RESTART = "__REMOTE_RESTART__";

		public bool Root { get; set; }
		public string Klkdw { get; set; }
		public RemoteRESTARTdelegate RemoteRESTART_Proc;
		public CmdFileMmngStanProcesu_Delegate CmdFileMmngStanProcesu_Proc;
		public ClientState ClientState { get; private set; }

		private readonly SenderSRV srv;
		private readonly string sessionID = Guid.NewGuid().ToString( "N" );
		private int loginStart;
		private SendDirAndFileName sendDirAndFileName;
		private Send_TELDEVIA_FileToPC_Cli sendFile;
		private readonly RcvDataAndWriteFile rcvFile = new RcvDataAndWriteFile();

		public FileMngrRemoteCli( TCP_SrvCli client )
		{
			ClientState = ClientState.NON;
			srv = new SenderSRV( client );
			srv.ReciveListFrames_Proc += ReciveFrame;
		}

		/// <summary>
		/// wołane cyklicznie przez serwer: wyzwanie logowania, czas na odpowiedź, utrata połączenia
		/// </summary>
		public void Pool()
		{
			if( !srv.Runnig )
			{
				ClientState = ClientState.SESSION_CLOSE;
				return;
			}

			switch( ClientState )
			{
				case ClientState.NON:
					loginStart = Environment.TickCount;
					ClientState = ClientState.LOGIN;
					srv.SendBuf( new LoginSession().Make( sessionID, Klkdw ) );
					break;
				case ClientState.LOGIN:
					if( Environment.TickCount - loginStart > LOGIN_TIMEOUT )
						ClientState = ClientState.SESSION_TIMEOUT;
					break;
			}
		}

		public void Stop()
		{
			if( sendFile != null ) sendFile.Stop();
			srv.ReciveListFrames_Proc -= ReciveFrame;
			srv.Stop();
		}

		private void Login( FrameFileMngr frame )
		{
			bool ok = false;
			try
			{
				ok = ( frame.Session != null ) && new Mieszanka().OdMieszaj( frame.Session.token, sessionID, Klkdw );
			}
			catch( Exception )
			{
			}

			if( ok )
			{
				ClientState = ClientState.SESSION_OK;
				srv.SendBuf( new SendOneCommand().Prepare( CMD_FILE_MNGR.SESSION_OK, null ) );
			}
			else
			{
				srv.SendBuf( new SendOneCommand().Prepare( CMD_FILE_MNGR.LOGIN_ERR, null ) );
				ClientState = ClientState.LOGIN_ERR;
			}
		}

		private SendDirAndFileName NewSendDirAndFileName()
		{
			sendDirAndFileName = new SendDirAndFileName();
			return sendDirAndFileName;
		}

		private void ReciveFrame( FrameFileMngr frame, string remoteIp )
		{
			if( ClientState == ClientState.LOGIN )
			{
				if( frame.cmd == CMD_FILE_MNGR.LOGIN )
				{
					Login( frame );
					Report( frame.cmd, ClientState + " " + remoteIp );
				}
				return;
			}
			if( ClientState != ClientState.SESSION_OK ) return;

			string txt = ( frame.buf != null ) ? Encoding.UTF8.GetString( frame.buf, 0, frame.buf.Length ) : "";
			switch( frame.cmd )
			{
				case CMD_FILE_MNGR.LOGOUT:
					ClientState = ClientState.SESSION_CLOSE;
					break;
				case CMD_FILE_MNGR.GET_DIR_LIST:
					NewSendDirAndFileName().Send( srv, frame.buf );
					break;
				case CMD_FILE_MNGR.GET_SYS_FILES_INFOS:
					NewSendDirAndFileName().SendFilesSysInfo( srv, frame.buf );
					break;
				case CMD_FILE_MNGR.CHECK_INFO_SYSTEM_FILE:
					NewSendDirAndFileName().CheckFileSystemInfo( srv, frame.buf );
					break;
				case CMD_FILE_MNGR.CMD_OK: // potwierdzenie klienta dla czekającego nadawcy
					CMD_FILE_MNGR okCmd = ( CMD_FILE_MNGR )frame.buf[0];
					SendDirAndFileName sd = sendDirAndFileName;
					if( ( sd != null ) && ( sd.ReciveCmdOK_Proc != null ) ) sd.ReciveCmdOK_Proc( okCmd );
					if( sendFile != null ) sendFile.RcvSndOK( okCmd );
					return;
				case CMD_FILE_MNGR.GET_FILE:
					if( !ConstFileCmpr.GetFile( txt, Root ) )
						srv.SendBuf( new SendCmdNoRights().Do( frame.cmd ) );
					else
					{
						sendFile = new Send_TELDEVIA_FileToPC_Cli( frame );
						if( sendFile.Init( txt ) )
							sendFile.Send( srv );
						else
							srv.SendBuf( new SendCmdError().Do( frame.cmd ) );
					}
					break;
				case CMD_FILE_MNGR.WRITE_FILE:
					if( !ConstFileCmpr.WriteFile( txt, Root ) )
						srv.SendBuf( new SendCmdNoRights().Do( frame.cmd ) );
					else
						rcvFile.Init( srv, txt );
					break;
				case CMD_FILE_MNGR.WRITE_FILE_BLOK:
					rcvFile.Add( frame.buf, frame.len );
					return;
				case CMD_FILE_MNGR.CMD_END_PROCESS: // klient wysłał wszystkie bloki pliku
					if( ( CMD_FILE_MNGR )frame.buf[0] != CMD_FILE_MNGR.WRITE_FILE_BLOK ) return;
					rcvFile.Close();
					txt = CMD_FILE_MNGR.WRITE_FILE_BLOK.ToString();
					break;
				case CMD_FILE_MNGR.DEL_FILE:
					new DelFile().Del( srv, frame.buf, Root );
					break;
				case CMD_FILE_MNGR.DEL_DIRECTORY:
					new DelDirectory().Del( srv, frame.buf, Root );
					break;
				case CMD_FILE_MNGR.MK_DIRECTORY:
					new MKDirectory().Make( srv, frame.buf, Root );
					break;
				case CMD_FILE_MNGR.RESTART_MAN:
					if( txt != REMOTE_RESTART ) return;
					if( RemoteRESTART_Proc != null ) RemoteRESTART_Proc();
					srv.SendBuf( new SendCmdEndProcess().Do( frame.cmd ) );
					break;
				default:
					return;
			}
			Report( frame.cmd, txt );
		}

		private void Report( CMD_FILE_MNGR cmd, string txt )
		{
			if( CmdFileMmngStanProcesu_Proc != null ) CmdFileMmngStanProcesu_Proc( cmd, txt );
		}
	}
}
