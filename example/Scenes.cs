// Stands in for the Unity player's scenes: builds the objects that the scripts find by name or tag,
// are handed in fields, or index as children, and wires them as the Inspector would.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The masks given to Grid and Drag are 1 &lt;&lt; 8 = 256, the layer that every tower is put
    /// on.
    /// </summary>
    public const int UnwalkableLayer = 8;

    public static void Register()
    {
        // The Start scene holds only the DataController object; every other scene is built by a
        // method below when it loads.
        Engine.RegisterScene("Start", () => new GameObject("DataController", typeof(DataController)));
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Battlefield", Battlefield);
        Engine.RegisterScene("Result", Result);
        Engine.RegisterScene("Credits", Credits);
    }

    /// <summary>
    /// RectTransform is put first in the component list, so every UI object is laid out as UI; a
    /// null parent makes the object a root.
    /// </summary>
    static GameObject UI(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// A world object keeps a plain Transform and lies on the ground plane at x,0,z; with a null
    /// parent, that local position is also its world position.
    /// </summary>
    static GameObject World(string name, Transform parent, float x, float z, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The listener is stored with its target, method name and arguments, the way an
    /// Inspector-wired onClick is, and the click command in Host fires it through onClick.
    /// </summary>
    static GameObject Button(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        GameObject button = UI(name, parent, typeof(Button));
        button.GetComponent<Button>().onClick.AddPersistentListener(target, method, args);
        return button;
    }

    /// <summary>
    /// The same object is returned so that creation and deactivation can be chained.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>Children 1 mana, 2 level and 3 picture, after a fixed child 0.</summary>
    static void CardFace(Transform parent)
    {
        // Child indices follow creation order, so Frame has to be created first to stay child 0.
        UI("Frame", parent, typeof(Image));
        Label("Mana", parent);
        Label("Level", parent);
        UI("Picture", parent, typeof(Image));
    }

    static void Menu()
    {
        Transform canvas = UI("Canvas", null).transform;
        MenuController menu = canvas.gameObject.AddComponent<MenuController>();
        menu.playerName = Label("PlayerName", canvas);
        menu.playerGold = Label("PlayerGold", canvas);
        menu.playerLevel = Label("PlayerLevel", canvas);
        // NameInput is both a Button that calls OpenKeyboard and an InputField whose end-edit
        // calls ChangeName with the field itself as the argument.
        GameObject nameInput = Button("NameInput", canvas, menu, nameof(MenuController.OpenKeyboard));
        InputField field = nameInput.AddComponent<InputField>();
        field.onEndEdit.AddPersistentListener(menu, nameof(MenuController.ChangeName), field);
        menu.musicToggle = SettingToggle("MusicToggle", canvas, menu, nameof(MenuController.EnableDisableAudio));
        menu.sfxToggle = SettingToggle("SfxToggle", canvas, menu, nameof(MenuController.EnableDisableSFX));
        // The toast starts inactive, and its Message label is its only child.
        menu.ToastText = Inactive(UI("ToastText", canvas));
        Label("Message", menu.ToastText.transform);
        menu.audio = UI("MenuMusic", canvas, typeof(AudioSource)).GetComponent<AudioSource>();

        // The card used by the collection and the deck: Use (4) and Remove (5) start hidden.
        GameObject card = Engine.Prefab(UI("Card", null, typeof(Button), typeof(CardController)));
        CardFace(card.transform);
        CardController cardController = card.GetComponent<CardController>();
        // Each hidden button carries the card object as its listener argument and holds a Text
        // child with its caption.
        Label("Text", Inactive(Button("UseButton", card.transform, cardController, nameof(CardController.AddCardToDeck), card)).transform, "Use");
        Label("Text", Inactive(Button("RemoveButton", card.transform, cardController, nameof(CardController.RemoveCardFromDeck), card)).transform, "Remove");

        GameObject pages = UI("Pages", canvas, typeof(UpdateScrollSnap));
        ((RectTransform)pages.transform).sizeDelta = new Vector2(1600, 800);
        UpdateScrollSnap scrollSnap = pages.GetComponent<UpdateScrollSnap>();
        // The pages are created in the order cards, battle, store, options, so they are Pages/0 to
        // Pages/3; the tabs at the end pass 0 to 3 to PageChange in that same order.
        scrollSnap.cardsPage = UI("CardsPage", pages.transform, typeof(LayoutElement));
        scrollSnap.battlePage = UI("BattlePage", pages.transform, typeof(LayoutElement));
        scrollSnap.storePage = UI("StorePage", pages.transform, typeof(LayoutElement));
        scrollSnap.optionsPage = UI("OptionsPage", pages.transform, typeof(LayoutElement));
        foreach (string grid in new[] { "CollectionGrid", "DeckGrid" })
        {
            // CollectionGrid becomes child 0 and DeckGrid child 1 of CardsPage, and both
            // controllers are given the same card prefab.
            GameObject gridObject = UI(grid, scrollSnap.cardsPage.transform, typeof(GridLayoutGroup), grid == "DeckGrid" ? typeof(DeckController) : typeof(CollectionController));
            ((RectTransform)gridObject.transform).sizeDelta = new Vector2(440, 600);
            if (grid == "DeckGrid")
                gridObject.GetComponent<DeckController>().cardPrefab = card;
            else
                gridObject.GetComponent<CollectionController>().cardPrefab = card;
        }

        Button("Battle", scrollSnap.battlePage.transform, menu, nameof(MenuController.LoadBattleField));

        // The chest popup: 1 image, 2 Open button, 3 the reward cards.
        GameObject popup = Inactive(UI("ChestPopup", scrollSnap.storePage.transform));
        // Chests is a sibling of the popup on StorePage, not inside it, so the Close button keeps
        // its place as child 0 of the popup.
        ChestsController chests = UI("Chests", scrollSnap.storePage.transform, typeof(ChestsController)).GetComponent<ChestsController>();
        Button("Close", popup.transform, menu, nameof(MenuController.ToggleIsActive), popup);
        UI("ChestImage", popup.transform, typeof(Image));
        Label("Text", Button("OpenButton", popup.transform, chests, nameof(ChestsController.OpenChest)).transform, "Open");
        chests.cardsParent = UI("Cards", popup.transform);
        chests.chestContent = popup;
        // Clicking a chest calls OpenChestContent on that chest's own ChestController.
        GameObject chest = Engine.Prefab(UI("Chest", null, typeof(ChestController), typeof(Image), typeof(Button)));
        chest.GetComponent<Button>().onClick.AddPersistentListener(chest.GetComponent<ChestController>(), nameof(ChestController.OpenChestContent));
        chests.chestPrefab = chest;
        chests.cardPrefab = Engine.Prefab(UI("RewardCard", null));
        // The reward card keeps its face inside a Content child, which has the four face children
        // and then the Reward label as child 4.
        Transform rewardFace = UI("Content", chests.cardPrefab.transform).transform;
        CardFace(rewardFace);
        Label("Reward", rewardFace);

        Button("Credits", scrollSnap.optionsPage.transform, menu, nameof(MenuController.LoadCredits));
        // The test panel starts inactive, so Show leaves it out until PanelButton switches it on
        // at 400,300 with a size of 200x200.
        GameObject panel = Inactive(UI("Panel", canvas, typeof(Test)));
        panel.transform.localPosition = new Vector3(400, 300, 0);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(200, 200);
        Button("PanelButton", scrollSnap.optionsPage.transform, menu, nameof(MenuController.ToggleIsActive), panel);

        GameObject tabs = UI("Tabs", canvas);
        ((RectTransform)tabs.transform).sizeDelta = new Vector2(400, 60);
        for (int page = 0; page < 4; page++)
            Button("Tab" + page, tabs.transform, scrollSnap, nameof(UpdateScrollSnap.PageChange), page);
        // TabHighlight is the fifth child of Tabs, after Tab0 to Tab3, and is told that there are
        // four tabs, which Pages content it tracks and which content holds it.
        TabSelector selector = UI("TabHighlight", tabs.transform, typeof(TabSelector)).GetComponent<TabSelector>();
        selector.flexibleWidth = 2;
        selector.numberOfTabs = 4;
        selector.horitzontalContent = pages;
        selector.selectorContent = tabs;
    }

    /// <summary>
    /// Every value change calls the menu's setting method and then HideImage.ShowHideImage, in the
    /// order they are added here.
    /// </summary>
    static Toggle SettingToggle(string name, Transform parent, MenuController menu, string method)
    {
        GameObject go = UI(name, parent, typeof(Toggle), typeof(HideImage));
        HideImage hide = go.GetComponent<HideImage>();
        hide.imageToHide = UI("Image", go.transform, typeof(Image)).GetComponent<Image>();
        Toggle toggle = go.GetComponent<Toggle>();
        toggle.onValueChanged.AddPersistentListener(menu, method);
        toggle.onValueChanged.AddPersistentListener(hide, nameof(HideImage.ShowHideImage));
        return toggle;
    }

    /// <summary>
    /// Each troop prefab gets a Tag child as child 0, which its Troop script holds as myTag, and a
    /// Model child as child 1; the capsule radius is the size used for range and for a shot's spawn
    /// gap.
    /// </summary>
    static GameObject Troop<T>(string name, float radius) where T : Troop
    {
        GameObject troop = Engine.Prefab(World(name, null, 0, 0, typeof(CapsuleCollider), typeof(T)));
        troop.GetComponent<CapsuleCollider>().radius = radius;
        troop.GetComponent<T>().myTag = World("Tag", troop.transform, 0, 0);
        World("Model", troop.transform, 0, 0, typeof(SkinnedMeshRenderer));
        return troop;
    }

    static GameObject Shot<T>(string name, float radius) where T : MonoBehaviour
    {
        GameObject shot = Engine.Prefab(World(name, null, 0, 0, typeof(CapsuleCollider), typeof(AudioSource), typeof(T)));
        shot.GetComponent<CapsuleCollider>().radius = radius;
        // Every shot and spell script keeps its sound in a public field named audio.
        typeof(T).GetField("audio").SetValue(shot.GetComponent<T>(), shot.GetComponent<AudioSource>());
        return shot;
    }

    static void Battlefield()
    {
        // The object tagged "A" holds ControlCenter, Grid and Pathfinding together, because Troop
        // looks it up by that tag for all three.
        GameObject a = World("A", null, 0, 0, typeof(ControlCenter), typeof(Grid), typeof(Pathfinding));
        a.tag = "A";
        Grid grid = a.GetComponent<Grid>();
        grid.unwalkableMask = 1 << UnwalkableLayer;
        grid.gridWorldSize = new Vector2(60, 120);
        grid.nodeRadius = 1;
        Camera camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();

        // One cannon prefab is shared by all six towers.
        GameObject cannon = Shot<Cannon>("TowerShot", 1);
        for (int team = 1; team <= 2; team++)
        {
            // Blue (team 1) takes negative z and Red (team 2) positive z, so BlueLeft stands at
            // -20,-38 and RedKing at 0,55.
            int side = team == 1 ? -1 : 1;
            foreach (var (name, x, z) in new[] { ("King", 0, 55), ("Left", -20, 38), ("Right", 20, 38) })
            {
                GameObject tower = World((team == 1 ? "Blue" : "Red") + name, null, x, side * z, typeof(CapsuleCollider), typeof(Building));
                // Putting the towers on layer 8 makes them match the unwalkable mask given to the
                // Grid.
                tower.layer = UnwalkableLayer;
                tower.GetComponent<CapsuleCollider>().radius = 4;
                Building building = tower.GetComponent<Building>();
                building.team = team;
                building.range = 20;
                building.a = a;
                building.myBuilding = tower;
                building.projectile = cannon;
                // The spawn point sits 6 units from the tower toward the middle of the field:
                // local z +6 for Blue and -6 for Red.
                building.spawnPoint = World("SpawnPoint", tower.transform, 0, -side * 6).transform;
                building.lifeText = World("LifeText", tower.transform, 0, 0, typeof(Text)).GetComponent<Text>();
                building.lifeImage = World("LifeBar", tower.transform, 0, 0, typeof(Image)).GetComponent<Image>();
            }
        }

        GameObject dragPreview = Inactive(World("DragPreview", null, 0, 0));
        World("FireballRadius", null, 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
        World("LightningRadius", null, 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;

        Transform canvas = UI("Canvas", null).transform;
        MenuController menu = canvas.gameObject.AddComponent<MenuController>();
        Label("TimeLeftText", canvas);

        // Both decks share this hand-card prefab; its Drag holds the card face under Content and
        // every troop and spell prefab it can spawn.
        GameObject handCard = Engine.Prefab(UI("HandCard", null, typeof(Drag)));
        Drag drag = handCard.GetComponent<Drag>();
        drag.content = UI("Content", handCard.transform);
        CardFace(drag.content.transform);
        drag.unwalkableMask = 1 << UnwalkableLayer;
        drag.pre1 = Troop<Unit>("Giant", 2);
        drag.pre2 = Troop<Skeleton>("Skeleton", 0.8f);
        drag.pre3 = Troop<Shooter>("Shooter", 1);
        // Shooter starts each shot 1 + 0.5 + 0.1 = 1.6 units toward the enemy, from these two
        // radii.
        drag.pre3.GetComponent<Shooter>().projectile = Shot<CannonShooter>("ShooterShot", 0.5f);
        drag.WolfPrefab = Troop<Wolf>("Wolf", 1.2f);
        drag.pre4 = Shot<Fireball>("Fireball", 6);
        drag.LightningPrefab = Shot<Lightning>("Lightning", 8);

        ManaController mana = new GameObject("ManaController", typeof(ManaController)).GetComponent<ManaController>();
        mana.blueManaText = Label("BlueManaText", canvas);
        mana.blueManaImage = UI("BlueManaBar", canvas, typeof(Image)).GetComponent<Image>();
        mana.redManaText = Label("RedManaText", canvas);
        mana.redManaImage = UI("RedManaBar", canvas, typeof(Image)).GetComponent<Image>();
        // Both decks are children of the battle canvas and share the camera and the one inactive
        // drag preview.
        CycleController blue = Deck("Blue", 1, canvas, handCard, camera, dragPreview);
        CycleController red = Deck("Red", 2, canvas, handCard, camera, dragPreview);
        mana.blueDeck = blue.gameObject;
        mana.redDeck = red.gameObject;
        // Local z -500 marks AI mode for ManaController and DoubleClick.
        red.transform.localPosition = new Vector3(0, 0, -500);
        // The same AI object is handed to both decks, to ManaController and to DoubleClick.
        IARedTeam ai = red.gameObject.AddComponent<IARedTeam>();
        ai.redManaImage = mana.redManaImage;
        ai.controller = red;
        blue.IARedTeam = red.IARedTeam = mana.IARedTeam = ai;

        DoubleClick doubleClick = UI("DoubleClick", canvas, typeof(Button), typeof(DoubleClick)).GetComponent<DoubleClick>();
        doubleClick.redDeck = mana.redDeck;
        doubleClick.IARedTeam = ai;

        GameObject cancelPanel = Inactive(UI("CancelPanel", canvas));
        // Cancel and Resume both toggle the same panel, and Leave is reachable only while that
        // panel is active.
        Button("Cancel", canvas, menu, nameof(MenuController.ToggleCancelGame), cancelPanel);
        Button("Leave", cancelPanel.transform, menu, nameof(MenuController.LoadMainMenu));
        Button("Resume", cancelPanel.transform, menu, nameof(MenuController.ToggleCancelGame), cancelPanel);

        AudioController music = UI("BattleMusic", canvas, typeof(AudioSource), typeof(AudioController)).GetComponent<AudioController>();
        music.audio = music.GetComponent<AudioSource>();
    }

    static CycleController Deck(string color, int team, Transform canvas, GameObject handCard, Camera camera, GameObject dragPreview)
    {
        // The deck's nextCard is a sibling under the canvas, named BlueNext or RedNext, with a
        // "Next" label.
        CycleController cycle = UI(color + "Deck", canvas, typeof(CycleController)).GetComponent<CycleController>();
        cycle.team = team;
        cycle.cardPrefab = handCard;
        cycle.myCamera = camera;
        cycle.dragGameObject = dragPreview;
        cycle.nextCard = UI(color + "Next", canvas);
        Label("Label", cycle.nextCard.transform, "Next");
        return cycle;
    }

    static void Result()
    {
        Transform canvas = UI("Canvas", null).transform;
        FinalGameController result = canvas.gameObject.AddComponent<FinalGameController>();
        result.audio = UI("ResultMusic", canvas, typeof(AudioSource)).GetComponent<AudioSource>();
        result.title = Label("Title", canvas);
        result.gold = Label("Gold", canvas);
        result.reward = UI("Reward", canvas, typeof(Image)).GetComponent<Image>();
        result.cpuCrowns = UI("CpuCrowns", canvas).transform;
        result.playerCrowns = UI("PlayerCrowns", canvas).transform;
        // Each side gets three crowns, all inactive, so Show lists none until they are switched
        // on.
        for (int i = 0; i < 3; i++)
        {
            Inactive(UI("Crown", result.cpuCrowns));
            Inactive(UI("Crown", result.playerCrowns));
        }
        Button("Back", canvas, result, nameof(FinalGameController.LoadMainMenu));
    }

    static void Credits()
    {
        Transform canvas = UI("Canvas", null).transform;
        Label("CreditsText", canvas, "Credits");
        // The Credits canvas carries its own MenuController only so that Back has a LoadMainMenu
        // to call.
        Button("Back", canvas, canvas.gameObject.AddComponent<MenuController>(), nameof(MenuController.LoadMainMenu));
    }
}
