using System;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// 雇い人データ
    /// </summary>
    [Serializable]
    public class RO_Mercenary : DB_BaseFriend.Row
    {
        /// <summary>
        /// 現在選択中の雇い人
        /// </summary>
        public static RO_Mercenary currMercenary;
    }
}
