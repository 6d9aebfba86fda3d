// The host's part of the Unity player: the menu scene "Scene_Ep3_Fix" — UIRootMain4 with its "Camera"
// holding the screens and popups, the top and bottom menus, and the tab buttons that show their screen and
// hide the others.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Menu
{
    public const string Scene = "Scene_Ep3_Fix";

    public static void Register()
    {
        SceneManager.Register(Scene, Build);
    }

    // A screen: its own panel (so the screen shows), under the camera.
    public static T Screen<T>(string name, Transform camera, System.Action<T> setup = null) where T : Component
    {
        return SceneBuilder.Make<T>(name, camera, s =>
        {
            if (s.GetComponent<UIPanel>() == null) s.gameObject.AddComponent<UIPanel>();
            if (setup != null) setup(s);
        });
    }

    public static UIButton Button(Component parent, string name, EventDelegate.Callback onClick)
    {
        var button = new GameObject(name).AddComponent<UIButton>();
        button.transform.SetParent(parent.transform, false);
        if (onClick != null) button.onClick.Add(new EventDelegate(onClick));
        return button;
    }

    static T Popup<T>(string name, Transform camera, string ok, string close) where T : UICommonPopupPanel
    {
        return Screen<T>(name, camera, p =>
        {
            Button(p, ok, p.OnClickOK);
            Button(p, close, p.OnClickClose);
        });
    }

    static void Build()
    {
        SceneBuilder.Make<UIRootMain4>("UIRoot", null, root =>
        {
            root.navi = root.gameObject.AddComponent<NavigationRig>();
            root.gameObject.AddComponent<StaminaChanger>();
            var camera = new GameObject("Camera").transform;
            camera.SetParent(root.transform, false);

            root.logoPanel = Screen<UILogoPanel>("LogoPanel", camera);
            root.titlePanel = Screen<UITitlePanel>("TitlePanel", camera, t =>
            {
                t.myPanel = t.GetComponent<UIPanel>();
                t.btnTouchToStart = Button(t, "btnTouchToStart", t.OnTouchToStart);
                t.labelTouchToStart = SceneBuilder.Make<UILabel>("labelTouchToStart", t.btnTouchToStart.transform, l => l.text = "Touch to start");
                t.btnSignIn = Button(t, "btnSignIn", t.OnClickSignInToGooglePlayGameService);
                t.btnOffline = Button(t, "btnOffline", t.OnClickOffline);
            });
            root.emptyPanel = Screen<UIEmptyPanel>("HomePanel", camera, e =>
            {
                e.arGoPromotionPack = new GameObject[3];
                e.goPromotionPackageFrame = new GameObject("PromotionPackageFrame");
                e.goPromotionPackageFrame.transform.SetParent(e.transform, false);
                e.goPromotionPackageFrame.AddComponent<UIButton>().onClick.Add(new EventDelegate(e.OnClickPromotionPackage));
                var packs = new[] { "pack_starter", "pack_supply", "pack_hunter" };
                for (int i = 0; i < packs.Length; i++)
                {
                    e.arGoPromotionPack[i] = new GameObject(packs[i]);
                    e.arGoPromotionPack[i].transform.SetParent(e.goPromotionPackageFrame.transform, false);
                }
                Button(e, "btnAchievements", e.OnViewAchievements);
                Button(e, "btnLeaderboards", e.OnViewLeaderboards);
                Button(e, "btnDailyAttend", e.OnClickDailyAttend);
                Button(e, "btnRateIt", e.OnClickRateIt);
            });
            root.powerupPanel = Screen<UIPowerUpPanel1>("PowerUpPanel", camera);
            root.shopPanel = Screen<UIShopPanel>("ShopPanel", camera);
            root.weaponPanel = Screen<UIWeaponPanel>("WeaponPanel", camera);
            root.creditPanel = Screen<UICreditPopupPanel>("CreditPanel", camera, c =>
            {
                c.btnOK = Button(c, "btnCreditOK", c.OnOK);
                c.gameObject.AddComponent<UIScrollView>();
                c.scrollView = c.GetComponent<UIScrollView>();
            });

            root.uiTopMenu = Screen<UITopMenu>("TopMenu", camera, t => t.gameObject.AddComponent<UIWidget>());
            root.uiBottomMenu = Screen<UIBottomMenu>("BottomMenu", camera, b => b.gameObject.AddComponent<UIWidget>());
            root.wallPanel = Screen<UIWallPanel>("WallPanel", camera);
            root.commonPopup = Popup<UICommonPopupPanel>("Popup", camera, "btnPopupOK", "btnPopupClose");
            root.quitPopup = Popup<UIQuitPopupPanel>("QuitPopup", camera, "btnQuitOK", "btnQuitClose");
            root.agreedPopup = Popup<UIAgreedPopupPanel>("AgreedPopup", camera, "btnAgree", "btnDisagree");
            root.notificationPanel = Screen<UINotificationPanel>("NotificationPanel", camera);

            // The tab buttons: each shows its screen and hides the other screens.
            var screens = new Dictionary<GameObject, Component>
            {
                { root.goBtnEmpty = Tab(root, "goBtnEmpty"), root.emptyPanel },
                { root.goBtnPowerUp = Tab(root, "goBtnPowerUp"), root.powerupPanel },
                { root.goBtnShop = Tab(root, "goBtnShop"), root.shopPanel },
                { root.goBtnWeapon = Tab(root, "goBtnWeapon"), root.weaponPanel },
            };
            foreach (var tab in screens)
            {
                var screen = tab.Value;
                tab.Key.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
                {
                    foreach (var other in screens.Values) other.gameObject.SetActive(false);
                    screen.gameObject.SetActive(true);
                }));
            }
            root.goBtnCredit = Tab(root, "goBtnCredit");
            root.goBtnCredit.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => root.creditPanel.Open()));
        });
    }

    static GameObject Tab(UIRootMain4 root, string name)
    {
        return Button(root.uiBottomMenu, name, null).gameObject;
    }
}
