// The user's part: each typed command does what a touch, a key or the device does in the running game, then
// the frames run until no request is open.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Public and non-public, instance and static: set and click can reach any member a type
    /// declares, not only the public ones.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Commands that return inside the switch (show, quit, an empty line, an unknown word, any
    /// error) skip Host.Settle; all other commands end with it.
    /// </summary>
    public static void Run(string line)
    {
        // Splitting on single spaces keeps empty words, so two spaces in a row shift the
        // arguments; a missing argument throws IndexOutOfRangeException, which the catch prints.
        string[] words = line.Trim().Split(' ');
        try
        {
            switch (words[0])
            {
                case "scene": SceneManager.LoadScene(words[1]); break;
                // The value is every word after the path joined again, so set A.b hello world
                // passes "hello world".
                case "set": Set(words[1], string.Join(" ", words.Skip(2))); break;
                case "click": Click(words[1], words.Skip(2).ToArray()); break;
                case "answer": AndroidDialog.Instance.Answer(Enum.Parse<AndroidDialogResult>(words[1], true)); break;
                case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
                case "tap": Host.Find(words[1]).SendMessage("OnMouseDown"); break;
                case "collide": Host.Find(words[1]).SendMessage("OnCollisionEnter2D", new Collision2D(Host.Find(words[2]))); break;
                case "trigger": Host.Find(words[1]).SendMessage("OnTriggerEnter2D"); break;
                case "pause":
                case "resume":
                    // Pause sends true and resume sends false to active objects only, and every
                    // MonoBehaviour on each of them gets OnApplicationPause.
                    foreach (GameObject go in Host.Objects.Where(go => go.activeInHierarchy))
                        go.SendMessage("OnApplicationPause", words[0] == "pause");
                    break;
                case "wait": Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Show(); return;
                case "quit": Host.quit = true; return;
                case "": return;
                default: Console.WriteLine("unknown command: " + words[0]); return;
            }
        }
        catch (Exception e)
        {
            // Members called through reflection throw TargetInvocationException, so the message
            // shown is the one from the wrapped exception.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            return;
        }
        Host.Settle();
    }

    // Target is a component type in the running scenes, or a type for a static member.
    static object Target(string name, out Type type)
    {
        // Only the short type name is matched, so when several objects carry that type, the first
        // component found in Host.Objects order wins.
        Component found = Host.Objects.SelectMany(go => go.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == name);
        // When no component matched, the types in the assemblies that hold GameObject and
        // ServerMethods are searched by short or full name.
        type = found != null ? found.GetType() : new[] { typeof(GameObject), typeof(ServerMethods) }.SelectMany(t => t.Assembly.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name);
        // && binds tighter than ||, so this fails when no type was found or when the type is a
        // component with no instance; a non-component type passes with a null target, for static
        // members.
        if (type == null || found == null && typeof(Component).IsAssignableFrom(type))
            throw new ArgumentException(name + " is not in this scene");
        return found;
    }

    static void Set(string path, string value)
    {
        // UserManager.JsonLink splits into target UserManager and member JsonLink; a path with no
        // dot gives -1, and Substring then throws, which Run prints as an error.
        int dot = path.LastIndexOf('.');
        object target = Target(path.Substring(0, dot), out Type type);
        string name = path.Substring(dot + 1);
        FieldInfo field = type.GetField(name, Members);
        // Fields are tried before properties; if neither exists, property is null and the next
        // line throws.
        PropertyInfo property = field == null ? type.GetProperty(name, Members) : null;
        Type memberType = field != null ? field.FieldType : property.PropertyType;
        object current = field != null ? field.GetValue(target) : property.GetValue(target);
        // A member holding an InputField or Dropdown gets its text or index changed, rather than a
        // new value for the member itself.
        if (current is InputField input)
            input.text = value;
        else if (current is Dropdown dropdown)
            dropdown.value = int.Parse(value);
        else if (field != null)
            field.SetValue(target, Convert(value, memberType));
        else
            property.SetValue(target, Convert(value, memberType));
    }

    static void Click(string path, string[] args)
    {
        int dot = path.LastIndexOf('.');
        object target = Target(path.Substring(0, dot), out Type type);
        // This takes the first method with that name and at least as many parameters as words
        // given; for Bar(string a, int b) and the one word x, values become ["x", null].
        MethodInfo method = type.GetMethods(Members).First(m => m.Name == path.Substring(dot + 1) && m.GetParameters().Length >= args.Length);
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : null).ToArray();
        if (method.Invoke(target, values) is IEnumerator routine)
            ((MonoBehaviour)target).StartCoroutine(routine);
    }

    /// <summary>
    /// The order is string, enum, Unity object looked up by name via Host.Find, primitive, then
    /// JSON for any other type; "3.5" converted to float gives 3.5 under any locale.
    /// </summary>
    static object Convert(string value, Type type)
    {
        if (type == typeof(string))
            return value;
        if (type.IsEnum)
            return Enum.Parse(type, value, true);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            GameObject go = Host.Find(value);
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }
        if (type.IsPrimitive)
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        return JsonUtility.FromJson(value, type);
    }

    // The active scene's objects that are shown, with the texts of their Text and InputField.
    static void Show()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        foreach (GameObject root in Host.Objects.Where(go => go.transform.parent == null && go.scene.buildIndex == scene))
            Show(root.transform, string.Empty);
    }

    static void Show(Transform t, string indent)
    {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        // An inactive object, or one whose CanvasGroup alpha is 0, is skipped with its whole
        // subtree; children print two spaces deeper.
        if (!t.gameObject.activeSelf || group != null && group.alpha == 0)
            return;
        Text text = t.GetComponent<Text>();
        InputField input = t.GetComponent<InputField>();
        Dropdown dropdown = t.GetComponent<Dropdown>();
        // One line per object, for example Points: "120", or PaymentMethod: 0 of PayPal | Skrill.
        Console.WriteLine(indent + t.name + (text != null && text.enabled ? ": \"" + text.text + "\"" : "") + (input != null ? ": [" + input.text + "]" : "")
            + (dropdown != null ? ": " + dropdown.value + " of " + string.Join(" | ", dropdown.options.Select(o => o.text)) : ""));
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), indent + "  ");
    }
}
