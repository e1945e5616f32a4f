// The host's command loop: reads one command a line and runs it against the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the example's commands (see README): frames, input, messages, calls, reads, writes, clicks,
/// pointer events, event watches and new objects. Errors print and the loop goes on.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Fixed length of one stepped frame, one thirtieth of a second; `frames` counts in these steps
    /// and `wait` turns seconds into them.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    /// <summary>
    /// FlattenHierarchy adds inherited public and protected statics but no private members of base
    /// classes, which is why HasMember and FindField walk BaseType themselves.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

    /// <summary>The last value that `new` made or `call` returned.</summary>
    public static object Last { get; private set; }

    /// <summary>
    /// Advances the loop by whole fixed steps; a count of zero or less steps nothing.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Step(FrameTime);
    }

    /// <summary>
    /// Holds the button down for exactly one stepped frame, so code polling it during that step
    /// sees it pressed, then releases it.
    /// </summary>
    public static void Press(string button)
    {
        InputManager.SetButton(button, true);
        Frames(1);
        InputManager.SetButton(button, false);
    }

    /// <summary>Runs one command line and prints what it returns.</summary>
    public static void Run(string line)
    {
        // A line whose first token starts with # is a comment and runs nothing.
        List<string> args = Tokenize(line);
        if (args.Count == 0 || args[0].StartsWith("#")) return;
        try
        {
            // Commands that return null print nothing.
            string result = Execute(args);
            if (result != null) Console.WriteLine(result);
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Reflection wraps exceptions from invoked methods in TargetInvocationException, so
            // the message printed is the innermost one, raised by the called code itself.
            Console.WriteLine("error: " + e.Message);
        }
    }

    /// <summary>
    /// a[0] names the command. A missing argument fails on indexing, and Run prints that as an
    /// error. The returned text is printed, and null prints nothing.
    /// </summary>
    static string Execute(List<string> a)
    {
        switch (a[0])
        {
            case "frames": Frames(int.Parse(a[1])); return null;
            // Seconds are rounded up to whole frames, so 1 gives 30 frames. The 0.001 keeps a
            // quotient that float error puts a hair above a whole number from rounding up one
            // frame too many.
            case "wait": Frames((int)Math.Ceiling(ParseFloat(a[1]) / FrameTime - 0.001f)); return null;
            case "press": Press(a[1]); return null;
            case "hold": InputManager.SetButton(a[1], true); return null;
            case "release": InputManager.SetButton(a[1], false); return null;
            // The name goes through Convert so that a quoted axis name loses its quotes.
            case "axis": InputManager.SetAxis((string)Convert(a[1], typeof(string)), ParseFloat(a[2])); return null;
            case "send":
                // The optional argument is parsed loosely as an int, float, bool, quoted string, $
                // or null. DontRequireReceiver lets the message go unhandled without an error.
                FindObject(a[1]).SendMessage(a[2], a.Count > 3 ? ParseLoose(a[3]) : null, SendMessageOptions.DontRequireReceiver);
                return null;
            case "call": return CallCommand(a);
            // Only the first path segment chooses the target, so for `a.b[2]` the object,
            // component or type that has member `a` is read.
            case "get": return Format(GetPath(TargetWith(a[1], a[2].Split('.', '[')[0]), a[2]));
            case "set": SetPath(TargetWith(a[1], a[2].Split('.', '[')[0]), a[2], a[3]); return null;
            case "click":
                Button button = FindObject(a[1]).GetComponent<Button>();
                // A missing Button throws and prints as an error. An inactive or non-interactable
                // button gets a message instead of onClick.
                if (!button.interactable || !button.gameObject.activeInHierarchy) return "not clickable (hidden or not interactable)";
                button.onClick.Invoke();
                return null;
            case "pointer": Pointer(a[1], a[2], a.Count > 3 ? a[3] : null); return null;
            case "watch": Watch(a[1], a[2]); return "watching " + a[1] + " " + a[2];
            case "new": return NewCommand(a);
            default: throw new ArgumentException("unknown command " + a[0]);
        }
    }

    /// <summary>
    /// A Type target allows only static overloads. Overloads named a[2] are tried in reflection
    /// order, and the first whose parameters accept the raw arguments runs.
    /// </summary>
    static string CallCommand(List<string> a)
    {
        object target = TargetWith(a[1], a[2]);
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        string[] raw = a.Skip(3).ToArray();
        foreach (MethodInfo m in type.GetMethods(Members).Where(m => m.Name == a[2]))
        {
            if (!m.IsStatic && instance == null) continue;
            object[] values;
            if (!TryConvertArgs(m.GetParameters(), raw, out values)) continue;
            object result = m.Invoke(m.IsStatic ? null : instance, values);
            // A void method leaves Last unchanged.
            if (m.ReturnType == typeof(void)) return null;
            Last = result;
            return Format(result);
        }
        throw new ArgumentException("no method " + a[2] + " on " + type.Name + " taking " + raw.Length + " argument(s)");
    }

    /// <summary>
    /// Last is cleared first so the check below can tell whether any public constructor accepted
    /// the arguments; the first that does is used.
    /// </summary>
    static string NewCommand(List<string> a)
    {
        Type type = FindType(a[1]) ?? throw new ArgumentException("unknown type " + a[1]);
        string[] raw = a.Skip(2).ToArray();
        Last = null;
        {
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                object[] values;
                if (TryConvertArgs(c.GetParameters(), raw, out values)) { Last = c.Invoke(values); break; }
            }
            if (Last == null) throw new ArgumentException("no constructor of " + type.Name + " taking " + raw.Length + " argument(s)");
        }
        return Format(Last);
    }

    /// <summary>
    /// The event data carries the target's world x and y as its position, and FROM_PATH, or else
    /// the target itself, as pointerDrag. Handlers are called straight on each component rather
    /// than through an event system.
    /// </summary>
    static void Pointer(string kind, string path, string fromPath)
    {
        GameObject target = FindObject(path);
        GameObject from = fromPath != null ? FindObject(fromPath) : target;
        PointerEventData data = new PointerEventData();
        data.position = new Vector2(target.transform.position.x, target.transform.position.y);
        data.pointerDrag = from;
        // Drag and end go to the dragged object (FROM_PATH), the pointer being over PATH.
        foreach (Component c in (kind == "drag" || kind == "end" ? from : target).GetComponents<Component>())
        {
            // Every GameObject has a Transform, so an unknown kind always reaches default on the
            // first component and throws.
            switch (kind)
            {
                case "down": (c as IPointerDownHandler)?.OnPointerDown(data); break;
                case "begin": (c as IBeginDragHandler)?.OnBeginDrag(data); break;
                case "drag": (c as IDragHandler)?.OnDrag(data); break;
                case "end": (c as IEndDragHandler)?.OnEndDrag(data); break;
                case "drop": (c as IDropHandler)?.OnDrop(data); break;
                default: throw new ArgumentException("unknown pointer event " + kind);
            }
        }
    }

    /// <summary>
    /// An expression tree builds a delegate of the event's exact handler type. Its parameters
    /// mirror the delegate's Invoke, and each one is boxed into the object array passed to
    /// PrintEvent. Each `watch` adds one more handler, and none is ever removed, so watching twice
    /// prints each raise twice.
    /// </summary>
    static void Watch(string targetText, string eventName)
    {
        object target = TargetWith(targetText, eventName);
        Type type = target as Type ?? target.GetType();
        EventInfo info = type.GetEvent(eventName, Members) ?? throw new ArgumentException("no event " + eventName + " on " + type.Name);
        MethodInfo invoke = info.EventHandlerType.GetMethod("Invoke");
        ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        Expression print = Expression.Call(typeof(Commands).GetMethod(nameof(PrintEvent), BindingFlags.NonPublic | BindingFlags.Static),
            Expression.Constant(targetText + " " + eventName),
            Expression.NewArrayInit(typeof(object), ps.Select(p => (Expression)Expression.Convert(p, typeof(object)))));
        Delegate handler = Expression.Lambda(info.EventHandlerType, print, ps).Compile();
        // Passing true also returns a non-public add accessor. A static event is added with a null
        // instance.
        info.GetAddMethod(true).Invoke(target is Type ? null : target, new object[] { handler });
    }

    /// <summary>
    /// Output looks like `[event] Player Died(arg1, arg2)`, and each argument is formatted the way
    /// `get` prints values.
    /// </summary>
    static void PrintEvent(string label, object[] args)
    {
        Console.WriteLine("[event] " + label + "(" + string.Join(", ", args.Select(Format)) + ")");
    }

    // ---- targets and paths ----

    /// <summary>`$`, `PATH:Component`, a static type name, or a scene path.</summary>
    public static object ResolveTarget(string text)
    {
        // `$` returns Last as it is, even when that is null.
        if (text == "$") return Last;
        if (IsQuoted(text)) text = text.Substring(1, text.Length - 2); // "Main Camera:SimpleRpgCamera"
        // The last colon splits path from component, and a colon in first position is not a split.
        // The component matches by its own type name or any base class name, and the first match
        // in GetComponents order wins.
        int colon = text.LastIndexOf(':');
        if (colon > 0)
        {
            GameObject go = FindObject(text.Substring(0, colon));
            string comp = text.Substring(colon + 1);
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == comp || HasBase(x.GetType(), comp));
            return c ?? throw new ArgumentException("no component " + comp + " on " + text.Substring(0, colon));
        }
        // A scene path is tried before a type name, so a name that is both resolves to the object.
        GameObject found = GameObject.Find(text);
        if (found != null) return found;
        return (object)FindType(text) ?? throw new ArgumentException("no object or type " + text);
    }

    /// <summary>
    /// The target that has the member: a scene object found by path, else one of its components,
    /// else a static type of that name (`HorseManager` is both an object and a type).
    /// </summary>
    static object TargetWith(string text, string member)
    {
        object target = ResolveTarget(text);
        GameObject go = target as GameObject;
        // Members of GameObject itself win. Components, types and Last values are returned
        // unchanged.
        if (go == null || HasMember(typeof(GameObject), member)) return target;
        Component c = go.GetComponents<Component>().FirstOrDefault(x => HasMember(x.GetType(), member));
        if (c != null) return c;
        Type type = FindType(text);
        return type != null && HasMember(type, member) ? type : target;
    }

    /// <summary>
    /// Walks base types so that private members declared in a base class are found too.
    /// </summary>
    static bool HasMember(Type type, string member)
    {
        for (; type != null; type = type.BaseType)
            if (type.GetMember(member, Members).Length > 0) return true;
        return false;
    }

    static bool HasBase(Type t, string name)
    {
        for (; t != null; t = t.BaseType) if (t.Name == name) return true;
        return false;
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a path to an inactive one fails here.
    /// </summary>
    static GameObject FindObject(string path)
    {
        if (IsQuoted(path)) path = path.Substring(1, path.Length - 2);
        return GameObject.Find(path) ?? throw new ArgumentException("no object " + path);
    }

    /// <summary>
    /// Assemblies are searched in order: the game's (PlayerController's), UnityEngine's, then this
    /// one. Inside each, a full name match comes before a simple name match, so a game type can
    /// shadow a UnityEngine type with the same simple name.
    /// </summary>
    public static Type FindType(string name)
    {
        foreach (Assembly asm in new[] { typeof(PlayerController).Assembly, typeof(GameObject).Assembly, typeof(Commands).Assembly })
        {
            Type t = asm.GetTypes().FirstOrDefault(x => x.FullName == name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name);
            if (t != null) return t;
        }
        return null;
    }

    /// <summary>
    /// Each dot segment is read from the value the previous one produced. A null partway through
    /// throws on the next read.
    /// </summary>
    static object GetPath(object target, string path)
    {
        foreach (string part in path.Split('.')) target = GetMember(target, part);
        return target;
    }

    /// <summary>
    /// For `items[2]` the bracket sits at 5 and the length is 8, so Substring(6, 1) gives index 2
    /// and the member read is `items`. The part must end with `]`. A property is read before a
    /// field, and the index goes through IList.
    /// </summary>
    static object GetMember(object target, string part)
    {
        int index = -1;
        int bracket = part.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
            part = part.Substring(0, bracket);
        }
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        object value;
        PropertyInfo p = type.GetProperty(part, Members);
        if (p != null) value = p.GetValue(instance);
        else value = FindField(type, part).GetValue(instance);
        if (index >= 0) value = ((IList)value)[index];
        return value;
    }

    /// <summary>The named field, private ones of base classes too (FlattenHierarchy leaves them out).</summary>
    static FieldInfo FindField(Type type, string name)
    {
        FieldInfo f = null;
        for (Type t = type; f == null && t != null; t = t.BaseType) f = t.GetField(name, Members);
        return f ?? throw new ArgumentException("no member " + name + " on " + type.Name);
    }

    /// <summary>
    /// Everything before the last dot is read with GetPath, and only the last segment is assigned,
    /// with the text converted to that member's type.
    /// </summary>
    static void SetPath(object target, string path, string text)
    {
        int dot = path.LastIndexOf('.');
        if (dot > 0) { target = GetPath(target, path.Substring(0, dot)); path = path.Substring(dot + 1); }
        Type type = target as Type ?? target.GetType();
        object instance = target is Type ? null : target;
        PropertyInfo p = type.GetProperty(path, Members);
        if (p != null) { p.SetValue(instance, Convert(text, p.PropertyType)); return; }
        FieldInfo f = FindField(type, path);
        f.SetValue(instance, Convert(text, f.FieldType));
    }

    // ---- values ----

    static bool TryConvertArgs(ParameterInfo[] ps, string[] raw, out object[] values)
    {
        // Too many arguments, or fewer than the required parameters, rejects the overload.
        // Trailing optional parameters take their defaults, so (int a, float b = 1) with ["3"]
        // gives [3, 1f]. Any conversion error rejects the overload, so the caller tries the next
        // one.
        values = null;
        if (raw.Length > ps.Length || ps.Count(p => !p.IsOptional) > raw.Length) return false;
        object[] result = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            if (i >= raw.Length) { result[i] = ps[i].DefaultValue; continue; }
            try { result[i] = Convert(raw[i], ps[i].ParameterType); }
            catch (Exception) { return false; }
        }
        values = result;
        return true;
    }

    /// <summary>Converts a command argument to the parameter's type.</summary>
    public static object Convert(string text, Type type)
    {
        // Order matters. Nullable types take "null" before anything else. `$` is checked before
        // quotes are stripped. Object parameters get ParseLoose with the quotes still on. Strings
        // get the text unquoted.
        Type under = Nullable.GetUnderlyingType(type);
        if (under != null) return text == "null" ? null : Convert(text, under);
        if (text == "$")
        {
            if (Last == null || type.IsInstanceOfType(Last)) return Last;
            throw new ArgumentException("$ is not a " + type.Name);
        }
        // "null" works only for reference types; for value types it falls through to parsing and
        // fails.
        if (text == "null" && !type.IsValueType) return null;
        if (type == typeof(object)) return ParseLoose(text);
        if (IsQuoted(text)) text = text.Substring(1, text.Length - 2);
        if (type == typeof(string)) return text;
        if (type == typeof(Type)) return FindType(text) ?? throw new ArgumentException("unknown type " + text);
        // Interfaces are looked up the way Unity objects are, by path, component or asset.
        if (typeof(Object).IsAssignableFrom(type) || type.IsInterface) return ConvertObject(text, type);
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return ParseFloat(text);
        if (type == typeof(double)) return double.Parse(text, CultureInfo.InvariantCulture);
        if (type.IsEnum) return Enum.Parse(type, text, true);
        // Vectors and rotations come from comma lists like "1,2,3", and a Quaternion is built from
        // Euler degrees. Too few numbers throws on indexing.
        float[] n = text.Split(',').Select(ParseFloat).ToArray();
        if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
        if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
        if (type == typeof(Quaternion)) return Quaternion.Euler(new Vector3(n[0], n[1], n[2]));
        throw new ArgumentException("cannot convert " + text + " to " + type.Name);
    }

    /// <summary>
    /// At least two characters are required, so a lone quote is never stripped to a negative
    /// length.
    /// </summary>
    static bool IsQuoted(string text)
    {
        return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"';
    }

    /// <summary>Objects by scene path (`PATH` or `PATH:Component`), or assets registered in Resources.</summary>
    static object ConvertObject(string text, Type type)
    {
        // A `PATH:Component` text that ResolveTarget cannot find throws right here with no
        // fallback. A match of the wrong type falls through to the scene path and Resources
        // lookups.
        if (text.Contains(':'))
        {
            object c = ResolveTarget(text);
            if (type.IsInstanceOfType(c)) return c;
        }
        GameObject go = GameObject.Find(text);
        if (go != null)
        {
            if (type.IsInstanceOfType(go)) return go;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type) ?? throw new ArgumentException("no " + type.Name + " on " + text);
        }
        Object asset = Resources.Load<Object>(text);
        if (asset != null && type.IsInstanceOfType(asset)) return asset;
        throw new ArgumentException("no " + type.Name + " at " + text);
    }

    /// <summary>
    /// Tried in order: "3" becomes int 3, "3.5" a float, "true" a bool (any case), and anything
    /// else stays a string.
    /// </summary>
    static object ParseLoose(string text)
    {
        if (IsQuoted(text)) return text.Substring(1, text.Length - 2);
        if (text == "$") return Last;
        if (text == "null") return null;
        int i;
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        float f;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        bool b;
        if (bool.TryParse(text, out b)) return b;
        return text;
    }

    /// <summary>
    /// Invariant culture keeps "0.5" parsing the same under every system locale.
    /// </summary>
    static float ParseFloat(string text)
    {
        return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>Prints a value: null, objects by name, lists by their items.</summary>
    public static string Format(object value)
    {
        // Unity's overloaded == makes a destroyed object compare equal to null even when the
        // reference is not null, so it prints as destroyed. Strings come before IEnumerable
        // because a string is enumerable. Floats keep up to three decimals, so 1.23456 prints
        // "1.235" and 2 prints "2". List items are formatted recursively.
        if (value == null) return "null";
        if (value is Object o) return o == null ? "null (destroyed)" : o.name + " (" + o.GetType().Name + ")";
        if (value is string s) return s;
        if (value is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
        if (value is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Tokens split on whitespace. A token that begins with a quote runs to the next quote and
    /// keeps both quotes, and without a closing quote it runs to the line's end. A quote inside an
    /// unquoted token starts nothing, and text right after a closing quote begins a new token.
    /// </summary>
    static List<string> Tokenize(string line)
    {
        List<string> tokens = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i])) { i++; continue; }
            int start = i;
            if (line[i] == '"')
            {
                i = line.IndexOf('"', i + 1);
                i = i < 0 ? line.Length : i + 1;
            }
            else while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
            tokens.Add(line.Substring(start, i - start));
        }
        return tokens;
    }
}
