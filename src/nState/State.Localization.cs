/*
 * Exposes localization as State.localization: the current LangCode and lookups from a string or
 * from TranslateObject arrays, optionally for a given language.
 */
using Server.Generated.Payload;
using System;

namespace nState
{
    public partial class State
    {
        public class Localization : MODULE
        {
            public Prop<LangCode> lang;
            public Func<string, string> actionGetText;
            public Func<TranslateObject[], string> actionGetTextFromObj;
            public Func<TranslateObject[], LangCode, string> actionGetTextFromObjWithLang;
        }
    }
}
