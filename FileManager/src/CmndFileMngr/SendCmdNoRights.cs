
namespace FileManager.CmndFileMngr
{
	internal class SendCmdNoRights : SendOneCommand
	{
		public byte[] Do( CMD_FILE_MNGR lcmd )
		{
			return Prepare( CMD_FILE_MNGR.CMD_NO_RIGHTS, new byte[] { ( byte )lcmd } );
		}
	}
}
