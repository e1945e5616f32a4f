// Stand-in for the Dialogue System asset's subtitle types: a line of text with its speaker.
using System.Text.RegularExpressions;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>A line to show and who speaks it.</summary>
    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public FormattedText formattedText;

        /// <summary>Host: a line of text spoken by speaker.</summary>
        public Subtitle(Transform speaker, string text)
        {
            speakerInfo = new CharacterInfo(speaker);
            formattedText = FormattedText.Parse(text, DialogueManager.MasterDatabase.emphasisSettings);
        }
    }

    /// <summary>A conversation participant.</summary>
    public class CharacterInfo
    {
        public Transform transform;

        public CharacterInfo(Transform transform)
        {
            this.transform = transform;
        }
    }

    /// <summary>Dialogue text with its markup tags removed.</summary>
    public class FormattedText
    {
        private static readonly Regex s_emphasisTags = new Regex(@"\[/?em[1-4]\]");

        public string text;

        public FormattedText(string text)
        {
            this.text = text;
        }

        /// <summary>The raw text without its [em1]..[em4] and [/em1]..[/em4] tags.</summary>
        public static FormattedText Parse(string rawText, EmphasisSetting[] emphasisSettings)
        {
            return new FormattedText(string.IsNullOrEmpty(rawText) ? string.Empty : s_emphasisTags.Replace(rawText, string.Empty));
        }
    }
}
