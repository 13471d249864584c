
namespace FileManager.CmndFileMngr
{
	class SendCmdEndProcess : SendOneCommand
	{
		public byte[] Do( CMD_FILE_MNGR lcmd )
		{
			return Prepare( CMD_FILE_MNGR.CMD_END_PROCESS, new byte[] { ( byte )lcmd } );
		}
	}
}
