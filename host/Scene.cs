using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the game's one scene as the Unity player would load it: the root objects, with what the blank
/// placeholders can't give (prefab lists, lobby pages, team bases), then wakes them all at once.
/// </summary>
public static class Scene
{
    static readonly Type[] Roots =
    {
        typeof(TimeManager), typeof(GameConfig), typeof(TableManager), typeof(LocalizeManager), typeof(UIConfig),
        typeof(GameObjectPool), typeof(UIGoodsList), typeof(SoundManager), typeof(EffectManager), typeof(CameraController),
        typeof(NinjaList), typeof(WeaponManager), typeof(SkillManager), typeof(SC_StageManager), typeof(GamePlayManager),
        typeof(UIManager), typeof(AdManager), typeof(UnityAds), typeof(GoogleAdmob), typeof(FacebookAds),
        typeof(UnityInApp.InAppPurchase), typeof(GooglePlayGame), typeof(RankDataManager), typeof(FireBaseHighscore),
        typeof(MegacoolHighscore), typeof(GameConfigDownloader), typeof(BannerManager), typeof(GameInfoCollector),
        typeof(GameManager),
    };

    /// <summary>
    /// Parts that the code shows and hides through a parent are built under it. Each line names a parent (a path
    /// below the owner), then the parts under it; a line holds for every owner that has them, outer lines first.
    /// </summary>
    static readonly string[] Nested =
    {
        "Main Main_Button_Mode1 Main_Button_Mode2 Main_Button_Mode3 Main_Button_Mode4 Main_Setting Main_DailyMission Main_RotationADS Main_TrainingDouble",
        "Side1 Side1_CharacterSelect Side1_CharacterUpgrade Side1_Back Side1_ButtonCharacterUpgrade",
        "Side4 Side4_WorldTourRound",
        "Side3 TagMatchTitle TagMatchRewardInfo TagMatchCoolTimeInfo",
        "Side3/TagMatchRewardInfo TagMatchReward TagMatchRewardChest TagMatchRewardChestAmount",
        "Side3/TagMatchCoolTimeInfo TagMatchCoolTime",
        "NickName NickNameText",
        "CharacterSelectStage LobbyCharacter1 LobbyCharacter2 LobbyCharacter3",
        "Enable ButtonClaim Progress Desc RewardType RewardAmount",
        "Enable/Progress ProgressText ProgressGuage",
        "Progress ProgressText ProgressGuage",
        "Disable WaitTime RemainTime",
        "Description DescText",
        "RewardChest RewardChestGoods RewardChestAmount",
        "GoldGem Goods GoldGemAmount",
        "Character CharacterIcon CharacterAmount",
        "Weapon WeaponIcon WeaponAmount",
        "Skill SkillIcon SkillAmount skillLv",
        "CardGauge currentAmount currentFillAmount",
        "Level startTurnOn",
        "characterPart character characterName characterHP characterHPUp characterLv",
        "weaponPart weaponName weaponName2 weaponDamage weaponIcon weaponLv",
        "skillPart skillName skillDamage skillIcon skillLv skillUpgradeAmount skillUpgradeGuage",
        "Ranking RankPrev RankNew",
        "ShareUI megacoolGifPreview",
        "Main_ChestShop Main_ChestShopGoods",
        "Lock LockLevel",
        "AddAmountObject AddAmount AddResIcon",
        "skill skill_Icon",
        "upperSelectNo upperSelectNoText",
        "Gold Text_Gold Icon_Gold",
        "Gem Text_Gem Icon_Gem",
        "Rank Text_RankPoint Icon_RankPoint",
        "AddGold Text_AddGold",
        "AddGem Text_AddGem",
        "AddRankPoint Text_AddRankPoint",
        "UpgradeEnable UpgradePrice",
        "UpgradeDisable NeedAmount CurrentGauge",
        "chestList contentsParent",
        "cardList contentsParent2",
        "cardRefreshInfo cardRefreshRemainTime",
        "ButtonBuy Text_Price Price_Icon",
        "ButtonSelect Text_Select",
        "buttomGem price",
        "freeItem freeTimeRemain freeChest freeItemAmount freebuttonEnable freebuttonEnableAds freebuttonDisable freebuttonAlready",
        "nonconsumableItem nonconsumableItemDesc nonconsumableItemPrice",
        "inventory inventoryItem inventoryBuy inventoryOpenEnable inventoryAmount inventoryType inventoryOpenAlready",
        "inventory/inventoryBuy inventoryBuyOne inventoryBuyTwo",
        "inventory/inventoryBuy/inventoryBuyOne inventoryBuyPrice inventoryBuyPriceIcon",
        "inventory/inventoryBuy/inventoryBuyTwo inventoryBuyAmount01 inventoryChest01 inventoryBuyPrice01 inventoryBuyPriceIcon01 " +
            "inventoryBuyAmount02 inventoryChest02 inventoryBuyPrice02 inventoryBuyPriceIcon02",
        "WeaponAvailable WeaponIcon1 StarTurnOnAvailable UpgradePrice",
        "WeaponUnable WeaponIcon2 StarTurnOnUnable CurrentFillAmount CurrentCount",
    };

    /// <summary>
    /// Gives each blank placeholder what the scene holds under it; Build calls it, and so do tests that make
    /// their own objects.
    /// </summary>
    public static void Hook()
    {
        // Level star rows hold five stars.
        Engine.PlaceholderMade = go =>
        {
            foreach (string[] line in Nested.Select(l => l.Split(' ')))
            {
                Transform parent = go.transform.parent.Find(line[0]);
                if (parent != null)
                    foreach (string part in line.Skip(1)) go.transform.parent.Find(part)?.SetParent(parent, false);
            }
            if (go.name.EndsWith("Lv") || go.name.StartsWith("StarTurnOn", StringComparison.OrdinalIgnoreCase)) Many<UnityEngine.UI.Image>(go.transform, "Star", 5);
            // Nothing asks the rate popup for its script, so the placeholder would lack it.
            if (go.name == "Popup_Rate") go.AddComponent<UIPopup_Rate>();
            // The clips that the scripts play, with the events that they wait for. The reveal and star clips
            // reach their popup's OnStartAttach through UIAnimEvent.
            if (go.name == "Popup_GameResult")
            {
                Clips(go, new[] { (0.5f, "AccuireItem"), (1f, "OnAnimTutorialOpen1") }, "UI_Result_Root_01");
                Clips(go, new[] { (0.5f, "OnAnimTutorialOpen2") }, "UI_Result_Root_MoreChest_01");
            }
            if (go.name == "roullet" || go.name == "upgradeStarEffect")
            {
                // Their scripts play these clips by name; none plays on its own.
                go.AddComponent<UIAnimEvent>();
                go.GetComponent<Animation>().playAutomatically = false;
                Clips(go, new[] { (0.5f, "OnStartAttach") }, "UI_Star_GetStar_01", "UI_CardBuy_Ninja_01", "UI_CardBuy_NewSkill_01",
                    "UI_CardBuy_NewCharacter_01", "UI_CardBuy_OnlySkill_01", "UI_Chest_Roulette_Ninja_01", "UI_Chest_Roulette_NewCharacter_01",
                    "UI_Chest_Roulette_NewSkill_01", "UI_Chest_Roulette_OnlySkill_01", "UI_Chest_Roulette_Gem_01", "UI_Chest_Roulette_Gold_01");
            }
            // The revealed card flies into its panel, a second a flight.
            if (go.name == "resultItem")
            {
                UIRoulettItem card = go.AddComponent<UIRoulettItem>();
                foreach (string speed in new[] { "cardCharacterSpeed", "cardWeaponSpeed", "cardSkillSpeed" }) Set(card, speed, 1f);
            }
            // The rank-point table's tag-match rows, one a team size the table holds: a label, then the score.
            if (go.name == "TagMatchScore")
                foreach (Transform row in Many<Transform>(go.transform, "TagMatch", System.Text.Json.Nodes.JsonNode.Parse(Resources.Load<TextAsset>("Table/TagMatchReward").text).AsArray().Count))
                {
                    Child(row, "Label");
                    Child(row, "Score").AddComponent<UnityEngine.UI.Text>();
                }
        };
    }

    /// <summary>
    /// Builds and wakes the scene; GameManager.Start runs on the first frame. Given a play test's settings (the
    /// serialized fields of PlayTestGameManager as JSON), that manager takes the GameManager's place.
    /// </summary>
    public static List<GameObject> Build(string playTest = null)
    {
        Hook();
        List<GameObject> roots = new List<GameObject>();
        Dictionary<Type, Component> made = new Dictionary<Type, Component>();
        foreach (Type type in Roots)
        {
            GameObject go = new GameObject(type.Name);
            go.SetActive(false);
            made[type] = go.AddComponent(playTest != null && type == typeof(GameManager) ? typeof(PlayTestGameManager) : type);
            roots.Add(go);
        }
        if (playTest != null) JsonUtility.FromJsonOverwrite(playTest, made[typeof(GameManager)]);

        // Each team base holds two PlayCharacter children (multi-battle uses both), hidden until a match
        // readies them; GamePlayManager lists them in its Awake.
        GamePlayManager play = (GamePlayManager)made[typeof(GamePlayManager)];
        foreach (string teamBase in new[] { "PlayerBlueBase", "PlayerRedBase" })
        {
            GameObject baseObject = Child(play.transform, teamBase);
            foreach (PlayCharacter fighter in Enumerable.Range(1, 2).Select(i => Fighter<PlayCharacter>(baseObject.transform, teamBase + "_Character" + i)))
                fighter.gameObject.AddComponent<BoxCollider2D>().gameObject.SetActive(false);
            Set(play, teamBase, baseObject);
        }
        // The match: countdown sound, start speed and places (blue on the left), pickups and stages.
        play.gameObject.AddComponent<AudioSource>();
        Set(play, "startSpeed", 3f);
        Set(play, "PlayerBluePos", new Vector3(-3f, 0f, 0f));
        Set(play, "PlayerRedPos", new Vector3(3f, 0f, 0f));
        play.Items = Prefabs("Prefab/Item/Item");
        // A Battle win's chest (chest 2) has its picture, as the tag and world tour rewards have theirs.
        ((GameConfig)made[typeof(GameConfig)]).battleWinReward.chestGoods = Resources.Load<GameObject>(@"Prefab\UI\Goods\Chest_Ninja");
        SC_StageManager stages = (SC_StageManager)made[typeof(SC_StageManager)];
        stages.Stage = stages.StageMultiBattle = Prefabs("Prefab/Stage/Stage").Select(UnityEngine.Object.Instantiate).ToArray();
        foreach (GameObject stage in stages.Stage) stage.transform.SetParent(stages.transform);

        // The lobby pages UIMain hands each page change to.
        UIManager ui = (UIManager)made[typeof(UIManager)];
        UIMain uiMain = Child(ui.transform, "UI_Main").AddComponent<UIMain>();
        Set(ui, "UI_Main", uiMain);
        UILobby left = Child(uiMain.transform, "UILobbyLeft").AddComponent<UILobbyLeft>();
        UILobby right = Child(uiMain.transform, "UILobbyRight").AddComponent<UILobbyRight>();
        Set(uiMain, "lobbyList", new UILobby[] { left, right });

        // The tutorial's hint words, one a step.
        UITutorialManager tutorial = Child(ui.transform, "UI_TutorialManager").AddComponent<UITutorialManager>();
        Set(ui, "UI_TutorialManager", tutorial);
        Set(tutorial, "DescCode", Enumerable.Range(601, 15).ToArray());
        UIScrollView_WorldTourRound rounds = Part<UIScrollView_WorldTourRound>(right, "Side4_WorldTourRound");
        rounds.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
        Set(tutorial, "WorldTourRound", rounds);

        // The lists of parts the lobby panels lay out: world tour enemies and level stars.
        UILeftWorldTour worldTour = Part<UILeftWorldTour>(left, "Side4");
        Set(worldTour, "characterList", Many<UIWorldTourCharacter>(worldTour.transform, "Enemy", 3));
        UICharacterInfo characterInfo = Part<UICharacterInfo>(left, "CharacterInfo");
        Set(characterInfo, "StartTurnOn", Many<Transform>(characterInfo.transform, "Star", 5).Select(t => t.gameObject).ToArray());

        // The lobby training slots, away from the match stage.
        LobbyCharacterStageList slots = Part<LobbyCharacterStageList>(made[typeof(GameManager)], "LobbyStage");
        slots.transform.position = new Vector3(0f, 100f, 0f);
        Set(slots, "CharacterStage", Resources.Load<GameObject>("Prefab/Lobby/CharacterStage"));
        Set(slots, "height", 10f);

        // The lobby's display ninjas, one a character the tables hold.
        Set(made[typeof(GameManager)], "LobbyCharacter", Enumerable.Range(1, 3).Select(i => Fighter<LobbyCharacter>(made[typeof(GameManager)].transform, "LobbyCharacter" + i)).ToArray());

        // The prefab lists, from Resources/.
        Set(made[typeof(NinjaList)], "ninjaList", Prefabs("Prefab/Ninja/Ninja"));
        Set(made[typeof(NinjaList)], "lobbyEnemyList", Prefabs("Prefab/Ninja/LobbyEnemy"));
        Set(made[typeof(WeaponManager)], "WeaponList", Prefabs("Prefab/Weapon/Weapon"));
        Set(made[typeof(SkillManager)], "SkillList", Prefabs("Prefab/Skill/Skill"));

        // GameInfoCollector keeps its default, the test server on 127.0.0.1.
        Engine.LoadScene(roots.ToArray());
        return roots;
    }

    /// <summary>A part of the owner's, made and set in its field before the scene wakes.</summary>
    static T Part<T>(Component owner, string field) where T : Component
    {
        T part = Child(owner.transform, field).AddComponent<T>();
        Set(owner, field, part);
        return part;
    }

    /// <summary>A character with the body Character.Awake asks for.</summary>
    static T Fighter<T>(Transform parent, string name) where T : Component
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Rigidbody2D>();
        return go.AddComponent<T>();
    }

    /// <summary>Gives the object these clips, a second long each, firing the events at their times.</summary>
    static void Clips(GameObject go, (float time, string function)[] events, params string[] names)
    {
        foreach (string name in names)
            go.GetComponent<Animation>().AddClip(new AnimationClip
            {
                name = name,
                length = 1f,
                events = events.Select(e => new AnimationEvent { time = e.time, functionName = e.function }).ToArray(),
            }, name);
    }

    static T[] Many<T>(Transform parent, string name, int count) where T : Component
    {
        return Enumerable.Range(1, count).Select(i =>
        {
            GameObject go = Child(parent, name + i);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }).ToArray();
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>Prefabs path1, path2, ... for as long as Resources/ has them.</summary>
    static GameObject[] Prefabs(string path)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 1; System.IO.File.Exists(System.IO.Path.Combine(Resources.Root, path + i.ToString("D2") + ".json")); ++i)
            list.Add(Resources.Load<GameObject>(path + i.ToString("D2")));
        return list.ToArray();
    }

    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }
}
