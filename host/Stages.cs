// The host's part of the Unity player: the stage scenes, one per stage of the data, each with its ground,
// walls, camera rig, managers and the in-play HUD.
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Every stage scene is built by the same Build method, so all stages share one layout and differ
/// only by the data StageMgr reads.
/// </summary>
public static class Stages
{
    public static void Register()
    {
        var data = new DataMgr();
        data.Load();
        // The episode count is found by probing: episodes 0, 1, 2, ... are taken until one reports
        // no stages, so with counts 5, 5, 0 only episodes 0 and 1 register.
        for (int ep = 0; data.GetStageCountByEpIndex(ep) > 0; ep++)
            for (int i = 0; i < data.GetStageCountByEpIndex(ep); i++)
                SceneManager.Register(data.GetStageByIndex(ep, i).sceneName, Build);
    }

    /// <summary>
    /// Creates a bare object at a world position; the tag defaults to "Untagged".
    /// </summary>
    static GameObject Place(string name, Vector3 position, string tag = "Untagged")
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.tag = tag;
        return go;
    }

    static void Build()
    {
        // Centred at x 20 and 120 wide, the ground runs from x -40 to 80, and at height 1 around y
        // -0.5 its top sits at y 0.
        var ground = Place("Terrain", new Vector3(20f, -0.5f, 0f), "Terrain").AddComponent<BoxCollider>();
        ground.size = new Vector3(120f, 1f, 10f);
        var hud = Place("HUD", Vector3.zero).AddComponent<UIPanel>();
        SceneBuilder.Make<StageMgr>("StageMgr", null, s =>
        {
            s.prefabHero = Resources.Load<GameObject>("Hero");
            s.prefabPropItem = Resources.Load<GameObject>("Props/PropItem");
            // The exit stands at x 40, just inside the right wall at x 41.
            s.escapeArea = Place("Exit", new Vector3(40f, 0f, 0f)).AddComponent<PropEscapeArea>();
            s.leftWall = Wall(-1f);
            s.rightWall = Wall(41f);
            s.transformHero = Place("HeroPoint", new Vector3(2f, 0f, 0f)).transform;
            s.cameraFocus = SceneBuilder.Make<CameraFocusPlayer>("CameraFocus", null, f =>
            {
                // A trigger collider only reports overlaps when a rigidbody is involved, so the
                // focus carries a kinematic one.
                f.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                f.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            });
            s.cameraMgr = SceneBuilder.Make<CameraAction>("MainCamera", null, a =>
            {
                // The Camera sits on a child, and that child is the rig's target.
                var shake = new GameObject("Shake");
                shake.AddComponent<Camera>();
                shake.transform.SetParent(a.transform, false);
                a.targetTransform = shake.transform;
                a._cameraActionParams = new[]
                {
                    new CameraActionParam { gameEnums = "eActionCameraDamage", endVal = new Vector3(0.2f, 0.1f, 0f), duration = 0.3f },
                    new CameraActionParam { gameEnums = "eActionCameraBoomerAttaked", endVal = new Vector3(0.4f, 0.3f, 0f), duration = 0.5f },
                    new CameraActionParam { gameEnums = "eThrowBaseGrenade", endVal = new Vector3(0.3f, 0.3f, 0f), duration = 0.4f },
                    new CameraActionParam { gameEnums = "eGunSG", endVal = new Vector3(0.1f, 0f, 0f), duration = 0.1f },
                    new CameraActionParam { gameEnums = "eGunSR", endVal = new Vector3(0.1f, 0f, 0f), duration = 0.1f },
                };
            });
            // The fields are set by reflection, so each string must match a public StageMgr field
            // exactly; otherwise GetField returns null and SetValue throws.
            foreach (var button in new[] { "btnLeft", "btnRight", "btnFire", "btnKick", "btnReload", "btnSwap" })
                typeof(StageMgr).GetField(button).SetValue(s, SceneBuilder.Make<UIEventTrigger>(button, hud.transform));
            // The grenade button gets its own trigger on its object.
            s.btnGrenade = SceneBuilder.Make<UIBtnGrenade>("btnGrenade", hud.transform, g => g.trigger = g.gameObject.AddComponent<UIEventTrigger>());
            s.boostScrollView = SceneBuilder.Make<UIBoostScrollViewInPlay>("BoostScrollView", hud.transform, b =>
            {
                b.gameObject.AddComponent<UIScrollView>();
                b.boostItem = SceneBuilder.Prefab<UIBoostItemInPlay>("HUD/BoostItem").gameObject;
            });
            s.revivePanel = SceneBuilder.Make<UIRevivePanel>("RevivePanel", hud.transform, r =>
            {
                r.gameObject.AddComponent<UIPanel>();
                // Both handlers go to the revive panel's own methods.
                Button(r, "btnRevive", r.OnClickRevive);
                Button(r, "btnRetire", r.OnClickRetire);
            });
        });
    }

    /// <summary>
    /// The wall's name follows the side of x; its 4-high box, centred at y 1, spans y -1 to 3.
    /// </summary>
    static Transform Wall(float x)
    {
        var wall = Place(x < 0 ? "LeftWall" : "RightWall", new Vector3(x, 1f, 0f), "PlayerWall");
        var box = wall.AddComponent<BoxCollider>();
        box.size = new Vector3(1f, 4f, 4f);
        return wall.transform;
    }

    static void Button(Component parent, string name, EventDelegate.Callback onClick)
    {
        var button = new GameObject(name).AddComponent<UIButton>();
        // Passing false keeps the button's local placement under its parent.
        button.transform.SetParent(parent.transform, false);
        button.onClick.Add(new EventDelegate(onClick));
    }
}
