using System.IO;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

namespace FileManager.CmndFileMngr.GetRemoteFile
{
	class GetFileSystemInfosList
	{
        public FileSystemInfo[] GetList( string dir )
		{
			if( !Directory.Exists( dir ) ) return null;

			DirectoryInfo dif = new DirectoryInfo( dir );

			return dif.GetFileSystemInfos();
		}
        private string ExtractFolderFromPath(string fileName, bool includeSeparatorAtEnd)
		{
			char c = fileName[fileName.Length - 1];
			if (c == '\\' || c == '/')
				return fileName.Substring(0, fileName.Length - 1);

			return fileName;
		}

        public FileSystemInfo Check(string sfile)
        {
			sfile = sfile.Replace( '/', Path.DirectorySeparatorChar );

			string dirName = null;
			string fileName="";

			if (Directory.Exists(sfile))
			{
				fileName = ExtractFolderFromPath(sfile, true);
				dirName = "\\";
				if (sfile != dirName)
					dirName = new DirectoryInfo(sfile).Parent.FullName;
			}

			if (File.Exists(sfile))
            {
				fileName = Path.GetFullPath(sfile);
				DirectoryInfo dif = new FileInfo(sfile).Directory;
				if( dif != null )
					dirName = dif.FullName;
            }

			if (string.IsNullOrEmpty(dirName)) return null;

			var dif2=new DirectoryInfo(dirName);
			var fsinfo = dif2.GetFileSystemInfos();

			var lfsinfo = new List<FileSystemInfo>(fsinfo );
			
			return lfsinfo.Find((inf) => { return inf.FullName.ToUpper()==fileName.ToUpper();});
		}
	}
}
