// The example's attribute screen: UI/Attributes with one AttributeField row per attribute.
using System;
using System.Collections.Generic;
using Beldavik.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// UI/Attributes/&lt;Attribute&gt; rows (Strength, Magic, Dexterity, Defence, Vitality, Recovery), each
    /// with Value (Text), Name (Button and Text, shows the tooltip), Plus and Minus (Buttons wired to
    /// IncreaseAttribute and DecreaseAttribute). The AttributeScreen on UI/Attributes sets them up.
    /// </summary>
    static partial void BuildAttributes()
    {
        GameObject screen = Child(UI, "Attributes", typeof(RectTransform));
        List<AttributeField> fields = new List<AttributeField>();
        foreach (CharacterAttributeID id in Enum.GetValues(typeof(CharacterAttributeID)))
        {
            GameObject row = Child(screen, id.ToString(), typeof(RectTransform));
            Text value = Child(row, "Value", typeof(Text)).GetComponent<Text>();
            Button name = Child(row, "Name", typeof(Button), typeof(Text)).GetComponent<Button>();
            Button plus = Child(row, "Plus", typeof(Button)).GetComponent<Button>();
            Button minus = Child(row, "Minus", typeof(Button)).GetComponent<Button>();
            AttributeField field = row.AddComponent<AttributeField>();
            Set(field, "m_attributeValueText", value);
            Set(field, "m_nameButton", name);
            plus.onClick.AddListener(field.IncreaseAttribute);
            minus.onClick.AddListener(field.DecreaseAttribute);
            fields.Add(field);
        }
        Set(screen.AddComponent<AttributeScreen>(), "m_fields", fields.ToArray());
    }
}

/// <summary>
/// The example's attribute screen: names its rows when it starts (after their Awake), then on each
/// frame where the player's current class has changed hands that class to every row.
/// </summary>
public class AttributeScreen : MonoBehaviour
{
    static readonly string[] s_tooltips =
    {
        "Raises critical damage.",
        "Raises maximum energy.",
        "Raises critical chance.",
        "Lowers the damage taken.",
        "Raises maximum health.",
        "Raises health and energy regeneration."
    };

    [SerializeField]
    private AttributeField[] m_fields;

    private PlayerClass m_playerClass;

    /// <summary>The class the rows show (null until the player has one).</summary>
    public PlayerClass PlayerClass { get { return m_playerClass; } }

    private void Start()
    {
        for (int i = 0; i < m_fields.Length; i++)
        {
            CharacterAttributeID id = (CharacterAttributeID)i;
            m_fields[i].Initialize(id, id.ToString(), s_tooltips[i]);
        }
    }

    private void Update()
    {
        PlayerController player = PlayerController.GetInstance();
        PlayerClass current = player != null ? player.CurrentClass : null;
        if (current != null && current != m_playerClass)
        {
            ShowClass(current);
        }
    }

    /// <summary>Hands the class to every row.</summary>
    public void ShowClass(PlayerClass playerClass)
    {
        m_playerClass = playerClass;
        foreach (AttributeField field in m_fields)
        {
            field.OnPlayerClassChanged(playerClass);
        }
    }
}
