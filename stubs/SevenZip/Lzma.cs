// Stand-in for the LZMA coder classes that LZMAHelper calls. The coding is handed on to the
// SharpCompress package (LzmaStream); progress goes to ICodeProgress.SetProgressPercent(total,
// done), and onEnd is called once the stream is done. RangeCoder.Decoder and BitDecoder are a
// small range decoder of our own, for the BitTreeDecoder kept in src/.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(Int64 inSize, Int64 outSize);
        void SetProgressPercent(Int64 fileSize, Int64 processSize);
    }

    internal static class CoderCopy
    {
        /// <summary>Copies until the source ends or total bytes are copied, reporting progress as it goes.</summary>
        internal static void Copy(Stream from, Stream to, long total, ICodeProgress progress)
        {
            byte[] buffer = new byte[1 << 16];
            long done = 0;
            int read;
            while ((total < 0 || done < total) && (read = from.Read(buffer, 0, total < 0 ? buffer.Length : (int)Math.Min(buffer.Length, total - done))) > 0)
            {
                to.Write(buffer, 0, read);
                done += read;
                if (progress != null) progress.SetProgressPercent(total, done);
            }
        }
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        private readonly LzmaEncoderProperties properties = new LzmaEncoderProperties();

        /// <summary>Writes the five property bytes that the decoder needs first.</summary>
        public void WriteCoderProperties(Stream outStream)
        {
            using (MemoryStream probe = new MemoryStream())
            {
                byte[] props = new LzmaStream(properties, false, probe).Properties;
                outStream.Write(props, 0, props.Length);
            }
        }

        public void Code(Stream inStream, Stream outStream, Int64 inSize, Int64 outSize, ICodeProgress progress, Action onEnd)
        {
            using (LzmaStream lzma = new LzmaStream(properties, false, outStream))
            {
                CoderCopy.Copy(inStream, lzma, inSize, progress);
            }
            if (onEnd != null) onEnd();
        }
    }

    public class Decoder
    {
        private byte[] properties;

        public void SetDecoderProperties(byte[] properties) { this.properties = properties; }

        /// <summary>inSize is the length of the whole input; outSize the length to restore.</summary>
        public void Code(Stream inStream, Stream outStream, Int64 inSize, Int64 outSize, ICodeProgress progress, Action onEnd)
        {
            using (LzmaStream lzma = new LzmaStream(properties, inStream, inSize - inStream.Position, outSize))
            {
                CoderCopy.Copy(lzma, outStream, outSize, progress);
            }
            if (onEnd != null) onEnd();
        }
    }
}

namespace SevenZip.Compression.RangeCoder
{
    public class Decoder
    {
        private const uint TopValue = 1u << 24;
        internal uint Range;
        internal uint Code;
        private Stream stream;

        public void Init(Stream stream)
        {
            this.stream = stream;
            Code = 0;
            Range = 0xFFFFFFFF;
            for (int i = 0; i < 5; i++) Code = (Code << 8) | (byte)stream.ReadByte();
        }

        internal void Normalize()
        {
            while (Range < TopValue)
            {
                Code = (Code << 8) | (byte)stream.ReadByte();
                Range <<= 8;
            }
        }
    }

    /// <summary>One adaptive bit probability, 11 bits wide, moving 1/32 of the way on each bit.</summary>
    public struct BitDecoder
    {
        private const int ModelBits = 11;
        private const uint ModelTotal = 1u << ModelBits;
        private const int MoveBits = 5;
        private uint prob;

        public void Init() { prob = ModelTotal >> 1; }

        public uint Decode(Decoder decoder)
        {
            uint bound = (decoder.Range >> ModelBits) * prob;
            uint bit;
            if (decoder.Code < bound)
            {
                decoder.Range = bound;
                prob += (ModelTotal - prob) >> MoveBits;
                bit = 0;
            }
            else
            {
                decoder.Range -= bound;
                decoder.Code -= bound;
                prob -= prob >> MoveBits;
                bit = 1;
            }
            decoder.Normalize();
            return bit;
        }
    }
}
