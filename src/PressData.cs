using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class PressData
{
    public static byte[] Serialization<T>(T temp)
    {
        byte[] buff = null;
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, temp);
        buff = ms.ToArray();
        ms.Close();
        ms.Dispose();
        return buff;
    }
    public static T DescSerialization<T>(byte[] temp)
    {
      MemoryStream  ms = new MemoryStream();
        ms = new MemoryStream(temp);
        ms.Position = 0;
        T TempB;
        BinaryFormatter bf = new BinaryFormatter();
        TempB = (T)bf.Deserialize(ms);
        ms.Close();
        ms.Dispose();
        return TempB;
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
    /// <param name="msf"></param>
    /// <returns></returns>
    public static byte[] StructToByte<T>(T msf)
    {
        return Serialization<T>(msf);
    }
}
