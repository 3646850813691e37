// Stand-in for the DMM GAMES SDK's people API types (Person, its field names, the query builder).
using System.Collections.Generic;

namespace Dmmgp.Unity
{
    public class Person
    {
        public static class Fields
        {
            public const string Id = "id";
            public const string Nickname = "nickname";
            public const string AboutMe = "aboutMe";
        }

        public string id;
        public string nickname;
        public string aboutMe;
    }

    public class PeopleQueryParameterBuilder
    {
        public List<string> fields = new List<string>();
    }
}
