/*
 * Answers static questions about platform and session. The platform is fixed to Android, so
 * IsMobile reads true. Online, room, multiplayer and master state come from Photon, and party
 * state comes from the Steam lobby manager. CurrentMode is a plain static field with no logic
 * here.
 */
using Photon.Pun;
using UnityEngine;

/// <summary>
/// Provides information about the current context of the game.
/// </summary>
public static class Game
{
    public enum Platforms {
        Steam,
        iOS,
        Android
    }

    public static Platforms Platform
    {
        get {
            return Platforms.Android;
        }
    }

    public static bool IsMobile { get {
            return Platform == Platforms.Android || Platform == Platforms.iOS;
        } }

    public static string Version {
        get {
            return Application.version;
        }
    }

    public static void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public static bool IsOnline {
        get {
            return PhotonNetwork.IsConnected;
        }
    }

    public static bool IsInRoom {
        get {
            return PhotonNetwork.CurrentRoom != null;
        }
    }

    public static bool IsMultiplayer
    {
        get
        {
            // Needs a connection, a room and more than one player, so a room with one player
            // counts as single-player.
            return PhotonNetwork.IsConnected && PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.PlayerCount > 1;
        }
    }

    public static bool IsParty
    {
        get
        {
            // A party needs a current lobby that holds more than one player.
            return SteamLobbyManager.CurrentLobbyInfo != null && SteamLobbyManager.CurrentLobbyInfo.PlayerCount > 1;
        }
    }

    public static bool IsPartyHost
    {
        get {
            return false;
        }
    }

    public static bool IsInParty(ulong remoteLobbyID)
    {
        // True only when the current lobby's ID equals the given one.
        return SteamLobbyManager.CurrentLobbyInfo != null && SteamLobbyManager.CurrentLobbyInfo.ID == remoteLobbyID;
    }

    public enum Modes
    {
        Solo,
        Private,
        Matchmade
    }

    public static Modes CurrentMode;

    public static bool IsMasterClient
    {
        get
        {
            return PhotonNetwork.IsMasterClient;
        }
    }

    public static bool IsVictorious
    {
        get
        {
            // Victory needs a multiplayer game, one player left alive, and the local player ranked
            // first.
            return IsMultiplayer && GameManager.Instance.AlivePlayerCount == 1 && Player.LocalInstance.Score.Rank == 1;
        }
    }
}
