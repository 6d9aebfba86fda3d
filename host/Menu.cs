// The host's part of the Unity player: the menu scene "Scene_Ep3_Fix" — UIRootMain with its "Camera"
// holding the screens and popups, the top and bottom menus, and the tab buttons that show their screen and
// hide the others.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Prefabs;

/// <summary>
/// Builds the menu scene entirely in code: Register hands Build to SceneManager under Scene, and
/// Build creates the UIRootMain hierarchy. Each screen is made through Screen with a setup method
/// of its own, and the bottom-menu tabs are then wired over the screens already made. Buttons get
/// their handlers either as direct callbacks or as EventDelegates that name a method on a target.
/// Labels made through Text take their words from the language data at build time.
/// </summary>
public static class Menu
{
    public const string Scene = "Scene_Ep3_Fix";

    public static void Register()
    {
        // Only passes Build along; no object is created until Build itself is invoked.
        SceneManager.Register(Scene, Build);
    }

    // A screen: its own panel (so the screen shows), under the camera.
    public static T Screen<T>(string name, Transform camera, System.Action<T> setup = null) where T : Component
    {
        // Wraps SceneBuilder.Make with a setup of its own that first makes sure the object carries
        // a UIPanel and then runs the caller's setup.
        return SceneBuilder.Make<T>(name, camera, s =>
        {
            // The panel is added before the caller's setup runs, so setup can already read it, as
            // the title screen does for myPanel. The null check keeps an object that already has a
            // UIPanel from getting a second one.
            if (s.GetComponent<UIPanel>() == null) s.gameObject.AddComponent<UIPanel>();
            // A null setup leaves a bare screen with just its panel, as for LogoPanel, WallPanel
            // and NotificationPanel.
            if (setup != null) setup(s);
        });
    }

    public static UIButton Button(Component parent, string name, EventDelegate.Callback onClick)
    {
        // Forwards to the Transform overload, so any component can serve as the parent.
        return Button(parent.transform, name, onClick);
    }

    public static UIButton Button(Transform parent, string name, EventDelegate.Callback onClick)
    {
        // A null callback stays null instead of becoming an empty EventDelegate, so the button
        // gets no onClick entry. Tab, Buttons, Shop and the credit button rely on this and attach
        // their own handling.
        return Button(parent, name, onClick == null ? null : new EventDelegate(onClick));
    }

    // In a prefab, a button names its target's method, as the inspector does, so that a copy calls its own.
    static UIButton Button(Transform parent, string name, EventDelegate onClick)
    {
        // Each call makes a fresh GameObject named after the button. SetParent with false keeps
        // the new object's default local position, rotation and scale under the parent rather than
        // preserving a world pose.
        var button = new GameObject(name).AddComponent<UIButton>();
        button.transform.SetParent(parent, false);
        if (onClick != null) button.onClick.Add(onClick);
        return button;
    }

    // Buttons that each call target's method with what arg gives for the button, as the inspector's parameter.
    static UIButton[] Buttons(MonoBehaviour target, string method, System.Func<UIButton, object> arg, params string[] names)
    {
        // Names become buttons in the order given. ToArray runs the lazy Select once, so each
        // button is created exactly once and the returned array lines up with the names; for
        // example, index 0 of the weapon categories is btnWeaponPrimary.
        return names.Select(name =>
        {
            // The button is created with no delegate, so the parametered delegate added next is
            // its sole onClick entry. It has to exist first because arg may return the button
            // itself (Weapon, PowerUp) or its GameObject (Map).
            var button = Button(target, name, null);
            button.onClick.Add(new EventDelegate(target, method, arg(button)));
            return button;
        }).ToArray();
    }

    /// <summary>
    /// Gives the three popups one shared layout: a goReward object holding a reward label and
    /// sprite, plus two buttons. Their names vary per popup while their handlers stay OnClickOK and
    /// OnClickClose; for example, AgreedPopup gets btnAgree calling OnClickOK and btnDisagree
    /// calling OnClickClose.
    /// </summary>
    static T Popup<T>(string name, Transform camera, string ok, string close) where T : UICommonPopupPanel
    {
        return Screen<T>(name, camera, p =>
        {
            // The assignment inside the call sets goReward before the label is made under it, and
            // the sprite on the next line needs it too.
            p.labelReward = Label(p.goReward = Child(p, "goReward"), "labelReward");
            p.spriteReward = Sprite(p.goReward, "spriteReward");
            Button(p, ok, p.OnClickOK);
            Button(p, close, p.OnClickClose);
        });
    }

    /// <summary>
    /// The order inside the root's setup matters. The screens and both menus must exist before the
    /// tab section, because Tab parents its button under root.uiBottomMenu and stores the screen
    /// references. With uiBottomMenu still null, Button would throw when reading parent.transform.
    /// </summary>
    static void Build()
    {
        SceneBuilder.Make<UIRootMain>("UIRoot", null, root =>
        {
            // navi is kept on the root; the StaminaChanger on the next line is added to the same
            // object without any field holding it.
            root.navi = root.gameObject.AddComponent<NavigationRig>();
            root.gameObject.AddComponent<StaminaChanger>();
            // A plain GameObject with no Camera component; it serves only as the parent transform
            // for the screens and popups below.
            var camera = new GameObject("Camera").transform;
            camera.SetParent(root.transform, false);

            root.logoPanel = Screen<UILogoPanel>("LogoPanel", camera);
            root.titlePanel = Screen<UITitlePanel>("TitlePanel", camera, t =>
            {
                // Reads the UIPanel that Screen added before running this setup.
                t.myPanel = t.GetComponent<UIPanel>();
                t.btnTouchToStart = Button(t, "btnTouchToStart", t.OnTouchToStart);
                // The label sits under the touch-to-start button and takes its text from the
                // LABEL_TOUCH_TO_START language key.
                t.labelTouchToStart = Text(t.btnTouchToStart.gameObject, "LABEL_TOUCH_TO_START");
                t.btnSignIn = Button(t, "btnSignIn", t.OnClickSignInToGooglePlayGameService);
                t.btnOffline = Button(t, "btnOffline", t.OnClickOffline);
            });
            // The home screen is the UIEmptyPanel, named HomePanel in the hierarchy and kept in
            // root.emptyPanel.
            root.emptyPanel = Screen<UIEmptyPanel>("HomePanel", camera, e =>
            {
                e.labelDailyAlarm = Label(e.goDailyAlarm = Child(e, "goDailyAlarm"), "labelDailyAlarm");
                // Sized to match the three names in packs below; adding a name without enlarging
                // the array would make the loop throw IndexOutOfRangeException.
                e.arGoPromotionPack = new GameObject[3];
                e.goPromotionPackageFrame = new GameObject("PromotionPackageFrame");
                e.goPromotionPackageFrame.transform.SetParent(e.transform, false);
                // The whole frame is the clickable area; the pack objects placed under it carry no
                // buttons of their own.
                e.goPromotionPackageFrame.AddComponent<UIButton>().onClick.Add(new EventDelegate(e.OnClickPromotionPackage));
                // The shop item's icons use the same three names in the same order, after
                // SpriteIcon.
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
                Button(e, "btnFacebook", e.OnClickFacebook);
                Button(e, "btnCallHome", e.OnClickCallHome);
            });
            root.powerupPanel = Screen<UIPowerUpPanel>("PowerUpPanel", camera, PowerUp);
            root.shopPanel = Screen<UIShopPanel>("ShopPanel", camera, Shop);
            root.weaponPanel = Screen<UIWeaponPanel>("WeaponPanel", camera, Weapon);
            // These screens are held only in locals, for the tab wiring below.
            var characterPanel = Screen<UICharacterPanel>("CharacterPanel", camera, Character);
            var dailyPanel = Screen<UIDailyAttendPanel>("DailyAttendPanel", camera, Daily);
            var mapPanel = Screen<UIMapPanel>("MapPanel", camera, Map);
            // A lambda is needed because Ready also takes root; the ready screen's weapon buttons
            // reach root.weaponPanel when they are clicked.
            var readyPanel = Screen<UIReadyPanel>("ReadyPanel", camera, r => Ready(root, r));
            var resultPanel = Screen<UIResultPanel>("ResultPanel", camera, Result);
            var settingPanel = Screen<UISettingPanel>("SettingPanel", camera, Setting);
            // The cheat screen gets a UICheatScrollView under it and nothing else.
            var cheatPanel = Screen<UICheatPanel>("CheatPanel", camera, c => SceneBuilder.Make<UICheatScrollView>("CheatScrollView", c.transform));
            root.creditPanel = Screen<UICreditPopupPanel>("CreditPanel", camera, c =>
            {
                c.btnOK = Button(c, "btnCreditOK", c.OnOK);
                Text(c.gameObject, "LABEL_CREDITS");
                // The scroll view is added on the credit panel's own object, next to the UIPanel
                // from Screen.
                c.scrollView = c.gameObject.AddComponent<UIScrollView>();
            });

            root.uiTopMenu = Screen<UITopMenu>("TopMenu", camera, t =>
            {
                // The top and bottom menus each get a UIWidget besides the UIPanel that Screen
                // adds.
                t.gameObject.AddComponent<UIWidget>();
                t.labelDailyAlarm = Label(t.goDailyAlarm = Child(t, "goDailyAlarm"), "labelDailyAlarm");
            });
            root.uiBottomMenu = Screen<UIBottomMenu>("BottomMenu", camera, b => b.gameObject.AddComponent<UIWidget>());
            root.wallPanel = Screen<UIWallPanel>("WallPanel", camera);
            root.commonPopup = Popup<UICommonPopupPanel>("Popup", camera, "btnPopupOK", "btnPopupClose");
            root.quitPopup = Popup<UIQuitPopupPanel>("QuitPopup", camera, "btnQuitOK", "btnQuitClose");
            root.agreedPopup = Popup<UIAgreedPopupPanel>("AgreedPopup", camera, "btnAgree", "btnDisagree");
            // Parented to the root rather than to the camera object, unlike every other screen and
            // popup built here.
            root.notificationPanel = Screen<UINotificationPanel>("NotificationPanel", root.transform);

            // The tab buttons: each shows its screen and hides the other screens.
            var screens = new List<Component>();
            // screens is one List shared by reference: each Tab call appends its screen and stores
            // the same list. After the last call every tab sees all eleven screens, including
            // those added after it. Screens left out of the list, such as the menus, popups,
            // title, wall and credits, are never hidden by a tab.
            root.goBtnEmpty = Tab(root, "goBtnEmpty", root.emptyPanel, screens);
            root.goBtnPowerUp = Tab(root, "goBtnPowerUp", root.powerupPanel, screens);
            root.goBtnShop = Tab(root, "goBtnShop", root.shopPanel, screens);
            root.goBtnWeapon = Tab(root, "goBtnWeapon", root.weaponPanel, screens);
            root.goBtnCharacter = Tab(root, "goBtnCharacter", characterPanel, screens);
            root.goBtnDailyAttend = Tab(root, "goBtnDailyAttend", dailyPanel, screens);
            root.goBtnMap = Tab(root, "goBtnMap", mapPanel, screens);
            root.goBtnReady = Tab(root, "goBtnReady", readyPanel, screens);
            root.goBtnResult = Tab(root, "goBtnResult", resultPanel, screens);
            root.goBtnSetting = Tab(root, "goBtnSetting", settingPanel, screens);
            root.goBtnCheat = Tab(root, "goBtnCheat", cheatPanel, screens);
            // Not a tab: its button has no delegate and is not added to screens. Clicking it opens
            // the credit popup through CreditButton without hiding any screen.
            root.goBtnCredit = Button(root.uiBottomMenu, "goBtnCredit", null).gameObject;
            root.goBtnCredit.AddComponent<CreditButton>().credit = root.creditPanel;
        });
    }

    // The shop: a button per category, the item scroll view with its item prefab, the buy button.
    static void Shop(UIShopPanel shop)
    {
        // Five categories; this order sets the indices of arShopCategory.
        var types = new[] { GameEnums.eShopRecommend, GameEnums.eShopSoftCurrency, GameEnums.eShopHardCurrency, GameEnums.eShopStamina, GameEnums.eShopBuff };
        shop.arShopCategory = new UIShopCategory[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            // The enum member's name, such as eShopRecommend. Substring(1) drops the first
            // character, so that category's button is btnShopRecommend, while OnClickShop and
            // shopTypeName get the full eShopRecommend.
            string type = types[i].ToString();
            var button = Button(shop, "btn" + type.Substring(1), null);
            button.onClick.Add(new EventDelegate(shop, "OnClickShop", type));
            shop.arShopCategory[i] = new UIShopCategory { btn = button, shopTypeName = type };
        }
        shop.goBuyBtn = Button(shop, "btnBuy", shop.OnClickBuy).gameObject;
        // The item prefab is registered under Menu/ShopItem, and the view keeps its GameObject as
        // prefabShopItem.
        shop.shopScrollView = SceneBuilder.Make<UIShopScrollView>("ShopScrollView", shop.transform, view =>
        {
            view.gameObject.AddComponent<UIScrollView>();
            view.prefabShopItem = SceneBuilder.Prefab<UIShopItem>("Menu/ShopItem", item =>
            {
                item.gameObject.AddComponent<UIButton>();
                item.labelFree = Label(item.goFreeBanner = Child(item, "goFreeBanner"), "labelFree");
                item.labelBonusRate = Label(item.goBonusRate = Child(item, "goBonusRate"), "labelBonusRate");
                // Four icon sprites under the item: index 0 is SpriteIcon, and indices 1 to 3
                // follow the home screen's pack order.
                item.arGoIcon = new[] { "SpriteIcon", "pack_starter", "pack_supply", "pack_hunter" }
                    .Select(icon => SceneBuilder.Make<UISprite>(icon, item.transform).gameObject).ToArray();
            }).gameObject;
        });
    }

    // The weapon screen: a button per slot category, the item scroll view with its item prefab, the buy
    // frame, the upgrade and equip frame, the stat bars.
    static void Weapon(UIWeaponPanel weapon)
    {
        // Each category button passes itself as OnClickWeaponCategory's parameter; the array order
        // is primary, secondary, melee, throw.
        weapon.btnWeaponCate = Buttons(weapon, "OnClickWeaponCategory", b => b, "btnWeaponPrimary", "btnWeaponSecondary", "btnWeaponMelee", "btnWeaponThrow");
        weapon.weaponScrollView = SceneBuilder.Make<UIWeaponScrollView>("WeaponScrollView", weapon.transform, view =>
            view.prefabUIWeaponItem = SceneBuilder.Prefab<UIWeaponItem>("Menu/WeaponItem", item =>
            {
                item.gameObject.AddComponent<UIButton>();
                item.spriteLocked = SceneBuilder.Make<UISprite>("spriteLocked", item.transform);
                // labelStarQty is made a child of the lock sprite's object, not of the item.
                item.labelStarQty = Label(item.spriteLocked.gameObject, "labelStarQty");
            }).gameObject);
        // All of the buy frame's parts are children of BuyFrame; btnWeaponBuy is not stored, only
        // wired to OnClickBuy.
        var buy = Child(weapon, "BuyFrame");
        weapon.uiBuyFrame = new UIWeaponBuyFrame { goRoot = buy, spriteHardCurrency = Sprite(buy, "spriteHardCurrency"),
            spriteSoftCurrency = Sprite(buy, "spriteSoftCurrency"), labelPrice = Label(buy, "labelPrice") };
        Button(buy.transform, "btnWeaponBuy", weapon.OnClickBuy);
        var upgrade = Child(weapon, "UpgradeFrame");
        // The equip button is made before the upgrade frame is filled in, because both of its
        // labels, LABEL_EQUIP and LABEL_EQUIPPED, are its children and go into the frame.
        var equip = Button(upgrade.transform, "btnWeaponEquip", weapon.OnClickEquip).gameObject;
        weapon.uiUpgradeFrame = new UIWeaponUpgradeFrame { goRoot = upgrade, spriteHardCurrency = Sprite(upgrade, "spriteHardCurrency"),
            spriteSoftCurrency = Sprite(upgrade, "spriteSoftCurrency"), labelPrice = Label(upgrade, "labelPrice"),
            labelEquip = Text(equip, "LABEL_EQUIP"), labelEquipped = Text(equip, "LABEL_EQUIPPED") };
        Button(upgrade.transform, "btnWeaponUpgrade", weapon.OnClickUpgrade);
        var status = Child(weapon, "Status");
        // Six progress bars and two damage labels, all under the Status object.
        weapon.weaponStatusForUI = new WeaponStatusForUI { barROF = Bar(status, "barROF"), barMagazineSize = Bar(status, "barMagazineSize"),
            barKnockBack = Bar(status, "barKnockBack"), barCTR = Bar(status, "barCTR"), barPenetrationRate = Bar(status, "barPenetrationRate"),
            barRange = Bar(status, "barRange"), labelDamage = Label(status, "labelDamage"), labelDamageTween = Label(status, "labelDamageTween") };
        // Only the tween label gets a UITweener; labelDamage has none.
        weapon.weaponStatusForUI.labelDamageTween.gameObject.AddComponent<UITweener>();
    }

    // The power-up screen: the drop-item and boost category buttons, the item scroll view, the upgrade button.
    static void PowerUp(UIPowerUpPanel powerUp)
    {
        // The drop and boost buttons each pass themselves to OnClickPowerUpCate, with drop at
        // index 0.
        powerUp.btnPowerUpCate = Buttons(powerUp, "OnClickPowerUpCate", b => b, "btnPowerUpDrop", "btnPowerUpBoost");
        powerUp.powerUpScrollView = SceneBuilder.Make<UIPowerUpScrollView>("PowerUpScrollView", powerUp.transform, view =>
            view.prefabPowerUpItem = SceneBuilder.Prefab<UIPowerUpItem>("Menu/PowerUpItem", item =>
            {
                item.gameObject.AddComponent<UIButton>();
                // The quantity label sits in goItemQtyFrame inside each power-up item.
                item.labelItemQty = Label(item.goItemQtyFrame = Child(item, "goItemQtyFrame"), "labelItemQty");
            }).gameObject);
        Button(powerUp, "btnPowerUpUpgrade", powerUp.OnClickUpgrade);
    }

    // The character screen: the equipped weapon of each slot, the hero's stats, and the hero shown with its gun.
    static void Character(UICharacterPanel character)
    {
        // The character screen builds its own slot elements. They use the same names as the ready
        // screen's but sit under a different parent.
        character.weaponElements = WeaponElements(character);
        SceneBuilder.Make<UIHeroSummary>("HeroSummary", character.transform, summary =>
        {
            summary.gameObject.AddComponent<SpinWithMouse>();
            // Hero is the path under which Prefabs registers the hero prefab; the summary keeps
            // whatever Resources.Load returns for it.
            summary.prefabSummaryHero = Resources.Load<GameObject>("Hero");
        });
    }

    // The daily screen: the week's attendance strip with today's reward, the day's missions (their button
    // labels named after their language keys) and the all-done reward.
    static void Daily(UIDailyAttendPanel daily)
    {
        daily.dailyReward = SceneBuilder.Make<UIDailyReward>("DailyReward", daily.transform, reward =>
        {
            // The prev tint is mid grey, the high tint a yellow-orange (red 1, green 0.8, blue
            // 0.2) and the next tint plain white, all with alpha 1.
            reward.prevColorTint = new Color(0.5f, 0.5f, 0.5f, 1f);
            reward.highColorTint = new Color(1f, 0.8f, 0.2f, 1f);
            reward.nextColorTint = new Color(1f, 1f, 1f, 1f);
            // Eight frames, RewardFrame0 to RewardFrame7, each a sprite object holding a day
            // label, a reward icon and a quantity label.
            reward.arRewardFrame = Enumerable.Range(0, 8).Select(i =>
            {
                var frame = SceneBuilder.Make<UISprite>("RewardFrame" + i, reward.transform).gameObject;
                return new UIRewardFrame { goRoot = frame, labelDay = Label(frame, "labelDay"), spriteRewardIcon = Sprite(frame, "spriteRewardIcon"),
                    labelRewardQty = Label(frame, "labelRewardQty") };
            }).ToArray();
            // goTodayRoot groups today's icon, quantity, progress text, get button and check box.
            var today = reward.goTodayRoot = Child(reward, "goTodayRoot");
            reward.spriteTodayIcon = Sprite(today, "spriteTodayIcon");
            reward.labelTodayQty = Label(today, "labelTodayQty");
            reward.labelTodayProgress = Text(today, "LABEL_TODAY_PROGRESS");
            reward.goTodayGotBtn = Button(today.transform, "btnTodayReward", reward.OnClickTodayReward).gameObject;
            reward.goTodayCheckBox = Child(today.transform, "goTodayCheckBox");
        });
        daily.dailyMissionScrollView = SceneBuilder.Make<UIDailyMissionScrollView>("DailyMissionScrollView", daily.transform, view =>
            view.prefabUIMissionDailyItem = SceneBuilder.Prefab<UIDailyMissionItem>("Menu/DailyMissionItem", item =>
            {
                // Both mission buttons name their item's methods as strings, so each copy of the
                // prefab calls its own OnBtnStartClick or OnBtnGetClick.
                item.goStartBtn = Button(item.transform, "btnMissionStart", new EventDelegate(item, "OnBtnStartClick")).gameObject;
                // Made with Label, not Text, so these labels carry the key only as a name; no
                // language text is set on them here.
                item.labelStart = Label(item.goStartBtn, "LABEL_MISSION_START");
                item.goGotBtn = Button(item.transform, "btnMissionGet", new EventDelegate(item, "OnBtnGetClick")).gameObject;
                item.labelGotText = Label(item.goGotBtn, "LABEL_MISSION_GET");
            }).gameObject);
        daily.dailyMissionReward = SceneBuilder.Make<UIDailyMissionReward>("DailyMissionReward", daily.transform, reward =>
        {
            // The all-done get button calls the reward's own OnBtnGetClick as a direct callback.
            reward.goGotBtn = Button(reward, "btnAllDoneGet", reward.OnBtnGetClick).gameObject;
            reward.labelInProgress = Text(reward.gameObject, "LABEL_IN_PROGRESS");
        });
    }

    // The map: a button per episode, the stage scroll view with its stage prefab (three stars each), the
    // select button.
    static void Map(UIMapPanel map)
    {
        // Each episode button passes its GameObject, not the button, to OnClickEpisode;
        // buttonEpisodes holds the GameObjects in the order btnEpisode1, btnEpisode2.
        map.buttonEpisodes = Buttons(map, "OnClickEpisode", b => b.gameObject, "btnEpisode1", "btnEpisode2");
        SceneBuilder.Make<UIStageScrollView>("StageScrollView", map.transform, view =>
            view.prefabStageItem = SceneBuilder.Prefab<UIStageItem>("Menu/StageItem", item =>
            {
                item.button = item.gameObject.AddComponent<UIButton>();
                // Range(1, 3) yields 1, 2 and 3, giving spriteStar1 to spriteStar3 in array order.
                item.spriteStars = Enumerable.Range(1, 3).Select(i => Sprite(item.gameObject, "spriteStar" + i)).ToArray();
            }).gameObject);
        Button(map, "btnStageSelect", map.OnBtnSelect);
    }

    // The ready screen: the stage's three mission fields, the recommended weapon, the equipped slots (each
    // leading to its weapon), start, auto start and the power-up link.
    static void Ready(UIRootMain root, UIReadyPanel ready)
    {
        ready.missionFields = MissionFields(ready);
        // The lambda reads root.weaponPanel at click time, so the recommend button reaches
        // whatever weapon screen the root holds then.
        var recommend = Button(ready, "btnRecommendWeapon", () => root.weaponPanel.OnClickRecommendWeapon()).gameObject;
        // labelStar is a child of the lock sprite; the two stickers are plain sprites on the
        // button.
        var locked = Sprite(recommend, "spriteLocked");
        ready.recommendWeapon = new UIRecommendWeaponElement { spriteWeapon = Sprite(recommend, "spriteWeapon"), labelWeapon = Label(recommend, "labelWeapon"),
            spriteLocked = locked, labelStar = Label(locked.gameObject, "labelStar"), labelLv = Label(recommend, "labelLv"),
            stickerPurchasable = new UIStickerElement { spriteSticker = Sprite(recommend, "stickerPurchasable") },
            stickerEquippable = new UIStickerElement { spriteSticker = Sprite(recommend, "stickerEquippable") } };
        // Must run before the three lines below. They Find the slot objects that WeaponElements
        // names after the slot enum members and put a button inside each; the melee slot gets no
        // button.
        ready.weaponElements = WeaponElements(ready);
        Button(ready.transform.Find(GameEnums.eSlotRangePrimary.ToString()), "btnPrimaryWeapon", () => root.weaponPanel.OnClickPrimaryWeapon());
        Button(ready.transform.Find(GameEnums.eSlotRangeSecondary.ToString()), "btnSecondaryWeapon", () => root.weaponPanel.OnClickSecondaryWeapon());
        Button(ready.transform.Find(GameEnums.eSlotThrow.ToString()), "btnThrowWeapon", () => root.weaponPanel.OnClickThrowWeapon());
        // Both the auto-start button and its locked counterpart are kept on the ready screen, each
        // with its own handler.
        ready.goBtnAutoPlay = Button(ready, "btnAutoStart", ready.OnClickAutoStart).gameObject;
        ready.goDisableBtnAutoPlay = Button(ready, "btnAutoStartLocked", ready.OnClickDisableAutoStart).gameObject;
        Button(ready, "btnStart", ready.OnClickStart);
        Button(ready, "btnPowerUp", ready.OnClickPowerUp);
    }

    // The result: the clear labels, the stage's mission fields, a tip, back to the map and more bonus.
    static void Result(UIResultPanel result)
    {
        // All nine stage-clear labels live under the StageClear object.
        var clear = Child(result, "StageClear");
        result.stageClearElements = new UIStageClearElements { labelResultTitle = Label(clear, "labelResultTitle"),
            labelEarnedEXP = Label(clear, "labelEarnedEXP"), labelEarnedBill = Label(clear, "labelEarnedBill"),
            labelClearBonusEXP = Label(clear, "labelClearBonusEXP"), labelClearBonusBill = Label(clear, "labelClearBonusBill"),
            labelBuffBonusEXP = Label(clear, "labelBuffBonusEXP"), labelBuffBonusBill = Label(clear, "labelBuffBonusBill"),
            labelResultEXP = Label(clear, "labelResultEXP"), labelResultBill = Label(clear, "labelResultBill") };
        // Same MissionField1 to MissionField3 layout as the ready screen, here under the result
        // screen.
        result.missionFields = MissionFields(result);
        // The tip label sits directly on the result screen's object.
        result.tipElements = new UITipElements { labelTip = Label(result.gameObject, "labelTip") };
        Button(result, "btnBackToMap", result.OnClickBackToMap);
        Button(result, "btnMoreBonus", result.OnClickMoreBonus);
    }

    // A slot element per equipment slot, named after its slot.
    static UIWeaponPanelElement[] WeaponElements(Component screen)
    {
        // Four slots in this order. Each child object and each slotName use the enum member's
        // name, for example eSlotThrow, and this is how Ready finds the objects again.
        return new[] { GameEnums.eSlotRangePrimary, GameEnums.eSlotRangeSecondary, GameEnums.eSlotMeleePrimary, GameEnums.eSlotThrow }
            .Select(slot =>
            {
                var element = Child(screen, slot.ToString());
                // LABEL_LV is a text label with labelLevelNum as its child.
                var level = Text(element, "LABEL_LV");
                return new UIWeaponPanelElement { slotName = slot.ToString(), sprite = Sprite(element, "sprite"), labelName = Label(element, "labelName"),
                    labelLevel = level, labelLevelNum = Label(level.gameObject, "labelLevelNum"),
                    sticker = new UIStickerElement { spriteSticker = Sprite(element, "spriteSticker") } };
            }).ToArray();
    }

    // The settings: the sound, music and notification toggles, the three graphics choices (a toggle showing
    // the current one, a button choosing it), sign-in or out, language, customer support (posting to the
    // host's reward server), restore purchases, sync now, credits and the hidden cheat button.
    static void Setting(UISettingPanel setting)
    {
        // These three toggles call their handler by name, with the toggle itself as the parameter.
        setting.goBtnSound = Toggle(setting, "btnSound", "OnChangedSoundToggle");
        setting.goBtnBGM = Toggle(setting, "btnBGM", "OnChangedBGMToggle");
        setting.goBtnNoti = Toggle(setting, "btnNoti", "OnChangedNotiToggle");
        // With a null handler the toggle only joins group 1, so the three graphics toggles form
        // one set in which one is on at a time. The choosing is done by the button placed inside
        // each toggle.
        setting.btnGraphicHigh = Toggle(setting, "GraphicHigh", null);
        Button(setting.btnGraphicHigh.transform, "btnGraphicHigh", setting.OnGraphicHigh);
        setting.btnGraphicMedium = Toggle(setting, "GraphicMedium", null);
        Button(setting.btnGraphicMedium.transform, "btnGraphicMedium", setting.OnGraphicMedium);
        setting.btnGraphicLow = Toggle(setting, "GraphicLow", null);
        Button(setting.btnGraphicLow.transform, "btnGraphicLow", setting.OnGraphicLow);
        var signInOut = Button(setting, "btnSignInOut", setting.OnLoginOrLogout);
        // The sign-in-or-out button carries its own UISprite, kept as spriteSignInOut.
        setting.spriteSignInOut = signInOut.gameObject.AddComponent<UISprite>();
        Button(setting, "btnLanguage", setting.OnClickLanguage);
        Button(setting, "btnSupport", setting.OnClickSupport);
        Button(setting, "btnRestore", setting.OnClickRestorationPurchase);
        Button(setting, "btnSyncForce", setting.OnClickSyncForce);
        setting.goBtnCredit = Button(setting, "btnCredit", setting.OnClickCredit).gameObject;
        setting.goBtnCheat = Button(setting, "btnCheat", setting.OnClickCheat).gameObject;
        // Read once while building; a later change to RewardServer.url does not reach the panel.
        setting.customerSupportUrl = RewardServer.url;
    }

    static GameObject Toggle(UISettingPanel setting, string name, string onChange)
    {
        var toggle = SceneBuilder.Make<UIToggle>(name, setting.transform);
        if (onChange == null) toggle.group = 1;
        else toggle.onChange.Add(new EventDelegate(setting, onChange, toggle));
        return toggle.gameObject;
    }

    /// <summary>
    /// Three fields, MissionField1 to MissionField3, each with a star, a name, both currency
    /// sprites and a quantity label.
    /// </summary>
    static UIMissionField[] MissionFields(Component screen)
    {
        return Enumerable.Range(1, 3).Select(i =>
        {
            var field = Child(screen, "MissionField" + i);
            return new UIMissionField { spriteStar = Sprite(field, "spriteStar"), labelMissionName = Label(field, "labelMissionName"),
                spriteHardCurrency = Sprite(field, "spriteHardCurrency"), spriteSoftCurrency = Sprite(field, "spriteSoftCurrency"), labelQty = Label(field, "labelQty") };
        }).ToArray();
    }

    static UISprite Sprite(GameObject parent, string name)
    {
        return SceneBuilder.Make<UISprite>(name, parent.transform);
    }

    static UIProgressBar Bar(GameObject parent, string name)
    {
        return SceneBuilder.Make<UIProgressBar>(name, parent.transform);
    }

    // A label of the scene's own words: named after its language key, showing its text.
    static UILabel Text(GameObject parent, string key)
    {
        // The label is named after the key and gets GetLang(key) at build time, so
        // GameMgr.Instance and its dataMgr must be ready before Build runs. A later language
        // change is not applied by this code.
        var label = Label(parent, key);
        label.text = GameMgr.Instance.dataMgr.GetLang(key);
        return label;
    }

    static UILabel Label(GameObject parent, string name)
    {
        return SceneBuilder.Make<UILabel>(name, parent.transform);
    }

    static GameObject Tab(UIRootMain root, string name, Component screen, List<Component> screens)
    {
        // The tab's button gets no delegate; the TabButton added to the same object handles the
        // click through its OnClick.
        var tab = Button(root.uiBottomMenu, name, null).gameObject.AddComponent<TabButton>();
        tab.screen = screen;
        tab.screens = screens;
        // Appending here lets every tab, earlier or later, hide this screen.
        screens.Add(screen);
        return tab.gameObject;
    }
}

// A bottom-menu tab as the scene's tab buttons are: a click, the player's or one sent by the code, shows its
// screen and hides the other screens.
public class TabButton : MonoBehaviour
{
    /// <summary>
    /// screens is the one list shared by all tabs that Build creates.
    /// </summary>
    public Component screen;
    public List<Component> screens;

    void OnClick()
    {
        // Compares by reference: the tab's own screen is skipped and then activated after the
        // others are hidden, so it ends up active.
        foreach (var other in screens) if (other != screen) other.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
    }
}

// The credits button, opening the credits popup on any click, the player's or one sent by the code.
public class CreditButton : MonoBehaviour
{
    public UICreditPopupPanel credit;

    void OnClick()
    {
        // Opens the popup held in credit, which Build sets when it creates the button.
        credit.Open();
    }
}
