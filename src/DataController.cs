/*
 * Loads and stores all game state and stays alive across scenes so other controllers can look it
 * up. Start runs as a coroutine: it first waits for the card catalogue in data.json from
 * StreamingAssets, then loads the saved deck, the saved chests and the player's progress, in that
 * order, and only then opens the Menu scene. The deck and chests are stored as JSON files in the
 * persistent data folder, while player progress is kept in PlayerPrefs. Each player setter writes
 * its value to PlayerPrefs at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

[System.Serializable]
public class Card
{
    public string name;
    public int level;
    public int amount;
    public int manaCost;
    public int type;
    public int hitPoints;
    public float speed;
    public float range;
    public int damage;
}

[System.Serializable]
public class CollectionData
{
    public List<Card> collection;
}

[System.Serializable]
public class Chest
{
    /// <summary>
    /// Holds a GUID string made when the chest is created.
    /// </summary>
    public string id;
    public int type;
    public string name;
}

[System.Serializable]
public class ChestData
{
    public List<Chest> chests;
}

public class DataController : MonoBehaviour
{
    public CollectionData collectionData;
    public CollectionData playerDeck;
    public ChestData playerChests;
    public PlayerProgress playerProgress;

    private string collectionDataFileName = "data.json";
    private string deckDataFileName = "playerDeck.dat";
    private string currentChestsFileName = "currentChests.dat";

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Keeps the object alive after the Menu scene loads, so later scenes can still find it
        // with FindObjectOfType.
        DontDestroyOnLoad(gameObject);
        yield return StartCoroutine(LoadGameData());
        LoadDeck();
        // Chests load before progress, so any starter chests added on a first run go onto the
        // loaded list and are then saved with it.
        LoadChests();
        LoadPlayerProgress();

        SceneManager.LoadScene("Menu");

    }

    public CollectionData GetCurrentCollectionData()
    {
        return collectionData;
    }


    private IEnumerator LoadGameData()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, collectionDataFileName);

        string dataAsJson;

        // On WebGL the StreamingAssets path is a URL that File cannot read, so the file is
        // downloaded and the coroutine waits frames until it arrives.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            WWW reader = new WWW(filePath);
            yield return reader;

            dataAsJson = reader.text;
        }
        else
        {
            // Off WebGL the file is read straight from disk, with no waiting between frames.
            dataAsJson = File.ReadAllText(filePath);
        }

        GameData loadedData = JsonUtility.FromJson<GameData>(dataAsJson);

        // Only the collection part of the parsed GameData is kept.
        collectionData = loadedData.collectionData;
    }




    public PlayerProgress GetPlayerProgress()
    {
        return playerProgress;
    }

    public void SetPlayerName(string name)
    {
        playerProgress.name = name;
        savePlayerProgress();
    }

    public void SetPlayerGold(int gold)
    {
        playerProgress.gold = gold;
        savePlayerProgress();
    }

    public void SetPlayerLevel(int level)
    {
        playerProgress.level = level;
        savePlayerProgress();
    }

    public void SetPlayerExperience(int experience)
    {
        playerProgress.experience = experience;
        savePlayerProgress();
    }

    public void SetPlayerIsMusicEnabled(string isMusicEnabled)
    {
        playerProgress.isMusicEnabled = isMusicEnabled;
        savePlayerProgress();
    }

    public void SetPlayerIsSfxEnabled(string isSfxEnabled)
    {
        playerProgress.isSfxEnabled = isSfxEnabled;
        savePlayerProgress();
    }

    private void LoadPlayerProgress()
    {
        this.playerProgress = new PlayerProgress();

        // The "name" key marks a returning player; without it every value is reset to the defaults
        // below.
        if (PlayerPrefs.HasKey("name"))
        {
            playerProgress.name = PlayerPrefs.GetString("name");
            playerProgress.level = PlayerPrefs.GetInt("level");
            playerProgress.gold = PlayerPrefs.GetInt("gold");
            playerProgress.experience = PlayerPrefs.GetInt("experience");
            playerProgress.isMusicEnabled = PlayerPrefs.GetString("isMusicEnabled");
            playerProgress.isSfxEnabled = PlayerPrefs.GetString("isSfxEnabled");

        }
        else
        {
            playerProgress.name = "user";
            playerProgress.level = 1;
            playerProgress.gold = 0;
            playerProgress.experience = 0;
            // The music and sfx flags are stored as the strings "true" or "false", not as
            // booleans.
            playerProgress.isMusicEnabled = "true";
            playerProgress.isSfxEnabled = "true";

            savePlayerProgress();

            // A new player gets one chest each of types 0, 1 and 2, each with a fresh GUID as its
            // id.
            Chest bronze = new Chest
            {   
                id = System.Guid.NewGuid().ToString(),
                type = 0,
                name = "bronze"
            };
            
            playerChests.chests.Add(bronze);

            Chest silver = new Chest
            {
                id = System.Guid.NewGuid().ToString(),
                type = 1,
                name = "silver"
            };

            playerChests.chests.Add(silver);

            Chest gold = new Chest
            {
                id = System.Guid.NewGuid().ToString(),
                type = 2,
                name = "gold"
            };

            playerChests.chests.Add(gold);

            SaveChests();

        }
    }

    private void savePlayerProgress()
    {
        PlayerPrefs.SetString("name", playerProgress.name);
        PlayerPrefs.SetInt("level", playerProgress.level);
        PlayerPrefs.SetInt("gold", playerProgress.gold);
        PlayerPrefs.SetInt("experience", playerProgress.experience);
        PlayerPrefs.SetString("isMusicEnabled", playerProgress.isMusicEnabled);
        PlayerPrefs.SetString("isSfxEnabled", playerProgress.isSfxEnabled);
    }




    public CollectionData GetCurrentPlayerDeck()
    {
        return playerDeck;
    }

    public ChestData GetCurrentPlayerChests()
    {
        return playerChests;
    }

    public void SaveDeck()
    {
        string destination = Path.Combine(Application.persistentDataPath, deckDataFileName);

        // The file ends in .dat but holds plain JSON made by JsonUtility.
        File.WriteAllText(destination, JsonUtility.ToJson(playerDeck));
    }

    private void LoadDeck()
    {
        string destination = Path.Combine(Application.persistentDataPath, deckDataFileName);

        // With no save file, playerDeck keeps whatever value the component already had.
        if (File.Exists(destination))
        {
            try
            {
                // If the JSON is malformed, JsonUtility throws ArgumentException; the catch below
                // swallows it and leaves the current deck in place. A null result is skipped for
                // the same reason.
                CollectionData save = JsonUtility.FromJson<CollectionData>(File.ReadAllText(destination));

                if (save != null)
                {
                    this.playerDeck = save;
                }
            }
            catch (System.ArgumentException)
            {
            }
        }
    }

    public void SaveChests()
    {
        string destination = Path.Combine(Application.persistentDataPath, currentChestsFileName);

        File.WriteAllText(destination, JsonUtility.ToJson(playerChests));
    }

    private void LoadChests()
    {
        string destination = Path.Combine(Application.persistentDataPath, currentChestsFileName);

        if (File.Exists(destination))
        {
            try
            {
                // Handles bad or empty files the same way LoadDeck does, keeping the current
                // chests when parsing fails or returns null.
                ChestData save = JsonUtility.FromJson<ChestData>(File.ReadAllText(destination));

                if (save != null)
                {
                    this.playerChests = save;
                }
            }
            catch (System.ArgumentException)
            {
            }
        }
    }

}
