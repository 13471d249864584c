using System.IO;

namespace FileManager.CmndFileMngr.GetRemoteFile
{
	class GetFilesList
	{
		public FileInfo[] GetList( string dir )
		{
			if( !Directory.Exists( dir) )
				return null;

			DirectoryInfo dif = new DirectoryInfo( dir );
			FileInfo[] ldif = dif.GetFiles();

			return ldif;
		}
	}
}
