using System.Diagnostics;
using System.IO;
using System.Threading;

namespace OBNOTO_lib
{
    public class RTPAudioSender
    {
        private readonly string pth = "NANDFlash/TELDEVIA/RTPAudioSender.exe";
        private bool flStop = false;
        private bool flRun = false;
        private ProcessStartInfo start;
        private Process proc;
        internal RTPAudioSender()
        {
        }

        public bool Start(string ip, int port, int time)
        {
            try
            {
                if (!File.Exists(pth)) return false;
                // flRun is cleared only by the worker thread once its loop ends, so a new Start
                // fails until then.
                if (flRun) return false;
                flStop = false;
                start = new ProcessStartInfo();
                start.FileName = pth;
                start.Arguments = string.Format("rtp://{0}:{1} {2}", ip, port, time);
                var ts = new ThreadStart(RunRTPAudio);
                var th = new Thread(ts)
                {
                    Name = "RunRTPAudio",
                    IsBackground = true
                };
                th.Start();
                flRun = true;
                return true;
            }
            catch (System.Exception )
            {
                return false;
            }
        }

        public void Stop()
        {
            try
            {
                // A repeated Stop returns at once. The worker clears flStop again when it exits,
                // which lets a later Start succeed.
                if (flStop) return;
                flStop = true;
                if (proc == null) return;
                if (proc.Id <= 0) return;
                if (proc.HasExited) return;
                // Killing the current process ends WaitForExit, and the worker then sees flStop
                // and leaves the loop.
                proc.Kill();
            }
            catch (System.Exception)
            {
            }
        }

        private void RunRTPAudio()
        {
            while (!flStop)
            {
                // Starts a new process on every pass, so an exit on its own is followed by a
                // restart with the same arguments.
                proc = Process.Start(start);
                try
                {
                    proc.WaitForExit();
                }
                catch (System.Exception )
                {
                }
                proc.Dispose();
            }
            flRun = false;
            flStop = false;
        }
    }
}
