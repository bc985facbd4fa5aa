/*
 * A singleton that looks up text by key; getLang indexes the dictionary directly, so an absent key
 * throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;
using Call911.General;

namespace Call911.Managers
{
    public class LanguageManager : Singleton<LanguageManager> {

        private Dictionary<string, string> languages = new Dictionary<string, string>();

        protected override void InitializeSingleton()
        {
            
        }

        public string getLang(string key)
        {
            return languages[key];
        }
    }
}
