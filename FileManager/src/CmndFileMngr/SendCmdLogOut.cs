/*
 * Produces the logout command bytes by calling the inherited Prepare with LOGOUT and no payload.
 */
namespace FileManager.CmndFileMngr
{
    class SendCmdLogOut : SendOneCommand
    {
        public byte[] Do()
        {
            return Prepare(CMD_FILE_MNGR.LOGOUT, null);
        }
    }
}
