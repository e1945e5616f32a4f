/*
 * Sequencer command that loads the scene named by its first parameter. If a LevelManager is found,
 * the name is handed to it; otherwise the scene is loaded through SceneManager with
 * PersistentDataManager calls around the load. An empty name only logs a warning, and the command
 * always stops in the same call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
  public class SequencerCommandLoadLevel : SequencerCommand
  {
      public SequencerCommandLoadLevel()
      {
      }
      
      public void Start()
      {
          string levelName = GetParameter(0);
          if (string.IsNullOrEmpty(levelName))
          {
              if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: LoadLevel() level name is an empty string", new System.Object[]{"Dialogue System"}));
          }
          else
          {
              if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: LoadLevel({1})", new System.Object[]{"Dialogue System", parameters[0]}));

              LevelManager levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
              if (levelManager != null)
              {
                  levelManager.LoadLevel(levelName);
              }
              else
              {
                  // Without a LevelManager, state is recorded and the unload is announced before
                  // LoadScene is called, and Apply is called after it.
                  PersistentDataManager.Record();
                  PersistentDataManager.LevelWillBeUnloaded();
                  SceneManager.LoadScene(levelName);
                  PersistentDataManager.Apply();
              }
          }
          Stop();
      }
  }
}
