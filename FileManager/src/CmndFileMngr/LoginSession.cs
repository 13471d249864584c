using DataParser;

namespace FileManager.CmndFileMngr
{
	class LoginSession
	{
		public byte[] Make( string sessionID, string klkdw )
		{
			FrameFileMngr ff = new FrameFileMngr();
			ff.cmd = CMD_FILE_MNGR.LOGIN;
			ff.Session = new Session();
			ff.Session.sessionID = sessionID;

			ff.Session.token = new Mieszanka().Mieszaj( sessionID, klkdw );

			return new Class2Bin<FrameFileMngr>().Convert( ff );
		}
	}
}
