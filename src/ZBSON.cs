/*
 * Writes objects as BinaryJSON and zlib-compresses the bytes; Read undoes this by decompressing
 * and then decoding as T, so it expects data produced in that order.
 */
using System.CodeDom.Compiler;
using Ionic.Zlib;
using BinaryJSON;

public class ZBSON
{

    static public T Read<T>(byte[] bytes)
    {
        byte[] data = ZlibStream.UncompressBuffer(bytes);
        return BinaryJSON.BinaryJSON.Read<T>(data);
    }


    static public byte[] Write(object value)
    {
        byte[] data = BinaryJSON.BinaryJSON.Write(value);
        return ZlibStream.CompressBuffer(data);
    }

}
