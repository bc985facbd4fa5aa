/*
 * Shows one conversation choice as a button and, when it is clicked, passes that choice back to
 * the TalkDetailsPanel given in setOption, which must be called before any click.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Call911.GUI
{
    public class TalkButton : MonoBehaviour
    {
        TalkDetailsPanel conversation;
        ConversationElement element;
        public Text text;
        private char[] delims = new[] { ' ', ',', '.', '\n' };

        public void setOption(ConversationElement ce, TalkDetailsPanel tdp)

        {
            element = ce;
            string toSet = ce.getButtonText();

            if (toSet.Length > 100)
            {
                // Text over 100 characters is cut at the last space, comma, period or newline
                // after index 70 and marked "[...]". For example, 120 characters whose last break
                // is at 95 keep the first 95.
                toSet = ce.getButtonText().Substring(0, ce.getButtonText().Substring(70).LastIndexOfAny(delims) + 70) + " [...]";
            }
            text.text = toSet;
            conversation = tdp;
            GetComponent<Button>().onClick.AddListener(optionChosen);


        }

        public ConversationElement getElement()
        {
            return element;
        }

        public void optionChosen()
        {
            conversation.optionChosen(element);
        }

    }
}
