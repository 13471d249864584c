using System;

namespace FileManager.CmndFileMngr
{
	[Serializable]
	public class MFileInfo
	{
		public string fileName;
		public string fileFullName;
		public long Attributes;
		public string CreationTime;
		public string ModifedTime;
		public long Size;
	}
}
