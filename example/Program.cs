/*
 * Drives the built scene from text. Main builds the scene with the seed, runs EngineLoop for 0.1
 * seconds, then reads one line at a time, calls Play on it and prints Screen when Play knows the
 * command. Play turns words into button clicks, a held or released mouse button, a wait, or a
 * direct change of GameController's status. Every command except status passes time through
 * EngineLoop before returning, so Screen reads the state after that run. Screen only reads: the
 * game panel's texts, saved values through DataManager, the player, the panels, the dialog parts,
 * the tips and the ad state.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the game from standard input, one command a line, and prints what the screen shows
/// after each. The first argument, if any, seeds the random numbers.
/// </summary>
public static class Program
{
    private const string Help = "commands: mode1, mode2, hold N, release, wait N, ok, revive, buy, status normal|revive, quit";

    public static void Main(string[] args)
    {
        // Without an argument the seed is 1; a non-numeric argument makes int.Parse throw before
        // the scene is built.
        int seed = args.Length > 0 ? int.Parse(args[0]) : 1;
        GameScene scene = GameScene.Build(seed);
        EngineLoop.Run(0.1f);
        Console.WriteLine(Help);
        Console.WriteLine(Screen(scene));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so extra spaces between words do no harm, and a blank
            // line is skipped without an echo.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // quit ends the loop before it is echoed, and the end of input does the same when
            // ReadLine returns null.
            if (words[0] == "quit") break;
            Console.WriteLine("> " + line.Trim());
            // An unknown command prints the help instead of the screen.
            if (!Play(scene, words))
            {
                Console.WriteLine(Help);
                continue;
            }
            Console.WriteLine(Screen(scene));
        }
    }

    /// <summary>Turns one command into the player's input; false for a command it does not know.</summary>
    public static bool Play(GameScene scene, string[] words)
    {
        // Invariant culture makes 1.5 parse the same on every machine. A missing or unreadable
        // number gives 0, so wait alone or hold x runs no time.
        float seconds = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0f;
        switch (words[0])
        {
            case "mode1": Click(scene.mode1Button, 0.5f); return true;
            case "mode2": Click(scene.mode2Button, 0.5f); return true;
            case "revive": Click(scene.reviveButton, 1f); return true;
            case "buy": Click(scene.buyButton, 0.1f); return true;
            // ok presses the dialog's button while it is active in the hierarchy; otherwise it
            // presses the final score panel's close button.
            case "ok": Click(scene.dialogOkButton.gameObject.activeInHierarchy ? scene.dialogOkButton : scene.overCloseButton, 0.5f); return true;
            case "hold":
                // The button stays down after this command, through any later wait, until release
                // lets it go.
                Input.SetMouseButton(0, true);
                EngineLoop.Run(seconds);
                return true;
            case "release":
                // A release with no hold first presses for one step, so a press is seen before the
                // release; then 0.6 seconds run.
                if (!Input.GetMouseButton(0))
                {
                    Input.SetMouseButton(0, true);
                    EngineLoop.Step();
                }
                Input.SetMouseButton(0, false);
                EngineLoop.Run(0.6f);
                return true;
            case "wait":
                EngineLoop.Run(seconds);
                return true;
            case "status":
                // Parsing ignores case, so status revive sets GameStatus.Revive. Enum.TryParse
                // also accepts numbers, so status 1 does the same. A missing or unknown status
                // returns false, which prints the help.
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out GameStatus status)) return false;
                scene.gameController.gameStatus = status;
                return true;
        }
        return false;
    }

    private static void Click(Button button, float then)
    {
        // The click goes straight to the button's handler, then the given seconds run: 0.5 for
        // modes and ok, 1 for revive and 0.1 for buy.
        button.OnPointerClick(new PointerEventData());
        EngineLoop.Run(then);
    }

    /// <summary>What the screen shows: mode, score and level, best scores, player and pointer, open panels, dialogs.</summary>
    public static string Screen(GameScene scene)
    {
        GameController gc = scene.gameController;
        // GetChildPanel includes inactive panels, so the score and level are read even while the
        // game panel is hidden.
        UIPanelGame game = scene.window.GetChildPanel<UIPanelGame>();
        DataManager data = DataManager.Instance;
        string text = string.Format("mode {0} ({1}) | score {2} | level {3} | best mode1 {4}, mode2 {5} | dead {6}\n",
            gc.gamemode, gc.gameStatus, game.textScore.text, game.textLevel.text,
            Saved("maxScore"), Saved("maxScore2"), Saved("deadCount"));
        text += "player " + PlayerText(scene) + "\n";
        // GetComponentsInChildren without true skips inactive objects, so only the panels shown
        // now are listed.
        string[] panels = scene.window.GetComponentsInChildren<UIPanel>().Select(p => p.name).ToArray();
        text += "panels: " + (panels.Length == 0 ? "none" : string.Join(", ", panels));
        UIPanelDialog dialog = scene.window.GetChildPanel<UIPanelDialog>();
        if (dialog.dialogBoard.activeInHierarchy) text += "\ndialog: \"" + dialog.title.text + "\" [ok]";
        if (dialog.text.gameObject.activeInHierarchy) text += "\ntext: \"" + dialog.text.text + "\"";
        if (dialog.imageLoad.activeInHierarchy) text += "\nloading...";
        UIPanelGUID guide = scene.window.GetChildPanel<UIPanelGUID>();
        if (guide.textTips.gameObject.activeInHierarchy) text += "\nguide: \"" + guide.textTips.text + "\"";
        if (gc.textTips.gameObject.activeInHierarchy) text += "\ntip: \"" + gc.textTips.text + "\"";
        UIPanelOver over = scene.window.GetChildPanel<UIPanelOver>();
        if (over.gameObject.activeInHierarchy) text += "\nfinal score " + over.textScore.text + " [ok]";
        // activeSelf reads the buy button's own flag, so this can say shown while a parent of the
        // button is off.
        text += "\nbanner " + (Advertisement.Banner.isShowing ? "shown" : "hidden") + " | no-ads " + data.playerData.isNoAds
            + " | remove-ads button " + (scene.buyButton.gameObject.activeSelf ? "shown" : "hidden");
        return text;
    }

    private static string Saved(string key)
    {
        string value = DataManager.Instance.GetMateValue(key);
        // A key that was never saved comes back as string.Empty and is shown as -.
        return value == string.Empty ? "-" : value;
    }

    private static string PlayerText(GameScene scene)
    {
        PlayerController player = scene.player;
        if (!player.gameObject.activeInHierarchy) return "not in play";
        Vector3 p = player.transform.position;
        string text = string.Format(CultureInfo.InvariantCulture, "at ({0:F2}, {1:F2})", p.x, p.y);
        if (player.autoMoveCount > 0) text += ", auto moves " + player.autoMoveCount;
        // The search starts at the player's parent and goes upward, so a Platform on any ancestor
        // counts.
        Platform platform = player.transform.parent == null ? null : player.transform.parent.GetComponentInParent<Platform>();
        // Off any platform, the player is reported as dashing only when isMove is set and
        // moveSpeed is above 0.
        if (platform == null) return text + (player.isMove && player.moveSpeed > 0 ? ", dashing" : "");
        Vector3 up = platform.GetDirection();
        // Atan2(-x, y) gives 0 when up points along +y. An up of (-1, 0) gives 90 and prints 90°
        // left; an up of (1, 0) gives -90 and prints 90° right.
        float angle = (float)(Math.Atan2(-up.x, up.y) * 180.0 / Math.PI);
        text += string.Format(CultureInfo.InvariantCulture, " on {0} | pointer {1:F0}° {2}", platform.name, Math.Abs(angle), angle >= 0 ? "left" : "right");
        // The next line counts as on target only when it exists and its start alpha is above 0.2.
        bool onTarget = platform.nextLine != null && platform.nextLine.startColor.a > 0.2f;
        return text + (onTarget ? ", on target" : "");
    }
}
