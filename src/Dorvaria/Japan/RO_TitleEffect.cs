/*
 * Row type that carries a set of stat values in its Attribute object, which is built from a JSON
 * string or from xJsonData.
 */
using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [Serializable]
    public class RO_TitleEffect : DB_Base.Row
    {
        /* Structures ****************************************************/
        [Serializable]
        public class Attributes : DB_Base.Row.Attributes
        {
            /// <summary>
            /// HP and Atk each have an int field and a float field, Def has only an int, and Cp and
            /// Eva have only a float.
            /// </summary>
            public xXorInt HPInt			= 0;
            public xXorFloat HPFloat		= 0;
            public xXorInt AtkInt			= 0;
            public xXorFloat AtkFloat		= 0;
            public xXorInt Def				= 0;
            public xXorFloat Cp				= 0;
            public xXorFloat Eva			= 0;

            public Attributes(string JsonString) : base(JsonString) { }
            public Attributes(xJsonData JsonData) : base(JsonData) { }
        }

        /* Public Member Fields ******************************************/
        public Attributes Attribute	  = new Attributes(string.Empty);
    }
}
