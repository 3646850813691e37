/*
 * Holds a monster's ID and level in the public ID_encrypt and Level_encrypt fields, passed through
 * ByteShift. Read them through ID and Level, because the raw fields hold the encoded form.
 */
using Dorvaria.Japan;
using SSL;
using SSLServer.Packet;
using PRIRORA;

public class MonsterData : NetData
{
    public bool IsLeader;
    
    public int ID_encrypt;
    public int Level_encrypt;

    public MonsterData()
    {
    }

    public MonsterData(int id, int level, bool isLeader)
    {
        IsLeader = isLeader;
        ID = id;
        Level = level;
    }

    public int ID {
        get => ByteShift.DecodingInt(ID_encrypt);
        set => ID_encrypt = ByteShift.EncodingInt(value);
    }

    public int Level {
        get => ByteShift.DecodingInt(Level_encrypt);
        set => Level_encrypt = ByteShift.EncodingInt(value);
    }
}
