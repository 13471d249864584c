using System.IO;

using FileManager.CmdTxRx;
using DataParser;
using FileManager.CmndFileMngr.GetRemoteFile;
using FileManager.ToolsCmd;

namespace FileManager.CmndFileMngr.SendFileAndDirName
{
	class SendDirList : FileWaitEvent< DirectoryInfo >
	{
		public SendDirList( CMD_FILE_MNGR cmd )
			: base( cmd, FileAttributes.Directory )
		{
		}
	}
}
