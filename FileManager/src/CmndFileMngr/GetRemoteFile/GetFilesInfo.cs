using System.IO;

namespace FileManager.CmndFileMngr.GetRemoteFile
{
	public class GetFilesInfo
	{
		public MFileInfo Get( FileAttributes atrrbutes, FileSystemInfo file )
		{
			if( file == null )
				return null;

			MFileInfo retLst = new MFileInfo();

			retLst.fileName = file.Name;
			retLst.Attributes = ( int )atrrbutes;
			retLst.fileFullName = file.FullName;
			retLst.CreationTime = file.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
			retLst.ModifedTime = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
			retLst.Size = 0;

			if(file is FileInfo)
				retLst.Size = ( file as FileInfo ).Length;

			return retLst;
		}
	}
}
