/*
 * Holds one trophy entry for a character. The ID, level, experience and training flag live in a
 * private CharacterRefTrophyBase, while the matching table row is kept beside it in TrophyInfoR.
 */
using Dorvaria.Japan;
using SSL;
using SSLServer.Packet;
using UnityEngine;
using PRIRORA;

public class CharacterRefTrophyData : NetData {
    public CT_TrophyInfos.Row TrophyInfoR = null;

    private CharacterRefTrophyBase data = new CharacterRefTrophyBase();

    /// <summary>
    /// Assigns through the properties rather than the base fields, so Lv passes through
    /// ByteShift.EncodingInt. Info is stored as given and may be null.
    /// </summary>
    public CharacterRefTrophyData(int  TrophyID, int Level, int Exp, bool IsTraining, CT_TrophyInfos.Row Info) {
        this.TrophyID = TrophyID;
        Lv = Level;
        this.Exp = Exp;
        this.IsTraining = IsTraining;
        TrophyInfoR = Info;
    }

    public int TrophyID {
        get => data._TrophyID;
        set => data._TrophyID = value;
    }

    public int Lv {
        get => ByteShift.DecodingInt(data._Lv);
        set => data._Lv = ByteShift.EncodingInt(value);
    }

    public int Exp {
        get => data._Exp;
        set => data._Exp = value;
    }

    public bool IsTraining {
        get => data._IsTraining;
        set => data._IsTraining = value;
    }
}
