// The example's in-game interface: UI/Interface with its notification text and breath meter.
using System;
using Beldavik.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// UI/Interface (UIInterface) with UI/Interface/Notification (Text) and UI/Interface/BreathMeter
    /// (UIBreathMeter, hidden until the player dives) with its Fill Image.
    /// </summary>
    static partial void BuildInterface()
    {
        GameObject interfaceObject = Child(UI, "Interface", typeof(RectTransform));
        Text notification = Child(interfaceObject, "Notification", typeof(RectTransform), typeof(Text)).GetComponent<Text>();

        GameObject meterObject = Child(interfaceObject, "BreathMeter", typeof(RectTransform));
        Image fill = Child(meterObject, "Fill", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        UIBreathMeter meter = meterObject.AddComponent<UIBreathMeter>();
        Set(meter, "m_fill", fill);
        meterObject.SetActive(false);

        UIInterface ui = interfaceObject.AddComponent<UIInterface>();
        Set(ui, "m_notificationText", notification);
        Set(ui, "m_breathMeter", meter);
    }
}
