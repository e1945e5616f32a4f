using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Beldavik.UI
{
    /// <summary>
    /// One row of the attribute screen. It shows one attribute of the current player class and
    /// spends or refunds its attribute points one at a time.
    /// </summary>
    public class AttributeField : MonoBehaviour
    {
        /// <summary>
        /// The attribute value text, shown in the UI.
        /// </summary>
        [SerializeField]
        private Text m_attributeValueText;

        /// <summary>
        /// This button is used to display a tooltip of the attribute's name and its description.
        /// </summary>
        [SerializeField]
        private Button m_nameButton;

        /// <summary>
        /// Invoked when the attribute value changes.
        /// </summary>
        public event UnityAction<AttributeField> ValueChanged;

        /// <summary>
        /// Invoked when the attribute button is pressed.
        /// </summary>
        public event UnityAction<AttributeField> ShowingTooltip;

        /// <summary>
        /// The attribute name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// The attribute description.
        /// </summary>
        public string Tooltip { get; private set; }

        private CharacterAttributeID m_attributeID;
        private PlayerClass m_playerClass;
        /// <summary>
        /// The attribute's value when the class was assigned; DecreaseAttribute never goes below
        /// it.
        /// </summary>
        private int m_startAttributeValue;

        /// <summary>
        /// Gets or sets the attribute value of the player's class.
        /// </summary>
        private int AttributeValue
        {
            get
            {
                // Unlisted IDs read as 0, and writes to them are dropped.
                switch (m_attributeID)
                {
                    case CharacterAttributeID.Strength:
                        return m_playerClass.Attributes.Strength;
                    case CharacterAttributeID.Magic:
                        return m_playerClass.Attributes.Magic;
                    case CharacterAttributeID.Dexterity:
                        return m_playerClass.Attributes.Dexterity;
                    case CharacterAttributeID.Defence:
                        return m_playerClass.Attributes.Defence;
                    case CharacterAttributeID.Vitality:
                        return m_playerClass.Attributes.Vitality;
                    case CharacterAttributeID.Recovery:
                        return m_playerClass.Attributes.Recovery;
                }

                return 0;
            }
            set
            {
                switch (m_attributeID)
                {
                    case CharacterAttributeID.Strength:
                        m_playerClass.Attributes.Strength = value;
                        break;
                    case CharacterAttributeID.Magic:
                        m_playerClass.Attributes.Magic = value;
                        break;
                    case CharacterAttributeID.Dexterity:
                        m_playerClass.Attributes.Dexterity = value;
                        break;
                    case CharacterAttributeID.Defence:
                        m_playerClass.Attributes.Defence = value;
                        break;
                    case CharacterAttributeID.Vitality:
                        m_playerClass.Attributes.Vitality = value;
                        break;
                    case CharacterAttributeID.Recovery:
                        m_playerClass.Attributes.Recovery = value;
                        break;
                }
            }
        }

        private void Awake()
        {
            m_playerClass = null;
            m_startAttributeValue = 0;
            // Awake runs on first activation. If Initialize is called on an object that has never
            // been active, this line later resets the attribute to Strength.
            m_attributeID = CharacterAttributeID.Strength;

            // Added once here, so the tooltip event fires once per click.
            m_nameButton.onClick.AddListener(RaiseShowingTooltipEvent);
        }

        /// <summary>
        /// Initializes the attribute field.
        /// </summary>
        /// <param name="displayName">The attribute name.</param>
        /// <param name="tooltip">The attribute description.</param>
        public void Initialize(CharacterAttributeID attributeID, string displayName, string tooltip)
        {
            m_attributeID = attributeID;
            DisplayName = displayName;
            Tooltip = tooltip;

            // Expects a Text component on the name button's own GameObject.
            var nameText = m_nameButton.GetComponent<Text>();
            nameText.text = displayName;
        }

        /// <summary>
        /// Invoked when the player class has changed for this attribute.
        /// Store a reference to the specified player class to handle the attribute increase/decrease.
        /// </summary>
        public void OnPlayerClassChanged(PlayerClass playerClass)
        {
            m_playerClass = playerClass;
            // With null, the reference is cleared but the shown value stays, and increase and
            // decrease then do nothing.
            if (m_playerClass != null)
            {
                // The baseline is the value at assignment time, so only points spent since then
                // can be refunded. For example, Strength 10 at assignment and three increases give
                // 13. Decreasing then stops at 10, returning at most 3 points.
                m_startAttributeValue = AttributeValue;
                m_attributeValueText.text = m_startAttributeValue.ToString();
            }
        }

        /// <summary>
        /// Increases the attribute value by one.
        /// It can only increase the value if the player's class still has unused attribute points.
        /// </summary>
        public void IncreaseAttribute()
        {
            // Exactly one point is spent per increase; with 0 points left, nothing changes.
            if (m_playerClass != null && m_playerClass.AttributePoints > 0)
            {
                AttributeValue++;
                m_attributeValueText.text = AttributeValue.ToString();
                m_playerClass.AttributePoints--;

                RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// Decreases the attribute value by one.
        /// It can only decrease the value if the value won't be lower than the player's
        /// base class attributes.
        /// </summary>
        public void DecreaseAttribute()
        {
            if (m_playerClass != null && AttributeValue > m_startAttributeValue)
            {
                AttributeValue--;
                // Each decrease returns the point taken by an earlier increase.
                m_playerClass.AttributePoints++;
                m_attributeValueText.text = AttributeValue.ToString();

                RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// Invokes the ValueChanged event.
        /// </summary>
        private void RaiseValueChangedEvent()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this);
            }
        }

        /// <summary>
        /// Invokes the ShowingTooltip event.
        /// </summary>
        private void RaiseShowingTooltipEvent()
        {
            if (ShowingTooltip != null)
            {
                ShowingTooltip(this);
            }
        }
    }
}
