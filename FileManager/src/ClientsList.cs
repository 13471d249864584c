using FileManager.CmdTxRx;

namespace FileManager
{
	class ClientsList
	{
		private readonly System.Collections.Generic.List<FileMngrRemoteCli> lstFileCli = new System.Collections.Generic.List<FileMngrRemoteCli>();

		public void AddCli(ComNet.TCP_SrvCli client)
		{
			lstFileCli.Add(new FileMngrRemoteCli(client));
		}

		public void AddCli(FileMngrRemoteCli FileMngrRemoteCli)
		{
			lstFileCli.Add(FileMngrRemoteCli);
		}

		public void RemoveCli(FileMngrRemoteCli FileMngrRemoteCli)
		{
			FileMngrRemoteCli.Stop();
			lstFileCli.Remove(FileMngrRemoteCli);
		}

		internal FileMngrRemoteCli GetCli(int poz)
		{
			if (poz < lstFileCli.Count) return lstFileCli[poz];
			return null;
		}

		internal int Count()
		{
			return lstFileCli != null ? lstFileCli.Count : 0;
		}

		public void Clear()
		{
			foreach (FileMngrRemoteCli cli in lstFileCli)
			{
				cli.Stop();
			}
			lstFileCli.Clear();
		}
	}
}
