
namespace FileManager.CmndFileMngr
{
	internal class SendCmdError : SendOneCommand
	{
		public byte[] Do( CMD_FILE_MNGR lcmd )
		{
			return Prepare( CMD_FILE_MNGR.CMD_ERROR, new byte[] { ( byte )lcmd } );
		}
	}
}
