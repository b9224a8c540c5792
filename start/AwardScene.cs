using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the award screen: builds the scene in code (the AwardScreenManager on
/// the canvas, an AwardUI per award of AwardTargets named by its key, the info box), runs frames,
/// delivers pointer input and prints the screen.
/// </summary>
public class AwardScene : StartScene
{
    private const float SPACING = 160f;
    private const int COLUMNS = 6;

    private GameObject canvas;
    private string[] keys;

    public static AwardScene Load()
    {
        var scene = new AwardScene();
        Engine.Reset();
        // Read before the build, so that the settings the targets rest on are read as they load.
        scene.keys = AwardTargets.GetTargetKeys();
        Engine.LoadScene(scene.Build);
        scene.Wait(FRAME * 2);
        return scene;
    }

    public override string Look()
    {
        return "== Awards\n" + Engine.Dump(go => go == canvas || go.transform.parent != null);
    }

    private void Build()
    {
        canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        var manager = canvas.AddComponent<AwardScreenManager>();
        manager.DisabledAwardSprite = new Sprite("award_locked");

        for (int i = 0; i < keys.Length; i++)
        {
            var go = new GameObject(keys[i]);
            go.transform.SetParent(canvas.transform, false);
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            go.transform.position = new Vector3(200f + (i % COLUMNS) * SPACING, Screen.height - 200f - (i / COLUMNS) * SPACING, 0f);
            LevelScene.Set(go.AddComponent<AwardUI>(), "baseKey", keys[i]);
        }

        var info = new GameObject("AwardInfo");
        info.transform.SetParent(canvas.transform, false);
        info.AddComponent<RectTransform>();
        info.AddComponent<Image>();
        var text = new GameObject("Text");
        text.transform.SetParent(info.transform, false);
        text.AddComponent<RectTransform>();
        LevelScene.Set(manager, "infoPanel", info);
        LevelScene.Set(manager, "infoText", text.AddComponent<TextMeshProUGUI>());
        LevelScene.Set(manager, "offsetInfoPanel", new Vector3(0f, -90f, 0f));
    }
}
