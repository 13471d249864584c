using System.IO;

namespace FileManager.CmndFileMngr.GetRemoteFile
{
	class GetDirectoryList
	{
		public DirectoryInfo[] GetList( string dir )
		{
			if( !Directory.Exists( dir ) )
				return null;

			DirectoryInfo dif = new DirectoryInfo( dir );

			return dif.GetDirectories();
		}
	}
}
