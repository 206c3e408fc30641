/*
 * Builds the whole scene in code when Load registers and loads it. It assigns the prefab list,
 * then creates the managers, camera rig, input handler, ball holder, table, floor, cups and paw
 * targets, then the bear and the UI screens. Positions come from the layout constants below, which
 * keep the ball, cup and target heights in step with the prefabs and with Host's screen print.
 * Each small helper at the end makes one GameObject, parents it with local placement, and adds one
 * component or collider.
 */
using System.Collections.Generic;
using System.Linq;
using Coffee.UIExtensions;
using Game;
using Lanvinor;
using LeTai.Asset.TranslucentImage;
using RootMotion.FinalIK;
using Thinksquirrel.CShake;
using TMPro;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // Builds the scene "game" in code: managers, table, cups, balls, bear, camera and the UI screens.
    public static partial class Game
    {
        // Layout (metres, camera looking along +z): the cups stand twice as far from the camera as the balls,
        // so a drag ending over a cup on the screen ends the ball's path (x doubled) over that cup.
        public static readonly Vector3 CamPos = new Vector3(0, 1.5f, 0), BallPos = new Vector3(0, 1.3f, 1);
        /// <summary>
        /// The peak of the ball's arc lies 0.4 m above and 0.5 m beyond the ball, halfway to the
        /// cups. BallPrefab stores it relative to BallPos as (0, 0.4, 0.5).
        /// </summary>
        public static readonly Vector3 TopPoint = new Vector3(0, 1.7f, 1.5f);
        /// <summary>
        /// TableY is the table top. TargetY is 0.1 m above it, where the cups' ball targets and the
        /// paw targets sit. CupZ is the cups' distance from the camera.
        /// </summary>
        public const float TableY = 0.75f, TargetY = 0.85f, CupZ = 2;
        /// <summary>
        /// Five slots 0.24 m apart, symmetric about the centre. The index is the cup's number in
        /// its name and its place in the paw target list.
        /// </summary>
        public static readonly float[] CupXs = { -0.48f, -0.24f, 0, 0.24f, 0.48f };

        // Registers and loads the scene and runs its first frame (the core starts: save loaded, main menu shown).
        public static void Load()
        {
            SceneManager.RegisterScene("game", Build);
            SceneManager.LoadScene("game");
            Engine.RunFrame();
        }

        static void Build()
        {
            // The prefab list is assigned before anything else, ahead of the "common cup" lookup
            // below.
            A.I.assets = BuildAssets();

            var managers = Go("Managers", null, Vector3.zero).transform;
            // In the first frame, C's Start calls Init on every ILanvinorManager it finds, loads
            // the save and shows the main menu. All managers are therefore created here, before
            // that frame runs.
            Add<C>("C", managers, Vector3.zero);
            Add<SaveManager>("SaveManager", managers, Vector3.zero);
            Add<ScreenManager>("ScreenManager", managers, Vector3.zero);
            Add<GameManager>("GameManager", managers, Vector3.zero);
            Add<FirebaseManager>("FirebaseManager", managers, Vector3.zero);
            Add<DebugManager>("DebugManager", managers, Vector3.zero);
            Add<TimeManager>("TimeManager", managers, Vector3.zero);
            Platform(Add<PlatformServicesManager>("PlatformServicesManager", managers, Vector3.zero));
            Add<EventSystem>("EventSystem", null, Vector3.zero);

            var cam = CameraRig();
            var input = Add<InputHandler>("InputHandler", null, Vector3.zero);
            input.camera = cam;
            input.pressGesture = input.gameObject.AddComponent<PressGesture>();
            input.releaseGesture = input.gameObject.AddComponent<ReleaseGesture>();
            input.transformGesture = input.gameObject.AddComponent<TransformGestures.ScreenTransformGesture>();

            var balls = Add<BallsHolder>("BallsHolder", null, BallPos);
            // The spawn point is 0.4 m below the holder and 0.3 m nearer the camera, which is
            // world (0, 0.9, 0.7).
            balls.ballSpawnPos = Go("ballSpawnPos", balls.transform, new Vector3(0, -0.4f, -0.3f)).transform;

            // The centre sits 0.05 below TableY and the box is 0.1 m tall, so the top surface is
            // exactly at TableY. At 1.4 m by 1 m it spans x -0.7..0.7 and z 1.6..2.6, so every cup
            // slot and border target lies over it. It is kinematic, so collisions do not move it.
            var table = Add<Table>("Table", null, new Vector3(0, TableY - 0.05f, 2.1f));
            table.rb = table.gameObject.AddComponent<Rigidbody>();
            table.rb.isKinematic = true;
            table.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.4f, 0.1f, 1);
            // The floor uses the same scheme: its centre is at -0.05, its top is at 0, and it is
            // 20 m square.
            Add<Floor>("Floor", null, new Vector3(0, -0.05f, 2)).gameObject.AddComponent<BoxCollider>().size = new Vector3(20, 0.1f, 20);

            // The holder sits at table height and CupZ, so cups standing on their origin rest on
            // the table surface.
            var cups = Add<CupsHolder>("CupsHolder", null, new Vector3(0, TableY, CupZ));
            var cupPrefab = A.I.Get<Cup>("common cup");
            for (var i = 0; i < CupXs.Length; i++)
            {
                // The copies are named cup 0 to cup 4 by slot, and only their local x differs.
                var cup = Object.Instantiate(cupPrefab, cups.transform);
                cup.name = "cup " + i;
                cup.transform.localPosition = new Vector3(CupXs[i], 0, 0);
            }

            // Paw targets over each cup slot (first, so CollectablesSpawner's indexes 1..3 are cups), then the borders.
            var targets = Go("pawTargets", null, Vector3.zero).transform;
            // Each slot gets a 0.05 m trigger box named pawTarget at TargetY. The list keeps CupXs
            // order, which the paws' index ranges rely on.
            var cupTargets = CupXs.Select(x => Box("pawTarget", targets, new Vector3(x, TargetY, CupZ), Vector3.one * 0.05f, true).gameObject.AddComponent<BearPawTarget>()).ToList();
            // The border targets have no collider, only a position 0.14 m outside each outer cup,
            // still within the table's 0.7 m half-width.
            var borderL = Add<BearPawTarget>("pawBorderTarget_L", targets, new Vector3(-0.62f, TargetY, CupZ));
            var borderR = Add<BearPawTarget>("pawBorderTarget_R", targets, new Vector3(0.62f, TargetY, CupZ));
            borderL.isBorder = borderR.isBorder = true;

            // The bear needs the targets just built, and the UI goes last.
            Bear(cupTargets, borderL, borderR);
            Add<CollectablesSpawner>("CollectablesSpawner", null, Vector3.zero);
            Ui();
        }

        static Camera CameraRig()
        {
            var rig = Go("cameraRig", null, CamPos).transform;
            var ctrl = Add<GameplayCameraController>("GameplayCamera", rig, Vector3.zero);
            ctrl.bigCollider = ctrl.gameObject.AddComponent<BoxCollider>();
            (ctrl.bigCollider.isTrigger, ctrl.bigCollider.enabled) = (true, false);
            // The death animator starts disabled. Its 1.5 s clip fires events at 0.7 s and at its
            // end.
            ctrl.animator = Anim(ctrl.gameObject, false, Clip("Die", 1.5f, (0.7f, "OnDieAnimMiddleReached"), (1.5f, "OnDieAnimComplete")));
            var cam = Add<Camera>("Camera", ctrl.transform, Vector3.zero);
            cam.gameObject.AddComponent<TranslucentImageSource>();
            // BlurFx gets the TranslucentImageSource added on the line before; Host reads its
            // Strength as the blur value.
            cam.gameObject.AddComponent<BlurFx>().tr = cam.GetComponent<TranslucentImageSource>();
            cam.gameObject.AddComponent<CameraShake>();
            return cam;
        }

        static void Bear(List<BearPawTarget> cupTargets, BearPawTarget borderL, BearPawTarget borderR)
        {
            var points = Go("bearPoints", null, Vector3.zero).transform;
            // One pass per side, with x mirrored by s. For R this places Pt0 at (1.15, 0.4, 2.6),
            // Pt1 at (1, TableY, 2.1) just past the table edge, the hand IK target at (0.5,
            // TargetY, 2.1) and the shoulder target at (0.7, 1.4, 2.3); L negates x.
            foreach (var (side, s) in new[] { ("R", 1f), ("L", -1f) })
            {
                Go($"bearTableSidePos_{side}_Pt0", points, new Vector3(1.15f * s, 0.4f, 2.6f));
                Go($"bearTableSidePos_{side}_Pt1", points, new Vector3(s, TableY, 2.1f));
                Go($"bearHandIkTarget_{side}", points, new Vector3(0.5f * s, TargetY, 2.1f));
                Go($"bearShoulderIkTarget_{side}", points, new Vector3(0.7f * s, 1.4f, 2.3f));
            }

            // Behind the table; standing on a table side its body is beside the cups, in reach of a wide throw.
            var bear = Add<Bear>("Bear", null, new Vector3(0, 0, 2.9f));
            // The animator, body, arms and particles hang off the tweenable, so moving it carries
            // them along. The paws are attached to the bear root instead.
            bear.tweenable = Add<BearTweenable>("bearTweenable", bear.transform, Vector3.zero);
            // The jump ends with the bear's body on the camera (its trigger), the preparation a step back.
            bear.tweenable.attackPrepareAdditionalTweenPos = Go("attackPreparePos", points, new Vector3(0, 0.3f, 3.1f)).transform;
            // CamPos - (0, 0.9, -0.2) = (0, 0.6, 0.2), which is 0.9 m below the camera and 0.2 m
            // in front of it.
            bear.tweenable.attackJumpAdditionalTweenPos = Go("attackJumpPos", points, CamPos - new Vector3(0, 0.9f, -0.2f)).transform;
            var anim = Add<BearAnimator>("bearAnimator", bear.tweenable.transform, Vector3.zero);
            // Attack lasts 3 s with events at 0.6 s, 1 s and 3 s. Taunt and Disapprove fire at
            // their 2 s end, and Idle and the dances have no events.
            anim.animator = Anim(anim.gameObject, true, Clip("Idle", 2), Clip("Dance 0", 2), Clip("Dance 1", 2),
                Clip("Taunt", 2, (2, "OnTauntAnimEnd")), Clip("Disapprove", 2, (2, "OnDisapproveAnimEnd")),
                Clip("Attack", 3, (0.6f, "OnAttackAnimStartJump0"), (1, "OnAttackAnimStartJump1"), (3, "OnAttackAnimEnd")));
            // The box centre is raised 0.9, so the 1.8 m body spans from the feet up to 1.8 m.
            Box("body", anim.transform, Vector3.zero, new Vector3(0.8f, 1.8f, 0.5f), false).center = new Vector3(0, 0.9f, 0);
            Add<FullBodyBipedIK>("ik", anim.transform, Vector3.zero);
            Add<FBBIKHeadEffector>("headEffector", anim.transform, new Vector3(0, 1.6f, 0));
            // One hidden child per shop item, named by the item id and placed at head height. Host
            // reports the first active one as the hat.
            foreach (var item in P.I.shopItems)
                Go(item.id, anim.transform, new Vector3(0, 1.9f, 0)).SetActive(false);
            // Arms sit at x -0.5 and 0.5. They start inactive and are added to armColliders left
            // first.
            foreach (var x in new[] { -0.5f, 0.5f })
            {
                var arm = Box(x < 0 ? "armL" : "armR", anim.transform, new Vector3(x, 0.9f, 0), Vector3.one * 0.15f, false);
                arm.gameObject.SetActive(false);
                bear.armColliders.Add(arm);
            }
            bear.hitPs = Add<ParticleSystem>("hitPs", anim.transform, Vector3.zero);
            bear.emojiAngry = Add<ParticleSystem>("emojiAngry", anim.transform, new Vector3(0, 2, 0));
            bear.emojiDisappointed = Add<ParticleSystem>("emojiDisappointed", anim.transform, new Vector3(0, 2, 0));

            // The left paw takes cup targets 0 to 2 and the left border, and the right paw takes 2
            // to 4 and the right border, so both reach the middle cup.
            bear.pawL = Paw("pawL", bear.transform, -1, cupTargets.GetRange(0, 3), borderL);
            bear.pawR = Paw("pawR", bear.transform, 1, cupTargets.GetRange(2, 3), borderR);
        }

        static BearPaw Paw(string name, Transform bear, float side, List<BearPawTarget> targets, BearPawTarget border)
        {
            // The box is 0.35 m to the side, 1 m up and 0.4 m toward the camera from the bear, and
            // its collider starts disabled.
            var box = Box(name, bear, new Vector3(0.35f * side, 1, -0.4f), new Vector3(0.35f, 0.3f, 0.35f), false);
            box.enabled = false;
            var paw = box.gameObject.AddComponent<BearPaw>();
            (paw.collider, paw.cupsTargets, paw.borderTarget) = (box, targets, border);
            return paw;
        }

        static void Platform(PlatformServicesManager m)
        {
            // Two purchasable items and two rewarded ad placements, each keyed by id.
            m.iaps = new List<IapModel>
            {
                new IapModel { id = "noads", bundleId = "com.example.game.noads", priceUsd = 1.99f },
                new IapModel { id = "vip", bundleId = "com.example.game.vip", priceUsd = 4.99f },
            };
            m.rewardedAds = new List<RewardedAdModel> { new RewardedAdModel { id = "secondChance" }, new RewardedAdModel { id = "unlockShopItem" } };
        }

        static void Ui()
        {
            var canvas = Ui<Canvas>("Canvas", null);

            var menu = Ui<MainMenuUi>("MainMenu", canvas.transform);
            menu.startBtn = Btn("startBtn", menu.transform);
            menu.tapToStartText = Text("tapToStartText", menu.transform, "tap to start");
            menu.currentScoreText = Text("currentScoreText", menu.transform, "0");
            menu.bestScoreText = Text("bestScoreText", menu.transform, "best score 0");
            menu.leaderboardBtn = Btn("leaderboardBtn", menu.transform);
            menu.achBtn = Btn("achBtn", menu.transform);
            menu.rateBtn = Btn("rateBtn", menu.transform);
            menu.shopBtn = Btn("shopBtn", menu.transform);
            menu.shopBtn.gameObject.AddComponent<UIShiny>();
            menu.itemsCountText = Text("itemsCountText", menu.shopBtn.transform, "0/0");
            menu.shopNotificationIcon = Ui<RectTransform>("shopNotificationIcon", menu.shopBtn.transform);

            var play = Ui<GameplayUi>("Gameplay", canvas.transform);
            play.lvlText = Text("lvlText", play.transform, "level 1");
            play.bestScoreIcon = Ui<Image>("bestScoreIcon", play.transform);
            Text("bestScoreIconText", play.bestScoreIcon.transform, "new best!");
            play.tutorial = Ui<RectTransform>("tutorial", play.transform);
            Text("tutorialText", play.tutorial, "drag up from below the ball towards a cup and let go");
            play.screenSpaceCanvas = Ui<Canvas>("screenSpaceCanvas", play.transform);

            var shop = Ui<ShopPopup>("ShopPopup", canvas.transform);
            // closeBtn repeats under ShopPopup, SecondChancePopup and SettingsPopup, and
            // settingsBtn and privacyPolicyBtn repeat too. Host therefore prefixes these with the
            // parent name, as in SettingsPopup/closeBtn.
            shop.closeBtn = Btn("closeBtn", shop.transform);
            shop.buyBundleBtn = Btn("buyBundleBtn", shop.transform);
            shop.buyBundlePriceText = Text("buyBundlePriceText", shop.buyBundleBtn.transform, "");
            // The template is placed under an items container, gets its Button next, and is
            // deactivated below.
            shop.iconTemplate = Ui<ShopItemIcon>("iconTemplate", Ui<RectTransform>("items", shop.transform));
            shop.iconTemplate.btn = shop.iconTemplate.gameObject.AddComponent<Button>();
            shop.iconTemplate.stateText = Text("stateText", shop.iconTemplate.transform, "");
            shop.iconTemplate.gameObject.SetActive(false);

            var chance = Ui<SecondChancePopup>("SecondChancePopup", canvas.transform);
            Text("secondChanceText", chance.transform, "second chance? watch a video to replay the level");
            chance.yesBtn = Btn("yesBtn", chance.transform);
            chance.closeBtn = Btn("closeBtn", chance.transform);

            var settings = Ui<SettingsPopup>("SettingsPopup", canvas.transform);
            settings.closeBtn = Btn("closeBtn", settings.transform);
            settings.musicToggle = Ui<Toggle>("musicToggle", settings.transform);
            settings.musicStateText = Text("musicStateText", settings.musicToggle.transform, "music on");
            settings.restorePurchasesBtn = Btn("restorePurchasesBtn", settings.transform);
            settings.policySettingsBtn = Btn("policySettingsBtn", settings.transform);
            settings.termsConditionsBtn = Btn("termsConditionsBtn", settings.transform);
            settings.privacyPolicyBtn = Btn("privacyPolicyBtn", settings.transform);

            var gameUi = Ui<GameUi>("GameUi", canvas.transform);
            gameUi.currencyText = Text("currencyText", gameUi.transform, "0");
            gameUi.settingsBtn = Btn("settingsBtn", gameUi.transform);

            var die = Ui<DieFx>("DieFx", canvas.transform);
            die.canvasGroup = Ui<CanvasGroup>("dieOverlay", die.transform);
            // The die overlay starts hidden.
            die.canvasGroup.gameObject.SetActive(false);
            die.ballsParticles = Add<ParticleSystem>("ballsParticles", die.transform, Vector3.zero);
            die.cupsParticles = Add<ParticleSystem>("cupsParticles", die.transform, Vector3.zero);

            var gdpr = Ui<GDPRPopup>("GDPRPopup", canvas.transform);
            gdpr.nextSceneAfterConcentAccepted = "";
            gdpr.conscent = Ui<RectTransform>("conscent", gdpr.transform);
            Text("conscentText", gdpr.conscent, "We and our partners use data for analytics and ads. Accept to play.");
            // The accept and settings buttons belong to the conscent panel, so hiding that panel
            // hides them as well.
            gdpr.acceptBtn = Btn("acceptBtn", gdpr.conscent);
            gdpr.settingsBtn = Btn("settingsBtn", gdpr.conscent);
            gdpr.settings = Ui<RectTransform>("settings", gdpr.transform);
            gdpr.toggle0 = Ui<Toggle>("toggle0", gdpr.settings);
            Text("toggle0Text", gdpr.toggle0.transform, "analytics");
            gdpr.toggle1 = Ui<Toggle>("toggle1", gdpr.settings);
            Text("toggle1Text", gdpr.toggle1.transform, "personalised ads");
            gdpr.saveSettingsBtn = Btn("saveSettingsBtn", gdpr.settings);
            gdpr.privacyPolicyBtn = Btn("privacyPolicyBtn", gdpr.transform);
            gdpr.termsOfUseBtn = Btn("termsOfUseBtn", gdpr.transform);
        }

        // Helpers: one object with one component, placed under its parent.
        static GameObject Go(string name, Transform parent, Vector3 pos)
        {
            var go = new GameObject(name);
            // Because worldPositionStays is false, pos is local to the parent, or a world position
            // when the parent is null.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            return go;
        }

        static T Add<T>(string name, Transform parent, Vector3 pos) where T : Component => Go(name, parent, pos).AddComponent<T>();

        static T Ui<T>(string name, Transform parent) where T : Component
        {
            // Every UI object is created with a RectTransform.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            // When T is RectTransform, the one created with the object is returned; otherwise T is
            // added.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static TextMeshProUGUI Text(string name, Transform parent, string text)
        {
            var t = Ui<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }

        static Button Btn(string name, Transform parent)
        {
            var b = Ui<Button>(name, parent);
            // Every button made here gets the click sound component.
            b.gameObject.AddComponent<BtnClickSfxPlayer>();
            return b;
        }

        static BoxCollider Box(string name, Transform parent, Vector3 pos, Vector3 size, bool trigger)
        {
            var b = Add<BoxCollider>(name, parent, pos);
            (b.size, b.isTrigger) = (size, trigger);
            return b;
        }

        static SphereCollider Sphere(string name, Transform parent, Vector3 pos, float radius, bool trigger)
        {
            var s = Add<SphereCollider>(name, parent, pos);
            (s.radius, s.isTrigger) = (radius, trigger);
            return s;
        }

        static Animator Anim(GameObject go, bool enabled, params AnimationClip[] clips)
        {
            var a = go.AddComponent<Animator>();
            // The controller is built from the clip list alone. Passing false leaves the animator
            // off until it is enabled.
            a.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
            a.enabled = enabled;
            return a;
        }

        static AnimationClip Clip(string name, float length, params (float time, string function)[] events)
        {
            var c = new AnimationClip { name = name, length = length };
            foreach (var (time, function) in events)
                c.AddEvent(new AnimationEvent { time = time, functionName = function });
            return c;
        }
    }
}
