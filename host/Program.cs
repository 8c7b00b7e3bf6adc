// The start: registers each scene with its Logic class, loads Title and runs frames, then reads the
// player's lines from stdin:
//   click NAME        onClick of the active Button whose object name or path is NAME
//   type NAME TEXT    sets the text of the active InputField whose name or path is NAME
//   frames N          runs N frames
//   screen            prints the scene's name and the text of every active Text
//   quit
// After each line it runs some frames so the effect shows.
using System;
using System.Linq;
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

        SceneManager.LoadScene("Title");
        Engine.Run(FramesAfterCommand);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            switch (words[0])
            {
                case "click":
                    Button button = Find<Button>(words.ElementAtOrDefault(1));
                    if (button == null)
                        Console.WriteLine("no active button " + words.ElementAtOrDefault(1));
                    else
                        button.OnPointerClick(null);
                    break;
                case "type":
                    InputField field = Find<InputField>(words.ElementAtOrDefault(1));
                    if (field == null)
                        Console.WriteLine("no active input field " + words.ElementAtOrDefault(1));
                    else
                        field.text = words.ElementAtOrDefault(2) ?? "";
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
                    Console.WriteLine("commands: click NAME, type NAME TEXT, frames N, screen, quit");
                    continue;
            }
            Engine.Run(FramesAfterCommand);
        }
    }

    static T Find<T>(string name) where T : Selectable
    {
        return Engine.AllGameObjects
            .Where(go => go.activeInHierarchy && (go.name == name || Engine.PathOf(go) == name))
            .Select(go => { T c; go.TryGetComponent(out c); return c; })
            .FirstOrDefault(c => c != null && c.isActiveAndEnabled);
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
