/*
 * Provides LZMA range-coder bit-tree decoding, the SevenZip error types, a progress adapter, and
 * file-level helpers. LZMAHelper writes and reads a header of coder properties followed by the
 * 8-byte uncompressed length, so DeCompress only works on files that Compress produced.
 */
using System;
using System.IO;

namespace SevenZip.Compression.RangeCoder
{

	/// <summary>
	/// Models is indexed from 1 to 2^NumBitLevels - 1 as the nodes of a binary tree; slot 0 is
	/// never used.
	/// </summary>
	struct BitTreeDecoder
	{
		BitDecoder[] Models;
		int NumBitLevels;

		public BitTreeDecoder(int numBitLevels)
		{
			NumBitLevels = numBitLevels;
			Models = new BitDecoder[1 << numBitLevels];
		}

		public void Init()
		{
			for (uint i = 1; i < (1 << NumBitLevels); i++)
				Models[i].Init();
		}

		/// <summary>
		/// Walks from root 1 and appends each decoded bit, most significant first. With 3 levels
		/// and bits 1,0,1, m goes 1→3→6→13, and 13 - 8 = 5 is returned.
		/// </summary>
		public uint Decode(Decoder rangeDecoder)
		{
			uint m = 1;
			for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
				m = (m << 1) + Models[m].Decode(rangeDecoder);
			return m - (1u << NumBitLevels);
		}
		/// <summary>
		/// Takes the same tree walk but places the bits least significant first: bits 1,1,0 give
		/// symbol 1|2|0 = 3.
		/// </summary>
		public uint ReverseDecode(Decoder rangeDecoder)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}

		/// <summary>
		/// Works like the instance version, but on a shared model array offset by startIndex, so
		/// several small trees can live in one array.
		/// </summary>
		public static uint ReverseDecode(BitDecoder[] Models, UInt32 startIndex,
			Decoder rangeDecoder, int NumBitLevels)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[startIndex + m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}
	}
}

namespace SevenZip
{
	class DataErrorException : ApplicationException
	{
		public DataErrorException() : base("Data Error") { }
	}

	class InvalidParamException : ApplicationException
	{
		public InvalidParamException() : base("Invalid Parameter") { }
	}
}

/// <summary>
/// Passes percent progress to the delegate; raw size progress is ignored. SetProgressPercent needs
/// a non-null delegate.
/// </summary>
public class CodeProgress : SevenZip.ICodeProgress
{
	public ProgressDelegate m_ProgressDelegate;

	public CodeProgress(ProgressDelegate del)
	{
		m_ProgressDelegate = del;
	}

	public void SetProgress(Int64 inSize, Int64 outSize)
	{

	}

	public void SetProgressPercent(Int64 fileSize, Int64 processSize)
	{
		m_ProgressDelegate.Invoke(fileSize, processSize);
	}

	public delegate void ProgressDelegate(Int64 fileSize, Int64 processSize);
}


public class LZMAHelper
{
	public LZMAHelper() { }
	public static void Compress(string inpath, string outpath,
		CodeProgress progress, Action onEnd = null)
	{
		SevenZip.Compression.LZMA.Encoder encoder
			= new SevenZip.Compression.LZMA.Encoder();
		using FileStream inStream = new FileStream(inpath, FileMode.Open);
		using FileStream outStream = new FileStream(outpath, FileMode.Create);
		encoder.WriteCoderProperties(outStream);
		// The length goes through BitConverter, so the header uses the machine's byte order, and
		// DeCompress must run with the same one.
		outStream.Write(BitConverter.GetBytes(inStream.Length), 0, 8);
		encoder.Code(inStream, outStream, inStream.Length, -1, progress, onEnd);
		outStream.Flush();
		outStream.Close();
		inStream.Close();
	}

	public static void DeCompress(string inpath, string outpath,
		CodeProgress progress, Action onEnd = null)
	{
		SevenZip.Compression.LZMA.Decoder decoder
			= new SevenZip.Compression.LZMA.Decoder();
		using FileStream inStream = new FileStream(inpath, FileMode.Open);
		using FileStream outStream = new FileStream(outpath, FileMode.Create);
		// The 5 property bytes written by WriteCoderProperties come first, followed by the 8-byte
		// uncompressed length.
		int propertiesSize = 5;
		byte[] properties = new byte[propertiesSize];
		inStream.Read(properties, 0, properties.Length);
		byte[] fileLengthBytes = new byte[8];
		inStream.Read(fileLengthBytes, 0, 8);
		long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);
		decoder.SetDecoderProperties(properties);
		// The stored length tells the decoder how many output bytes to produce.
		decoder.Code(inStream, outStream, inStream.Length, fileLength, progress, onEnd);
		outStream.Flush();
		outStream.Close();
		inStream.Close();

	}

}
