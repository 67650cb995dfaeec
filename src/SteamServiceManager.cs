/*
 * Online service that reports the player name "Guest" and is never connected.
 */
using UnityEngine;

[RequireComponent(typeof(SteamManager))]
public class SteamServiceManager : OnlineServiceManager
{
	protected override string GetPlayerName() => "Guest";
	protected override bool GetIsConnected() => false;
}
