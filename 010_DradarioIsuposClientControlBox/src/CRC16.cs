/*
 * Computes a 16-bit table-driven CRC over byte arrays, most significant bit first. The constructor
 * stores the starting value and builds a 256-entry lookup table from poly. ComputeChecksum folds
 * each byte through that table, and ComputeChecksumBytes returns the same value as two bytes.
 */
using System;
using System.Text;


namespace Dradario.Isupos.Client.ControlBox
{
    public class Crc16
    {
        const ushort poly = 4129;
        ushort[] table = new ushort[256];
        ushort initialValue = 0;

        public ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = initialValue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // Each step XORs the high byte of crc with the input byte to pick a table entry,
                // then XORs that entry into crc shifted left by eight. Empty input returns the
                // initial value unchanged.
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }

        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            ushort crc = ComputeChecksum(bytes);
            // BitConverter uses the platform's byte order, so on a little-endian machine the low
            // byte comes first.
            return BitConverter.GetBytes(crc);
        }

        /// <summary>
        /// Entry i is the CRC of byte i placed in the high half, worked out bit by bit: when the
        /// top bit of temp^a is set, temp shifts and XORs poly, otherwise it only shifts.
        /// </summary>
        public Crc16(InitialCrcValue initialValue)
        {
            this.initialValue = (ushort)initialValue;
            ushort temp, a;
            for (int i = 0; i < table.Length; ++i)
            {
                temp = 0;
                a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                {
                    if (((temp ^ a) & 0x8000) != 0)
                        temp = (ushort)((temp << 1) ^ poly);

                    else
                        temp <<= 1;
                    a <<= 1;
                }

                table[i] = temp;
            }

        }


    }



}
