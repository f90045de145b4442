/*
 * Holds the key names for Photon custom player properties, so every client reads and writes the
 * same keys; these are mutable static fields, not constants.
 */
using System.Security.Cryptography;
using UnityEngine;
using ExitGames.Client.Photon;

public static class PlayerProperties
{
    public static string Team = "team";
    public static string Car = "car";
    public static string Skin = "skin";
    public static string LobbyID = "lobbyID";
    public static string PlayerReady = "playerReady";
    public static string InitDone = "initDone";
    public static string OutOfFuel = "oof";
    public static string PlayerID = "playerID";
}
