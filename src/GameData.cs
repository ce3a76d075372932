/*
 * The root object of data.json; its collectionData field is what the loader keeps.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    public CollectionData collectionData;
}
