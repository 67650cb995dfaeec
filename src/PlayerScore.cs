/*
 * Tracks distance and cleared obstacles, works out a total from them, and passes the new total to
 * listeners on each change. Once a Photon player is attached, the total and the rank are also
 * published as that player's custom properties.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PlayerScore
{
    [Header("Current State")]
    [SerializeField, ReadOnly] private int _distance;
    [SerializeField, ReadOnly] private int _obstaclesCleared;
    private int _rank;


    public Photon.Realtime.Player PhotonPlayer { get; set; }

    public int Distance { get => _distance;
        set {
            _distance = value;
            TotalChanged.Invoke(Total);
            if (PhotonPlayer != null)
                UpdatePhotonProperties();
        } }

    public int ObstaclesCleared { get => _obstaclesCleared;
        set {
            _obstaclesCleared = value;
            TotalChanged.Invoke(Total);
            if (PhotonPlayer != null)
                UpdatePhotonProperties();
        } }

    /// <summary>
    /// Each meter is worth 1 and each obstacle 100, rounded up: 120 m and 3 obstacles give 420.
    /// </summary>
    public int Total { get => Mathf.CeilToInt((Distance * distanceToScore) + (ObstaclesCleared * obstaclesToScore)); }
    
    public int Rank { get => _rank;
        set {
            _rank = value;
            // Setting the rank publishes it but does not raise TotalChanged.
            if (PhotonPlayer != null)
                UpdatePhotonProperties();

        }
    }

    public IntChangedEvent TotalChanged = new IntChangedEvent();

    //Value of a meter.
    private const float distanceToScore = 1;

    //Value of an obstacle.
    private const float obstaclesToScore = 100;


    /// <summary>
    /// Update player score properties visible to all players in room.
    /// </summary>
    private void UpdatePhotonProperties()
    {
        // Sends both keys, "Score" and "Rank", on every change.
        var hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add("Score", Total);
        hash.Add("Rank", Rank);
        PhotonPlayer.SetCustomProperties(hash);
    }
}
