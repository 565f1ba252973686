/*
 * Converts values to and from byte arrays with BinaryFormatter, so their types must be
 * serializable. ByteToStruct turns any failure into default(T), which is null for reference types
 * and zeroed fields for structs. StructToByte forwards to Serialization, so its exceptions still
 * propagate.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class PressData
{
    public static byte[] Serialization<T>(T value)
    {
        byte[] buff = null;
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, value);
        buff = ms.ToArray();
        ms.Close();
        ms.Dispose();
        return buff;
    }
    /// <summary>
    /// Reads the value from a stream over the bytes; a payload that is not of a type castable to T
    /// throws.
    /// </summary>
    public static T DescSerialization<T>(byte[] bytes)
    {
      MemoryStream  ms = new MemoryStream();
        ms = new MemoryStream(bytes);
        ms.Position = 0;
        T result;
        BinaryFormatter bf = new BinaryFormatter();
        result = (T)bf.Deserialize(ms);
        ms.Close();
        ms.Dispose();
        return result;
    }

    public static T ByteToStruct<T>(byte[] data)
    {
        try
        {
            return DescSerialization<T>(data);
        }
        catch
        {
            return default(T);
        }
    }

    /// <summary>
    /// 结构体转Byte
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="value"></param>
    /// <returns></returns>
    public static byte[] StructToByte<T>(T value)
    {
        return Serialization<T>(value);
    }
}
