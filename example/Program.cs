// Starts the game as the engine would, then reads commands that do what a player's touch does.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Scenes are registered before scene 0 is loaded. After that, each input line is split on
    /// spaces and run. An exception from a command prints its message and the loop goes on, so one
    /// bad command does not end the session.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        EngineHost.LoadScene(0);
        Console.WriteLine("Commands: wait <seconds> | <object> <method> [numbers] | show <object> | quit");
        // The loop ends at end of input, where ReadLine gives null, or on "quit", with spaces
        // around it allowed.
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Run(string[] words)
    {
        if (words.Length == 0) return;
        if (words[0] == "wait")
        {
            // The seconds are parsed with the invariant culture, so "0.5" means half a second
            // whatever the system's decimal separator.
            EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (words.Length < 2) throw new ArgumentException("unknown command: " + words[0]);
        // For show, the name is every remaining word joined by single spaces, so "show Main
        // Camera" finds an object named "Main Camera". For a method call, the name is the first
        // word alone.
        string name = words[0] == "show" ? string.Join(" ", words.Skip(1)) : words[0];
        GameObject target = EngineHost.Find(name) ?? throw new ArgumentException("no object named " + name);
        if (words[0] == "show")
        {
            Show(target);
            return;
        }
        string[] numbers = words.Skip(2).ToArray();
        foreach (Component component in target.GetComponents<Component>())
        {
            // The first component, in GetComponents order, with a public method of that name and
            // exactly that many parameters is called. For example, "Game selectGame 1" calls
            // selectGame(1).
            MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == numbers.Length);
            if (method == null) continue;
            // Each number is parsed as a double and converted to the parameter's type. Convert
            // rounds to even, so "1.5" gives int 2 and "2.5" also gives 2.
            object[] arguments = method.GetParameters()
                .Select((p, i) => Convert.ChangeType(double.Parse(numbers[i], CultureInfo.InvariantCulture), p.ParameterType)).ToArray();
            // DoNotWrapExceptions lets the method's own exception reach Main's catch, so its
            // message prints instead of the generic invocation error.
            method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return;
        }
        throw new ArgumentException($"no method {words[1]} with {numbers.Length} numbers on {target.name}");
    }

    /// <summary>
    /// What the player would see of the object.
    /// </summary>
    static void Show(GameObject target)
    {
        Console.WriteLine($"{target.name}: active {target.activeInHierarchy}, position {target.transform.position}, scale {target.transform.localScale}");
        SpriteRenderer renderer = target.GetComponent<SpriteRenderer>();
        if (renderer != null) Console.WriteLine($"  sprite {renderer.sprite?.name}");
        Image image = target.GetComponent<Image>();
        if (image != null) Console.WriteLine($"  image {image.sprite?.name}, alpha {image.color.a:0.00}");
        Camera camera = target.GetComponent<Camera>();
        if (camera != null) Console.WriteLine($"  orthographic size {camera.orthographicSize:0.00}");
        AudioSource audio = target.GetComponent<AudioSource>();
        if (audio != null) Console.WriteLine($"  audio {audio.clip?.name}, playing {audio.isPlaying}");
        SkeletonAnimation skeleton = target.GetComponent<SkeletonAnimation>();
        if (skeleton == null) return;
        // Only track 0 is shown. The animation name is empty when nothing was set on that track.
        Console.WriteLine($"  animation {skeleton.state.GetCurrent(0)?.animation.name}");
        foreach (Slot slot in skeleton.skeleton.slots)
        {
            Console.WriteLine($"  slot {slot.name}: {slot.attachment?.sprite?.name}, alpha {slot.a:0.00}");
        }
    }
}
