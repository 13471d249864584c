
namespace FileManager.CmndFileMngr
{
	class SendCmdOK : SendOneCommand
	{
		public byte[] Do( CMD_FILE_MNGR lcmd )
		{
			return Prepare( CMD_FILE_MNGR.CMD_OK, new byte[] { ( byte )lcmd } );
		}
	}
}
