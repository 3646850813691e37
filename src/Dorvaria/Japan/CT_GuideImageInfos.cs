/*
 * Holds the guide-image table and answers which images belong to a given layout. Rows are read
 * through the shared instance I, which the first Awake sets. GetImageList walks the entries of I's
 * enumerator, converts each row's Layout through its name to an SSL.eLayOutInst, and gathers the
 * non-empty Image1 to Image7 of each matching row. IsCheckGuideHelperDislpayLayout turns that list
 * into a yes or no answer once sslProcess reports its data ready.
 */
using Mosframe;
using System.Collections.Generic;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(CT_GuideImageInfos.Row))]
    public class CT_GuideImageInfos : CT_Base
    {
        public static CT_GuideImageInfos I;

        [System.Serializable]
        public class Row : CT_Base.Row
        {
            public xXorInt Index;
            public Table.Enumerations.eTutInvolve Layout;
            public xXorInt count;
            public string Image1;
            public string Image2;
            public string Image3;
            public string Image4;
            public string Image5;
            public string Image6;
            public string Image7;
        }

        public CT_GuideImageInfos() { }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }

        public new Row this[long Key]
        {
            get
            {
                return (Row)base[Key];
            }
        }

        public List<string> GetImageList(SSL.eLayOutInst Layout)
        {
            List<string> imagelist = new List<string>();

            var enumerator = I.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Row q = (Row)enumerator.Current.Value;
                // The row's Table enum and the SSL layout enum are different types, so they are
                // matched by name: the enum's string is parsed into SSL.eLayOutInst and then
                // compared with the requested layout.
                var str = SSL.SSLConvert.layOutFromString(q.Layout.ToString());
                if (str == Layout)
                {
                    // Null or empty slots are skipped, so gaps among the seven slots leave no
                    // holes in the result.
                    if (!string.IsNullOrEmpty(q.Image1))
                    {
                        imagelist.Add(q.Image1);
                    }
                    if (!string.IsNullOrEmpty(q.Image2))
                    {
                        imagelist.Add(q.Image2);
                    }
                    if (!string.IsNullOrEmpty(q.Image3))
                    {
                        imagelist.Add(q.Image3);
                    }
                    if (!string.IsNullOrEmpty(q.Image4))
                    {
                        imagelist.Add(q.Image4);
                    }
                    if (!string.IsNullOrEmpty(q.Image5))
                    {
                        imagelist.Add(q.Image5);
                    }
                    if (!string.IsNullOrEmpty(q.Image6))
                    {
                        imagelist.Add(q.Image6);
                    }
                    if (!string.IsNullOrEmpty(q.Image7))
                    {
                        imagelist.Add(q.Image7);
                    }
                }
            }
            return imagelist;
        }
        /// <summary>
        /// Returns false without reading the table while sslProcess.I.isDataReadyEnable is false.
        /// Otherwise it returns true exactly when at least one image is listed for the layout.
        /// </summary>
        public bool IsCheckGuideHelperDislpayLayout(SSL.eLayOutInst layoutInst)
        {
            if (sslProcess.I.isDataReadyEnable)
            {
                List<string> images = I.GetImageList(layoutInst);
                if (images.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
