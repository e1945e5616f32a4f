/*
 * Runs Dialogue System sequences, subtitles and Lua calls against the built scene and checks their
 * effects: MasterAudio voices and their positions, the speaker's IsTalking animator flag, the
 * sequencer commands still running, bark and quest UI text, and errors printed to the log. Play is
 * the common path: it starts a sequence with a speaker found by path (or none) and the player as
 * listener, advances frames and returns the captured output. Most tests end by asserting that no
 * command is left running, so a command that fails must still finish. A Chat Mapper round trip
 * through a file under persistentDataPath is also covered.
 */
using System;
using System.IO;
using System.Text;
using Beldavik.Items;
using Beldavik.UI;
using DarkTonic.MasterAudio;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.ChatMapper;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Sequencer commands, bark subtitles, dialogue controls, Chat Mapper files and the quest tracker.</summary>
public class DialogueTests : SceneTest
{
    /// <summary>Plays the sequence (speaker by path, or none), runs frames and returns what was printed.</summary>
    static string Play(string sequence, string speaker = "Guard", int frames = 2)
    {
        return Capture(() =>
        {
            // A null speaker name passes a null transform, which is how the tests reach the
            // commands' no-speaker branches.
            DialogueManager.PlaySequence(sequence, speaker == null ? null : GameObject.Find(speaker).transform, GameScene.Player.transform);
            Frames(frames);
        });
    }

    static bool Talking(string npc) { return Find<Animator>(npc).GetBool("IsTalking"); }

    [Fact]
    public void Speak_PlaysAtTheSpeakerWithLipSyncUntilTheVoiceEnds()
    {
        Play("Speak(Guard_Hello)");
        Assert.Equal(new Vector3(3f, 0f, 5f), MasterAudio.GetPlayingVoices()[0].transform.position);
        Assert.True(Talking("Guard"));
        Frames(48); // 1.7 s after the start is not yet over
        // After 48 frames Speak is still the only running command. Three frames later the voice
        // has ended, the command is gone and the Guard has stopped talking.
        Assert.Equal(new[] { "Speak" }, DialogueManager.RunningCommands);
        Frames(3);
        Assert.Empty(DialogueManager.RunningCommands);
        Assert.False(Talking("Guard"));

        Assert.Contains("Speak() has no speaker", Play("Speak(Guard_Hello)", null));
        // With no speaker the voice still plays, but at the world origin instead of at the Guard's
        // (3, 0, 5).
        Assert.Equal(Vector3.zero, MasterAudio.GetPlayingVoices()[0].transform.position);
        // Lets the earlier voices finish before the error cases run.
        Frames(60);
        Assert.Contains("no sound group named 'Nope'", Play("Speak(Nope)"));
        Assert.Contains("Speak() sound name is an empty string", Play("Speak()"));
        Assert.Empty(DialogueManager.RunningCommands);

        // A speaker without lip sync still speaks to the end.
        Play("Speak(Guard_Hello)", "Dummy", 60);
        Assert.Empty(DialogueManager.RunningCommands);
    }

    [Fact]
    public void SpeakBark_EndsTheBarkWhenTheVoiceEnds()
    {
        // A bark has to be showing on the Guard for SpeakBark to end it. The bark UI is looked up
        // under Guard/BarkUI.
        DialogueManager.ShowSubtitle(GameObject.Find("Guard").transform, "Halt!");
        UnityUIBarkUI bark = Find<UnityUIBarkUI>("Guard/BarkUI");
        Play("SpeakBark(Guard_Bye)", "Guard", 20);
        Assert.True(bark.IsPlaying && Talking("Guard"));
        Frames(20); // 1.2 s of voice, well before the bark's own 4 s
        // By this point the voice is over, so the bark is no longer playing and its text object is
        // inactive.
        Assert.False(bark.IsPlaying);
        Assert.False(bark.barkText.gameObject.activeSelf);
        Assert.Empty(DialogueManager.RunningCommands);

        // Captain and Dummy both lack the BarkBridge component, so the command logs that and
        // finishes instead of waiting.
        Assert.Contains("SpeakBark() speaker has no BarkBridge component", Play("SpeakBark(Guard_Bye)", "Captain", 40));
        Assert.Contains("SpeakBark() speaker has no BarkBridge component", Play("SpeakBark(Guard_Bye)", "Dummy", 40));
        Assert.Empty(DialogueManager.RunningCommands);
    }

    [Fact]
    public void MAPlaySound_StopsAtOnce_WithLipSyncWaitsForTheEnd()
    {
        // Both commands run in one frame. The first plays Guard_Hello and ends at once, the empty
        // second one logs its error, and nothing is left running.
        string log = Play("MAPlaySound(Guard_Hello); MAPlaySound()", "Guard", 1);
        Assert.Contains("[audio] play Guard_Hello", log);
        Assert.Contains("MAPlaySound() sound name is an empty string", log);
        Assert.Empty(DialogueManager.RunningCommands);
        Frames(60);

        // The second argument names the object that lip-syncs, so the voice plays at the Guard's
        // (3, 0, 5) and the Guard talks even though the Captain is the sequence's speaker. The
        // command stays running until the voice ends, within 51 more frames.
        Play("MAPlaySoundWithLipSync(Guard_Hello, Guard)", "Captain");
        Assert.Equal(new Vector3(3f, 0f, 5f), MasterAudio.GetPlayingVoices()[0].transform.position);
        Assert.True(Talking("Guard"));
        Assert.Equal(new[] { "MAPlaySoundWithLipSync" }, DialogueManager.RunningCommands);
        Frames(51);
        Assert.Empty(DialogueManager.RunningCommands);
        Assert.False(Talking("Guard"));

        // No lip sync on the speaker, or no such sound: the command still ends.
        Play("MAPlaySoundWithLipSync(Guard_Hello, Dummy)", "Guard", 60);
        Assert.Contains("no sound group named 'Nope'", Play("MAPlaySoundWithLipSync(Nope, Guard)"));
        Assert.Empty(DialogueManager.RunningCommands);
    }

    [Fact]
    public void SetTimeout_SetsTheResponseTimeout()
    {
        // SetTimeout writes the parsed seconds into the display settings' response timeout.
        Play("SetTimeout(5)");
        Assert.Equal(5f, DialogueManager.DisplaySettings.inputSettings.responseTimeout);
    }

    [Fact]
    public void LoadLevel_ChangesTheSceneKeepingTheQuests()
    {
        QuestLog.SetQuestEntryState("Wolves", 2, QuestState.Success);
        // The first LoadLevel switches to Town before the empty second one logs its error. Quest
        // entry 2 of Wolves, set to Success beforehand, must survive the change.
        Assert.Contains("LoadLevel() level name is an empty string", Play("LoadLevel(Town); LoadLevel()"));
        Assert.Equal("Town", Beldavik.SceneManagement.SceneManager.ActiveSceneName);
        Assert.Equal(QuestState.Success, QuestLog.GetQuestEntryState("Wolves", 2));

        new GameObject("Levels").AddComponent<LevelManager>(); // the scene's LevelManager does it
        // With a LevelManager present the load goes through it, and the quest state still carries
        // over.
        Play("LoadLevel(Dungeon)");
        Assert.Equal("Dungeon", Beldavik.SceneManagement.SceneManager.ActiveSceneName);
        Assert.Equal(QuestState.Success, QuestLog.GetQuestEntryState("Wolves", 2));
    }

    [Fact]
    public void IncreaseGemShopTier_RaisesTheTierUpToTheHighest()
    {
        GemItemShop shop = Find<GemItemShop>("Player");
        Play("IncreaseGemShopTier()");
        // One call raises the tier to 2, but two more calls stop at 3, the highest tier.
        Assert.Equal(2, shop.ItemTier);
        Play("IncreaseGemShopTier(); IncreaseGemShopTier()");
        Assert.Equal(3, shop.ItemTier);

        UnityEngine.Object.Destroy(shop);
        // Once the shop component is destroyed, the command logs an error and still ends.
        Assert.Contains("IncreaseGemShopTier() global shop does not exist", Play("IncreaseGemShopTier()"));
        Assert.Empty(DialogueManager.RunningCommands);
    }

    [Fact]
    public void BarkSubtitle_ShowsInTheSpeakersBarkUIAndHidesTheResponses()
    {
        Frames(1);
        // The [em1] markup is stripped from the bark text, and showing a bark hides the response
        // menu.
        Capture(() => DialogueManager.ShowSubtitle(GameObject.Find("Guard").transform, "Halt, [em1]stranger[/em1]!"));
        Text text = Find<Text>("Guard/BarkUI/Text");
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal("Halt, stranger!", text.text);
        Assert.False(GameObject.Find("UI/Dialogue/ResponseMenu").activeSelf);

        // The Captain has no bark UI, so the subtitle is only logged with the "Null bark UI"
        // prefix.
        Assert.Contains("[log] Null bark UI: At ease.", Capture(() => DialogueManager.ShowSubtitle(GameObject.Find("Captain").transform, "At ease.")));
    }

    [Fact]
    public void DialogueControls_AreHiddenAtStart_UnassignedSkipped()
    {
        GameObject extra = new GameObject("Extra");
        // Adds a second controls component with only the subtitle set. At start-up every assigned
        // panel, including this new one, is hidden, and the unassigned controls are passed over.
        OverrideUnityUIDialogueControls controls = extra.AddComponent<OverrideUnityUIDialogueControls>();
        controls.subtitle = new UnityUISubtitleControls { panel = new GameObject("Panel") };
        Capture(() => Frames(1));
        foreach (string panel in new[] { "CaptainSubtitle", "CaptainReminder", "CaptainResponses", })
            Assert.False(GameObject.Find("UI/Dialogue/" + panel).activeSelf);
        Assert.False(controls.subtitle.panel.activeSelf);
    }

    [Fact]
    public void ChatMapper_SavesUtf16AndLoadsFromFileOrTextAsset()
    {
        ChatMapperProject project = new ChatMapperProject { Title = "Guard Talk" };
        project.Actors.Add(new Actor { ID = 1, Name = "Guard" });
        project.Actors.Add(new Actor { ID = 2, Name = "Captain" });
        string file = Path.Combine(Application.persistentDataPath, "guard.xml");
        // Save writes UTF-16 with a little-endian byte order mark (FF FE) and declares utf-16 in
        // the XML header.
        ChatMapperTools.Save(project, file);
        byte[] bytes = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { bytes[0], bytes[1] });
        Assert.Contains("encoding=\"utf-16\"", Encoding.Unicode.GetString(bytes));

        ChatMapperProject fromFile = ChatMapperTools.Load(file);
        // File.ReadAllText decodes the UTF-16 text, so the TextAsset overload receives a string
        // and must yield the same project as loading from the path. ToString lists the title and
        // then each actor as "ID Name".
        ChatMapperProject fromAsset = ChatMapperTools.Load(new TextAsset(File.ReadAllText(file)));
        Assert.Equal("Guard Talk: 1 Guard, 2 Captain", fromFile.ToString());
        Assert.Equal(fromFile.ToString(), fromAsset.ToString());
        // A document that is not a Chat Mapper project makes Load throw InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => ChatMapperTools.Load(new TextAsset("<Project Title='Other'/>")));
    }

    [Fact]
    public void QuestTracker_ShowsTheTrackedQuestAndFollowsLua()
    {
        Frames(1);
        GameObject title = GameObject.Find("UI/Quests/Title");
        // After the first frame the tracker shows the tracked Wolves quest: its title and its
        // active entries, one per line.
        Assert.Equal("Wolves at the Gate", title.GetComponent<Text>().text);
        Assert.Equal("Hunt three wolves\nReport to the Captain", Find<Text>("UI/Quests/Entries").text);

        QuestLog.SetQuestState("Wolves", QuestState.Success);
        // The tracker provides the Lua function UpdateQuestTracker. With Wolves succeeded, nothing
        // is tracked, the title is hidden and asking to track Herbs returns false.
        Lua.Run("UpdateQuestTracker()");
        UIQuestTracker tracker = Find<UIQuestTracker>("UI/Quests");
        Assert.Null(tracker.TrackedQuest);
        Assert.False(title.activeSelf);
        Assert.False(tracker.UpdateTracker("Herbs"));

        QuestLog.SetQuestState("Wolves", QuestState.Active);
        Lua.Run("UpdateQuestTracker()");
        Assert.True(title.activeSelf);
        tracker.ClearTracker();
        Assert.False(title.activeSelf);

        UnityEngine.Object.Destroy(tracker);
        // Destroying the tracker unregisters the Lua function, so the same call now reports an
        // unknown function.
        Assert.Contains("unknown function 'UpdateQuestTracker'", Capture(() => Lua.Run("UpdateQuestTracker()")));
    }

    [Fact]
    public void QuestTracker_EntryLoopAndFormattedText()
    {
        Frames(1);
        UIQuestTracker tracker = Find<UIQuestTracker>("UI/Quests");
        GameObject entries = GameObject.Find("UI/Quests/Entries");
        // Test gets three entries: an active one with [em4] markup, a failed one, and an active
        // one mixing [em2] with a [b] tag that is not emphasis markup.
        QuestLog.AddQuest("Test", "Test", QuestState.Active, true);
        QuestLog.AddQuestEntry("Test", "[em4]one[/em4]", QuestState.Active);
        QuestLog.AddQuestEntry("Test", "two", QuestState.Failure);
        QuestLog.AddQuestEntry("Test", "la[em2]s[/em2]t [b]", QuestState.Active);
        Assert.True(tracker.UpdateTracker("Test"));
        Assert.True(tracker.UpdateTracker("Test")); // again: the text starts over
        // Only active entries are listed, so the failed "two" is left out. The em tags are removed
        // and [b] is kept as plain text.
        Assert.Equal("one\nlast [b]", entries.GetComponent<Text>().text);

        QuestLog.SetQuestEntryState("Test", 1, QuestState.Success);
        tracker.UpdateTracker("Test");
        // Entry 1 has succeeded, so only the third entry remains.
        Assert.Equal("last [b]", entries.GetComponent<Text>().text);

        QuestLog.SetQuestEntryState("Test", 3, QuestState.Success);
        // With no active entries left, the quest is still tracked and its title shown, but the
        // entries text object is hidden.
        Assert.True(tracker.UpdateTracker("Test"));
        Assert.True(GameObject.Find("UI/Quests/Title").activeSelf);
        Assert.False(entries.activeSelf);
    }
}
