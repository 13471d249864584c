/*
 * Forwards writes, flushes and close to a binary writer, doing nothing while no writer is set.
 */
namespace RTP
{
	public class BinWr
	{
		private System.IO.BinaryWriter bwStream;

		public BinWr(  string fl )
		{
			this.bwStream = new System.IO.BinaryWriter( System.IO.File.Open( fl, System.IO.FileMode.Create ) );
		}

		public void Write( byte[] b )
		{
			if( this.bwStream != null )
			{
				this.bwStream.Write( b );			
			}
		}

		public void Flush()
		{
			if( this.bwStream != null ) this.bwStream.Flush();
		}

		public void Close()
		{
			if( this.bwStream != null ) 
			{
				this.bwStream.Close();
				// Clearing it makes later calls, including a second Close, do nothing.
				this.bwStream = null;
			}
		}

	}
}
