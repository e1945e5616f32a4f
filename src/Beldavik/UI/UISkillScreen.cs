using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TeamUtility.IO;

namespace Beldavik.UI
{
    /// <summary>
    /// Displays the skill info for each available skill and let the player states the available skill points.
    /// </summary>
    public class UISkillScreen : MenuState
    {
        /// <summary>
        /// The MenuStateMachine of the UIMenu will be in charge of controlling
        /// when this UI should be shown or hidden.
        /// </summary>
        [SerializeField, Header("Parameters")]
        private MenuStateMachine m_menuStateMachine;

        /// <summary>
        /// Generic dialog used to show info messages.
        /// </summary>
        [SerializeField]
        private UIDialogBox m_dialogBox;

        /// <summary>
        /// Text used to show the current amount of gold the player has.
        /// </summary>
        [SerializeField]
        private Text m_playerGold;

        /// <summary>
        /// Text used to show the selected skill's name.
        /// </summary>
        [SerializeField]
        private Text m_skillName;

        /// <summary>
        /// Text used to show the current rank of the selected skill.
        /// </summary>
        [SerializeField]
        private Text m_skillRank;

        /// <summary>
        /// Text used to show the description of the rank the skill is currently in.
        /// </summary>
        [SerializeField]
        private Text m_currentRankStats;

        /// <summary>
        /// Text used to show the description of the rank the skill is going to
        /// reach after unlocking it.
        /// </summary>
        [SerializeField]
        private Text m_nextRankStats;

        /// <summary>
        /// Text used to show the level requirement in order to unlock the skill's next rank.
        /// </summary>
        [SerializeField]
        private Text m_nextRankRequiredLevel;

        /// <summary>
        /// Text used to show the amount of gold required in order to unlock the skill's next rank.
        /// </summary>
        [SerializeField]
        private Text m_nextRankRequiredGold;

        /// <summary>
        /// Image used in addition to the "m_nextRankRequiredGold" text.
        /// </summary>
        [SerializeField]
        private Image m_nextRankRequiredGoldIcon;

        /// <summary>
        /// Used to unlock the selected skill's next rank.
        /// </summary>
        [SerializeField]
        private Button m_unlockRankButton;

        /// <summary>
        /// Used to add the skill to one of the available player's equip slots.
        /// </summary>
        [SerializeField]
        private Button m_equipSkillButton;

        /// <summary>
        /// Used to remove the skill from the equip slot assigned to the skill.
        /// </summary>
        [SerializeField]
        private Button m_unequipSkillButton;

        /// <summary>
        /// Row of skill slots available to display. The row of visible slots
        /// scrolls horizontally when navigating through the skill list.
        /// </summary>
        [SerializeField]
        private UISkillSlot[] m_slots;

        /// <summary>
        /// Buttons being used to show one of the player's available classes' skill list.
        /// </summary>
        [SerializeField]
        private PlayerClassTab[] m_tabs;

        /// <summary>
        /// Horizontal spacing between the skill slots.
        /// </summary>
        [SerializeField]
        private float m_slotSpacing;

        /// <summary>
        /// Speed that the skill slots scroll horizontally.
        /// </summary>
        [SerializeField]
        private float m_slotScrollSpeed;

        /// <summary>
        /// Reference to the PlayerController component of the player.
        /// </summary>
        private PlayerController m_playerController;

        /// <summary>
        /// Reference to the SkillManager component of the player.
        /// </summary>
        private SkillManager m_skillManager;

        /// <summary>
        /// Reference to the PlayerCharacter component of the player.
        /// </summary>
        private PlayerCharacter m_playerCharacter;

        /// <summary>
        /// Reference to the PlayerClassManager component of the player.
        /// </summary>
        private PlayerClassManager m_classManager;

        /// <summary>
        /// The player class being displayed.
        /// </summary>
        private PlayerClassType m_playerClass;

        /// <summary>
        /// The index of the current skill slot selected.
        /// </summary>
        private int m_selectedSlot;

        /// <summary>
        /// The extra skill slot used to smoothly display the next skill in the list.
        /// </summary>
        private int m_extraSlot;

        /// <summary>
        /// Scroll direction the skill slots are displaying.
        /// </summary>
        private int m_scrollDirection;

        /// <summary>
        /// Flag used to determined if the skill slots are being scrolled horizontally.
        /// </summary>
        private bool m_isChangingSlots;

        /// <summary>
        /// Needs the player object from PlayerController.GetInstance() to exist, with SkillManager,
        /// PlayerCharacter, PlayerClassManager and Inventory components. They are read once here
        /// and cached.
        /// </summary>
        private void Start()
        {
            m_playerController = PlayerController.GetInstance();
            m_skillManager = m_playerController.GetComponent<SkillManager>();
            m_playerCharacter = m_playerController.GetComponent<PlayerCharacter>();
            m_classManager = m_playerController.GetComponent<PlayerClassManager>();

            // Display the warrior skill list by default.
            m_playerClass = PlayerClassType.Warrior;

            // Other flags initialization
            m_isChangingSlots = false;
            
            // Subscribe to the Inventory gold value changed event in order
            // to update the shown gold text when it changes.
            Inventory inventory = m_playerController.GetComponent<Inventory>();
            // The event only reports changes, so the current gold is also written right away.
            inventory.GoldValueChanged += HandleGoldValueChanged;
            m_playerGold.text = inventory.Gold.ToString();

            // Subscribe to the tabs clicked event.
            foreach (PlayerClassTab tab in m_tabs)
            {
                tab.Clicked += HandleTabClicked;
            }
        }

        private void Update()
        {
            // Only opening is handled here, and only while the screen is closed.
            if (!IsOpen && InputManager.GetButtonDown("SkillWindow"))
            {
                Open();
            }
        }

        /// <summary>
        /// Unsubscribe to this component's subscribed events.
        /// </summary>
        private void OnDestroy()
        {
            // If the object was never enabled, Start never ran and m_playerController is null. In
            // that case the gold handler was never added.
            if (m_playerController != null)
            {
                Inventory inventory = m_playerController.GetComponent<Inventory>();
                inventory.GoldValueChanged -= HandleGoldValueChanged;
            }
            
            // Removing a handler that was never added has no effect, so this loop runs whether or
            // not Start did.
            foreach (var tab in m_tabs)
            {
                tab.Clicked -= HandleTabClicked;
            }
        }

        /// <summary>
        /// Invoked when the menu is opened.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // Pauses on enter and unpauses in OnExit, so the two calls must stay paired.
            TimeManager.Pause();

            // Set the unlocked player class tabs.
            foreach (PlayerClassTab tab in m_tabs)
            {
                // Tabs of locked classes stay visible but cannot be clicked.
                tab.Interactable = m_classManager.IsPlayerClassUnlocked(tab.Content);
            }

            // Initially show the player's current class skill list.
            ShowClassSkills(m_playerController.CurrentClass.Type);
        }

        /// <summary>
        /// Invoked when the menu is hidden.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            TimeManager.UnPause();
        }

        /// <summary>
        /// Open the skill screen.
        /// </summary>
        public void Open()
        {
            if (!IsOpen)
            {
                // Guarded so a second call does not push the same state again.
                m_menuStateMachine.PushState(ID);
            }
        }

        /// <summary>
        /// Close the skill screen.
        /// </summary>
        public void Close()
        {
            if (IsOpen)
            {
                // Guarded so a call made while closed does not pop another menu state.
                m_menuStateMachine.PopState();
            }
        }

        /// <summary>
        /// Unlock the next rank of the selected skill.
        /// </summary>
        public void UnlockNextRank()
        {
            // Every action is ignored while the slots scroll, because until the scroll ends
            // m_selectedSlot still names the slot being left.
            if (m_isChangingSlots)
            {
                return;
            }

            Skill skill = GetSkill(m_slots[m_selectedSlot].SkillIndex);
            if (skill != null)
            {
                // Returns false when the rank can't be unlocked; the display is only refreshed on
                // success.
                bool success = m_skillManager.UnlockNextRank(m_playerClass, skill.ID);
                if (success)
                {
                    m_slots[m_selectedSlot].EquipSlotIndex = m_skillManager.FindEquipSlotBySkill(m_playerClass, skill.ID);
                    m_equipSkillButton.gameObject.SetActive(m_slots[m_selectedSlot].EquipSlotIndex < 0);
                    m_unequipSkillButton.gameObject.SetActive(m_slots[m_selectedSlot].EquipSlotIndex >= 0);
                    // Equip and unequip become usable once the first rank is unlocked, when
                    // CurrentRankIndex goes from -1 to 0.
                    m_equipSkillButton.interactable = skill.CurrentRankIndex >= 0;
                    m_unequipSkillButton.interactable = skill.CurrentRankIndex >= 0;
                    m_unlockRankButton.interactable = m_skillManager.CanUnlockNextRank(m_playerClass, skill.ID);
                    ShowSkillStats(skill);
                }
            }
        }

        /// <summary>
        /// Equip the selected skill from the player's equip slots.
        /// </summary>
        public void EquipCurrentSkill()
        {
            if (m_isChangingSlots)
            {
                return;
            }

            Skill skill = GetSkill(m_slots[m_selectedSlot].SkillIndex);
            // Only a skill that is not already in an equip slot can be equipped.
            if (skill != null && m_slots[m_selectedSlot].EquipSlotIndex < 0)
            {
                // Returns the equip slot used, or a negative value when every slot is taken.
                int equipslot = m_skillManager.EquipSkill(m_playerClass, skill.ID);
                if (equipslot >= 0)
                {
                    m_slots[m_selectedSlot].EquipSlotIndex = equipslot;
                    m_equipSkillButton.gameObject.SetActive(false);
                    m_unequipSkillButton.gameObject.SetActive(true);
                }
                else
                {
                   m_slots[m_selectedSlot].EquipSlotIndex = -1;
                   ShowDialog("All skill slots are full. Free one of the slots in order to equip a new skill.");
                }
            }
        }

        /// <summary>
        /// Unequip the selected skill form the player's equip slots.
        /// </summary>
        public void UnequipCurrentSkill()
        {
            if (m_isChangingSlots)
            {
                return;
            }

            if (m_slots[m_selectedSlot].EquipSlotIndex >= 0)
            {
                // Skills are unequipped by equip slot index, not by skill ID, so this relies on
                // EquipSlotIndex being current.
                m_skillManager.UnequipSkill(m_playerClass, m_slots[m_selectedSlot].EquipSlotIndex);
                m_slots[m_selectedSlot].EquipSlotIndex = -1;
                m_equipSkillButton.gameObject.SetActive(true);
                m_unequipSkillButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Selects the next skill in the list and show it to the right.
        /// </summary>
        public void SelectNextSkill()
        {
            if (!m_isChangingSlots)
            {
                // The coroutine sets the flag before its first yield, so a second press in the
                // same frame is already refused.
                StartCoroutine(InternalSelectNextSkill());
            }
        }

        /// <summary>
        /// Selects the previous skill in the list and show it to the left.
        /// </summary>
        public void SelectPreviousSkill()
        {
            if (!m_isChangingSlots)
            {
                StartCoroutine(InternalSelectPreviousSkill());
            }
        }

        /// <summary>
        /// Selects the next skill in the list and show it to the right.
        /// </summary>
        private IEnumerator InternalSelectNextSkill()
        {
            int skillCount = GetSkillCount();
            // Also ends here when the class has no skills. The selected slot is then hidden with
            // SkillIndex -1, and -1 >= 0 - 1.
            if (m_slots[m_selectedSlot].SkillIndex >= skillCount - 1)
            {
                // The skill list is already showing the last skill, so skip the process.
                yield break;
            }

            // Set before the first yield, so other presses and tab clicks are refused from this
            // frame on.
            m_isChangingSlots = true;

            // Turning from a leftward scroll: pick the extra slot for the right side.
            if (m_scrollDirection < 0 && m_slots[m_selectedSlot].SkillIndex + m_slots.Length / 2 < skillCount)
            {
                // On turning, the slots already hold the skills N/2 either side of the selection;
                // only the extra slot changes: the slot N/2 after the selected one, wrapping
                // around. The increment after the scroll then advances it.
                m_extraSlot = (m_selectedSlot + m_slots.Length / 2) % m_slots.Length;
            }

            // Remembered so that the next move knows which side the extra slot is on.
            m_scrollDirection = 1;

            // Deselect the currently selected skill slot and start the horizontal scrolling.
            m_slots[m_selectedSlot].OnDeselect(smooth: true);
            // SelectSkillSlot runs only after every slot has reached its destination. Slot indices
            // wrap like a ring buffer: with 5 slots, moving next from slot 4 selects slot 0.
            yield return StartCoroutine(ScrollSlotsToShowNext());

            // Select the next skill slot after scrolling has finished.
            SelectSkillSlot(m_selectedSlot < m_slots.Length - 1 ? m_selectedSlot + 1 : 0, smoothSelect: true);

            // Assign a skill to the extra slot.
            if (m_slots[m_selectedSlot].SkillIndex + m_slots.Length / 2 < skillCount)
            {
                // The extra slot advances one place around the ring and is loaded with the skill
                // N/2 ahead of the new selection. For example, with 5 slots, selecting skill 4
                // loads skill 6, which needs at least 7 skills.
                m_extraSlot++;
                if (m_extraSlot >= m_slots.Length)
                {
                    m_extraSlot = 0;
                }

                // Show the extra slot in the next position (right direction) but off screen.
                m_slots[m_extraSlot].RectTransform.anchoredPosition = Vector2.right * (m_slots.Length / 2) * m_slotSpacing;

                Skill skill = GetSkill(m_slots[m_selectedSlot].SkillIndex + m_slots.Length / 2);
                m_slots[m_extraSlot].Show();
                m_slots[m_extraSlot].SetIcon(skill.SkillWindowIcon);
                m_slots[m_extraSlot].SkillIndex = m_slots[m_selectedSlot].SkillIndex + m_slots.Length / 2;
            }
            
            // Add a short delay to avoid an endless navigation loop when using gamepad buttons.
            // The UnityEngine.EventSystems.EventSystem skips any selectable component update
            // until they are not in transition (a Selectable can't be in transition and in
            // selected state at the same time).
            yield return StartCoroutine(Utility.WaitForSecondsUnscaled(0.1f));
            // Cleared only after the short delay. If the coroutine is cut off before this line,
            // ShowClassSkills clears the flag the next time the screen opens.
            m_isChangingSlots = false;
        }

        /// <summary>
        /// Smoothly scrolls the skill slots to the right in order to show the next slot.
        /// </summary>
        private IEnumerator ScrollSlotsToShowNext()
        {
            // Destinations are fixed once, one spacing left of where each slot starts.
            var destPositions = new Vector2[m_slots.Length];
            for (int i = 0; i < destPositions.Length; ++i)
            {
                destPositions[i] = m_slots[i].RectTransform.anchoredPosition;
                destPositions[i] -= Vector2.right * m_slotSpacing;
            }

            float lerpTime = 0.0f;
            // Each frame lerps from the current position with a growing t, so the motion eases
            // out. Because t reaches 1 inside the loop, every slot ends exactly on its
            // destination. The scroll takes about 1 / m_slotScrollSpeed seconds, e.g. 0.2 s at
            // speed 5. m_slotScrollSpeed must be above 0, or the loop never ends.
            while (lerpTime < 1.0f)
            {
                // Uses TimeManager's unscaled delta because the screen pauses time while open.
                lerpTime += m_slotScrollSpeed * TimeManager.unscaledDeltaTime;
                for (int i = 0; i < m_slots.Length; ++i)
                {
                    m_slots[i].RectTransform.anchoredPosition = Vector2.Lerp(
                        m_slots[i].RectTransform.anchoredPosition, destPositions[i], lerpTime);
                }
                
                yield return null;
            }
        }

        /// <summary>
        /// Selects the previous skill in the list and show it to the left.
        /// </summary>
        private IEnumerator InternalSelectPreviousSkill()
        {
            int skillCount = GetSkillCount();
            // Also ends here when there are no skills, since the hidden slot's SkillIndex is -1.
            if (m_slots[m_selectedSlot].SkillIndex <= 0)
            {
                // The skill list is already showing the first skill, so skip the process.
                yield break;
            }

            // As in InternalSelectNextSkill, set before the first yield.
            m_isChangingSlots = true;
            
            // Turning from a rightward scroll: pick the extra slot for the left side.
            if (m_scrollDirection > 0 && m_slots[m_selectedSlot].SkillIndex - m_slots.Length / 2 >= 0)
            {
                // Mirror of the rightward case: the slot N/2 before the selected one, wrapping
                // around. The decrement after the scroll then moves it back.
                m_extraSlot = (m_selectedSlot + m_slots.Length - m_slots.Length / 2) % m_slots.Length;
            }

            // Remembered so that the next move knows which side the extra slot is on.
            m_scrollDirection = -1;

            // Deselect the currently selected skill slot and start the horizontal scrolling.
            m_slots[m_selectedSlot].OnDeselect(smooth: true);
            // Wraps the other way: from slot 0, moving to the previous skill selects the last
            // slot.
            yield return StartCoroutine(ScrollSlotsToShowPrevious());

            // Select the previous skill slot after scrolling has finished.
            SelectSkillSlot(m_selectedSlot > 0 ? m_selectedSlot - 1 : m_slots.Length - 1, smoothSelect: true);

            // Assign a skill to the extra slot.
            if (m_slots[m_selectedSlot].SkillIndex - m_slots.Length / 2 >= 0)
            {
                // The extra slot moves back one place and takes the skill N/2 behind the new
                // selection. For example, with 5 slots, selecting skill 4 loads skill 2.
                m_extraSlot--;
                if (m_extraSlot < 0)
                {
                    m_extraSlot = m_slots.Length - 1;
                }

                // Show the extra slot in the previous position (left direction) but off screen.
                m_slots[m_extraSlot].RectTransform.anchoredPosition = -Vector2.right * (m_slots.Length / 2) * m_slotSpacing;

                Skill skill = GetSkill(m_slots[m_selectedSlot].SkillIndex - m_slots.Length / 2);
                m_slots[m_extraSlot].Show();
                m_slots[m_extraSlot].SetIcon(skill.SkillWindowIcon);
                m_slots[m_extraSlot].SkillIndex = m_slots[m_selectedSlot].SkillIndex - m_slots.Length / 2;
            }
            
            // Add a short delay to avoid an endless navigation loop when using gamepad buttons.
            // The UnityEngine.EventSystems.EventSystem skips any selectable component update
            // until they are not in transition (a Selectable can't be in transition and in
            // selected state at the same time).
            yield return StartCoroutine(Utility.WaitForSecondsUnscaled(0.1f));
            m_isChangingSlots = false;
        }

        /// <summary>
        /// Smoothly scrolls the skill slots to the left in order to show the next slot.
        /// </summary>
        private IEnumerator ScrollSlotsToShowPrevious()
        {
            // Same as ScrollSlotsToShowNext with the offset reversed; the same speed rule applies.
            var destPositions = new Vector2[m_slots.Length];
            for (int i = 0; i < destPositions.Length; ++i)
            {
                destPositions[i] = m_slots[i].RectTransform.anchoredPosition;
                destPositions[i] += Vector2.right * m_slotSpacing;
            }

            float lerpTime = 0.0f;
            while (lerpTime < 1.0f)
            {
                lerpTime += m_slotScrollSpeed * TimeManager.unscaledDeltaTime;
                for (int i = 0; i < m_slots.Length; ++i)
                {
                    m_slots[i].RectTransform.anchoredPosition = Vector2.Lerp(
                        m_slots[i].RectTransform.anchoredPosition, destPositions[i], lerpTime);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Shows the skil list for the specified player class.
        /// </summary>
        /// <param name="classType">Player class to show.</param>
        private void ShowClassSkills(PlayerClassType classType)
        {
            // Set first, because GetSkillCount and GetSkill both read m_playerClass.
            m_playerClass = classType;
            int skillCount = GetSkillCount();
            for (int i = 0; i < m_slots.Length; ++i)
            {
                // Set starting position outside the visible slot area.
                m_slots[i].RectTransform.anchoredPosition = Vector2.right * i * m_slotSpacing;

                // Slots past the skill count are hidden, which also resets their SkillIndex and
                // EquipSlotIndex to -1.
                if (i < skillCount)
                {
                    Skill skill = GetSkill(i);
                    m_slots[i].SkillIndex = i;
                    m_slots[i].Show();
                    m_slots[i].SetIcon(skill.SkillWindowIcon);
                    
                    // Set the first slot as the default selected slot.
                    if (i > 0)
                    {
                        m_slots[i].OnDeselect(smooth: false);
                    }
                }
                else
                {
                    m_slots[i].Hide();
                }
            }

            // If we have skills to display, select the first slot.
            if (skillCount > 0)
            {
                // Only called when there is a skill. With none, slot 0 is hidden with SkillIndex
                // -1, and SelectSkillSlot would index the skill list with -1.
                SelectSkillSlot(index: 0, smoothSelect: false);
            }
            else
            {
                // For now there is no skill for this player class, so we simply
                // clear all the text fields and disabled the skill options buttons.
                m_unlockRankButton.interactable = false;
                m_equipSkillButton.interactable = false;
                m_unequipSkillButton.interactable = false;
                HideSkillStats();
            }

            // Matches the layout above. With 5 slots, the extra slot is slot 2, two spacings right
            // of the selection, and the next scroll is rightward.
            m_extraSlot = m_slots.Length / 2;
            m_scrollDirection = 1;
            // Also clears a flag that a stopped scroll coroutine may have left set.
            m_isChangingSlots = false;

            // Update the player class tabs display settings.
            foreach (var tab in m_tabs)
            {
                tab.OnContentChanged(m_playerClass);
            }
        }

        /// <summary>
        /// Returns the skill from the specified player class and skill index.
        /// </summary>
        /// <param name="index">The zero-order skill index.</param>
        /// <returns>The skill at the specified index.</returns>
        private Skill GetSkill(int index)
        {
            // Any class other than Warrior and Ranger reads the mage list. The index must lie
            // within that class's list.
            if (m_playerClass == PlayerClassType.Warrior)
            {
                return SkillDatabase.WarriorSkills[index];
            }

            if (m_playerClass == PlayerClassType.Ranger)
            {
                return SkillDatabase.RangerSkills[index];
            }

            return SkillDatabase.MageSkills[index];
        }

        /// <summary>
        /// Returns the number of skills the specified player class has.
        /// </summary>
        /// <returns>Number of skills the player class has.</returns>
        private int GetSkillCount()
        {
            // Uses the same class-to-list mapping as GetSkill.
            if (m_playerClass == PlayerClassType.Warrior)
            {
                return SkillDatabase.WarriorSkills.Count;
            }

            if (m_playerClass == PlayerClassType.Ranger)
            {
                return SkillDatabase.RangerSkills.Count;
            }

            return SkillDatabase.MageSkills.Count;
        }

        /// <summary>
        /// Selects the slot at the specified index, also updating the skill stats.
        /// </summary>
        /// <param name="index">The slot index to select.</param>
        /// <param name="smoothSelect">Indicates if the selection should be a smooth transition.</param>
        private void SelectSkillSlot(int index, bool smoothSelect = true)
        {
            // The slot must hold a valid SkillIndex.
            m_selectedSlot = index;
            m_slots[index].OnSelect(smoothSelect);

            Skill skill = GetSkill(m_slots[index].SkillIndex);
            // Looked up on every selection rather than cached, so the buttons reflect the skill
            // manager's current equip slots.
            m_slots[index].EquipSlotIndex = m_skillManager.FindEquipSlotBySkill(m_playerClass, skill.ID);
            m_equipSkillButton.gameObject.SetActive(m_slots[index].EquipSlotIndex < 0);
            m_unequipSkillButton.gameObject.SetActive(m_slots[index].EquipSlotIndex >= 0);
            m_equipSkillButton.interactable = skill.CurrentRankIndex >= 0;
            m_unequipSkillButton.interactable = skill.CurrentRankIndex >= 0;
            m_unlockRankButton.interactable = m_skillManager.CanUnlockNextRank(m_playerClass, skill.ID);
            ShowSkillStats(skill);
        }

        /// <summary>
        /// Shows the specified skill's stats in the skill window.
        /// </summary>
        /// <param name="skill">The skill whose stats will be shown.</param>
        private void ShowSkillStats(Skill skill)
        {
            m_skillName.gameObject.SetActive(true);
            m_skillName.text = skill.Name;

            m_skillRank.gameObject.SetActive(true);
            // CurrentRankIndex is -1 while no rank is unlocked, so a locked skill with 3 ranks
            // reads "Rank 0/3".
            m_skillRank.text = string.Format("Rank {0}/{1}", skill.CurrentRankIndex + 1, skill.NumberOfRanks);

            if (skill.CurrentRankIndex >= 0)
            {
                m_currentRankStats.gameObject.SetActive(true);
                m_currentRankStats.text = skill.CurrentRank.Stats;
            }
            else
            {
                m_currentRankStats.gameObject.SetActive(false);
            }

            // A next rank exists while the index is below the last one. With 3 ranks, index 2
            // hides all the next-rank fields.
            if (skill.CurrentRankIndex < skill.NumberOfRanks - 1)
            {
                var rank = skill.GetRank(skill.CurrentRankIndex + 1);
                m_nextRankStats.gameObject.SetActive(true);
                m_nextRankStats.text = "Next Rank: " + rank.Stats;

                // The level note appears only while the player is below the requirement; the price
                // is shown either way.
                if (m_playerCharacter.Level < rank.RequiredLevel)
                {
                    m_nextRankRequiredLevel.gameObject.SetActive(true);
                    m_nextRankRequiredLevel.text = string.Format(
                        "Reach level {0} to unlock the next rank", rank.RequiredLevel);
                }
                else
                {
                    m_nextRankRequiredLevel.gameObject.SetActive(false);
                }
                
                m_nextRankRequiredGoldIcon.gameObject.SetActive(true);
                m_nextRankRequiredGold.gameObject.SetActive(true);
                m_nextRankRequiredGold.text = rank.Price.ToString();
            }
            else
            {
                m_nextRankStats.gameObject.SetActive(false);
                m_nextRankRequiredLevel.gameObject.SetActive(false);
                m_nextRankRequiredGoldIcon.gameObject.SetActive(false);
                m_nextRankRequiredGold.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides all skill stat visual objects from the skill window.
        /// </summary>
        private void HideSkillStats()
        {
            m_skillName.gameObject.SetActive(false);
            m_skillRank.gameObject.SetActive(false);
            m_currentRankStats.gameObject.SetActive(false);
            m_nextRankStats.gameObject.SetActive(false);
            m_nextRankRequiredLevel.gameObject.SetActive(false);
            m_nextRankRequiredGoldIcon.gameObject.SetActive(false);
            m_nextRankRequiredGold.gameObject.SetActive(false);
        }

        /// <summary>
        /// Invoked when the player's gold value has changed.
        /// </summary>
        /// <param name="gold">The new gold value.</param>
        private void HandleGoldValueChanged(int gold)
        {
            m_playerGold.text = gold.ToString();
        }

        /// <summary>
        /// Invoked when one of the player class tabs has been clicked.
        /// </summary>
        /// <param name="tab">The player class tab that was clicked.</param>
        private void HandleTabClicked(PlayerClassTab tab)
        {
            // Ignored during a scroll, and for the class already shown so that its list is not
            // reset.
            if (!m_isChangingSlots && tab.Content != m_playerClass)
            {
                ShowClassSkills(tab.Content);
            }
        }

        /// <summary>
        /// Shows a message displayed in a generic dialog.
        /// </summary>
        /// <param name="text">The message to be shown in the dialog.</param>
        private void ShowDialog(string text)
        {
            m_dialogBox.Open(text, UIDialogBox.ButtonLayout.OK);
        }
    }
}
