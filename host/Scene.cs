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
    /// Builds and wakes the scene; GameManager.Start runs on the first frame. Given a play test's settings (the
    /// serialized fields of PlayTestGameManager as JSON), that manager takes the GameManager's place.
    /// </summary>
    public static List<GameObject> Build(string playTest = null)
    {
        // Level star rows hold five stars.
        Engine.PlaceholderMade = go =>
        {
            if (go.name.EndsWith("Lv") || go.name == "StarTurnOn") Many<UnityEngine.UI.Image>(go.transform, "Star", 5);
            // Nothing asks the rate popup for its script, so the placeholder would lack it.
            if (go.name == "Popup_Rate") go.AddComponent<UIPopup_Rate>();
        };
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
        Set(Part<UILeftWorldTour>(left, "Side4"), "characterList", Many<UIWorldTourCharacter>(left.transform, "Enemy", 3));
        Set(Part<UICharacterInfo>(left, "CharacterInfo"), "StartTurnOn", Many<Transform>(left.transform, "Star", 5).Select(t => t.gameObject).ToArray());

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
