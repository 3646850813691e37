using System;
using UnityEngine;

namespace Mosframe.AssetBundle
{
    /// <summary> An asset request answered at once from Resources (no bundle involved). </summary>
    public class xResourceLoadEnumerator : xLoadObjectEnumerator
    {
        readonly UnityEngine.Object asset;

        public xResourceLoadEnumerator(UnityEngine.Object asset) { this.asset = asset; }

        public override bool Update() { return false; }
        public override bool IsDone() { return true; }
        public override T GetAsset<T>() { return asset as T; }
        public override UnityEngine.Object GetAsset(Type type) { return asset; }
    }
}
