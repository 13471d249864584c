using DataParser;
using FileManager.ToolsCmd;

namespace FileManager.CmndFileMngr
{
	class SendOneCommand
	{
		internal byte[] Prepare( CMD_FILE_MNGR fileMngCmd, byte[] lcmd )
		{
			return new Class2Bin<FrameFileMngr>().Convert( new DoCmdSnd().Do( fileMngCmd, lcmd ) );
		}
	}
}
