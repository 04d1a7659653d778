/*
 * Serves localized text for the current language from an in-memory table. OnRegister parses a JSON
 * array asset into one LocalizationNode per id. It then adds the rules, terms and conditions
 * texts, each read from its own text asset and stored under a key given in LocalizationText; these
 * texts have no Russian version. The language in the state is seeded from storage, and every later
 * change is written back. The three GetText overloads are exposed through state delegates: one
 * looks up a key in the table, and the other two pick a backend translation by language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using nCore;
using nModule.nBackend;
using nState;
using T = Server.Generated.Payload;

namespace nModule.nLocalization
{
    public class ModuleLocalization : ModuleWithState<nState.State.Localization>
    {
        /// <summary>
        /// Must be assigned before OnRegister runs, because OnRegister reads every asset and key in
        /// it.
        /// </summary>
        public LocalizationText texts;

        Dictionary<string, LocalizationNode> data;

        protected override void OnRegister()
        {
            BindState(STATE.localization);
            // Each delegate receives the GetText overload whose signature matches its type.
            STATE.localization.actionGetText = GetText;
            STATE.localization.actionGetTextFromObj = GetText;
            STATE.localization.actionGetTextFromObjWithLang = GetText;

            data = new Dictionary<string, LocalizationNode>();

            var json = JSONNode.Parse(texts.localization.text).AsArray;
            var entries = json.Childs;
            // Each element needs an "id"; an element that repeats an earlier id is logged and
            // skipped, so the first occurrence wins.
            foreach (var entry in entries)
            {
                if (data.ContainsKey(entry["id"].Value))
                {
                    Debug.LogWarning("Duplicate localization ID: " + entry["id"].Value);
                }
                else
                {
                    data.Add(entry["id"].Value, new LocalizationNode(entry));
                }
            }

            var rulesTextNode = new LocalizationNode(texts.rules_en.text, texts.rules_cn.text, texts.rules_tw.text, string.Empty);
            // Add throws ArgumentException if the key already exists, for example when a JSON id
            // equals texts.rules or two key fields hold the same string.
            data.Add(texts.rules, rulesTextNode);

            var rulesTextNode_bc = new LocalizationNode(texts.rules_baccarat_en.text, texts.rules_baccarat_cn.text, texts.rules_baccarat_tw.text, string.Empty);
            data.Add(texts.rules_baccarat, rulesTextNode_bc);

            var rulesTextNode_ls = new LocalizationNode(texts.rules_LuckyStarz_en.text, texts.rules_LuckyStarz_cn.text, texts.rules_LuckyStarz_tw.text, string.Empty);
            data.Add(texts.rules_LuckyStarz, rulesTextNode_ls);

            var termsAndroidTextNode = new LocalizationNode(texts.terms_android_en.text, texts.terms_android_cn.text, texts.terms_android_tw.text, string.Empty);
            data.Add(texts.terms_android, termsAndroidTextNode);

            var termsIOSTextNode = new LocalizationNode(texts.terms_ios_en.text, texts.terms_ios_cn.text, texts.terms_ios_tw.text, string.Empty);
            data.Add(texts.terms_ios, termsIOSTextNode);

            var conditionsAndroidTextNode = new LocalizationNode(texts.conditions_android_en.text, texts.conditions_android_cn.text, texts.conditions_android_tw.text, string.Empty);
            data.Add(texts.conditions_android, conditionsAndroidTextNode);

            var conditionsIOSTextNode = new LocalizationNode(texts.conditions_ios_en.text, texts.conditions_ios_cn.text, texts.conditions_ios_tw.text, string.Empty);
            data.Add(texts.conditions_ios, conditionsIOSTextNode);

            var termsLuckyStarzTextNode = new LocalizationNode(texts.terms_luckyStarz_en.text, texts.terms_luckyStarz_cn.text, texts.terms_luckyStarz_tw.text, string.Empty);
            data.Add(texts.terms_luckyStarz, termsLuckyStarzTextNode);

            var conditionsTextNode = new LocalizationNode(texts.conditions_luckyStarz_en.text, texts.conditions_luckyStarz_cn.text, texts.conditions_luckyStarz_tw.text, string.Empty);
            data.Add(texts.conditions_luckyStarz, conditionsTextNode);

            // The stored language is applied before the watcher is attached, and from then on
            // every change is saved back to storage.
            STATE.localization.lang = STATE.storage.languageID.val;
            STATE.localization.lang
                .Watch(lang =>
                {
                    STATE.storage.languageID.val = lang;
                });
            
            Ready(true);
        }

        /// <summary>
        /// A language with no matching case falls back to English, and a missing key logs a warning
        /// and returns an empty string. For the rules key with lang ru, the result is the empty
        /// string stored at registration, with no fallback to English.
        /// </summary>
        private string GetText(string key)
        {
            var lang = STATE.localization.lang.val;

            if (data.ContainsKey(key))
            {
                switch (lang)
                {
                    case T.LangCode.en:
                        return data[key].en;
                    case T.LangCode.cn:
                        return data[key].cn;
                    case T.LangCode.tw:
                        return data[key].tw;
                    case T.LangCode.ru:
                        return data[key].ru;
                    default:
                        return data[key].en;
                }
            }

            Debug.LogWarning("Localization: '" + key + "' not found for language " + lang);
            return string.Empty;
        }
        private string GetText(T.TranslateObject[] list, T.LangCode lang)
        {
            // Array.Find returns the first entry with a matching lang or null; if the list itself
            // is null, it throws ArgumentNullException.
            var item = Array.Find(list, x => x.lang == lang);
            if (item != null) return item.translate;

            Debug.LogWarning("Backend localization not found for lang :" + lang);
            return string.Empty;
        }
        private string GetText(T.TranslateObject[] list)
        {
            // Uses the language currently held in the module's bound state.
            return GetText(list, state.lang.val);
        }
    }

    /// <summary>
    /// Holds one text per supported language; the fields are readonly, so a node never changes
    /// after construction.
    /// </summary>
    public class LocalizationNode
    {
        public readonly string en;
        public readonly string cn;
        public readonly string tw;
        public readonly string ru;

        /// <summary>
        /// Reads the four language fields of one JSON entry by their codes.
        /// </summary>
        public LocalizationNode(JSONNode json)
        {
            en = json["en"].Value;
            cn = json["cn"].Value;
            tw = json["tw"].Value;
            ru = json["ru"].Value;
        }
        public LocalizationNode(string en, string cn, string tw, string ru)
        {
            this.en = en;
            this.cn = cn;
            this.tw = tw;
            this.ru = ru;
        }
    }

    [Serializable]
    public class LocalizationText
    {
        public TextAsset localization;

        [Space]
        public string rules;
        public TextAsset rules_en;
        public TextAsset rules_cn;
        public TextAsset rules_tw;

        [Space]
        public string rules_baccarat;
        public TextAsset rules_baccarat_en;
        public TextAsset rules_baccarat_cn;
        public TextAsset rules_baccarat_tw;

        [Space]
        public string rules_LuckyStarz;
        public TextAsset rules_LuckyStarz_en;
        public TextAsset rules_LuckyStarz_cn;
        public TextAsset rules_LuckyStarz_tw;

        [Space]
        public string terms_android;
        public TextAsset terms_android_en;
        public TextAsset terms_android_cn;
        public TextAsset terms_android_tw;

        [Space]
        public string terms_ios;
        public TextAsset terms_ios_en;
        public TextAsset terms_ios_cn;
        public TextAsset terms_ios_tw;

        [Space]
        public string conditions_android;
        public TextAsset conditions_android_en;
        public TextAsset conditions_android_cn;
        public TextAsset conditions_android_tw;

        [Space]
        public string conditions_ios;
        public TextAsset conditions_ios_en;
        public TextAsset conditions_ios_cn;
        public TextAsset conditions_ios_tw;

        [Space]
        public string terms_luckyStarz;
        public TextAsset terms_luckyStarz_en;
        public TextAsset terms_luckyStarz_cn;
        public TextAsset terms_luckyStarz_tw;

        [Space]
        public string conditions_luckyStarz;
        public TextAsset conditions_luckyStarz_en;
        public TextAsset conditions_luckyStarz_cn;
        public TextAsset conditions_luckyStarz_tw;
    }
}
