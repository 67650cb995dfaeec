/*
 * Asset of loading messages that returns one at random; an empty array throws on GetRandom.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Loading Messages", menuName = "Loading Message Database")]
public class LoadingMessageDatabase : ScriptableObject
{
    public string[] Messages = { "" };

    public string GetRandom()
    {
        return Messages[Random.Range(0, Messages.Length)];
    }
}
