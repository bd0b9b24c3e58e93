// The one canvas of all four scenes: every object UiManager looks up, with the persistent listeners of the scene files.
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    static class CanvasBuilder
    {
        /// <summary>
        /// Builds the canvas for the named scene. Only "S0_SelectLevel" adds the level-select
        /// panel, and it is added last. All buttons are created first and wired in one pass at the
        /// end, so a Button added anywhere above is covered by that pass.
        /// </summary>
        public static void Create(string scene)
        {
            GameObject canvas = Go("Canvas", null, 0, 0, 0, "Canvas");
            // Go creates an ordinary Transform, so a RectTransform is added before the Canvas
            // component that needs one.
            canvas.AddComponent<RectTransform>();
            canvas.Add<Canvas>();
            // The UiManager is kept in ui so the listeners wired at the end of this method can
            // call it.
            UiManager ui = canvas.Add<UiManager>();
            Transform c = canvas.transform;

            #region Pnl_GamePlay (child 0)
            GameObject game = Panel("Pnl_GamePlay", c);
            // With an alpha of 100 out of 255, the backdrop is black at about 39% opacity.
            game.GetComponent<Image>().color = new Color32(0, 0, 0, 100);
            Transform g = game.transform;
            GameObject character = Ui("Pnl_CharacterControl", g);
            // Fire and sprint carry ButtonPressedDown. Aim and the weapon buttons are plain
            // Buttons, so their presses only reach UiManager through the Btn_ listener loop below.
            Ui("Joystick", character.transform).Add<SensitiveJoystick>();
            Panel("Pnl_TouchPad", character.transform).Add<CustomTouchPadDrag>();
            Btn("Btn_Fire", character.transform).Add<ButtonPressedDown>();
            Btn("Btn_Aim", character.transform);
            Btn("Btn_Sprint", character.transform).Add<ButtonPressedDown>();
            // The five weapon buttons run from fist to rifle, the same order as the RImg icons and
            // buyNames further down.
            foreach (string weapon in new[] { "Btn_Fist", "Btn_Bat", "Btn_Pistol", "Btn_Shotgun", "Btn_M15" }) Btn(weapon, character.transform);
            Img("Img_Aim", character.transform);

            GameObject vehicle = Ui("Pnl_VehicleControl", g);
            // Each pedal drives one axis in one direction: race and reverse give Vertical positive
            // and negative, steer left and right give Horizontal negative and positive. They are
            // built with Img, so they have no Button and no click listener.
            Pedal("Btn_Race", vehicle.transform, AxisTouchButton.AxisTypes.Vertical, AxisTouchButton.AxisValues.Positive);
            Pedal("Btn_Reverse", vehicle.transform, AxisTouchButton.AxisTypes.Vertical, AxisTouchButton.AxisValues.Negative);
            Pedal("Btn_SteerLeft", vehicle.transform, AxisTouchButton.AxisTypes.Horizontal, AxisTouchButton.AxisValues.Negative);
            Pedal("Btn_SteerRight", vehicle.transform, AxisTouchButton.AxisTypes.Horizontal, AxisTouchButton.AxisValues.Positive);
            // Nitro is an Image with ButtonPressedDown, not a Button. Despite its Btn_ name, the
            // listener loop at the end, which only visits Button components, skips it.
            Img("Btn_Nitro", vehicle.transform).gameObject.Add<ButtonPressedDown>();
            Img("Img_NitroFg", vehicle.transform);

            GameObject drive = Btn("Btn_Drive", g);
            Img("Img_InVehicle", drive.transform);
            Img("Img_OnFoot", drive.transform);
            Btn("Btn_Pause", g);
            Btn("Btn_WeaponStore", g);
            Btn("Btn_Settings", g);
            Img("Img_HealthFg", g);
            Img("Img_ArmorFg", g);
            Txt("Txt_GamePlayMoney", g);
            Txt("Txt_Soldiers", g);
            Text picked = Txt("Txt_PickedMoney", g);
            // The PickedMoney controller sends its events with SendMessage, which reaches
            // components on this same object. The AnimationEvent component is added here, next to
            // the Animator.
            picked.gameObject.Add<Animator>(a => a.runtimeAnimatorController = Controller.PickedMoney);
            picked.gameObject.Add<AnimationEvent>();
            GameObject weapons = RawImg("RImg_Weapons", g).gameObject;
            // Adds one icon per weapon, each with a placeholder texture of that weapon's name.
            // Only Fist starts active, so one icon shows at start.
            foreach (string icon in new[] { "Fist", "Bat", "Pistol", "Shotgun", "M15" }) RawImg("RImg_" + icon, weapons.transform, icon).gameObject.SetActive(icon == "Fist");
            RawImg("RImg_MissionTargetTop", Ui("Img_MissionTarget", g).transform);
            // The zoom slider runs from 0 to 1 and starts halfway.
            Sldr("Sldr_Zoom", g, 0, 1, 0.5f);
            GameObject tutorial = Panel("Pnl_Tutorial", g);
            string[] hints = { "Drag the joystick to walk.", "Hold sprint to run.", "Tap aim to look through the scope.",
                "Drag the screen to aim.", "Walk into a mission marker to start a mission.", "Get close to a car and tap drive." };
            // Hint names count from 1, so Txt_Hint1 holds hints[0] and Txt_Hint6 holds the last
            // hint.
            for (int i = 0; i < hints.Length; i++) Txt("Txt_Hint" + (i + 1), tutorial.transform, hints[i]);
            // Only the text is kept; the Pnl_TimerAdvertLoading panel is made inline as its
            // parent.
            Txt("Txt_Advert", Panel("Pnl_TimerAdvertLoading", g).transform, "Advert loading...");
            #endregion

            GameObject menu = Panel("Pnl_MainMenu", c);
            Btn("Btn_GameScene1", menu.transform, "Play");
            Btn("Btn_SelectLevel", menu.transform, "Select level");
            Btn("Btn_MoreGames", menu.transform, "More games");
            Btn("Btn_RateUs", menu.transform, "Rate us");
            // The scroll speed range is 0 to 10, and it starts at 0.5.
            Sldr("Sldr_ScrollSpeed", menu.transform, 0, 10, 0.5f);
            // The IAS banner stays clear until an ad fills it; ActiveWithAdvert then shows its label.
            RawImage banner = RawImg("RImg_IasBanner", menu.transform);
            // Alpha 0 makes the banner fully transparent while it stays active.
            banner.color = new Color(1, 1, 1, 0);
            Text adLabel = Txt("Txt_AdLabel", banner.transform, "Ad");
            adLabel.enabled = false;
            adLabel.gameObject.Add<ActiveWithAdvert>();

            #region Pnl_MissionComplete
            // One panel serves mission start, pass and fail, each with its own button group below.
            // The three groups are Pnl_BtnsMsnStart, Pnl_ButtonsPass and Pnl_ButtonsFail.
            GameObject result = Panel("Pnl_MissionComplete", c);
            Txt("Txt_MissionComplete", result.transform);
            GameObject pnlResult = Ui("Pnl_Result", result.transform);
            GameObject holder = Ui("Img_Holder", pnlResult.transform);
            Txt("Txt_Result", Ui("Img_Title", holder.transform).transform);
            Txt("Txt_MissionDetail", Ui("RImg_GangsterHolder", holder.transform).transform);
            GameObject reward = Ui("Img_RewardHolder", pnlResult.transform);
            GameObject missionReward = Ui("MissionReward", reward.transform);
            Txt("Txt_Reward", missionReward.transform);
            Txt("Txt_RewardVal", Ui("RewardValue", missionReward.transform).transform);
            Txt("Txt_TotalMoneyVal", Ui("TotalMoney", reward.transform).transform);
            GameObject gangsters = Ui("RImg_Gangsters", result.transform);
            // Adds portraits RImg_Gangster1 to RImg_Gangster3, with textures Gangster1 to
            // Gangster3.
            for (int i = 1; i <= 3; i++) RawImg("RImg_Gangster" + i, gangsters.transform, "Gangster" + i);
            RawImg("RImg_MissionObject", Ui("Img_MissionObject", result.transform).transform);
            GameObject start = Ui("Pnl_BtnsMsnStart", result.transform);
            Btn("Btn_StartMission", start.transform, "Start");
            // Btn_HidePnlMsn appears in all three groups. The click listener passes the Button
            // object itself, so the three can be told apart by object even though they share a
            // name.
            Btn("Btn_HidePnlMsn", start.transform, "Later");
            GameObject pass = Ui("Pnl_ButtonsPass", result.transform);
            Btn("Btn_NextLevel", pass.transform, "Next");
            Btn("Btn_HidePnlMsn", pass.transform, "Close");
            GameObject fail = Ui("Pnl_ButtonsFail", result.transform);
            Btn("Btn_ReplayLevel", fail.transform, "Replay");
            Btn("Btn_HidePnlMsn", fail.transform, "Close");
            // This Txt_Advert has the same name as the one under Pnl_TimerAdvertLoading; only the
            // parent panel distinguishes them.
            Txt("Txt_Advert", Panel("Pnl_AdvertLoading", result.transform).transform, "Advert loading...");
            #endregion

            GameObject pause = Panel("Pnl_Pause", c);
            Btn("Btn_Resume", pause.transform, "Resume");
            Btn("Btn_MainMenu", pause.transform, "Main menu");

            GameObject quit = Panel("Pnl_Quit", c);
            Txt("Txt_Quit", quit.transform, "Do you want to quit?");
            Btn("Btn_QuitYes", quit.transform, "Yes");
            Btn("Btn_QuitNo", quit.transform, "No");

            GameObject settings = Panel("Pnl_Settings", c);
            // The vignette starts at 100/255, about 0.39. It is kept in a variable for its value
            // listener at the end.
            Slider vignette = Sldr("Sldr_Vignette", settings.transform, 0, 1, 100 / 255f);
            // Color saturation runs from 0 to 3 and starts at 1.5.
            Sldr("Sldr_ColorSat", settings.transform, 0, 3, 1.5f);
            Ui("Tgl_Rain", settings.transform).Add<Toggle>();
            Btn("Btn_ApplySettings", settings.transform, "Apply");
            Btn("Btn_ResetSettings", settings.transform, "Reset");
            Btn("Btn_CloseSettings", settings.transform, "Close");

            #region Pnl_WeaponStore
            GameObject store = Panel("Pnl_WeaponStore", c);
            Txt("Txt_MoneyInBank", store.transform);
            GameObject guns = Ui("Pnl_ContentGuns", store.transform);
            string[] gunNames = { "Bat", "Pistol", "Shotgun", "M15" };
            // Store buttons are named Btn_Gun (1) to Btn_Gun (4). gunNames[i - 1] maps Btn_Gun (1)
            // to Bat, so the fist has no store entry.
            for (int i = 1; i <= 4; i++)
            {
                GameObject gun = Btn("Btn_Gun (" + i + ")", guns.transform);
                RawImg("RImg_Gun", gun.transform, gunNames[i - 1]);
                Img("Img_Lock", gun.transform);
                Txt("Txt_Price", Ui("Img_Price", gun.transform).transform);
            }
            Btn("Btn_HidePnlWeapon", store.transform, "Back");
            Btn("Btn_WatchVideoStore", store.transform, "Watch video");
            Txt("Txt_WatchVideoAdStore", store.transform);
            GameObject buy = Panel("Pnl_BuyGun", store.transform);
            string[] buyNames = { "Fist", "Bat", "Pistol", "Shotgun", "M15" };
            // Adds one text per weapon, including Fist, named Pnl_BuyFist to Pnl_BuyM15. Despite
            // the Pnl_ prefix, each is a Text object.
            for (int i = 0; i < buyNames.Length; i++) Txt("Pnl_Buy" + buyNames[i], buy.transform, "Buy " + buyNames[i] + "?");
            Btn("Btn_BuyGun", buy.transform, "Buy");
            Btn("Btn_BackGun", buy.transform, "Back");
            Txt("Txt_GunMessage", Panel("Pnl_GunMessage", buy.transform).transform);
            #endregion

            GameObject buyMessage = Panel("Pnl_BuyGunMessage", c);
            Txt("Txt_Title", buyMessage.transform, "New gun");
            GameObject message = Ui("Img_Message", buyMessage.transform);
            // The message texts count from 0, Txt_Message0 to Txt_Message2, unlike the hints,
            // which count from 1.
            for (int i = 0; i < 3; i++) Txt("Txt_Message" + i, message.transform);
            Panel("Pnl_RateUs", c);
            GameObject fader = Panel("Pnl_SceneFader", c);
            fader.Add<SceneFader>();
            Txt("Txt_LoadingHint", fader.transform);

            // The select-level panel comes after the fader. Every earlier child of the canvas
            // therefore has the same position in all scenes.
            if (scene == "S0_SelectLevel")
            {
                GameObject select = Panel("Pnl_SelectLevel", c);
                GameObject content = Ui("Pnl_Content", select.transform);
                // Adds one button per level, 1 to Values.NumberOfLevels, each labeled with its
                // number. If that value is 0 or less, no level buttons are made.
                for (int i = 1; i <= Values.NumberOfLevels; i++)
                {
                    GameObject level = Btn("Btn_Level (" + i + ")", content.transform);
                    Txt("Txt_Level", level.transform, i.ToString());
                    Img("Img_Lock", level.transform);
                }
                Btn("Btn_Back", select.transform, "Back");
            }

            // Passing true includes inactive objects, so buttons under hidden panels are wired
            // too. Each listener hands the pressed Button to FncBtnPress.
            foreach (Button button in canvas.GetComponentsInChildren<Button>(true))
                if (button.name.StartsWith("Btn_")) { Button b = button; b.onClick.AddListener(() => ui.FncBtnPress(b)); }
            // Vignette is the only slider given a value listener. The listener ignores the new
            // value and passes the slider itself, so the handler reads the value from it.
            vignette.onValueChanged.AddListener(value => ui.FncSldrPress(vignette));
        }

        static void Pedal(string name, Transform parent, AxisTouchButton.AxisTypes axis, AxisTouchButton.AxisValues sign)
        {
            // The AxisTouchButton sits on an Image object, not a Button. Its axis and sign are set
            // in the setup delegate.
            Img(name, parent).gameObject.Add<AxisTouchButton>(p => { p.AxisType = axis; p.AxisValue = sign; });
        }
    }
}
