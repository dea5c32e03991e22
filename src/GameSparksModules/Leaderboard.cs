/*
 * Empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

namespace GameSparksModules
{
    public class Leaderboard : MonoBehaviour
    {

    }

}
