/*
 * Serves a byte array to UniLua's loader one byte at a time from a moving position, returning -1
 * once it passes the end.
 */
using UnityEngine;
using System;


namespace UniLua.Tools
{
    public class BytesLoadInfo : ILoadInfo
    {
        public BytesLoadInfo(Byte[] bytes)
        {
            Bytes = bytes;
            Pos = 0;
        }

        public Int32 ReadByte()
        {
            if (Pos >= Bytes.Length)
            {
                return -1;
            }
            return Bytes[Pos++];
        }

        /// <summary>
        /// Same end check without advancing Pos.
        /// </summary>
        public Int32 PeekByte()
        {
            if (Pos >= Bytes.Length)
            {
                return -1;
            }
            return Bytes[Pos];
        }

        private Byte[] Bytes;
        private Int32 Pos;
    }

}
