/*
 * Plays the game headlessly through Host in xUnit. Each test starts a session on its own temporary
 * save folder with a fixed random seed, sends text commands (click, type, drag, key, press, wait)
 * through Host.Run, and then checks scene names, UI text, PlayerPrefs and the JSON files written
 * to that folder. Calling Start again in the same test reopens the same folder, which is how the
 * tests act out a returning player. Test parallelization is turned off because the sessions share
 * static state: Host, PlayerPrefs, Object lookups and UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scenes and commands. The seed fixes each shuffled hand:
/// seed 2 deals blue 5,4,3,6 (next 1) and red 2,6,4,3; seed 1 blue 2,1,4,6 and red 3,1,6,4.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test gets a fresh, empty
    /// save folder, and Dispose removes it with all its files.
    /// </summary>
    readonly string save = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(save, true);

    /// <summary>
    /// The seed is set before Host.Start, so the shuffles after it repeat from run to run. A second
    /// call reuses the same save folder and resets the seed.
    /// </summary>
    void Start(int seed = 2)
    {
        UnityEngine.Random.InitState(seed);
        Host.Start(save);
    }

    /// <summary>
    /// A command passes only when Host.Run returns an empty string. Any other text fails the
    /// assertion at that command and shows the text returned.
    /// </summary>
    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Equal("", Host.Run(command));
    }

    static T Get<T>(string path) => Host.Find(path).GetComponent<T>();
    static string Text(string path) => Get<Text>(path).text;
    static DataController Data => Object.FindObjectOfType<DataController>();
    /// <summary>
    /// Reads the Drag.type of slots 0 to 3 under the deck object, so the result is always the four
    /// cards in hand, in slot order.
    /// </summary>
    static int[] Hand(string deck) => Enumerable.Range(0, 4).Select(i => Get<Drag>(deck + "/" + i).type).ToArray();
    static int Children(string path) => Host.Find(path).transform.childCount;
    /// <summary>
    /// Reads the file on disk, not the in-memory data, so it proves the change was saved.
    /// </summary>
    T Saved<T>(string file) => JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(save, file)));

    /// <summary>
    /// Each card is clicked and then its child 4, the button whose label reads "Use" or "Using".
    /// With no arguments it picks all six collection cards, 0 through 5.
    /// </summary>
    static void PickDeck(params int[] cards)
    {
        foreach (int i in cards.Length > 0 ? cards : Enumerable.Range(0, 6))
            Run("click CollectionGrid/" + i, "click CollectionGrid/" + i + "/4");
    }

    /// <summary>
    /// Picks a deck only while fewer than six cards are saved. A second Battle in the same test
    /// reopens a save that already has six, and their collection buttons are then disabled. "wait
    /// 0.1" gives the battle scene time to set up before the first command.
    /// </summary>
    void Battle(int seed = 2)
    {
        Start(seed);
        if (Data.GetCurrentPlayerDeck().collection.Count < 6)
            PickDeck();
        Run("click Battle", "wait 0.1");
    }

    /// <summary>
    /// Checks done before each 0.02 s step and fails with "timed out" once the counted time reaches
    /// seconds (20 by default).
    /// </summary>
    static void WaitUntil(Func<bool> done, float seconds = 20)
    {
        for (float t = 0; !done(); t += Host.FrameLength)
        {
            Assert.True(t < seconds, "timed out");
            Run("wait 0.02");
        }
    }

    [Fact]
    public void NewPlayerStartsWithDefaultsAndThreeChests()
    {
        Start();
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Equal(6, Data.GetCurrentCollectionData().collection.Count);
        Assert.Equal(("user", 1, 0), (PlayerPrefs.GetString("name"), PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("gold")));
        Assert.Equal("true", PlayerPrefs.GetString("isMusicEnabled"), ignoreCase: true);
        Assert.Equal("true", PlayerPrefs.GetString("isSfxEnabled"), ignoreCase: true);
        Assert.Equal(new[] { "bronze", "silver", "gold" }, Saved<ChestData>("currentChests.dat").chests.Select(c => c.name));
    }

    [Fact]
    public void ReturningPlayerGetsTheSavesBack()
    {
        Start();
        PickDeck(0, 1);
        // Clicking MusicToggle once turns music off. Opening chest 0 removes the bronze chest, so
        // only silver and gold should come back after the restart.
        Run("type NameInput Ana", "click MusicToggle", "click Chests/0", "click ChestPopup/2");
        Start();
        Assert.Equal(("Ana", "False"), (Data.GetPlayerProgress().name, Data.GetPlayerProgress().isMusicEnabled));
        Assert.Equal(new[] { 1, 2 }, Data.GetCurrentPlayerDeck().collection.Select(c => c.type));
        Assert.Equal(new[] { "silver", "gold" }, Data.GetCurrentPlayerChests().chests.Select(c => c.name));
    }

    [Fact]
    public void MalformedDeckAndChestFilesAreIgnored()
    {
        Start();
        // Garbage is written between the two starts. The second start must still reach the menu,
        // and it loads an empty deck and no chests rather than the three default chests.
        File.WriteAllText(Path.Combine(save, "playerDeck.dat"), "{not json");
        File.WriteAllText(Path.Combine(save, "currentChests.dat"), "[1,");
        Start();
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Empty(Data.GetCurrentPlayerDeck().collection);
        Assert.Empty(Data.GetCurrentPlayerChests().chests);
    }

    [Fact]
    public void MenuHeaderAndSettingsFollowTheSave()
    {
        Start();
        // The prefs are changed directly and then the game restarts, so the header and toggles
        // must be read back from PlayerPrefs.
        PlayerPrefs.SetInt("gold", 40);
        PlayerPrefs.SetString("isSfxEnabled", "false");
        Start();
        Assert.Equal(("user", "40", "Level 1"), (Text("PlayerName"), Text("PlayerGold"), Text("PlayerLevel")));
        Assert.Equal((true, false), (Get<Toggle>("MusicToggle").isOn, Get<Toggle>("SfxToggle").isOn));
        Assert.True(Get<AudioSource>("MenuMusic").isPlaying);
        PlayerPrefs.SetString("isMusicEnabled", "False");
        Start();
        Assert.False(Get<Toggle>("MusicToggle").isOn || Get<AudioSource>("MenuMusic").isPlaying);
    }

    [Fact]
    public void ChangingTheNameSavesAndShowsIt()
    {
        Start();
        Run("type NameInput Ana");
        Assert.Equal(("Ana", "Ana"), (Text("PlayerName"), PlayerPrefs.GetString("name")));
    }

    [Fact]
    public void SettingTogglesSaveSwitchMusicAndHideTheirImage()
    {
        Start();
        Run("click MusicToggle", "click SfxToggle");
        Assert.Equal(("False", "False"), (PlayerPrefs.GetString("isMusicEnabled"), PlayerPrefs.GetString("isSfxEnabled")));
        Assert.False(Get<AudioSource>("MenuMusic").isPlaying);
        // Child 0 of the toggle is enabled while the setting is off and disabled again once the
        // setting is back on.
        Assert.True(Get<Image>("MusicToggle/0").enabled);
        Run("click MusicToggle");
        Assert.True(Get<AudioSource>("MenuMusic").isPlaying);
        Assert.False(Get<Image>("MusicToggle/0").enabled);
    }

    [Fact]
    public void SpellsAndShotsAreSilentWithSfxOff()
    {
        Start();
        Run("click SfxToggle");
        PickDeck();
        // "key R" hands the red deck to a second player (see the last battle tests). With seed 2,
        // BlueDeck/1 holds type 4, which casts the Fireball.
        Run("click Battle", "wait 0.1", "key R", "drag RedDeck/0 -20 20", "drag BlueDeck/1 0 0");
        Assert.False(Object.FindObjectOfType<Fireball>().audio.isPlaying);
        WaitUntil(() => Object.FindObjectOfType<Cannon>());
        Run("wait 0.02");
        Assert.False(Object.FindObjectOfType<Cannon>().audio.isPlaying);
    }

    [Fact]
    public void CollectionShowsEveryCardAndMarksDeckCardsInUse()
    {
        Start();
        PickDeck(0);
        Start();
        Assert.Equal(6, Children("CollectionGrid"));
        // Card 0 is the giant. While it is in the deck, its button is disabled and its child 4
        // shows "Using". Card 1 is not in the deck and stays clickable.
        Assert.Equal(("5", "Level 1", "giant"), (Text("CollectionGrid/0/1"), Text("CollectionGrid/0/2"), Get<Image>("CollectionGrid/0/3").sprite.name));
        Assert.False(Get<Button>("CollectionGrid/0").enabled);
        Assert.True(Host.Find("CollectionGrid/0/4").activeSelf);
        Assert.Equal("Using", Text("CollectionGrid/0/4/0"));
        Assert.True(Get<Button>("CollectionGrid/1").enabled);
    }

    [Fact]
    public void DeckScreenShowsTheSavedDeck()
    {
        Start();
        PickDeck(0, 1);
        Start();
        Assert.Equal(2, Children("DeckGrid"));
        Assert.Equal(("1", "Level 1", "skeletons"), (Text("DeckGrid/1/1"), Text("DeckGrid/1/2"), Get<Image>("DeckGrid/1/3").sprite.name));
    }

    [Fact]
    public void AddingACardCopiesItToTheDeckAndSaves()
    {
        Start();
        PickDeck(2);
        Assert.Equal("shooter", Get<CardController>("DeckGrid/0").cardData.name);
        Assert.False(Get<Button>("CollectionGrid/2").enabled);
        Assert.Equal("Using", Text("CollectionGrid/2/4/0"));
        Assert.Equal("shooter", Saved<CollectionData>("playerDeck.dat").collection.Single().name);
    }

    [Fact]
    public void DeckRefusesASecondCardOfATypeAndASeventhCard()
    {
        Start();
        PickDeck(0);
        CardController giant = Get<CardController>("CollectionGrid/0");
        // Adding the giant a second time by a direct call leaves one card, so a duplicate type is
        // refused.
        giant.AddCardToDeck(giant.gameObject);
        Assert.Single(Data.GetCurrentPlayerDeck().collection);
        PickDeck(1, 2, 3, 4);
        // A type 7 card is pushed straight into the in-memory deck to make six. The seventh pick
        // (card 5, type 6) must then be refused. DeckGrid stays at five because the injected card
        // has no grid entry.
        Data.GetCurrentPlayerDeck().collection.Add(new Card { type = 7 });
        PickDeck(5);
        Assert.Equal(5, Children("DeckGrid"));
        Assert.DoesNotContain(Data.GetCurrentPlayerDeck().collection, c => c.type == 6);
    }

    [Fact]
    public void RemovingACardReturnsItToTheCollection()
    {
        Start();
        PickDeck(0);
        // DeckGrid/0/5 is the remove button that appears after the deck card is clicked.
        Run("click DeckGrid/0", "click DeckGrid/0/5");
        Assert.Equal(0, Children("DeckGrid"));
        Assert.True(Get<Button>("CollectionGrid/0").enabled);
        Assert.Equal("Use", Text("CollectionGrid/0/4/0"));
        Assert.Empty(Saved<CollectionData>("playerDeck.dat").collection);
    }

    [Fact]
    public void OpeningAChestShowsThreeCardsWithRewardsByTypeAndRemovesIt()
    {
        Start();
        var rewards = new[] { ("bronze", 10, 19), ("silver", 40, 79), ("gold", 100, 149) };
        // Chest 0 is opened three times. Each opening removes the first chest, so the order runs
        // bronze, silver, gold.
        for (int chest = 0; chest < 3; chest++)
        {
            Assert.Equal(rewards[chest].Item1, Get<Image>("Chests/0").sprite.name);
            Run("click Chests/0");
            Assert.Equal((rewards[chest].Item1, "Open"), (Get<Image>("ChestPopup/1").sprite.name, Text("ChestPopup/2/0")));
            Run("click ChestPopup/2");
            Transform[] cards = Host.Find("ChestPopup/3").transform.Cast<Transform>().Select(c => c.GetChild(0)).ToArray();
            Assert.Equal(3, cards.Select(c => c.GetChild(3).GetComponent<Image>().sprite.name).Distinct().Count());
            // Substring(2) drops the two-character prefix of the reward label, and the number must
            // lie within the chest's inclusive range, for example 10 to 19 for bronze.
            Assert.All(cards, c => Assert.InRange(int.Parse(c.GetChild(4).GetComponent<Text>().text.Substring(2)), rewards[chest].Item2, rewards[chest].Item3));
            Assert.StartsWith("Level ", cards[0].GetChild(2).GetComponent<Text>().text);
            Assert.Equal(("Awesome!!", false), (Text("ChestPopup/2/0"), Get<Button>("ChestPopup/2").enabled));
            Assert.Equal(2 - chest, Children("Chests"));
            Assert.Equal(2 - chest, Saved<ChestData>("currentChests.dat").chests.Count);
        }
    }

    [Fact]
    public void TabsEnableOnlyTheChosenPageAndPlaceTheHighlight()
    {
        Start();
        string[] pages = { "CardsPage", "BattlePage", "StorePage", "OptionsPage" };
        Run("click Tab2");
        // Only StorePage (index 2) may end up enabled. The "wait 1" afterwards lets the highlight
        // finish moving before its width and x are compared, to 3 and 1 decimals.
        Get<UpdateScrollSnap>("Pages").PageChange(4);
        Assert.Equal(new[] { false, false, true, false }, pages.Select(p => Get<LayoutElement>(p).enabled));
        Run("wait 1");
        RectTransform highlight = Get<RectTransform>("TabHighlight");
        Assert.Equal(160, highlight.sizeDelta.x, 3);
        Assert.Equal(158.73, highlight.position.x, 1);
    }

    [Fact]
    public void PanelsKeyboardAndCredits()
    {
        Start();
        // A press at 420,280 leaves the panel open and a press at 0,0 closes it, after which
        // GameObject.Find gives null.
        Run("click PanelButton", "press 420 280");
        Assert.NotNull(GameObject.Find("Panel"));
        Run("press 0 0");
        Assert.Null(GameObject.Find("Panel"));
        Run("click NameInput");
        Assert.True(TouchScreenKeyboard.visible);
        Run("click Credits");
        Assert.Equal("Credits", Engine.SceneName);
        Run("click Back");
        // Coming back from Credits rebuilds the menu, so all six collection cards must be there
        // again.
        Assert.Equal(("Menu", 6), (Engine.SceneName, Children("CollectionGrid")));
    }

    [Fact]
    public void BattleNeedsSixCards()
    {
        Start();
        PickDeck(0, 1, 2, 3, 4);
        Run("click Battle");
        // Five cards are not enough. The toast is gone after 3 s, and the sixth card then lets
        // Battle load the battlefield.
        Assert.Equal("Please select your deck before start. You need to choose 6 cards.", Text("ToastText/0"));
        Run("wait 3");
        Assert.Null(GameObject.Find("ToastText"));
        Assert.Equal("Menu", Engine.SceneName);
        PickDeck(5);
        Run("click Battle");
        Assert.Equal("Battlefield", Engine.SceneName);
    }

    [Fact]
    public void HandShowsFourShuffledCardsAndTheNextOne()
    {
        Battle();
        // With seed 2 the hand is 5,4,3,6. Slot 0 is lightning, and the preview in BlueNext shows
        // the giant (type 1), whose Drag is disabled so it cannot be played.
        Assert.Equal(new[] { 5, 4, 3, 6 }, Hand("BlueDeck"));
        Assert.Equal(("6", "Level 1", "lightning"), (Text("BlueDeck/0/0/1"), Text("BlueDeck/0/0/2"), Get<Image>("BlueDeck/0/0/3").sprite.name));
        Assert.Equal("giant", Get<Image>("BlueNext/1/0/3").sprite.name);
        Assert.False(Get<Drag>("BlueNext/1").enabled);
        // The shuffle applies only to the battle copy, so the saved deck stays in type order 1 to
        // 6.
        Assert.Equal(Enumerable.Range(1, 6), Data.GetCurrentPlayerDeck().collection.Select(c => c.type));
    }

    [Fact]
    public void PlayingACardMovesThePreviewIntoItsSlotAndThePlayedCardToTheBack()
    {
        Battle();
        Run("drag BlueDeck/1 0 0");
        // The starting queue is 5,4,3,6 with 1 then 2 behind it. Playing the 4 in slot 1 moves 1
        // into that slot and appends the 4, giving 5,1,3,6,2,4. The preview then shows 2, the
        // skeletons.
        Assert.Equal(new[] { 5, 1, 3, 6, 2, 4 }, Get<CycleController>("BlueDeck").currentDeck.collection.Select(c => c.type));
        Assert.Equal(new[] { 5, 1, 3, 6 }, Hand("BlueDeck"));
        Assert.Equal("skeletons", Get<Image>("BlueNext/1/0/3").sprite.name);
    }

    [Fact]
    public void ManaStartsAtFiveAndGainsOneEvery2Point8Seconds()
    {
        Battle();
        Assert.Equal(("5", "5"), (Text("BlueManaText"), Text("RedManaText")));
        // With the computer stopped, neither side spends mana, so both counts rise together: 5 to
        // 6 after 2.8 s. After 20 s more, red stops at 10 with a full bar.
        Run("key R", "wait 2.8");
        Assert.Equal(("6", "6"), (Text("BlueManaText"), Text("RedManaText")));
        Run("wait 20");
        Assert.Equal(("10", 1f), (Text("RedManaText"), Get<Image>("RedManaBar").fillAmount));
    }

    [Fact]
    public void TroopCardSpawnsOnTheOwnHalfAndSpendsMana()
    {
        Battle();
        // With seed 2, BlueDeck/2 is type 3, the shooter, dropped at z -20 on blue's half. Mana
        // falls from 5 to 1, so it costs 4 here, and the preview 1 takes its slot.
        Run("drag BlueDeck/2 0 -20");
        Shooter shooter = Object.FindObjectOfType<Shooter>();
        Assert.Equal((1, "Blue"), (shooter.team, shooter.myTag.tag));
        Assert.Equal("1", Text("BlueManaText"));
        Assert.Equal(new[] { 5, 4, 1, 6 }, Hand("BlueDeck"));
    }

    [Fact]
    public void TroopCardIsRefusedOnTheEnemyHalfNearTowersOrWithoutMana()
    {
        Battle();
        // In order, these are dropped on the enemy half, dropped near a tower, played normally (5
        // to 1 mana), and played with too little mana. Only the shooter is accepted.
        Run("drag BlueDeck/3 0 20", "drag BlueDeck/3 -20 -33", "drag BlueDeck/2 0 -20", "drag BlueDeck/3 0 -20");
        Assert.Empty(Object.FindObjectsOfType<Wolf>());
        Assert.Equal("1", Text("BlueManaText"));
        Assert.Equal(new[] { 5, 4, 1, 6 }, Hand("BlueDeck"));
        // After 5 s red has gained one point (at 2.8 s), so it has 6. The wolf dropped at 0,0 is
        // refused and red keeps its mana and hand.
        Run("key R", "wait 5", "drag RedDeck/1 0 0");
        Assert.Empty(Object.FindObjectsOfType<Wolf>());
        Assert.Equal("6", Text("RedManaText"));
        Assert.Equal(new[] { 2, 6, 4, 3 }, Hand("RedDeck"));
    }

    [Fact]
    public void SpellsHurtOnlyEnemiesUnderThemForAWhile()
    {
        Battle();
        Building tower = Get<Building>("RedRight");
        // Red plays its wolf and its own fireball (type 4) near RedRight. The tower still has 2534
        // after this, so a spell spares its own side.
        Run("key R", "wait 10", "drag RedDeck/1 20 24", "drag RedDeck/2 20 29");
        Wolf wolf = Object.FindObjectOfType<Wolf>();
        Assert.Equal((500, 2534), (wolf.life, tower.life));
        // Blue's fireball takes 201 from the tower and destroys the wolf. Assert.False(wolf)
        // relies on a destroyed Object testing false.
        Run("drag BlueDeck/1 20 29");
        Assert.True(Object.FindObjectOfType<Fireball>().audio.isPlaying);
        Assert.Equal(2534 - 201, tower.life);
        Assert.Equal("2333", Text("RedRight/1"));
        Assert.False(wolf);
        Run("wait 2");
        Assert.Empty(Object.FindObjectsOfType<Fireball>());
        // Two seconds after the fireball has gone, lightning (type 5) takes a further 56, and it
        // is gone within 1.5 s.
        Run("wait 2", "drag BlueDeck/0 20 29");
        Assert.Equal(2333 - 56, tower.life);
        Run("wait 1.5");
        Assert.Empty(Object.FindObjectsOfType<Lightning>());
    }

    [Fact]
    public void TroopsWalkToTheNearestEnemyAndFight()
    {
        Battle(1);
        // With seed 1, RedDeck/2 is the wolf (type 6) and BlueDeck/0 is the skeletons (type 2).
        // They are placed 24 apart across the middle.
        Run("key R", "drag RedDeck/2 0 12", "drag BlueDeck/0 0 -12");
        Wolf wolf = Object.FindObjectOfType<Wolf>();
        Assert.IsType<Skeleton>(wolf.target.GetComponent<Troop>());
        Run("wait 4");
        Assert.True(wolf.life < 500);
        Assert.True(Object.FindObjectsOfType<Skeleton>().Length < 4);
    }

    [Fact]
    public void GiantGoesForTowersOnly()
    {
        Battle(1);
        // With seed 1, BlueDeck/1 is the giant. Although a red wolf is near, its target must be a
        // team-2 building, and after 1 s it has moved forward past z -12.
        Run("key R", "drag RedDeck/2 0 12", "drag BlueDeck/1 0 -12", "wait 1");
        Unit giant = Object.FindObjectOfType<Unit>();
        Assert.Equal(2, giant.target.GetComponent<Building>().team);
        Assert.True(giant.transform.position.z > -12);
    }

    [Fact]
    public void ShooterFiresShotsOf176()
    {
        Battle();
        Building tower = Get<Building>("RedRight");
        Run("key R", "drag BlueDeck/2 20 -12");
        // Waits for the first hit on RedRight, which must be exactly 176.
        WaitUntil(() => tower.life < 2534);
        Assert.Equal(2534 - 176, tower.life);
    }

    [Fact]
    public void PathSearchGoesAroundTowersToTheTargetNode()
    {
        Battle();
        Grid grid = Get<Grid>("A");
        // The path is searched on the object "A". Its last point must fall in the target's grid
        // node, and every point must keep more than 5 from the BlueLeft tower.
        List<Vector3> path = Get<Pathfinding>("A").FindPath(new Vector3(-20, 15, -50), new Vector3(-20, 0, 38));
        Assert.Same(grid.NodeFromWorldPoint(new Vector3(-20, 0, 38)), grid.NodeFromWorldPoint(path.Last()));
        Assert.All(path, p => Assert.True(Vector3.Distance(p, Get<Building>("BlueLeft").transform.position) > 5));
    }

    [Fact]
    public void TowersShootTheNearestTroopAndScoreWhenDestroyed()
    {
        Battle(1);
        Run("drag BlueDeck/3 20 -12");
        Wolf wolf = Object.FindObjectOfType<Wolf>();
        Building tower = Get<Building>("RedRight");
        // With seed 1, BlueDeck/3 is the wolf. The tower's first shot takes it from 500 to 410.
        WaitUntil(() => wolf.life < 500);
        Assert.Equal(410, wolf.life);
        WaitUntil(() => tower.life < 2534);
        Assert.Equal((tower.life.ToString(), tower.life / 2534), (Text("RedRight/1"), Get<Image>("RedRight/2").fillAmount));
        // A hit of 3000 is more than the tower has left. After 3 s the tower is gone, blue scores
        // 1, and its node becomes walkable.
        tower.getHit(3000);
        Run("wait 3");
        Assert.Null(GameObject.Find("RedRight"));
        Assert.Equal(1, Get<ControlCenter>("A").blueScore);
        Assert.True(Get<Grid>("A").NodeFromWorldPoint(new Vector3(20, 0, 38)).walkable);
    }

    [Fact]
    public void ComputerPlaysItsGiantFromTheFirstFourCardsElseATroop()
    {
        // Seed 10 puts the giant (type 1) in red's fourth slot. The computer plays it at x 0, z
        // 40, turned 180 degrees.
        Battle(10);
        Assert.Equal(1, Get<Drag>("RedDeck/3").type);
        WaitUntil(() => Object.FindObjectOfType<Troop>());
        Unit giant = Object.FindObjectOfType<Unit>();
        Assert.Equal((2, "Red", 180f), (giant.team, giant.myTag.tag, giant.transform.rotation.eulerAngles.y));
        Assert.Equal((0f, 40f), (giant.transform.position.x, giant.transform.position.z));
        // Seed 2 gives red 2,6,4,3, which has no giant, so the computer has to play skeletons or a
        // wolf.
        Battle();
        WaitUntil(() => Object.FindObjectOfType<Troop>());
        Assert.Contains(Object.FindObjectOfType<Troop>().GetType(), new[] { typeof(Skeleton), typeof(Wolf) });
    }

    [Fact]
    public void SecondPlayerTakesTheRedDeckByKeyOrDoubleClick()
    {
        Battle();
        IARedTeam ai = Get<IARedTeam>("RedDeck");
        // "key R" stops the computer, and the red deck's skeletons (RedDeck/0) then come out as
        // four red, team-2 troops.
        Run("key R", "drag RedDeck/0 0 20");
        Assert.False(ai.isIAEnabled);
        Assert.Equal(4, Object.FindObjectsOfType<Skeleton>().Count(s => s.team == 2 && s.myTag.tag == "Red"));
        Run("key B");
        Assert.True(ai.isIAEnabled);
        // A single click followed by a 0.6 s wait leaves the setting unchanged. Each pair of quick
        // clicks toggles it.
        Run("click DoubleClick", "wait 0.6");
        Assert.True(ai.isIAEnabled);
        Run("click DoubleClick", "click DoubleClick", "wait 0.6");
        Assert.False(ai.isIAEnabled);
        Run("click DoubleClick", "click DoubleClick", "wait 0.6");
        Assert.True(ai.isIAEnabled);
    }

    [Fact]
    public void MatchEndsWhenTheClockRunsOutOrAtThreeCrowns()
    {
        Battle();
        Run("key R", "wait 1");
        Assert.Equal("2:58", Text("TimeLeftText"));
        // About three minutes in all end the match in a draw, so both scores are saved as 0.
        Run("wait 179");
        Assert.Equal(("Result", 0, 0), (Engine.SceneName, PlayerPrefs.GetInt("playerScore"), PlayerPrefs.GetInt("cpuScore")));
        Battle();
        // Setting the red score to 3 directly is enough to end the match within two frames.
        Get<ControlCenter>("A").redScore = 3;
        Run("wait 0.04");
        Assert.Equal(("Result", 0, 3), (Engine.SceneName, PlayerPrefs.GetInt("playerScore"), PlayerPrefs.GetInt("cpuScore")));
    }

    [Fact]
    public void ResultShowsCrownsTitleGoldAndGivesAChestOnAWinBelowFourChests()
    {
        // Each row gives player crowns, CPU crowns, title, gold and the chest count afterwards.
        // The save carries over between rows, so after the 2–1 win there are 4 chests. The 3–0 win
        // then adds none and shows "sad" instead of a chest.
        var results = new[] { (1, 1, "Draw", 10, 3), (0, 2, "You lose", 2, 3), (2, 1, "You win", 30, 4), (3, 0, "You win", 30, 4) };
        foreach (var (player, cpu, title, gold, chests) in results)
        {
            Start();
            int goldBefore = PlayerPrefs.GetInt("gold");
            PlayerPrefs.SetInt("playerScore", player);
            PlayerPrefs.SetInt("cpuScore", cpu);
            // The Result scene is loaded directly, with the scores put into PlayerPrefs first.
            SceneManager.LoadScene("Result");
            Run("wait 0.02");
            Assert.Equal((title, "+ " + gold, goldBefore + gold), (Text("Title"), Text("Gold"), PlayerPrefs.GetInt("gold")));
            Assert.Equal(player, Host.Find("PlayerCrowns").transform.Cast<Transform>().Count(c => c.gameObject.activeSelf));
            Assert.Equal(cpu, Host.Find("CpuCrowns").transform.Cast<Transform>().Count(c => c.gameObject.activeSelf));
            List<Chest> held = Saved<ChestData>("currentChests.dat").chests;
            Assert.Equal(chests, held.Count);
            Assert.Equal(player == 2 ? held.Last().name : "sad", Get<Image>("Reward").sprite.name);
        }
        Run("click Back");
        Assert.Equal("Menu", Engine.SceneName);
    }

    [Fact]
    public void BattleMusicFollowsTheSettingAndCancelReturnsToTheMenu()
    {
        Battle();
        Assert.True(Get<AudioSource>("BattleMusic").isPlaying);
        Run("click Cancel");
        Assert.True(Host.Find("CancelPanel").activeSelf);
        Run("click Leave");
        Assert.Equal("Menu", Engine.SceneName);
        // Music is turned off in the menu before the next battle, so the battle music must stay
        // silent.
        Run("click MusicToggle", "click Battle", "wait 0.1");
        Assert.False(Get<AudioSource>("BattleMusic").isPlaying);
    }
}
