/*
 * Loads card duration records from a binary resource table. Load takes a named table and returns
 * false if it is missing; otherwise Build parses it and appends to dataset, which only Clear
 * empties. The format is an Int32 record count followed by that many fixed-layout records. Build
 * calls DropBunTable with the same Filename on success and on failure, so Load must set Filename
 * before Build runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Table
{
    public class CardDurationInfos : sslTableUnit
    {
        public List<Record> dataset = new List<Record>();

        public CardDurationInfos()
        {
        }

        public override void Clear()
        {
            dataset.Clear();
        }

        public override bool Load(string filename)
        {
            Filename = filename;
            TextAsset asset = sslProcess.I.Resources.GetResTable(Filename);
            if (asset == null)
            {
                return false;
            }
            Build(asset);
            return true;
        }


        public override void LoadBundle()
        {
        }

        public override void Build(TextAsset asset)
        {
            if (asset == null)
            {
                return;
            }
            // The whole asset is copied into memory and read sequentially; BinaryReader uses
            // little-endian Int32 values.
            Stream stream = new MemoryStream(asset.bytes);
            BinaryReader _reader = new BinaryReader(stream);
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);

            try
            {
                // A count of zero or less skips the loop, leaving dataset unchanged.
                int cnt = _reader.ReadInt32();

                for (int i = 0; i < cnt; i++)
                {
                    Record r = new Record();
                    r.CardID = _reader.ReadInt32();
                    r.Rank = _reader.ReadInt32();
                    r.SellAmount = _reader.ReadInt32();
                    r.RawExp = _reader.ReadInt32();
                    r.RawKarma = _reader.ReadInt32();
                    r.ExtendLimitCount = _reader.ReadInt32();
                    r.BuyType = (Enumerations.BuyType)_reader.ReadInt32();
                    // Atlas and Thumbnail are length-prefixed strings, so record size varies: each
                    // record holds 15 Int32 values (60 bytes) plus these two strings. A count of 2
                    // therefore needs at least 120 bytes plus four strings after the count.
                    r.Atlas = _reader.ReadString();
                    r.Thumbnail = _reader.ReadString();
                    r.ExtendTime1 = _reader.ReadInt32();
                    r.ExtendPrice1 = _reader.ReadInt32();
                    r.ExtendTime2 = _reader.ReadInt32();
                    r.ExtendPrice2 = _reader.ReadInt32();
                    r.ExtendTime3 = _reader.ReadInt32();
                    r.ExtendPrice3 = _reader.ReadInt32();
                    r.ExtendTime4 = _reader.ReadInt32();
                    r.ExtendPrice4 = _reader.ReadInt32();
                    dataset.Add(r);
                }
            }
            catch (System.Exception e)
            {
                // A truncated or malformed file throws partway through. Records already read stay
                // in dataset, so a failed parse can leave a partial list.
                Debug.LogError(e.Message);
                sslProcess.I.Resources.DropBunTable(Filename);
                _reader.Close();
                return;
            }
            sslProcess.I.Resources.DropBunTable(Filename);
            _reader.Close();
        }

        public class Record
        {
            public int CardID;
            public int Rank;
            public int SellAmount;
            public int RawExp;
            public int RawKarma;
            public int ExtendLimitCount;
            public Enumerations.BuyType BuyType;
            public string Atlas;
            public string Thumbnail;
            public int ExtendTime1;
            public int ExtendPrice1;
            public int ExtendTime2;
            public int ExtendPrice2;
            public int ExtendTime3;
            public int ExtendPrice3;
            public int ExtendTime4;
            public int ExtendPrice4;
        }
    }
}
