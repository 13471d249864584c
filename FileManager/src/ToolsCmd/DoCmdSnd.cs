/*
 * Wraps a command and an optional payload into a frame, copying the first len bytes so the frame
 * holds its own buffer.
 */
using System;

namespace FileManager.ToolsCmd
{
    class DoCmdSnd
    {
        public FrameFileMngr Do(CMD_FILE_MNGR cmd, byte[] buf, int len)
        {
            FrameFileMngr fr = new FrameFileMngr() { cmd = cmd, len = 0 };
            // With a null buf the frame keeps len 0 and a null buffer.
            if (buf != null)
            {
                fr.buf = new byte[len];
                Array.Copy(buf, fr.buf, len);
                fr.len = len;
            }
            return fr;
        }
        public FrameFileMngr Do(CMD_FILE_MNGR cmd, byte[] buf)
        {
            int len = 0;
            if (buf != null)
                len = buf.Length;
            return Do(cmd, buf, len);
        }
    }
}
