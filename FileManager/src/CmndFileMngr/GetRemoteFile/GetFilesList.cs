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

			return dif.GetFiles();
		}
	}
}
