// The host's part: the dialogue area of the example scene (NPCs, dialogue UI, gem shop, voices, quests).
using Beldavik.Items;
using Beldavik.UI;
using DarkTonic.MasterAudio;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// The Guard (lip sync, bark UI), UI/Dialogue (bark subtitles, response menu), the Captain (override
    /// controls), the gem shop on the Player, the voice groups, the quests and UI/Quests (quest tracker).
    /// </summary>
    static partial void BuildDialogue()
    {
        GameObject guard = Root("Guard");
        guard.transform.position = new Vector3(3f, 0f, 5f);
        guard.AddComponent<Animator>();
        guard.AddComponent<SalsaLipSyncBridge>();
        guard.AddComponent<BarkBridge>();
        GameObject barkUI = Child(guard, "BarkUI", typeof(RectTransform));
        UnityUIBarkUI bark = barkUI.AddComponent<UnityUIBarkUI>();
        bark.barkText = Child(barkUI, "Text", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        bark.barkText.gameObject.SetActive(false);

        GameObject dialogue = Child(UI, "Dialogue", typeof(RectTransform));
        UnityUIBarkSubtitleDialogueUI dialogueUI = dialogue.AddComponent<UnityUIBarkSubtitleDialogueUI>();
        dialogueUI.responseMenu.panel = Child(dialogue, "ResponseMenu", typeof(RectTransform));

        // The Captain talks (lip sync) but has no bark UI nor BarkBridge; its own subtitle and
        // response panels sit under UI/Dialogue.
        GameObject captain = Root("Captain");
        captain.transform.position = new Vector3(-3f, 0f, 5f);
        captain.AddComponent<Animator>();
        captain.AddComponent<SalsaLipSyncBridge>();
        OverrideUnityUIDialogueControls controls = captain.AddComponent<OverrideUnityUIDialogueControls>();
        controls.subtitle = new UnityUISubtitleControls { panel = Child(dialogue, "CaptainSubtitle", typeof(RectTransform)) };
        controls.subtitleReminder = new UnityUISubtitleControls { panel = Child(dialogue, "CaptainReminder", typeof(RectTransform)) };
        controls.responseMenu = new UnityUIResponseMenuControls { panel = Child(dialogue, "CaptainResponses", typeof(RectTransform)) };

        // The gem shop, at tier 1 of three, wired into the player's controller.
        GemItemShop shop = Set(Player.AddComponent<GemItemShop>(), "m_highestTier", 3);
        Set(Player.GetComponent<PlayerController>(), "m_gemItemShop", shop);

        MasterAudio.AddSoundGroup("Guard_Hello", 1.5f);
        MasterAudio.AddSoundGroup("Guard_Bye", 1f);

        QuestLog.AddQuest("Wolves", "Wolves at the Gate", QuestState.Active, true);
        QuestLog.AddQuestEntry("Wolves", "Talk to the [em1]Guard[/em1]", QuestState.Success);
        QuestLog.AddQuestEntry("Wolves", "Hunt [em2]three[/em2] wolves", QuestState.Active);
        QuestLog.AddQuestEntry("Wolves", "Report to the [em3]Captain[/em3]", QuestState.Active);
        QuestLog.AddQuest("Herbs", "Healing Herbs", QuestState.Active, false);
        QuestLog.AddQuestEntry("Herbs", "Pick five herbs", QuestState.Active);

        GameObject quests = Child(UI, "Quests", typeof(RectTransform));
        UIQuestTracker tracker = quests.AddComponent<UIQuestTracker>();
        Set(tracker, "m_questTitle", Child(quests, "Title", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
        Set(tracker, "m_activeEntryDescription", Child(quests, "Entries", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
    }
}
