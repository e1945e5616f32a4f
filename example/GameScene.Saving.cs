// The host's part for saving: what the class animators' controllers start with for quick saves.
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// The class prefabs' animators start with Saving_Allowed on (the Ranger's controller: its
    /// Saving_AllowedBase and Saving_AllowedAttack), as their controllers' idle states allow
    /// saving; quick saves go to Application.persistentDataPath/quicksave.xml.
    /// </summary>
    static partial void BuildSaving()
    {
        foreach (PlayerClassType type in new[] { PlayerClassType.Warrior, PlayerClassType.Ranger, PlayerClassType.Mage })
        {
            ClassPrefab(type).GetComponent<Animator>().SetBool("Saving_Allowed", true);
        }
        ClassPrefab(PlayerClassType.Ranger).GetComponent<Animator>().SetBool("Saving_AllowedBase", true);
        ClassPrefab(PlayerClassType.Ranger).GetComponent<Animator>().SetBool("Saving_AllowedAttack", true);
    }
}
