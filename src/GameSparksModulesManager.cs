/*
 * Holds one Inspector-editable on/off flag for each of a set of GameSparks feature areas; nothing
 * in this class reads or acts on these flags.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class GameSparksModulesManager : MonoBehaviour
{
    public bool Authentication;
    public bool UserDetails;
    public bool UserData;
    public bool LeaderBoards;
    public bool Achievements;
    public bool CustomData;
    public bool Chat;
    public bool Teams;
    public bool Clans;
    public bool Matchmaking;
    public bool Challenges;
    public bool RealTimeMultiplayer;
    public bool Currencies;
    public bool VirtualGoods;
}
