/*
 * Holds one notification's id and 12-hour time and serializes it as a fixed record: the id as a
 * 64-bit value, hour and minute as 16-bit values, then the AM flag. Load reads in exactly Save's
 * order and ignores formatVersion.
 */
using System.IO;

namespace ZalveTor.BrainVitality
{
    public class NotificationData
    {
        public int notificationID;

        public int hour;
        public int minute;
        public bool isAm;

        public NotificationData()
        {
            
        }
        
        public void Save(BinaryWriter bout)
        {
            bout.Write((ulong)notificationID);
            
            bout.Write((ushort)hour);
            bout.Write((ushort)minute);
            bout.Write(isAm);
        }
        
        public void Load(BinaryReader bin, int formatVersion)
        {
            notificationID = (int)bin.ReadUInt64();
            
            hour = bin.ReadUInt16();
            minute = bin.ReadUInt16();
            isAm = bin.ReadBoolean();
         }
    }
}
