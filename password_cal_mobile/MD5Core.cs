using System.Security.Cryptography;

/// <summary>
/// MD5（RFC 1321）。手机上没有 MD5，所以用自己的类名；这里交给运行时的 MD5。
/// 不在任何命名空间里，Password_cal 和 password_wp 都能直接调用。
/// </summary>
public static class MD5Core
{
    public static byte[] GetHash(byte[] input)
    {
        return MD5.HashData(input);
    }
}
