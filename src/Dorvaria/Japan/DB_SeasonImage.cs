using Mosframe;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_SeasonImage.Row))]
    public class DB_SeasonImage : DB_Event
    {
        [System.Serializable]
        new public class Row : DB_Event.Row
        {
            [xFieldName("Name")]
            public xXorInt SeasonID = 0;
            [xFieldName("Content")]
            public string Repository = string.Empty;

            public Attributes Attribute = new Attributes(string.Empty);
            [System.Serializable]
            new public class Attributes : DB_Base.Row.Attributes
            {
                public List<LOADING> Loading = new List<LOADING>();

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
                [System.Serializable]
                public class LOADING : xRemoteAttributes
                {
                    /// <summary>
                    /// Stays false until this entry's download coroutine has finished, then becomes
                    /// true.
                    /// </summary>
                    public bool IsLoad = false;
                    public string Image = string.Empty;
                    public string Effect = string.Empty;
                    public string Desc = string.Empty;

                    public LOADING(string JsonString) : base(JsonString) { }
                    public LOADING(xJsonData JsonData) : base(JsonData) { }

                    public IEnumerator ImageDownloading(string Repository)
                    {
                        // The loader lives on I's GameObject only for this download and is
                        // destroyed once it completes, so each call adds and then removes one
                        // component.
                        xTextureLoader Loader = I.gameObject.AddComponent<xTextureLoader>();
                        Loader.Repository = Repository;
                        Loader.FilePath = this.Image;
                        Loader.UseAssetBundle = false;
                        Loader.UseExternal = true;
                        Loader.UseFileCache = true;
                        Loader.AutoLoad = false;
                        yield return I.StartCoroutine(Loader.Download());
                        IsLoad = true;
                        GameObject.Destroy(Loader);
                    }
                }
            }

            public IEnumerator ImageDownloading()
            {
                // Entries download in list order, each waiting for the previous one to finish; an
                // empty Loading list ends at once.
                foreach (Attributes.LOADING load in Attribute.Loading)
                    yield return DB_SeasonImage.I.StartCoroutine(load.ImageDownloading(Repository));
            }
        }

        public class IMAGE_TYPE
        {
            public const string LOADING = "loading";
        }

        public static DB_SeasonImage I;
        new public Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }

        public static new Row O
        {
            get
            {
                return (Row)I.GetValueByIndex(0);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }

        public void ImageDownloading()
        {
            foreach (KeyValuePair<long, object> item in this)
                I.StartCoroutine(((Row)item.Value).ImageDownloading());
        }
    }
}
