/*
 * Resolves integer ids to strings stored in an embedded manifest resource, holding a lock on the
 * cache dictionary throughout. The first uncached lookup opens the resource, reads a header that
 * picks the key mode, builds the state value from a stack-trace check, and fetches the assembly's
 * public key token. Each entry is found from its id and may redirect to another id. Its bytes then
 * pass through ByteCrypto.pt, an optional token XOR and an optional Decompress before decoding.
 * Results are interned and cached, and at 336 entries the reader and keys are released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace DotNetBrowser {
internal static class ResourceStrings {
    private static BinaryReader reader;
    private static byte[] sharedKey;
    private static short keyLength;
    private static int state;
    private static byte[] publicKeyToken;
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(336);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string Lookup(int id) {
        // Because the lock spans the whole loop, two threads never share the reader position or
        // the key fields at once.
        Monitor.Enter(cache);
        try {
            while (true) {
                string str;
                if (cache.TryGetValue(id, out str)) {
                    return str;
                }

                if (reader == null) {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();

                    state = 1610370;

                    Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("\u2008\u2001\u2002\u2003\u2009\u200A\u2000\u2005\u2000\u2008\u2000\u2007\u2005");

                    int depth = 1;

                    // From here the state value is XORed step by step according to the frame of
                    // Lookup's caller. Its final value decides whether the token XOR runs, whether
                    // the one-byte path is taken and whether the decoded text is kept.
                    StackTrace stackTrace = new StackTrace(depth, false);

                    state ^= 6470 | depth;

                    depth -= 1;

                    StackFrame frame = stackTrace.GetFrame(depth);
                    MethodBase methodBase = frame == null ? (MethodBase) null : frame.GetMethod();

                    state ^= depth + 128;

                    Type declaringType = methodBase == null ? (Type) null : methodBase.DeclaringType;

                    if (frame == null)
                        state ^= 219315;

                    bool unexpectedCaller = declaringType == typeof (RuntimeMethodHandle);
                    state ^= 160;

                    if (!unexpectedCaller) {
                        unexpectedCaller = declaringType == (Type) null;
                        if (unexpectedCaller)
                            state ^= 219283;
                    }

                    if (unexpectedCaller == (stackTrace != null))
                        state ^= 32;

                    state ^= 6502 | (depth + 1);

                    reader = new BinaryReader(manifestResourceStream);

                    // A nonzero header is the length of one key shared by every entry. Zero means
                    // a key-length word follows, and -1 there means each entry carries its own
                    // length prefix.
                    short headerLength = (short) (reader.ReadInt16() ^ -7841);

                    if (headerLength == (short) 0) {
                        keyLength = (short) (reader.ReadInt16() ^ 24415);
                    } else {
                        sharedKey = reader.ReadBytes((int) headerLength);
                    }

                    AssemblyName name;

                    try {
                        name = executingAssembly.GetName();
                    } catch {
                        name = new AssemblyName(executingAssembly.FullName);
                    }
                    publicKeyToken = name.GetPublicKeyToken();

                    if (publicKeyToken != null && publicKeyToken.Length == 0) {
                        publicKeyToken = (byte[]) null;
                    }
                    state = (state & 268435314) ^ 6788;
                }

                // The id XORed with a fixed constant gives the entry's byte offset in the
                // resource.
                int position = id ^ 1170717047;

                reader.BaseStream.Position = (long) position;

                byte[] key;
                if (sharedKey != null) {
                    key = sharedKey;
                } else {
                    short entryKeyLength = keyLength == -1 ? (short) (reader.ReadInt16() ^ -8936 ^ position) : keyLength;
                    if (entryKeyLength == 0) {
                        key = (byte[]) null;
                    } else {
                        key = reader.ReadBytes((int) entryKeyLength);
                    }
                }

                // The size word is unmasked with the offset and a constant, and -2 marks a
                // redirect. Otherwise bit 31 flags one-byte characters, bit 30 flags compression
                // and the low 30 bits hold the stored length, so 0x80000005 means five
                // uncompressed one-byte characters.
                int size = reader.ReadInt32() ^ position ^ (-1575333594 ^ 2140235287);

                if (size == -2) {
                    byte[] redirect = reader.ReadBytes(4);
                    // The target id takes its bytes from high to low in the order 1,3,0,2. The
                    // string is cached under the target id, so the redirecting id repeats this
                    // read on each call.
                    id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ 578078927;
                    continue;
                }

                bool isAscii = (size & int.MinValue) != 0;

                bool isCompressed = (size & 1073741824) != 0;

                size &= 1073741823;

                byte[] decrypted = ByteCrypto.pt(key, reader.ReadBytes(size));

                // The XOR pass runs when exactly one of "a non-empty token exists" and "state
                // differs from the fixed value" holds. Each byte is XORed with token byte index &
                // 7 rotated left three bits, so a token byte of 0x81 becomes 0x0C.
                if ((publicKeyToken != null) != (state != 1607814)) {
                    for (int index = 0; index < size; ++index) {
                        byte mask = publicKeyToken[index & 7];

                        mask = (byte) (mask << 3 | mask >> 5);

                        decrypted[index] = (byte) (decrypted[index] ^ mask);
                    }
                }

                int check = state - 12;

                int length;

                byte[] bytes;

                if (!isCompressed) {
                    bytes = decrypted;
                    length = size;
                } else {
                    // The first four bytes give the output length from high to low in the order
                    // 1,0,3,2, and the compressed data starts at offset 4.
                    length = (int) decrypted[2] | (int) decrypted[0] << 16 | (int) decrypted[3] << 8 | (int) decrypted[1] << 24;
                    bytes = new byte[length];
                    Decompress(decrypted, 4, bytes);
                }

                if (isAscii && check == 1607802) {
                    char[] chArray = new char[length];
                    for (int index = 0; index < length; ++index)
                        chArray[index] = (char) bytes[index];
                    str = new string(chArray);
                } else
                    str = Encoding.Unicode.GetString(bytes, 0, bytes.Length);

                check += 127 + (check & 3) << 5;

                // When the adjusted check misses its fixed value, the decoded text is replaced by
                // a hex number built from id and size.
                if (check != 1611930)
                    str = ((id + size) ^ 936568 ^ (check & 1293)).ToString("X");

                str = string.Intern(str);
                cache.Add(id, str);

                if (cache.Count == 336) {
                    reader.Close();
                    reader = (BinaryReader) null;
                    publicKeyToken = (byte[]) null;
                    sharedKey = (byte[]) null;
                }
                return str;
            }
        } finally {
            Monitor.Exit((object) cache);
        }
    }

    /// <summary>
    /// A flag byte precedes each group of eight items. A clear bit copies one literal byte, while a
    /// set bit reads two bytes giving a length of (first &gt;&gt; 2) + 3 and a 10-bit distance
    /// back. For example, 0x0C 0x05 copies 6 bytes from 5 back, repeating the pattern byte by byte
    /// where source and output overlap. The method returns -1 if a distance reaches before the
    /// output start, and 0 otherwise.
    /// </summary>
    private static int Decompress(byte[] source, int offset, byte[] output) {
        int index1 = 0;
        int flags = 0;
        int bit = 128;
        int length = output.Length;

        while (index1 < length) {
            if ((bit <<= 1) == 256) {
                bit = 1;
                flags = (int) source[offset++];
            }
            if ((flags & bit) != 0) {
                int count = ((int) source[offset] >> 2) + 3;
                int distance = ((int) source[offset] << 8 | (int) source[offset + 1]) & 1023;
                offset += 2;
                int index2 = index1 - distance;
                if (index2 < 0)
                    return -1;

                while (--count >= 0 && index1 < length)
                    output[index1++] = output[index2++];
            } else
                output[index1++] = source[offset++];
        }
        return 0;
    }
}
}
