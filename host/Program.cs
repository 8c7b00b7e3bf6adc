// The start: registers each scene with its Logic class, loads CI (the splash, which goes on to Title; each scene
// that loads is printed as `loaded: NAME`) and runs frames, then reads the player's lines from stdin:
//   click NAME        a tap on the active Button or Toggle whose object name or path (or a path's end) is NAME
//                     (the rest of the line, spaces included, as in `click TileObject (3, 1)/m_MoveableObject`);
//                     `click NAME #N` taps the Nth of several such (1 is the first)
//   type NAME TEXT    sets the text of the active InputField, or the value of the Slider, whose name or path is NAME
//   back              presses the phone's back key (Escape) for one frame
//   frames N          runs N frames
//   screen            prints the scene's name and the text of every active Text
//   quit
// After each click, type or back it runs some frames so the effect shows. Each address the program opens is printed as `opened: URL`.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    const int FramesAfterCommand = 30;

    static void Main()
    {
        Engine.RegisterScene("CI", typeof(CILogic));
        Engine.RegisterScene("Title", typeof(TitleLogic));
        Engine.RegisterScene("Home", typeof(HomeLogic));
        Engine.RegisterScene("World", typeof(WorldLogic));
        Engine.RegisterScene("Board", typeof(BoardLogic));
        Engine.RegisterScene("Battle", typeof(BattleLogic));
        Engine.RegisterScene("Dorm", typeof(DormLogic));
        Engine.RegisterScene("Atelier", typeof(AtelierLogic));
        Engine.RegisterScene("Inventory", typeof(InventoryLogic));
        Engine.RegisterScene("Library", typeof(LibraryLogic));
        Engine.RegisterScene("Community", typeof(CommunityLogic));
        Engine.RegisterScene("Achievement", typeof(AchievementLogic));
        Engine.RegisterScene("PVP", typeof(PVPLogic));
        Engine.RegisterScene("DayDungeon", typeof(DayDungeonLogic));

        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("loaded: " + scene.name);
        Application.urlOpened += url => Console.WriteLine("opened: " + url);
        SceneManager.LoadScene("CI");
        Engine.Run(FramesAfterCommand);

        string line;
        // The program ends where the player does, at Application.Quit.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            switch (words[0])
            {
                case "click":
                    string name = line.Trim().Substring(words[0].Length).Trim();
                    int nth = 1;
                    Match m = Regex.Match(name, @"^(.*\S)\s+#(\d+)$");
                    if (m.Success)
                    {
                        name = m.Groups[1].Value;
                        nth = int.Parse(m.Groups[2].Value);
                    }
                    Selectable control = Find<Selectable>(name, nth);
                    if (control is Button)
                        ((Button)control).OnPointerClick(null);
                    else if (control is Toggle)
                        ((Toggle)control).OnPointerClick(null);
                    else
                        Console.WriteLine("no active button " + name + (nth > 1 ? " #" + nth : ""));
                    break;
                case "type":
                    Selectable target = Find<Selectable>(words.ElementAtOrDefault(1), 1, c => c is InputField || c is Slider || c is Toggle);
                    float value;
                    if (target is InputField)
                        ((InputField)target).text = words.ElementAtOrDefault(2) ?? "";
                    else if (target is Slider && float.TryParse(words.ElementAtOrDefault(2), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        ((Slider)target).value = value;
                    else if (target is Toggle)
                    {
                        // A player taps a toggle only when it doesn't already show the state wanted (on or off).
                        if (((Toggle)target).isOn != (words.ElementAtOrDefault(2) == "on"))
                            ((Toggle)target).OnPointerClick(null);
                    }
                    else
                        Console.WriteLine("no active input field, slider or toggle " + words.ElementAtOrDefault(1));
                    break;
                case "back":
                    Input.Press(KeyCode.Escape);
                    break;
                case "frames":
                    int n;
                    Engine.Run(int.TryParse(words.ElementAtOrDefault(1), out n) ? n : 1);
                    continue;
                case "screen":
                    Screen();
                    continue;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: click NAME, type NAME TEXT, back, frames N, screen, quit");
                    continue;
            }
            Engine.Run(FramesAfterCommand);
        }
    }

    // The Nth active control of type T (and of kind, when given) whose object name or path, or a path's end, is NAME.
    static T Find<T>(string name, int nth, Func<T, bool> kind = null) where T : Selectable
    {
        return Engine.AllGameObjects
            .Where(go => go.activeInHierarchy && (go.name == name || Engine.PathOf(go) == name || Engine.PathOf(go).EndsWith("/" + name)))
            .Select(go => { T c; go.TryGetComponent(out c); return c; })
            .Where(c => c != null && c.isActiveAndEnabled && (kind == null || kind(c)))
            .Skip(nth - 1).FirstOrDefault();
    }

    static void Screen()
    {
        Console.WriteLine("scene: " + Engine.CurrentSceneName);
        foreach (GameObject go in Engine.AllGameObjects.Where(g => g.activeInHierarchy))
        {
            Text text;
            // TryGetComponent: a looked-up component is never added to a blank object.
            if (go.TryGetComponent(out text) && text.isActiveAndEnabled && text.text.Length > 0)
                Console.WriteLine(Engine.PathOf(go) + ": " + text.text);
        }
    }
}
