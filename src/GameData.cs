using UnityEngine;

/// <summary>
/// Root object of data.json, with the card catalogue under a collectionData key.
/// </summary>
[System.SerializableAttribute]
public class GameData
{
    public CollectionData collectionData;
}
