/*
 * Sequencer command that asks the player controller's gem item shop to increase its item tier and
 * finishes within the same Start call, so it never holds up the sequence.
 */
using UnityEngine;
using System;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
  public class SequencerCommandIncreaseGemShopTier : SequencerCommand
  {
      public SequencerCommandIncreaseGemShopTier()
      {
      }

      public void Start()
      {
          PlayerController playerController = PlayerController.GetInstance();
          // Both the singleton and its shop must exist; if either is null the tier is left
          // unchanged and only a warning is logged.
          if(playerController != null && playerController.GemItemShop != null)
          {
              playerController.GemItemShop.IncreaseItemTier();

              if (DialogueDebug.LogInfo) Debug.Log(string.Format("{0}: Sequencer: IncreaseGemShopTier()", new System.Object[] { "Dialogue System" }));
          }
          else
          {
              if (DialogueDebug.LogWarnings) Debug.LogWarning(string.Format("{0}: Sequencer: IncreaseGemShopTier() global shop does not exist", new System.Object[] { "Dialogue System" }));
          }
          Stop();          
      }
  }
}
