using System;

namespace FileManager.FileMngrCli
    {
    public class DekodeListCntr
        {
        public int Get(byte[] buf)
            {
            return BitConverter.ToInt32(buf, 0) ;
            }
        }
    }
