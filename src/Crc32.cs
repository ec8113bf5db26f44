namespace MacMBoxExport
{
    /// <summary>The CRC-32 of ZIP (and of OLM, which is a ZIP archive).</summary>
    public static class Crc32
    {
        public static uint CountCrc(byte[] data) => System.IO.Hashing.Crc32.HashToUInt32(data);
    }
}
