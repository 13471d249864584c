/*
 * Builds in-memory 16-bit mono PCM WAV streams at 44100 samples per second: a header, then sine
 * tone samples and zero samples. A mask turns each bit, highest first, into one slot of 2016
 * samples of tone or silence. The PWM form writes one tone block and then one silent block. Sample
 * counts are milliseconds times 44100 divided by Divider, as in the header.
 */
using System;
using System.IO;

namespace AudioMixer.Sound.Functions
{
    public class WaveGenerator
    {
        private const int samplesPerSecond = 44100;
        private const int Divider = 1400;

        private static void WriteWavHeader(BinaryWriter writer, int msDuration, int samplesPerSecond)
        {
            var sSubChunk1 = 16;
            var sSubChunk2 = 8;
            short iFormat = 1; // PCM	= 1
            short iChannels = 1; // mono  = 1
            short iBits = 16;

            // 16 bits round up to 2 bytes per mono sample, so blockAlignment is 2 and
            // avgBytesPerSec is 88200.
            var blockAlignment = (short)(iChannels * ((iBits + 7) / 8));
            var avgBytesPerSec = samplesPerSecond * blockAlignment;
            const int sSubChunk3 = 4;
            // Example: 4000 ms gives 44100*4000/1400 = 126000 samples, so mDataSize is 252000
            // bytes.
            var sAmountOfFormatData = (int)((decimal)samplesPerSecond * msDuration / Divider);
            var mDataSize = sAmountOfFormatData * blockAlignment;
            // The RIFF size is the file length minus its first 8 bytes: 252000 data bytes plus 36
            // header bytes gives 252036.
            var sChunkSize = sSubChunk3 + sSubChunk2 + sSubChunk1 + sSubChunk2 + mDataSize;
            writer.Write(0x46464952);	// RIFF tag
            writer.Write(sChunkSize);	// Here you can optionally write the total length of file
            writer.Write(0x45564157);	// WAVE tag
            writer.Write(0x20746d66);	// FMT.blank tag
            writer.Write(sSubChunk1);		// Length of FMT.blank
            writer.Write(iFormat);
            writer.Write(iChannels);
            writer.Write(samplesPerSecond);
            writer.Write(avgBytesPerSec);
            writer.Write(blockAlignment);
            writer.Write(iBits);
            // Opens the chunk that holds the samples; its size follows.
            writer.Write(0x61746164);
            writer.Write(mDataSize);
        }

        private void GenerateWaveform(BinaryWriter writer, int frequency, int samples, int samplesPerSecond, int volume)
        {
            var omega = frequency * Math.PI * 2 / samplesPerSecond;
            // The peak is a quarter of the volume: 32766 >> 2 = 8191.
            double amp = volume >> 2;
            for (var i = 0; i < samples; i++)
            {
                // The phase restarts at zero on each call, so every tone slot begins at a zero
                // crossing; 2800 Hz gives 15.75 samples per cycle.
                var gen = (short)(amp * Math.Sin(omega * i));
                writer.Write(gen);
            }
        }

        private void GenerateWaveSilent(BinaryWriter writer, int silent)
        {
            if (silent > 0)
            {
                for (var i = 0; i < silent; i++)
                {
                    writer.Write((short)0);
                }
            }
        }

        private MemoryStream Generate_2800Hz_64ms_WaveMask(int frequency, byte[] mask)
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            // Milliseconds for the header: 3 mask bytes give 1536, and 44100*1536/1400 = 48384
            // samples, matching 24 slots of 2016.
            var duration = mask.Length * 8 * 64;
            WriteWavHeader(writer, duration, samplesPerSecond);
            foreach (var b in mask)
            {
                // Walks the bits from 0x80 down, so 0xC0 means tone in the first two slots and
                // silence in the other six.
                for (byte m = 0x80; m > 0; m >>= 1)
                {
                    if ((b & m) > 0)
                    {
                        GenerateWaveform(writer, frequency, (64 * 2016) / 64, samplesPerSecond, Int16.MaxValue - 1);
                    }
                    else
                    {
                        GenerateWaveSilent(writer, (64 * 2016) / 64);
                    }
                }
            }
            // Rewound so that readers, including the byte-array copies below, start at the header.
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        private MemoryStream GenerateWavePWM(int frequency, int msDuration, int msSilent)
        {
            var output = new MemoryStream();
            var writer = new BinaryWriter(output);
            WriteWavHeader(writer, msDuration + msSilent, samplesPerSecond);

            // A 1000 ms tone and 3000 ms of silence give 31500 and 94500 samples, 126000 in all,
            // as in the header.
            var samplesDuration = (int)((decimal)samplesPerSecond * msDuration / Divider);
            var samplesBreak = (int)((decimal)samplesPerSecond * msSilent / Divider);
            GenerateWaveform(writer, frequency, samplesDuration, samplesPerSecond, Int16.MaxValue - 1);
            GenerateWaveSilent(writer, samplesBreak);
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        internal MemoryStream GetMaskWaveStream(byte[] mask)
        {
            return Generate_2800Hz_64ms_WaveMask(2800, mask);
        }

        internal byte[] GetMaskWave(byte[] mask)
        {
            var m = Generate_2800Hz_64ms_WaveMask(2800, mask);
            var buff = new byte[m.Length];
            m.Read(buff, 0, buff.Length);
            return buff;
        }

        internal byte[] GetPWMWave(int msDuration, int msSilent)
        {
            var m = GenerateWavePWM(2800, msDuration, msSilent);
            var buff = new byte[m.Length];
            m.Read(buff, 0, buff.Length);
            return buff;
        }

        internal MemoryStream GetPWMWaveStream(int msDuration, int msSilent)
        {
            return GenerateWavePWM(2800, msDuration, msSilent);
        }
    }
}
